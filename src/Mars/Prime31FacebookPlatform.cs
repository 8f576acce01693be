using System;

namespace Mars
{
    /// <summary>
    /// Facebook sign-in as LoginManager sees it: FacebookFunctions hooks the Prime31 init and the login
    /// with read permissions here.
    /// </summary>
    public class Prime31FacebookPlatform
    {
        public static Action CB_init;
        public static Action<string[]> CB_loginWithReadPermissions;
    }
}
