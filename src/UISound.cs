/// <summary>
/// UI sound cues numbered implicitly from zero: TouchScreen is 0 through FinalResult at 12.
/// </summary>
public enum UISound
{
    TouchScreen = 0,
    OK,
    Cancel,
    Back,
    Go,
    Select,
    GetItem,
    GetCoin,
    GetEXP,
    Win,
    Lose,
    FlippingBook,
    FinalResult,
}
