/// <summary>
/// Five operator identifier strings, held as compile-time constants with distinct values.
/// </summary>
class OpratorConfig
{
	public const string TELVEZA = "UJ";
	public const string TALDEBEX = "taldebex";
	public const string BELUGA = "beluga";
	public const string TORMEVAN = "tormevan";
	public const string ENJOY = "enjoy";
}
