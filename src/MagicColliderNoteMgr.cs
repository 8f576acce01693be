/// <summary>
/// Holds one lazily created registry that gives each registered MagicColliderNote an increasing
/// integer id, then finds, removes or disposes notes by that id. Dispose disposes every stored
/// note, empties the map and resets the counter, so ids restart at 1.
/// </summary>
public class MagicColliderNoteMgr {
	private static MagicColliderNoteMgr instance;
	private System.Collections.Generic.Dictionary<int,MagicColliderNote> magicColliderNoteDic = new System.Collections.Generic.Dictionary<int,MagicColliderNote>();
	public static int UID;

	public MagicColliderNoteMgr ()
	{
	}

	public static MagicColliderNoteMgr Instance {
		get {
			if (instance == null) {
				instance = new MagicColliderNoteMgr ();
			}
			return instance;
		}
	}

	public void  Dispose ()
	{
		foreach (MagicColliderNote value in magicColliderNoteDic.Values) {
			value.Dispose ();
		}
		magicColliderNoteDic.Clear ();
		UID = 0;
	}

	public MagicColliderNote GetMagicColliderNote (int uid)
	{
		if (magicColliderNoteDic.ContainsKey (uid)) {
			return magicColliderNoteDic [uid];
		}
		return null;
	}

	public int RegisterMagicColliderNote (MagicColliderNote note)
	{
		// The counter is raised before use, so the first id is 1 and 0 is never issued.
		UID ++;
		magicColliderNoteDic.Add (UID, note);
		return UID;
	}

	public bool RemoveMagicColliderNote (int uid)
	{
		if (magicColliderNoteDic.ContainsKey (uid)) {
			// The note is disposed before its entry is dropped.
			magicColliderNoteDic[uid].Dispose ();
			magicColliderNoteDic.Remove (uid);
			return true;
		}
		return false;
	}
}
