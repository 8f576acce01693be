namespace Mars
{
	/// <summary>
	/// Commands of the network layer itself (login, platform binding, billing, GM and log), shared
	/// by the games that use it. They are numbered below the game's own eNetCmd codes (101 on).
	/// </summary>
	public static class eNetCmd_Shared
	{
		public const eNetCmd Login = (eNetCmd)1;
		public const eNetCmd Login_reply = (eNetCmd)2;
		public const eNetCmd SimulateToken_reply = (eNetCmd)3;
		public const eNetCmd RequestHashedAccountIdBySns = (eNetCmd)4;
		public const eNetCmd RequestHashedAccountIdBySns_reply = (eNetCmd)5;
		public const eNetCmd RequestBindPlatform = (eNetCmd)6;
		public const eNetCmd RequestBindPlatform_reply = (eNetCmd)7;
		public const eNetCmd GetGoodsList = (eNetCmd)8;
		public const eNetCmd GetGoodsList_reply = (eNetCmd)9;
		public const eNetCmd BillingAction = (eNetCmd)10;
		public const eNetCmd BillingAction_reply = (eNetCmd)11;
		public const eNetCmd BillingActionV2 = (eNetCmd)12;
		public const eNetCmd BillingActionV2_reply = (eNetCmd)13;
		public const eNetCmd GmInstruction = (eNetCmd)14;
		public const eNetCmd SendLogToServer = (eNetCmd)15;
	}
}
