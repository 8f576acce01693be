/// <summary>
/// Values of UjApplicationSetting.SocialPlatform.
/// </summary>
public class SOCIAL_PLATFORM_TYPE
{
    public const int FACEBOOK = 1;
    public const int LINE = 14;
}
