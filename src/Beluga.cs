/// <summary>
/// The Beluga account of this device: the UID that the Beluga login gave.
/// </summary>
public class Beluga
{
    private static Beluga _instance;
    public static Beluga instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Beluga();
            }
            return _instance;
        }
    }

    public string uID;
}
