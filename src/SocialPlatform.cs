/// <summary>
/// Social networks as ids: the values of UjApplicationSetting.SocialPlatform and of Achievement.SNList.
/// </summary>
public class SocialPlatform
{
    public const int Facebook = 1;
    public const int Line = 14;
}
