// Stand-in setting shared by the sign-in stand-ins (Facebook, LINE, Beluga): the local user they sign in.
// GAME_SNS_USER names the user (default "localuser"); GAME_SNS_FAIL=1 makes every sign-in fail.
internal static class LocalUser
{
    public static string Name
    {
        get
        {
            string name = System.Environment.GetEnvironmentVariable("GAME_SNS_USER");
            return string.IsNullOrEmpty(name) ? "localuser" : name;
        }
    }

    public static bool Fails
    {
        get { return System.Environment.GetEnvironmentVariable("GAME_SNS_FAIL") == "1"; }
    }
}
