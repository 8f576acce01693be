/*
 * Scene names as const strings, so they can be used in switch case labels.
 */
using UnityEngine;

public class SceneName  
{
	public const string GAME_LOAD_SCENE = "GameLoad";
	public const string GAME_SCENE = "Game";
	public const string HERODOOR = "HeroDoor";	
    public const string FLIP_BOOK = "FlippingBook";
}
