/*
 * Looks up layer indices by name through LayerMask.NameToLayer and caches them in static fields.
 * The lookup runs once, on the first property read or explicit InitLayer call. NameToLayer returns
 * -1 for a name that is not defined among the project's layers.
 */
using UnityEngine;

public class LayerDefines
{
	/// <summary>
	/// These private indices are reachable only through the properties, and each property runs
	/// InitLayer first.
	/// </summary>
	static private int inputPlayerLayer;
	static private int inputEnemyLayer;
	static private int inputSItemLayer;
    static private int inputFriendLayer;
	
	/// <summary>
	/// These public fields can be read directly without triggering InitLayer; read that way, they
	/// hold 0 until something calls it.
	/// </summary>
	static public int chaWithWallLayer;
	static public int wallLayer;
	static public int groundLayer;	
	static public int characterOffsetLayer;
	static public int magicLayer;
    static public int frontMagicLayer;
	static public int cameraFrontView;	
	static public int topGUIColliderLayer;	
	static public int topGUILayer;
	static public int normalGUILayer;
	static public int modelGUILayer;
	
	static private bool bHaveInit;
	
	public static int InputPlayerLayer { get { InitLayer(); return inputPlayerLayer; } }
	public static int InputEnemyLayer { get { InitLayer(); return inputEnemyLayer; } }
	public static int InputSItemLayer { get { InitLayer(); return inputSItemLayer; } }
    public static int InputFriendLayer { get { InitLayer(); return inputFriendLayer; } }
	public static int ChaWithWallLayer { get { InitLayer(); return chaWithWallLayer; } }
	public static int WallLayer { get { InitLayer(); return wallLayer; } }
	public static int GroundLayer { get { InitLayer(); return groundLayer; } }	
	public static int CharacterOffsetLayer { get { InitLayer(); return characterOffsetLayer; } }
	public static int MagicLayer { get { InitLayer(); return magicLayer; } }
    public static int FrontMagicLayer { get { InitLayer(); return frontMagicLayer; } }
	public static int CameraFrontView { get { InitLayer(); return cameraFrontView; } }
	public static int TopGUIColliderLayer { get { InitLayer(); return topGUIColliderLayer; } }
	public static int TopGUILayer { get { InitLayer(); return topGUILayer; } }
	public static int NormalGUILayer { get { InitLayer(); return normalGUILayer; } }
	public static int ModelGUILayer { get { InitLayer(); return modelGUILayer; } }
	
	public static bool HaveInit { get { return bHaveInit; } }
	public static void InitLayer()
	{
		if (bHaveInit)
			return;
		
		// The flag is set before the lookups, so later property reads return the cached value at
		// once.
		bHaveInit = true;
		
		inputPlayerLayer = LayerMask.NameToLayer("InputPlayer");
		inputEnemyLayer = LayerMask.NameToLayer("InputEnemy" );
		inputSItemLayer = LayerMask.NameToLayer("InputSItem" );
        inputFriendLayer = LayerMask.NameToLayer("InputFriend");

		chaWithWallLayer = LayerMask.NameToLayer("ChaWithWall");
		wallLayer = LayerMask.NameToLayer("Wall");
        groundLayer = LayerMask.NameToLayer("Ground");		
		characterOffsetLayer = LayerMask.NameToLayer("CharacterOffset");
		magicLayer = LayerMask.NameToLayer("Magic");
        frontMagicLayer = LayerMask.NameToLayer("FrontMagic");
		cameraFrontView = LayerMask.NameToLayer("CameraFrontView");
		topGUIColliderLayer = LayerMask.NameToLayer("TopGUICollider");
		topGUILayer = LayerMask.NameToLayer("TopGUI");
		// normalGUILayer and modelGUILayer are looked up under the layer names "2dGUI" and
		// "3dGUI", which differ from the field names.
		normalGUILayer = LayerMask.NameToLayer("2dGUI");
		modelGUILayer = LayerMask.NameToLayer("3dGUI");
	}
}
