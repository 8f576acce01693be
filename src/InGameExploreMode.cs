/// <summary>
/// Exploration modes numbered from 0: Normal, PVP, Boss, Activity, Dungeon, Arena and War.
/// </summary>
public enum InGameExploreMode
{
	Normal = 0 ,
	PVP , 
	Boss , 	
	Activity , 
    Dungeon ,
    Arena , 
    War , 
}
