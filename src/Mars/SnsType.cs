namespace Mars
{
    /// <summary>
    /// Social networks by their UjApplicationSetting.SocialPlatform value.
    /// </summary>
    public enum SnsType
    {
        line = 14,
    }
}
