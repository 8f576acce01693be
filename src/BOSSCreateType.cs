//極難BOSS3種
public enum BOSSCreateType
{
	/// <summary>
	/// Numbering starts at 1, so EASY, NORMAL and HARD are 1, 2 and 3.
	/// </summary>
	EASY = 1 , 
	NORMAL , 
	HARD , 
}
