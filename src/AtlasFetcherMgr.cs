/*
 * Loads NGUI atlases on request and hands them to the UISprite widgets waiting for them. On bundle
 * platforms, each request is queued in fetchingTex under the sprite's short name, and the sprite
 * is indexed in registSprite by instance ID. IK_WaitDownloadAtlas runs as a repeating invoke on
 * Main and works through the queue one fetcher at a time, registering loaded atlases and replying
 * to each waiting sprite through AtlasMgr. In the editor, the atlas prefab is instantiated
 * directly and the reply is immediate. Loaded atlases sit under an inactive, persistent parent and
 * are found with GetAtlas or GetAtlasByName.
 */
using UnityEngine;
using System.Collections.Generic;
using Mars;
using Mars.NetLibBehaviour;
using UjAb;

public class AtlasFetcherMgr {
	private GameObject _parentObj;
	public	List<string>		loadingSprite;

	#region Atlas集合

	/// <summary>
	/// Entries released by RemoveAtlas stay in this map, but the lookups treat them as absent
	/// because their texture is null.
	/// </summary>
	Dictionary<string, UIAtlas>		atlasMap	            = new Dictionary<string, UIAtlas>();			// 資源名字, UIAtlas
	/// <summary>
	/// FetchAtlas fills this only for atlases holding more than one sprite; the first atlas to
	/// claim a sprite name keeps it.
	/// </summary>
	Dictionary<string, string>		_spriteMapAtlas			= new Dictionary<string, string>();				//單一agtals時，_sprite Name, Atlas Name
	/// <summary>
	/// Holds fetchingTex keys whose download failed while the textureNotFound atlas was loaded;
	/// GetAtlas answers those keys with that atlas.
	/// </summary>
	HashSet<string>					errorDownloadAtlas		= new HashSet<string>();						//下載失敗set
	#endregion
	#region 圖檔獨立化
	/// <summary>
	/// Keyed by the text after the last slash for sprite requests, or by the name unchanged for the
	/// string overload of DownLoadAtlas.
	/// </summary>
	Dictionary<string, AtlasFetcher>	fetchingTex			= new Dictionary<string, AtlasFetcher>();		// 資源名字, AtlasFetcher
	/// <summary>
	/// Lets a later request or RemoveRegistSprite find a sprite's pending fetcher and detach the
	/// sprite from it.
	/// </summary>
	Dictionary<int, string>				registSprite		= new Dictionary<int, string>();				// registSprite[sprite.GetInstanceID()];從下載佇列取代正在下載的項目

	/// <summary>
	/// The fetcher currently being polled; it keeps its value after that entry is removed, until
	/// the next pick.
	/// </summary>
	KeyValuePair<string, AtlasFetcher>	_AFdata;
	/// <summary>
	/// Set only when a tick finds the queue empty at pick time; that same tick then resets both
	/// flags and unregisters the invoke.
	/// </summary>
	private bool						_bDownloadComplit;
	/// <summary>
	/// True once the current fetcher is finished, so the next tick picks a new one.
	/// </summary>
	private bool						_bDownloadNext		= true;
	
	

	#endregion

	/// <summary>
	/// 下載失敗轉為使用的預設圖檔
	/// </summary>
	public	string			textureNotFound = "IconGeneric_TextureNotFound";

	/// <summary>
	/// 整個Atlas Mgr初始化
	/// </summary>
	public AtlasFetcherMgr() {
		// An existing _AtlasMgr object is reused; a newly created one is inactive, which keeps
		// every atlas parented to it inactive too.
		_parentObj = GameObject.Find("_AtlasMgr");

		if( _parentObj == null ) {
			_parentObj = new GameObject("_AtlasMgr");
			_parentObj.SetActive(false);
		}

		if( _parentObj != null ) {
			// Keeps the parent, and with it every registered atlas, alive across scene loads.
			Object.DontDestroyOnLoad(_parentObj);
		}
	}
	/// <summary>
	/// Both properties report the number of pending fetchers.
	/// </summary>
	public int DownloadListSize { get { return fetchingTex.Count; } }
	public int FetchingTexSize { get { return fetchingTex.Count; } }

	

	#region AtlasFetcherMgr提供下載多個資源作延遲返回
	/* AtlasFetcher 防止同樣 Atlas 重複載入的起點。*/
	private class AtlasFetcher {
		/// <summary>
		/// One pending bundle download, fetched from PatchHost followed by the requested name, plus
		/// the sprites waiting on it, keyed by sprite instance ID.
		/// </summary>
		private abFetcher						_fetcher;
		public Dictionary<int,AssignSpriteAtlas> Sprite		= new Dictionary<int, AssignSpriteAtlas>();


		public AtlasFetcher(string fileName) {
			_fetcher = new abFetcher(AssetbundlePath.PatchHost + fileName, -1, false);
		}

		public void Destory() {
			foreach (int obj in Sprite.Keys)
			{
				Sprite[obj].Destory();	
			}
			Sprite.Clear();
			_fetcher = null;
		}

		~AtlasFetcher() {
		}

		public abFetcher fetcher { get { return _fetcher;} }
	}

	/// <summary>
	/// Tracks one UISprite waiting for an atlas, together with a hidden sibling object made for it.
	/// </summary>
	private class AssignSpriteAtlas {
		private UISprite		_sprite;
		private GameObject		_tmpObj	= new GameObject();
		private	string			name = string.Empty;

		/// <summary>
		/// With resetData true, the sprite's atlas and name are cleared, so it draws nothing until
		/// the reply. The sibling copies the sprite's parent, local position and layer, gets its
		/// own UISprite and a scale of 64, and stays inactive. The sprite must have a parent,
		/// because the parent's name is read here.
		/// </summary>
		public AssignSpriteAtlas(UISprite sprite,bool resetData = true) {
			_sprite = sprite;
			
			if(resetData)
			{
				_sprite.atlas		= null;
				_sprite.spriteName	= string.Empty;
			}
			_tmpObj.transform.parent = _sprite.transform.parent;
			_tmpObj.transform.localScale = new Vector3(64, 64);
			_tmpObj.transform.localPosition		= _sprite.transform.localPosition;
			_tmpObj.layer						= _sprite.gameObject.layer;
			_tmpObj.AddComponent<UISprite>();
			_tmpObj.SetActive(false);
			name = _sprite.transform.parent.name;
		}

		/// <summary>
		/// Returns true only when finish is set and the sprite still exists, after replying to
		/// AtlasMgr with the fetcher key. The test uses Unity's object comparison, so a destroyed
		/// UISprite counts as null: it logs a warning and returns false.
		/// </summary>
		public bool SetAtlas(bool finish,string fileName) {
			/* System likely never destroy the UISprite. */
			if ( _sprite != null ) {
				if( finish ) {					
						AtlasMgr.Instance.DownLoadReply( _sprite,fileName );
					return true;
				}
				return false;
			}
			UnityEngine.Debug.LogWarning( string.Format("the sprite({0}) is destroyed",name) );
			return false;
		}

		public void Destory() {
			if( _tmpObj ) {
				GameObject.Destroy( _tmpObj );
			}

			if( _sprite != null ) {
				_sprite	= null;
				
			}
			name	= string.Empty;
		}

		~AssignSpriteAtlas() {

		}
	}
	#endregion 

	#region  ============> 外部 Interface <============
	//Key = uisprite.GetInstanceID()  value = filename
	

	
	/// <summary>
	/// atlas downloadone。
	/// </summary>
	/// <param name="uiSprite">Ui sprite.</param>
	/// <param name="spriteName">Sprite name.</param>
	/// <param name="setNullIsFail">If set to <c>true</c> set null is fail.</param>
	public void DownLoadAtlas( UISprite uiSprite, string spriteName, bool setNullIsFail = true ) {
		// Get atlasName) from spriteName.
		int lastPath	= spriteName.LastIndexOf("/");
		// Example: for "ui/atlas/IconA", atlasName keeps the full text for the bundle or prefab
		// path, while spriteName becomes "IconA" for the queue key. With no slash, LastIndexOf
		// gives -1 and both stay whole.
		string atlasName = spriteName;
		spriteName	= spriteName.Substring( lastPath + 1 );
		// On these platforms the reply waits for IK_WaitDownloadAtlas; otherwise only the editor
		// branch runs, and on no listed platform nothing happens.
		if( UjApplicationSetting.isWebPlayer || UjApplicationSetting.IsLoadFromAssetBundle || UjApplicationSetting.isAndroid || UjApplicationSetting.isIPHONE) {
			AssignSpriteAtlas assign;
			// A sprite already waiting elsewhere keeps its AssignSpriteAtlas, which is moved to
			// the new fetcher. No second sibling object is made, its atlas is not cleared again,
			// and the old fetcher stays queued.
			if( registSprite.ContainsKey( uiSprite.GetInstanceID() ) ) {
				string fileName	= registSprite[uiSprite.GetInstanceID()];
				assign			= fetchingTex[fileName].Sprite[uiSprite.GetInstanceID()];
				
				fetchingTex[fileName].Sprite.Remove( uiSprite.GetInstanceID() );
			}
			else {
				assign			= new AssignSpriteAtlas(uiSprite, setNullIsFail);
			}
			
			// Requests with the same short name share one fetcher, so the bundle is fetched once
			// however many sprites wait on it.
			if (!fetchingTex.ContainsKey(spriteName))
			{
				var af = new AtlasFetcher(atlasName);				
				fetchingTex.Add( spriteName, af );
			}
			fetchingTex[spriteName].Sprite.Add( uiSprite.GetInstanceID(), assign );		
			RegistSprite( uiSprite.GetInstanceID(), spriteName );
			
			// Registration is skipped while the invoke exists, so this interval applies only when
			// this call starts the polling.
			if(!Main.Instance.IkContain("AtlasFetcherMgr"))
			{
				Main.Instance.IkRegInvoke(new RegInvokeData("AtlasFetcherMgr", 0.001f, IK_WaitDownloadAtlas));
			}
		}
		else if( UjApplicationSetting.isEditor ) {
			string tmpAtlasName	= string.Empty;
			if( ! tmpAtlasName.Equals(string.Empty) ) {
				// This is for gui which name is an atlas name.
				string filepath	= string.Format("Assets/{0}.prefab", atlasName);
				GameObject go	= Resources.LoadAssetAtPath(filepath, typeof(GameObject)) as GameObject;
				if (go) {
					GameObject goAtlasObj	= GameObject.Instantiate(go) as GameObject;
					if(!_spriteMapAtlas.ContainsKey(go.name)){
						UIAtlas uia				= goAtlasObj.GetComponent<UIAtlas>();
						uia.name				= go.name;
						if( uia != null ) {
							FetchAtlas( uia.name , uia );
						}
					}
					AtlasMgr.Instance.DownLoadReply( uiSprite, spriteName );
					return;
				}
			}
			// The prefab at Assets/<atlasName>.prefab is instantiated and registered under the
			// prefab's name unless atlasMap already holds spriteName. The reply is sent even when
			// no prefab is found.
			string path			= string.Format("Assets/{0}.prefab", atlasName);
			Object spriteObject	= Resources.LoadAssetAtPath(path, typeof(GameObject)) as GameObject;
			if( spriteObject != null ) {
				GameObject go	= GameObject.Instantiate( spriteObject ) as GameObject;
				
				if(!atlasMap.ContainsKey(spriteName)){
					UIAtlas uia				= go.GetComponent<UIAtlas>();
					uia.name				= spriteObject.name;
					if( uia != null ) {
						FetchAtlas( uia.name, uia );
					}
				}					
			} else {
				Debug.LogWarning("can't find Atlas, spriteName=" + spriteName) ;
			}
			AtlasMgr.Instance.DownLoadReply(uiSprite, spriteName);
		
		}
	}
	
	/// <summary>
	/// Queues a download that no sprite waits on, so a finished atlas is only registered and no
	/// reply is sent. Outside bundle platforms, the prefab comes from single_atlases under
	/// gDefines.NguiPath.
	/// </summary>
	public void DownLoadAtlas( string spriteName) {
		// Like the sprite overload, this platform check includes iPhone, so iPhone loads from
		// bundles.
		if( UjApplicationSetting.isWebPlayer || UjApplicationSetting.IsLoadFromAssetBundle || UjApplicationSetting.isAndroid || UjApplicationSetting.isIPHONE ) {
			
			if (!fetchingTex.ContainsKey(spriteName))
			{				
				var af = new AtlasFetcher(spriteName);				
				fetchingTex.Add( spriteName, af );
			}
			if(!Main.Instance.IkContain("AtlasFetcherMgr"))
			{
				Main.Instance.IkRegInvoke(new RegInvokeData("AtlasFetcherMgr", 0.05f, IK_WaitDownloadAtlas));
			}
		}
		else{
			string path				= string.Format("Assets/{0}/atlases/single_atlases/{1}.prefab", gDefines.NguiPath, spriteName );
			Object spriteObject		= Resources.LoadAssetAtPath(path, typeof(GameObject)) as GameObject;
			if( spriteObject != null ) {
				GameObject go		= GameObject.Instantiate(spriteObject) as GameObject;
				
				UIAtlas uia			= go.GetComponent<UIAtlas>();
				uia.name			= spriteObject.name;
				if( uia != null ) {
					FetchAtlas( uia.name, uia );
				}
			}
		}
	}
	
	/// <summary>
	/// Resolves a sprite name to its atlas name, falling back to the name itself. A failed download
	/// returns the textureNotFound atlas; an absent or released atlas returns null.
	/// </summary>
	public UIAtlas	GetAtlas( string spriteName ) {
		
		string altasName	= string.Empty;
		if( _spriteMapAtlas.ContainsKey(spriteName) )
		{
			altasName	=	_spriteMapAtlas[spriteName];
		}
		else
		{
			altasName	=	spriteName;
		}
		if(errorDownloadAtlas.Contains(altasName))
		{
			return GetAtlasByName(Instance.textureNotFound);
		}
		if( atlasMap.ContainsKey(altasName) && atlasMap[altasName].spriteMaterial.mainTexture != null) {
			return atlasMap[altasName];	
		}
		return null;
	}
	
	public UIAtlas	GetAtlasByName( string atlasName ) {
		if( atlasMap.ContainsKey(atlasName) && atlasMap[atlasName].spriteMaterial.mainTexture != null) {
			return atlasMap[atlasName];	
		}
		return null;
	}
	/// <summary>
	/// Each name is registered once, and the atlas object is moved under the persistent parent. A
	/// single-sprite atlas maps no sprite names, so it must be looked up by its own name.
	/// </summary>
	public void	FetchAtlas( string atlasName, UIAtlas atlas ) {
		if( ! atlasMap.ContainsKey(atlasName) ) {
			atlas.gameObject.transform.parent	= _parentObj.transform;
			atlasMap.Add( atlasName, atlas );
			if( atlas.spriteList.Count > 1 ) {
				foreach( string name in atlas.GetListOfSprites()) {
					if(!_spriteMapAtlas.ContainsKey(name)){
						_spriteMapAtlas.Add( name, atlasName );
					}
				}
			}
		}
	}

	/// <summary>
	/// Only the texture is released. The entry stays, so lookups return null and FetchAtlas will
	/// not register the name again. An unknown name makes the indexer throw KeyNotFoundException.
	/// </summary>
	public void RemoveAtlas( string atlasName ) {
		Resources.UnloadAsset( atlasMap[atlasName].spriteMaterial.mainTexture );
		atlasMap[atlasName].spriteMaterial.mainTexture = null;
		
	}
	#endregion

	#region  ============> 每秒繪圖要求 <============

	/// <summary>
	/// 每秒繪圖要求
	/// </summary>
	/// <param name="objID">Objid.</param>
	public void RemoveRegistSprite(int objID) {
		// Detaches a sprite from its pending download so no reply reaches it; unknown IDs are
		// ignored.
		if( registSprite.ContainsKey( objID ) ) {
			string fileName	= registSprite[objID];
			fetchingTex[fileName].Sprite.Remove(objID);
			registSprite.Remove(objID);
		}
	}
 
	/// <summary>
	/// Keeps one fetchingTex key per sprite, replacing any earlier key.
	/// </summary>
	private void RegistSprite( int objID , string fileName ) {
		if( registSprite.ContainsKey( objID ) ) {
			registSprite.Remove(objID);	
		}
		registSprite.Add( objID, fileName );
	}
	#endregion

	
	/// <summary>
	/// When the previous fetcher is finished, takes the first entry of fetchingTex, or flags
	/// completion if the queue is empty. On an error or an unusable bundle, waiting sprites get the
	/// not-found atlas if it is loaded. A usable bundle registers its atlases and replies to live
	/// sprites. Either way, the fetcher is then destroyed and removed.
	/// </summary>
	void IK_WaitDownloadAtlas(System.Object args) {
		List<string>	doneAtlasName	= new List<string>();
		var enumator = fetchingTex.GetEnumerator();
		//wait until atlas complete
		if(_bDownloadNext)
		{
			if(!enumator.MoveNext())
			{
				_bDownloadComplit	= true;
			}
			else
			{
				_bDownloadNext	= false;
				_AFdata = enumator.Current;
			}
		}
		
		if(fetchingTex.Count <= 0)
		{
		}
		else if(!_AFdata.Value.fetcher.error.Equals(string.Empty))
		{
			_bDownloadNext	= true;
			// Every waiting sprite loses its registSprite entry; without the not-found atlas, no
			// reply is sent.
			foreach (var item in fetchingTex[_AFdata.Key].Sprite)
			{
				if(atlasMap.ContainsKey(textureNotFound))
				{
					if(!(errorDownloadAtlas.Contains(_AFdata.Key)))
						errorDownloadAtlas.Add(_AFdata.Key);
					item.Value.SetAtlas(true,_AFdata.Key);
				}
				registSprite.Remove(item.Key);
			}

			
			//prepare next AF
			fetchingTex[_AFdata.Key].Destory();
			fetchingTex[_AFdata.Key]	= null;
			fetchingTex.Remove(_AFdata.Key);
		}
		else if(_AFdata.Value.fetcher.IsDone())
		{
			_bDownloadNext	= true;
			if(_AFdata.Value.fetcher.usable){
				doneAtlasName.Add(_AFdata.Key);
				// Each GameObject carrying a UIAtlas is instantiated and registered under its
				// UIAtlas name; once the fetcher key is in atlasMap, the remaining assets are
				// skipped.
				Object[] all = _AFdata.Value.fetcher.assetBundle.LoadAll();
				foreach (Object o in all) {
					if(!atlasMap.ContainsKey(_AFdata.Key))
					{
						GameObject go	= o as GameObject;
						if( go != null ) {
							UIAtlas uia		= go.GetComponent<UIAtlas>();
							if( uia != null ) {
								GameObject goAtlasObj	= GameObject.Instantiate(o) as GameObject;
								goAtlasObj.name			= o.name;
								FetchAtlas( uia.name, goAtlasObj.GetComponent<UIAtlas>() );
							}
						}
					}
				}
				//載入成功 or notFound
				
				foreach (var item in _AFdata.Value.Sprite) {
					// Only sprites that received the reply lose their registSprite entry.
					if( item.Value.SetAtlas(true,_AFdata.Key) ) {
						registSprite.Remove( item.Key );
					}
				}
				/* AtlasFetcher Release assetbundle */
				fetchingTex[_AFdata.Key].fetcher.unload();
				//prepare next AF
				fetchingTex[_AFdata.Key].Destory();
				fetchingTex[_AFdata.Key]	= null;
				fetchingTex.Remove(_AFdata.Key);

			}else{
				foreach (var item in fetchingTex[_AFdata.Key].Sprite)
				{
					if(atlasMap.ContainsKey(textureNotFound))
					{
						if(!(errorDownloadAtlas.Contains(_AFdata.Key)))
							errorDownloadAtlas.Add(_AFdata.Key);
						item.Value.SetAtlas(true,_AFdata.Key);
					}
					registSprite.Remove(item.Key);
				}

				
				//prepare next AF
				fetchingTex[_AFdata.Key].Destory();
				fetchingTex[_AFdata.Key]	= null;
				fetchingTex.Remove(_AFdata.Key);
			}			
		}
		else
		{
			//loading
			foreach (var item in _AFdata.Value.Sprite)
			{
				// While loading, no reply is sent; this only logs sprites destroyed while waiting.
				item.Value.SetAtlas(false,_AFdata.Key);
			}
		}		

		// Completion is seen only on a tick that found the queue empty, so the invoke runs one
		// tick past the last removal.
		if( ! _bDownloadComplit ){
			return;
		}
		_bDownloadNext		= true;
		_bDownloadComplit	= false;
		if(fetchingTex.Count < 1)
		{
			
			Main.Instance.IkUnRegInvoke("AtlasFetcherMgr");
		}
	}


	#region  ============> Unit static Singleton <============
	/// <summary>
	/// Holds the one shared instance; its construction finds or creates the _AtlasMgr object.
	/// </summary>
	private class Soloist {
		internal static readonly AtlasFetcherMgr	instance = new AtlasFetcherMgr();
	}

	public static AtlasFetcherMgr	Instance { get { return Soloist.instance;} }
	#endregion
}
