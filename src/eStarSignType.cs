/// <summary>
/// Twelve signs numbered 1 to 12 from CAPRICORN; MAX shares SAGITTARIUS's value.
/// </summary>
public enum eStarSignType
{
	CAPRICORN = 1,
	AQUARIUS,
	PISCES,
	ARIES,
	TAURUS,
	GEMINI,
	CANCER,
	LEO,
	VIRGO,
	LIBRA,
	SCORPIO,
	SAGITTARIUS,
	MAX = 12,
}
