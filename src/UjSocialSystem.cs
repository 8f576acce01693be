public class UjSocialSystem
{
    /// <summary>
    /// Values of UjApplicationSetting.SocialPlatform, an int, so these are int constants.
    /// </summary>
    public static class eSocialPlatform
    {
        public const int FACEBOOK = 1;
        public const int LINE = 14;
    }
}
