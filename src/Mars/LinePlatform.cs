using System;

namespace Mars
{
    /// <summary>
    /// LINE sign-in as LoginManager sees it: LineFunctions hooks its SDK init and login here.
    /// </summary>
    public class LinePlatform
    {
        public static Action CB_init;
        public static Action CB_login;
    }
}
