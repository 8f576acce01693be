/// <summary>
/// Exchange categories numbered from 1: HERO is 1, SKILL is 2 and ITEM is 3.
/// </summary>
public enum ExchangeType
{
	HERO = 1 , 
	SKILL , 
	ITEM , 
}
