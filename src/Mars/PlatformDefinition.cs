namespace Mars
{
	/// <summary>
	/// Where an account signs in, numbered as UjApplicationSetting.SocialPlatform. Mars is the
	/// game's own account (player id and password), tester a developer's login by user name.
	/// </summary>
	public enum PlatformDefinition
	{
		Mars = 0,
		Facebook = 1,
		Line = 14,
		Beluga = 15,
		tester = 99,
	}
}
