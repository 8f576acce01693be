/*
 * Downloads NGUI panel prefabs from asset bundles and gives each to the requesting window through
 * DoCreate_End. A request is answered at once from PanelPool if the panel is already loaded, joins
 * a queued download of the same path, or queues a new PanelFetcher under the UIDownloading invoke.
 * Before a panel is added, CheckToReleaseUI destroys hidden surplus windows, oldest first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProcessSpace;
using Soma;
using SomaGM;
using UjAb;
using EldaTor;
using Mars;
using Mars.NetLibBehaviour;


public class UIMgr {

	private	abFetcher						PublicFetcher;
	private abFetcher						FontFetcher;

	/// <summary>
	/// Oldest panels come first; a reused panel is moved to the end.
	/// </summary>
	public List<Panel>					PanelPool						= new List<Panel>();
	private List<PanelFetcher>			DLList;
	private string						_nowDLPanelName;
	private bool						IsLoadingBlock;
	private bool						_flag_loaded_ui_manage_config;
	/// <summary>
	/// Per process, lists the panel names CheckToReleaseUI leaves alone while that process is
	/// current.
	/// </summary>
	public Dictionary<eProcID, List<string>>     _ui_sustained_list           = new Dictionary<eProcID, List<string>>();
	public Dictionary<string, Queue>		DicWndCBackQueue					= new Dictionary<string, Queue>();
	public int									DeleCount						= 0;
	
	public UIMgr()
	{
		PanelPool				= new List<Panel>();
		DLList					= new List<PanelFetcher>();
	}

	public bool DLFinish	{ get{ return DLList.Count == 0; } }
	public int DLListCount	{ get{ return DLList.Count; } }

	public string NowDLPanelName	{ get{ return _nowDLPanelName; } }
	
	public void CheckToReleaseUI() {
        if (!_flag_loaded_ui_manage_config)
        {
			_flag_loaded_ui_manage_config	= true;
		}
		
		// Example: with MaxPanelNumber 10 and 13 panels, i starts at 3, so up to three hidden
		// windows in the Create_Layout state are destroyed, scanning from index 0. At exactly 10
		// panels, i is 0 and nothing is destroyed.
		int nMax_CurrWnd_Out_Cnt = UjApplicationSetting.MaxPanelNumber;
		if( PanelPool.Count >= nMax_CurrWnd_Out_Cnt )
		{
			for( int i = PanelPool.Count - nMax_CurrWnd_Out_Cnt, j = 0 ; j < PanelPool.Count && i > 0 ; j++ )
			{
				if( PanelPool[j].WndClass == null )
					continue;

				if( PanelPool[j].WndClass.visible == false && PanelPool[j].WndClass.createstate == WndBase.eCreateState.Create_Layout )
				{
					if( !_ui_sustained_list.ContainsKey(MainBaseBehaviour.procMgr.curProcID) )
					{
						DeleCount++;
						PanelPool[j].WndClass.Destroy();
						i--;
					}
					else
					{
						if( !_ui_sustained_list[MainBaseBehaviour.procMgr.curProcID].Contains(PanelPool[j].Panelobj.name) )
						{
							DeleCount++;
							PanelPool[j].WndClass.Destroy();
							i--;
						}
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Only the head of DLList is polled, so downloads finish in queue order. A null bundle ends
	/// the window's creation with no panel. Otherwise, the asset named by the last path segment is
	/// pooled, the bundle is unloaded, and the window is finished with it.
	/// </summary>
	void IK_WaitDownloadPanel(System.Object args)
	{
		if(DLList[0].fetcher.IsDone())
		{
			if(DLList[0].fetcher.assetBundle == null)
			{
				UnityEngine.Debug.LogWarning(string.Format("AssetCacher::AddFetcherToCache: {0}, assetBundle is null.", DLList[0].fetcher.abFile));
				if(DLList[0].WndClass != null)
				{
					DLList[0].WndClass.DoCreate_End(null, DLList[0].hide);
				}
				DLList.RemoveAt(0);
			}
			else
			{
				CheckToReleaseUI();
				//名稱切圖不含路徑
				string loadName	= GetABName(DLList[0].panelname);
				_nowDLPanelName = loadName;
				GameObject go	= DLList[0].fetcher.assetBundle.Load(loadName, typeof(GameObject)) as GameObject;
				
				// A bundle without the panel still ends its window's creation, with no panel.
				if(go == null){
					Debug.LogError("go is null!");
				}
				else
				{
					NguiRequest		= null;
					PanelPool.Add(new Panel(go, DLList[0].WndClass));
				}
				DLList[0].fetcher.unload();

				if(DLList[0].WndClass != null)
				{
					DLList[0].WndClass.DoCreate_End(go, DLList[0].hide);
				}
				DLList.RemoveAt(0);
				
			}
			// When the queue empties, the invoke stops, IsLoadingBlock is cleared and a memory
			// release is requested.
			if(DLList.Count <= 0)
			{
				
				Main.Instance.IkUnRegInvoke("UIDownloading");
				IsLoadingBlock	= false;
				UjUtils.MemFree(UjUtils.eMemFree.DownloadFinish);


            }

        }
    }
	private AssetBundleRequest NguiRequest;
	//=========================================================================================
	public void AddUIPanel(string objName, bool hide, WndBase WndClass)
	{
		WndPanelManager(objName, hide, WndClass);
	}
	public void inst()
	{
		GameObject.Instantiate(PanelPool[0].Panelobj);
	}	
	private void WndPanelManager(string objName, bool hide, WndBase WndClass)
	{
		string path					= string.Empty;
		// A bare name is placed under DefaultNguiPath/gui_prefabs/, and queued downloads are
		// matched by that full path.
		if(objName.Contains(UjApplicationSetting.DefaultNguiPath) == false)
		{
			path = UjApplicationSetting.DefaultNguiPath + "/gui_prefabs/" + objName;
		}
		else
		{
			path = objName;
		}

		// A repeated path gives the pending entry a window only if it has none; no second download
		// starts.
		foreach(PanelFetcher pl in DLList)
		{
			if(pl.panelname.Equals(path))
			{
				if(pl.WndClass == null)
				{
					pl.WndClass	= WndClass;
					pl.hide			= hide;
				}
				else
				{
					UnityEngine.Debug.LogWarning(string.Format("{0} is already in DLList", pl.panelname));
				}
				return;
			}
		}
		
		//是否已載入panel
		Panel p = null;
		if(PanelPool != null && PanelPool.Count > 0)
			p = PanelPool.Find(pl => pl.Panelobj != null && pl.Panelobj.name.Equals(objName));
		if(p != null)
		{
			PanelPool.Remove(p);
			PanelPool.Add(p);
			if(p.WndClass != WndClass)
				p.WndClass = WndClass;
			
			WndClass.DoCreate_End((GameObject)p.Panelobj, hide);
		}
		else
		{
			string ver_holder_path			= string.Empty;
			if(objName.Contains(UjApplicationSetting.DefaultNguiPath) == false)
			{
				objName = UjApplicationSetting.DefaultNguiPath + "/gui_prefabs/" + objName;
			}
            ver_holder_path = AssetbundlePath.PatchHost + objName;
			DLList.Add(new PanelFetcher(objName, hide, new abFetcher(ver_holder_path, -1, false), WndClass));
			if(!Main.Instance.IkContain("UIDownloading"))
			{
				Main.Instance.IkRegInvoke(new RegInvokeData("UIDownloading", 0.01f, IK_WaitDownloadPanel));
			}

		}

		return;
	}

	/// <summary>
	/// Example: "ui/gui_prefabs/Login" gives "Login". A backslash is the separator only when no "/"
	/// is present, and a name with neither stays whole.
	/// </summary>
	public string GetABName(string name)
	{
		string strABname		= string.Empty;
		string slash			= string.Empty;
		int  SlashIndex		= 0;
		//看是abtools產的檔名編號符號是什麼
		if(name.Contains("/"))
		{
			slash				= "/";
		}
		else
		{
			//window is "\\"
			slash				= "\\";
		}
		SlashIndex				= name.LastIndexOf(slash);
		strABname				= name.Substring(SlashIndex + 1);

		return strABname;
	}

	public class Panel
	{
		public WndBase WndClass;
		public UnityEngine.Object Panelobj;	
		public Panel(UnityEngine.Object obj, WndBase wnd)
		{
			Panelobj			= obj;
			WndClass			= wnd;
		}
	};
	public class PanelFetcher
	{
		public PanelFetcher(string name,  bool h,abFetcher pfetcher, WndBase Wnd)
		{
			panelname	= name;
			fetcher		= pfetcher;
			WndClass	= Wnd;
			hide		= h;
		}
		public string panelname;
		public abFetcher fetcher;
		public WndBase WndClass;		
		public bool hide;
	}

	#region  ============> Unit14 static Singleton <============
	/// <summary>
	/// Holds the one shared instance.
	/// </summary>
	private class Soloist {
		internal static readonly UIMgr	instance = new UIMgr();
	}
	
	public static UIMgr	Instance { get { return Soloist.instance;} }
	#endregion
}
