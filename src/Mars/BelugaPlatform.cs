using System;

namespace Mars
{
	/// <summary>
	/// Beluga sign-in as LoginManager sees it: BelugaFunctions hooks the SDK's init and login
	/// panel here.
	/// </summary>
	public class BelugaPlatform
	{
		public static Action CB_init;

		public static Action CB_login;
	}
}
