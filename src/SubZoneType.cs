/// <summary>
/// Sub-zone kinds numbered from 1: main, branch, daily, activity and dungeon are 1 to 5.
/// </summary>
public enum SubZoneType
{
	ZT_MAIN = 1 , 
	ZT_BRANCH , 
	ZT_DAILY , 
	ZT_ACTIVITY , 
    ZT_DUNGEON  ,
}
