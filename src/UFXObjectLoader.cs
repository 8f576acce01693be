/*
 * Loads effect prefabs from asset bundles through its loader base class, caches them under their
 * asset names, and hands them out by name. It can pre-play queued effects at a point 2000 units up
 * under a temporary camera. It can also queue effects to be parented to transforms once loading
 * finishes, with one coroutine serving every request made during a load. DestroyMe clears both
 * queues along with the cached resources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UFXObjectLoader : DALMEBEXAssetLoaderBase
{
	private static UFXObjectLoader _instance;
	/// <summary>
	/// Created on first access, on a new GameObject kept across scene loads. Setting loadType to
	/// GameObject decides what ProcessCache pulls from each bundle.
	/// </summary>
	public static UFXObjectLoader Instance {
		get {
			if(_instance == null){
				string strName = "UFXObjectLoader";
				GameObject ufxLoaderObj = new GameObject(strName);
				GameObject.DontDestroyOnLoad(ufxLoaderObj);
				_instance = ufxLoaderObj.AddComponent<UFXObjectLoader>();
				_instance.loaderName = strName;
				_instance.loadType = typeof(GameObject);
				
				_instance.keepCacheNum = 0;
				_instance.bIsImportant = false;
				
			}
			return _instance;	
		}	
	}
	
	Vector3 effectPreLoadPos = Vector3.up*2000;
	public Vector3 EffectPreLoadPos { get { return effectPreLoadPos; } }
	
	/// <summary>
	/// After this, the next Instance access builds a fresh loader.
	/// </summary>
	public static void DestroyMe()
	{
		if(_instance != null){
			_instance.disposeResource();
			if(_instance.gameObject != null){
				GameObject.DestroyImmediate(_instance.gameObject);
			}
			_instance = null;
		}
	}
	
	protected override void V_disposeResource()
	{
		ClearParentInfo();
		prePlayUFXNameList.Clear();
		bDidLoadThenParent = false;
	}

	/// <summary>
	/// Returns true only when CheckNeedLoad reports the name still needs loading. For example,
	/// "fire_big_01" registers bundle "fire", while later lookups use the full asset name.
	/// </summary>
	public bool register(string fileName){

		if( string.IsNullOrEmpty(fileName) == true )
		{
			return false;
		}
		
		if( CheckNeedLoad(fileName) == true )
		{
			// 先拆字串看有沒有底線，有的話取第一個部分來取得assetBundle名稱
			// 沒有的話直接用原字串來取assetBundle名稱，這邊當預防措施
			string[] arrStr = fileName.Split(new char[]{'_'});
	
			if( arrStr.Length > 0 )
			{				
				register(arrStr[0], AssetbundlePath.UFXPath, string.Empty, string.Empty);
			}
			else
			{
				register(fileName, AssetbundlePath.UFXPath, string.Empty, string.Empty);
			}
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Every GameObject in the bundle is cached under its own asset name, so one bundle can fill
	/// several cache entries. Null entries are logged and skipped.
	/// </summary>
	protected override void ProcessCache(string fileName, DALMEBEXAbFetcher abFetcher)
	{		
		Object[] objArr =  abFetcher.assetBundle.LoadAll(loadType);
		
		for(int nLoop=0 ; nLoop<objArr.Length ; nLoop++)
		{
			if(objArr[nLoop] == null)
			{
				Debug.LogWarning("obj = null ProcessCache() UFXObjectLoader.cs "+fileName);
				continue;
			}
		
			AddToCache(objArr[nLoop], objArr[nLoop].name);
		}
	}
	
	public Object GetUFXObject(string fileName){
		Object obj = getCacheData(fileName);
		return obj;
	}
	
	#region PREPLAY_UFX
	/// <summary>
	/// DestroyPreviewCamera only schedules destruction a second later and never clears the field.
	/// This therefore stays true until Unity destroys the camera object, after which Unity's
	/// overloaded null comparison makes it false.
	/// </summary>
	public bool IsPrePlayingMagic{
		get{ return preViewCam!=null; }
	}
	private List<string> prePlayUFXNameList = new List<string>();
	public delegate void PrePlayDelegate(Vector3 prePlayWorldPos);
	public PrePlayDelegate prePlayEvent;
	public void AddPrePlayUFX(string effectName){
		if (!prePlayUFXNameList.Contains(effectName))
			prePlayUFXNameList.Add(effectName);
	}
	public void ClearPrePlayUFXList(){	prePlayUFXNameList.Clear();	}
	Camera preViewCam;
	/// <summary>
	/// Each queued effect is instantiated once at the preload point and destroyed after a second,
	/// and then the queue is emptied. The event fires once and every handler is removed, so a
	/// subscriber runs for a single PrePlayUFX. The camera is destroyed last.
	/// </summary>
	public void PrePlayUFX(){
		CreatePreviewCamera();
		Object obj= null;
		for (int fxNameIndex=0; fxNameIndex < prePlayUFXNameList.Count; fxNameIndex++) {
			obj = GetUFXObject(prePlayUFXNameList[fxNameIndex]);
			if (obj != null) {
				GameObject go = Instantiate(obj, effectPreLoadPos, Quaternion.identity) as GameObject;
				Destroy(go, 1);
			}
		}
		prePlayUFXNameList.Clear();
		
		//平行事件(PreViewCamera) needs PreviewCamera exists
		if (prePlayEvent != null) {
			prePlayEvent(effectPreLoadPos);
			System.Delegate[] dels = prePlayEvent.GetInvocationList();
			for (int i=0; i<dels.Length; ++i) {
				prePlayEvent -= (PrePlayDelegate)dels[i];
			}
			prePlayEvent = null;
		}
		
		DestroyPreviewCamera();
	}
	
	/// <summary>
	/// The camera sits 10 units behind the preload point, at (0, 2000, -10), and faces +z by
	/// default, so the effects are in view. A depth of -100 makes it draw before cameras of higher
	/// depth.
	/// </summary>
	void CreatePreviewCamera(){
		if (preViewCam != null) return;
		
		GameObject camPrePlay = new GameObject("PreViewCam");
		camPrePlay.transform.position = effectPreLoadPos + Vector3.forward*-10f;
		preViewCam = camPrePlay.AddComponent<Camera>();
		preViewCam.depth = -100;
	}
	void DestroyPreviewCamera(){
		if (preViewCam != null)
			Destroy(preViewCam.gameObject, 1);
	}
	#endregion
	
	#region LoadUFX&Parent (on one-shot)
	public struct AutoParentInfo{
		public string ufxObjName;
		public Transform parentTrans;
		
		public void Dispose(){
			ufxObjName = null;
			parentTrans = null;
		}
	}
	bool bDidLoadThenParent = false;
	List<AutoParentInfo> parentInfoList = new List<AutoParentInfo>();
	
	/// <summary>
	/// Null or empty names are ignored. Each call queues its target, but a coroutine starts only
	/// when none is running, so all calls made during one load are handled by that coroutine.
	/// </summary>
	public void LoadUFXObjThenParent(string ufxObjName, string bundlePath, Transform parentTrans){
		if (ufxObjName == string.Empty || ufxObjName == null) return;
		
		register(ufxObjName);
		if (!IsLoadFinish) startLoad();
		
		AddParentInfo(ufxObjName, parentTrans);
		
		if (!bDidLoadThenParent) StartCoroutine(DoLoadThenParent());
	}
	
	/// <summary>
	/// Polls once per frame until loading ends, then parents every queued entry, including ones
	/// added while waiting. It then clears the flag so the next request starts a new coroutine.
	/// </summary>
	IEnumerator DoLoadThenParent(){
		bDidLoadThenParent = true;
		while (!IsLoadFinish) yield return 0;

		for (int i=0; i<parentInfoList.Count; ++i)
			AutoParent(parentInfoList[i].ufxObjName, parentInfoList[i].parentTrans);
		
		ClearParentInfo();
		bDidLoadThenParent = false;
	}
	
	void AddParentInfo(string ufxObjName, Transform parentTrans){
		AutoParentInfo info;
		info.ufxObjName = ufxObjName;
		info.parentTrans = parentTrans;
		
		parentInfoList.Add(info);
	}
	void ClearParentInfo(){
		for (int i=0; i<parentInfoList.Count; ++i)
			parentInfoList[i].Dispose();
		
		parentInfoList.Clear();
	}
	
	/// <summary>
	/// A null parent is skipped silently. The copy is made at the origin and then reparented.
	/// Assigning parent keeps the world position, so local position and rotation are reset to place
	/// the copy exactly on the parent.
	/// </summary>
	public void AutoParent(string ufxObjName, Transform parentTrans)
	{
		if (parentTrans == null) return;
		Object obj = GetUFXObject(ufxObjName);
		if (obj == null) {
			Debug.LogWarning("obj == null "+ufxObjName);
			return;
		}
		
		GameObject ufxObj = (GameObject)obj;
		
		if ( ufxObj != null )
		{
			GameObject tempUFXObj = Instantiate( ufxObj, Vector3.zero, Quaternion.identity ) as GameObject;
			Transform trans = tempUFXObj.transform;
			trans.parent = parentTrans;
			trans.localPosition = Vector3.zero;
			trans.localRotation = Quaternion.identity;
		}else{
			Debug.LogWarning("ufxObj == null "+ufxObjName);
		}
	}
	#endregion
}
