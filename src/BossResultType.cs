/// <summary>
/// Integer codes for a boss fight result: -1 lose, 0 even, 1 win.
/// </summary>
public class BossResultType
{
    public const int LOSE		= -1;
    public const int EVEN		= 0;
    public const int WIN		= 1;
}
