//BOSS戰鬥型態
public enum BOSSFightType
{
	/// <summary>
	/// HALF is 0 and FULL is 1; stored numbers map onto these values.
	/// </summary>
	HALF = 0 , 
	FULL , 
}
