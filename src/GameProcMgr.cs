/*
 * Runs the client's startup sequence and then owns the long-lived UI procedures. switchStep walks
 * the eStartStep chain (logo, loading, language list, site lookup, version, design tables,
 * resident procedures, game), and most steps end by starting a coroutine on Main.Instance or
 * handing over a callback that later calls switchStep for the next step. The resident procs
 * created along the way are kept in fields. post_SwitchProcess and the checkShow methods use them
 * so that player info, return and shortcut bars follow whichever proc is switched to. On a first
 * login CoInitGame preloads icon and audio bundles through preLoadFetcherList while driving the
 * startup loading bar, and a PlayerPrefs marker lets later launches skip that work. The remaining
 * public methods forward message boxes, overlays, reward windows and explore, PVP or boss entry to
 * those procs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EldaTor;
using LitJson;

/// <summary>
/// Concrete proc manager: V_createProc supplies the base class with proc instances by ID, and the
/// overridden switch and scene-transition hooks arrange the resident overlays around each proc
/// switch.
/// </summary>
public class GameProcMgr : GameProcMgrBase
{
	// 進入各階段時需initial的proc
	private ProcLogo _procLogo;
	/// <summary>
	/// Built once in initLoading and registered with AddRegularProc; it does not exist before the
	/// LOADING step, which is why the loading helpers test it for null.
	/// </summary>
	private ProcLoading _procLoading;
	private ProcWarningWnd _procWarningWnd;
	private ProcMsgBox _procMsgBox;
	/// <summary>
	/// Resident proc created by initResident, like _procReturn, _procDone, _procMallGold,
	/// _procShotcut, _procReward, _procAddmoney, _proccPressInfo and _procChatRoom; all of them
	/// stay null until the RESIDENT step.
	/// </summary>
	private ProcPlayerInfo _procPlayerInfo;
	private ProcReturn _procReturn;
	private ProcDone _procDone;
	private ProcWaiting _procWaiting;
	private ProcMallGold _procMallGold;
	private ProcShotcut _procShotcut;
	private ProcReward _procReward;
	private ProcAddmoney _procAddmoney;
	private ProcPressInfo _proccPressInfo;
	private ProcChatRoom _procChatRoom;
    /// <summary>
    /// Startup screen proc: set by initLoading, re-resolved through getProc or recreated by the
    /// version and login-failure handlers, destroyed on the test path of GAME and dropped by
    /// ReleaseFirstLoginUI. Several steps call it without a null check, so they assume LOADING has
    /// run.
    /// </summary>
    private ProcStartup _procStartup;

    /// <summary>
    /// Fetcher for the whole event bundle list; CoInitGame starts it before the audio batches and
    /// waits for it only after them, so it downloads alongside those batches.
    /// </summary>
    private DALMEBEXAbFetcher eventBundlePreLoadFetcher;
    /// <summary>
    /// Shared queue for WaitPreLoadFetcherListFinish: each batch appends its fetchers here, waits
    /// for all of them, then unloads them and clears the list, so it is empty between batches.
    /// </summary>
    private List<DALMEBEXAbFetcher> preLoadFetcherList = new List<DALMEBEXAbFetcher>();

	// 遊戲啟動階段流程
	public enum eStartStep
	{
		NONE = 0,
		LOGO = 1,
		LOADING = 2,
		LANGUAGE = 3,
		SITE = 4,
		VERSION = 5,
		DESIGN = 6,
		RESIDENT = 7,
		GAME = 8,
	};
	/// <summary>
	/// Written at the end of switchStep, after the case body has run. When a case synchronously
	/// reaches another switchStep call, such as VERSION without asset bundles going straight on to
	/// DESIGN, the inner step is recorded first and is then replaced by the outer one.
	/// </summary>
	private eStartStep _startStep;
	public eStartStep StartedStep
	{
		get { return _startStep; }
	}

	/// <summary>
	/// Last value given to showLoading. While it is true the scene-transition overrides leave the
	/// loading screen alone, so an explicit showLoading(true) keeps the screen up across proc
	/// switches until showLoading(false).
	/// </summary>
	private bool _controlShowLoading = false;

	public GameProcMgr(MonoBehaviour host)
		: base(host)
	{
		// Creation logging for procs, windows and the asset-bundle fetcher is turned on whenever
		// this manager is constructed.
		ProcBase.DebugShowProcCreate = true;
		WndBase.DebugShowWndCreate = true;
        UjAb.abFetcher.DebugWWW = true;
	}

	public void onAwakeGame()
	{
		// Starts the startup chain; each step triggers the next through callbacks or coroutines,
		// so this call returns long before the chain finishes.
		switchStep(eStartStep.LOGO);
	}

	public void onStartGame()
	{
		// Only asset-bundle builds jump to DESIGN here; other builds reach DESIGN through the
		// VERSION step of the chain that onAwakeGame started.
		if (UjApplicationSetting.IsLoadFromAssetBundle == true)
		{
			switchStep(eStartStep.DESIGN);
		}
	}

	public void onChangeVersion()
	{
		// Loaded tables and version-holder state are cleared first, so VERSION and the DESIGN step
		// after it load everything again.
		TableManager.clearAll();
		AbVersionHolder.Instance.Reset();

        // An already cached Startup proc is kept, and one still registered with the base manager
        // is reused; a new one is created only when neither exists, because later steps report
        // progress and the version label through it.
        if (_procStartup == null)
        {
            ProcStartup tempStartup = getProc(eProcID.Startup) as ProcStartup;
            if (tempStartup != null)
            {
                _procStartup = tempStartup;
            }
            else
            {
                _procStartup = createProc(eProcID.Startup) as ProcStartup;
                _procStartup.Proc_Create(null);
            }
        }

        switchStep(eStartStep.VERSION);
	}

	public void onLineLinkFail()
	{
		// Stored preferences are cleared first, and then a Startup proc is found or created so it
		// can go back to its login view.
		Main.Instance.ClearPlayerPrefs();
		Debug.Log("[LINE] onLineLinkFail !!");

		// A Startup proc still registered with the base manager takes precedence over the cached
		// field, and the field is then pointed at it so later steps use the same instance.
		ProcStartup tempStartup = getProc(eProcID.Startup) as ProcStartup;
		if (tempStartup == null)
		{
			if (_procStartup == null)
			{
				Debug.Log("[LINE] onLineLinkFail : _procStartup = null");
				_procStartup = createProc(eProcID.Startup) as ProcStartup;
				_procStartup.Proc_Create(null);
			}
			_procStartup.gotoLogin();
		}
		else
		{
			tempStartup.gotoLogin();
			_procStartup = tempStartup;
		}
	}

	public void onBelugaLoginFail()
	{
		Debug.Log("[Beluga] onBelugaLoginFail !!");

		ProcStartup tempStartup = getProc(eProcID.Startup) as ProcStartup;
		// The waiting overlay is hidden before the startup proc is resolved, because no step
		// switch happens here to take it down.
		MainBaseBehaviour.procMgr.showWaiting(false);
		if (tempStartup == null)
		{
			if (_procStartup == null)
			{
				Debug.Log("[Beluga] onBelugaLoginFail : _procStartup = null");
				_procStartup = createProc(eProcID.Startup) as ProcStartup;
				_procStartup.Proc_Create(null);
			}
		}
		else
		{
			_procStartup = tempStartup;
		}

		// _procStartup is non-null here on every branch: it came from getProc, was already cached,
		// or was created just above.
		_procStartup.HideLoadingBar(true);
	}

	public delegate void changeLanguageHandler();
	public void onChangeLanguage(String langDef, changeLanguageHandler handler)
	{
		// An unknown language definition changes nothing: the warning is logged and neither the
		// waiting overlay nor the table reload starts.
		bool success = LanguageMgr.instance.setLanguageDef(langDef);
		if (success == false)
		{
			Debug.LogWarning(string.Format("set language:{0} is fail!!", langDef));
			return;
		}

		// The waiting overlay stays up until waitLoadingLanguageDesign has reloaded the design
		// tables in the new language.
		MainBaseBehaviour.procMgr.showWaiting(true);

        // 清字串
        TableManager.changeLanguage(Main.Instance);
		TableManager.loadSysTable(Main.Instance);
        // Design tables load over several frames, so the rest of the switch runs in a coroutine,
        // and handler is called only when that coroutine reaches its end.
        Main.Instance.StartCoroutine(waitLoadingLanguageDesign(handler));
	}

	IEnumerator waitLoadingLanguageDesign(changeLanguageHandler handler)
	{
		// loadDesign is polled once per frame until it returns true.
		while (TableManager.loadDesign(Main.Instance) == false)
		{
			yield return 0;
		}
		
		MainBaseBehaviour.procMgr.showWaiting(false);

		// 清一次記憶體
		Mars.UjUtils.MemFree(Mars.UjUtils.eMemFree.UNLOADED_ASSET);
		
		// 顯示UI文字部分
        if (_procStartup != null)
        {
            // Every proc that shows text is relabelled, in this order: the startup screen, the
            // current proc, then the resident procs, because all of them still hold strings from
            // the old language.
            _procStartup.ProcessLabel();
        }

		if (curProc != null)
		{
			curProc.ProcessLabel();
		}
		processResidentLabel();

        // The server is told about the new language only once loading has finished; during startup
        // only the local preference below is saved.
        if (DefConst.loadState == DefConst.LOAD_STATE_FINISH)
        {
            NetRequest.instance.requestLanguage(LanguageMgr.instance.getLanguageDef());
        }

        LanguageMgr.instance.savePlayerPrefLanguageDef(LanguageMgr.instance.getLanguageDef());

		// handler may be null; when set it is called last, after the labels, the server request
		// and the saved preference are all updated.
		if (handler != null)
		{
			handler.Invoke();
		}
	}

	/// <summary>
	/// Calls ProcessLabel on each resident proc that exists and skips the ones initResident has not
	/// created yet, so it can also run before the RESIDENT step.
	/// </summary>
	private void processResidentLabel()
	{
        //Common
		if (_procPlayerInfo != null)
		{
			_procPlayerInfo.ProcessLabel();
		}

		if (_procMallGold != null)
		{
			_procMallGold.ProcessLabel();
		}

		//in game
		if (_procShotcut != null)
		{
			_procShotcut.ProcessLabel();
		}
	
		if (_procReward != null)
		{
			_procReward.ProcessLabel();
		}

		//unknown
		if (_procAddmoney != null)
		{
			_procAddmoney.ProcessLabel();
		}

		if (_proccPressInfo != null)
		{
			_proccPressInfo.ProcessLabel();
		}

		if (_procChatRoom != null)
		{
			_procChatRoom.ProcessLabel();
		}
	}

	private void switchStep(eStartStep step)
	{
		// Each case starts one step, and most steps finish asynchronously and call switchStep
		// again from a callback or coroutine. The loading bar values 0.1, 0.2, 0.3, 0.5 and 0.6
		// mark the steps, and CoInitGame continues the bar from 0.60 to 0.99.
		switch (step)
		{
			case eStartStep.LOGO:
				initLogo();
				break;
			case eStartStep.LOADING:
				initLoading();
				break;
			case eStartStep.LANGUAGE:
                SetStartupLoadingValue(0.1f);
				initLanguage();
				break;
			case eStartStep.SITE:
                SetStartupLoadingValue(0.2f);
				initSite();
				break;
			case eStartStep.VERSION:
                SetStartupLoadingValue(0.3f);

                // Without asset bundles there is no version holder to load, so a nested call moves
                // straight on to DESIGN.
                if (UjApplicationSetting.IsLoadFromAssetBundle == true)
				{
					initVersionHolder();
				}
				else
				{
					switchStep(eStartStep.DESIGN);
				}
				break;
			case eStartStep.DESIGN:
                SetStartupLoadingValue(0.5f);
				initDesign();
				break;
			case eStartStep.RESIDENT:
                SetStartupLoadingValue(0.6f);
                initResident();
				break;
			case eStartStep.GAME:  //Init all process & materials that should load before the game started
				// A null GameTestSetting.Instance means a normal launch, which resumes push
				// notifications, registers the device when a NotificationBehaviour is present and
				// runs CoInitGame. Otherwise the test path marks client testing, destroys the
				// startup proc and enters the configured stage with no preloading.
				if (GameTestSetting.Instance == null) // Normal case
				{
                    // 啟動推播
                    TitanStack.AndroidBinding.ResumeLibrary();
                    if (Main.Instance.gameObject.GetComponent<NotificationBehaviour>() != null)
						Main.Instance.gameObject.GetComponent<NotificationBehaviour>().RegisterDevice();
					
					Main.Instance.StartCoroutine(CoInitGame());

				}
				else // for Test Project ONLY
				{
					Main.Instance.IsClientTesting = true;
                    if (_procStartup != null)
                    {
                        _procStartup.Proc_Destroy();
                        _procStartup = null;
                    }

					// The test path sets asset-bundle loading itself because CoInitGame, which
					// normally sets it, is skipped.
					UFXResManager.LoadByState = UFXResManager.LoadBy.AssetBundle;
                    startExplore(0, GameTestSetting.Instance.stageName, InGameExploreMode.Normal);
				}
				break;
		}
		_startStep = step;
	}

	#region LOGO
	private void initLogo()
	{
        // With the second splash disabled, playLogoHandler is called directly, so LOADING starts
        // synchronously inside switchStep(LOGO).
        if (PackageConfig.enableSplash2)
        {
            // The logo proc is built once, hidden and registered, and playLogo receives
            // playLogoHandler as its completion callback.
            if (_procLogo == null)
            {
                _procLogo = createProc(eProcID.Logo) as ProcLogo;
                _procLogo.Proc_Create(null);
                _procLogo.visible = false;

                AddRegularProc(eProcID.Logo, _procLogo);
            }
            _procLogo.playLogo(playLogoHandler);
        }
        else
        {
            playLogoHandler();
        }
	}

	private void playLogoHandler()
	{
		// The logo proc is destroyed once it has played, so _procLogo is null again after this
		// step.
		if (_procLogo != null)
		{
			_procLogo.Proc_Destroy();
			_procLogo = null;
		}

		switchStep(eStartStep.LOADING);
	}
	#endregion

	#region LOADING
	private void initLoading()
	{
        // Unlike the procs below, Startup is created every time this step runs and replaces
        // whatever _procStartup held.
        _procStartup = createProc(eProcID.Startup) as ProcStartup;
        _procStartup.Proc_Create(null);

		// The loading and message-box procs start hidden; from here on showLoading and the
		// showMsgBox family can display something.
		if (_procLoading == null)
		{
			_procLoading = createProc(eProcID.Loading) as ProcLoading;
			_procLoading.Proc_Create(null);
			_procLoading.visible = false;

			AddRegularProc(eProcID.Loading, _procLoading);
		}
	
		if (_procMsgBox == null)
		{
			_procMsgBox = createProc(eProcID.MsgBox) as ProcMsgBox;
			_procMsgBox.Proc_Create(null);
			_procMsgBox.visible = false;

			AddRegularProc(eProcID.MsgBox, _procMsgBox);
		}

		if (_procWaiting == null)
		{
			_procWaiting = createProc(eProcID.Waiting) as ProcWaiting;
			_procWaiting.Proc_Create(null);

			AddRegularProc(eProcID.Waiting, _procWaiting);
		}

		// LANGUAGE starts only after the startup proc's touch-screen effect has finished, checked
		// once per frame.
		Main.Instance.StartCoroutine(WaitForTouchScreenEffectFinished());
	}

	IEnumerator WaitForTouchScreenEffectFinished()
	{
		while (_procStartup.IsEffectPlaying())		
			yield return 0;

		switchStep(eStartStep.LANGUAGE);
	}

    /// <summary>
    /// Progress goes to the startup bar; when no startup proc exists, for example after the test
    /// path destroyed it or ReleaseFirstLoginUI dropped it, only a warning is logged.
    /// </summary>
    void SetStartupLoadingValue(float targetValue)
    {
        if (_procStartup != null)
            _procStartup.SetLoadingBarValue(targetValue);
        else
            Debug.LogWarning("_procStartup = null in SetStartupLoadingValue() " + targetValue);
    }
	#endregion

	#region LANGUAGE
	private void initLanguage()
	{
		// loadLanguageList runs as a coroutine and calls loadLanguageListHandler when it is done,
		// which moves on to SITE.
		Main.Instance.StartCoroutine(LanguageMgr.instance.loadLanguageList(loadLanguageListHandler));
	}

	private void loadLanguageListHandler()
	{
        // System strings are loaded before SITE, whose failure message boxes read their text with
        // GetSysString.
        TableManager.loadSysTable(Main.Instance);
		if (_procStartup != null) {
			_procStartup.updateLanguageBtn ();
		}
		switchStep(eStartStep.SITE);
	}
	#endregion

	#region SITE
	private void initSite()
	{
        // 不更新首頁，改更新版本比較實在
        Main.Instance.StartCoroutine(waitSite());
    }

    IEnumerator waitSite()
    {
        // The start page UI is shown and held for one second before the site request, including in
        // builds that skip the request.
        _procStartup.ShowStartPageUI();
        _procStartup.LoadUIStartPageUIText();

        yield return new WaitForSeconds(1);

        // Builds that do not load asset bundles have no site to query; they go to VERSION, which
        // forwards them on to DESIGN.
        if (UjApplicationSetting.IsLoadFromAssetBundle == false)
        {
            switchStep(eStartStep.VERSION);
            yield break;
        }

        // 下載 www dotjsp  
        WWWForm form = new WWWForm();
        // The form posts the APK version, a 1 or 0 third-party-only flag and the package name.
        form.AddField("ver", AbVersionHolder.Apk_Version);

        form.AddField("thirdParty", UjApplicationSetting.OnlyThirdParty ? 1 : 0);
        form.AddField("package", PackageConfig.packageName);

        // 檢查是否有新版本
        DateTime dt = DateTime.Now;

        string verCheckURL = UjApplicationSetting.SitePath;
        // A query suffix built from the current file time makes every request URL different; the
        // error logs print verCheckURL, which lacks that suffix.
        string cacheCheck = UjApplicationSetting.SitePath + "?=" + dt.ToFileTime().ToString();

        Debug.Log( cacheCheck + " ver:"+AbVersionHolder.Apk_Version);

        // A WWW built with a form sends a POST. error is checked right away and again after
        // completion, and either failure shows a message box and ends the coroutine without
        // switching step, so startup stays at SITE.
        WWW wwwVH = new WWW(cacheCheck, form);

        //增加錯誤判斷, phone有時會產生exception error
        //因為是檢查,所以有失敗就直接跳出
        if (wwwVH.error != null)
        {
            Debug.LogError("download error! url=" + verCheckURL + ", error=" + wwwVH.error);

            showMsgBox(string.Empty, TableManager.GetSysString(10021), TableManager.GetSysString(1001));

            yield break;
        }

        // The request is polled once per frame until it completes.
        while (!wwwVH.isDone)
            yield return 1;

        if (wwwVH.error != null)
        {
            Debug.LogError("download error! url=" + verCheckURL + ", error=" + wwwVH.error);

            showMsgBox(string.Empty, TableManager.GetSysString(10021), TableManager.GetSysString(1001));

            yield break;
        }

        if (wwwVH.isDone)
        {
            // An empty body skips parsing, but the request is still disposed and the step still
            // moves on to VERSION.
            if (wwwVH.text.Length > 0)
            {
                JsonData jd = JsonMapper.ToObject(wwwVH.text);

                // A response with an err key shows its text, adding the URL only in Develop mode,
                // and leaves the redirect settings untouched; the step still proceeds to VERSION
                // afterwards.
                if (jd.ContainsKey("err"))
                {
                    string err = (string)jd["err"]; //something wrong

                    if (gDefines.GameMode == gDefines.eGameMode.Develop)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "content error!\n url=" + verCheckURL + ", error=" + err);
                    }
                    else
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "content error!\n error=" + err);
                    }
                }
                else
                {
                    // www url, login url, ability ver url, assetbundle url, dotjsp url
                    UjApplicationSetting.redirectLoginPath = getContent(jd, "LoginPath");
                    // getContent returns an empty string for a missing or empty key, so an absent
                    // entry sets the matching field to empty.
                    UjApplicationSetting.redirectVerCheckPath = getContent(jd, "VerCheckPath");
                    UjApplicationSetting.redirectPatchHost = getContent(jd, "PatchHost");
                    // isRC becomes true only for the exact string "1"; a missing key gives an
                    // empty string and therefore false.
                    if (getContent(jd, "RC") == "1")
                    { 
                        gDefines.isRC = true;
                    }
                    else
                    {
                        gDefines.isRC = false;
                    }
                    NetResend.instance.upgradePath = getContent(jd, "UpgradePath");



                    Debug.Log("LoginPath:" + UjApplicationSetting.redirectLoginPath + " VerCheckPath:" + UjApplicationSetting.redirectVerCheckPath +
                        " PatchHost:" + UjApplicationSetting.redirectPatchHost + " UpgradePath:" + NetResend.instance.upgradePath);

                    // set ab url
                    AssetbundlePath.resetPatchHost();
                    // The asset-bundle patch host is reset and then assigned from
                    // UjApplicationSetting.PatchHost after the redirect fields above have been
                    // written.
                    AssetbundlePath.PatchHost = UjApplicationSetting.PatchHost;
                    Debug.Log(string.Format("AssetbundlePath.PatchHost = `{0}`", AssetbundlePath.PatchHost));
                }

                Debug.LogWarning("DownloadSite complete");
            }

            wwwVH.Dispose();

            switchStep(eStartStep.VERSION);
        }
    }

    /// <summary>
    /// Reads an optional string member of the site JSON: a missing key and an empty value both give
    /// string.Empty. The value uses LitJson's explicit string cast, so the key is expected to hold
    /// a JSON string.
    /// </summary>
    private string getContent(JsonData jd, string key)
    {
        if (jd.ContainsKey(key) == false)
        {
            return string.Empty;
        }

        string content = (string)jd[key];
        
        if (content.Length > 0)
        {
            return content;
        }
        else
        {
            return string.Empty;
        }
    }
#endregion

	#region VERSION
	private void initVersionHolder()
	{
		// 啟動APK下載AB的線，直接傳遞參數，並進入流程，不用等return
		WWWForm form = new WWWForm();
		// The same version and package fields as the site request, without the third-party flag.
		form.AddField("ver", AbVersionHolder.Apk_Version);
        form.AddField("package", PackageConfig.packageName);

        // Three coroutines start together and none of them is awaited here. init receives
        // completeVersionHolder and ignoreCheckVersion as callbacks, DownloadProcess receives
        // hideLoading, and AssignMgrProcess runs alongside them.
        Main.Instance.StartCoroutine(AbVersionHolder.Instance.init(completeVersionHolder, ignoreCheckVersion, form));
		Main.Instance.StartCoroutine(AbVersionHolder.Instance.DownloadProcess(null, hideLoading, null));
		Main.Instance.StartCoroutine(Main.Instance.AssignMgrProcess(null));
	}

	private void hideLoading()
	{
		// A dialog appears only when the version holder recorded an error; a clean finish shows
		// nothing.
		if (AbVersionHolder.Instance.ErrorMsg != null)
		{
			//打開對話框
			showMsgBox(string.Empty, "Initialization version error,\nPlease try again later!!", "OK");
        }
	}

	private void completeVersionHolder()
	{
        if (_procStartup != null)
        {
            _procStartup.setVersion(AbVersionHolder.Apk_Version + "."+AbVersionHolder.VerHolder_Version);
        }
    }

    // 讓client version大於server version時
    // 不做比對，讓有些版本驗證過，但又腳特別塞，讓他過
    private bool ignoreCheckVersion(String clientVersion, String serverVersion)
    {
		// Both versions must split into exactly three dot-separated parts, otherwise a message box
		// names the bad string and false is returned. Only the third part is compared: client
		// "1.2.5" against server "1.4.3" gives true because 5 >= 3, while "1.2.3" against "1.2.7"
		// gives false. Convert.ToInt32 throws FormatException if that part is not a number.
		string[] cliVer = clientVersion.Split('.');
		string[] serVer = serverVersion.Split('.');

		if (cliVer.Length != 3)
		{
			showMsgBox(string.Empty, "client[" + clientVersion + "] version format error!!");
			return false;
		}

		if (serVer.Length != 3)
		{
			showMsgBox(string.Empty, "server[" + serverVersion + "] version format error!!");
			return false;
		}

		if (Convert.ToInt32(cliVer[2]) < Convert.ToInt32(serVer[2]))
		{
			return false;
		}

        return true;
    }
    #endregion

	#region DESIGN
	private void initDesign()
	{
		// A failed table download leaves bErrorMsg set; a retry first stops every coroutine on
		// Main and clears the tables, so loading starts again from nothing.
		if (StaticTableManager.bErrorMsg != string.Empty)
		{
			Main.Instance.StopCoroutineAll();
			TableManager.clearAll();
		}

        // Table downloads run their coroutines on Main.
        StaticTableManager.DownloadMono = Main.Instance;

		Main.Instance.StartCoroutine(waitLoadingDesign());
    }

	/// <summary>
	/// Retry callback for the download-failure dialog: it ignores its argument list and starts the
	/// whole DESIGN step again.
	/// </summary>
	private void initDesignAgainEvent(ArrayList args)
	{
		initDesign();
	}

    IEnumerator waitLoadingDesign()
    {
        // When Unity's cache is in use, table downloads wait until Caching.ready is true.
        if (AppConfig.Use_Unity_Cache == 1) {
            while (!Caching.ready)
            {
                yield return 0;
            }
        }

		bool bDownloadFail = false;
        // loadDesign is polled once per frame. A non-empty bErrorMsg ends the loop, offers a retry
        // dialog wired to initDesignAgainEvent and exits without moving on, so only a successful
        // load reaches RESIDENT.
        while (TableManager.loadDesign(Main.Instance) == false)
		{
			if (StaticTableManager.bErrorMsg != string.Empty)
			{
				bDownloadFail = true;

				Debug.LogWarning(StaticTableManager.bErrorMsg);

				// 這時Loading且有Loading的進度框
				// 提示是否要重試
				showMsgBox(
					string.Empty, 
					TableManager.GetSysString(10022),
					TableManager.GetSysString(1001),
					initDesignAgainEvent);
				break;
			}

            yield return 0;
        }

		if (bDownloadFail == true)
		{
			yield break;
		}

        Debug.LogWarning("LoadingDesign complete");

        // 清一次記憶體
		Mars.UjUtils.MemFree(Mars.UjUtils.eMemFree.UNLOADED_ASSET);

        switchStep(eStartStep.RESIDENT);
    }
	#endregion

	#region RESIDENT
	private void initResident()
	{
        // The startup screen is relabelled now that the design tables have loaded.
        if(_procStartup != null)
        {
            _procStartup.ProcessLabel();
        }
		// 進入遊戲時的常駐Procedures
		if (_procPlayerInfo == null)
		{
			// Each resident proc is built at most once, started hidden and registered with
			// AddRegularProc, so a repeated RESIDENT step reuses the existing instances;
			// checkResident decides their visibility on later proc switches.
			_procPlayerInfo = createProc(eProcID.PlayerInfo) as ProcPlayerInfo;
			_procPlayerInfo.Proc_Create(null);
			_procPlayerInfo.visible = false;

			AddRegularProc(eProcID.PlayerInfo, _procPlayerInfo);
		}

		if (_procReturn == null)
		{
			_procReturn = createProc(eProcID.Return) as ProcReturn;
			_procReturn.Proc_Create(null);
			_procReturn.visible = false;
			AddRegularProc(eProcID.Return, _procReturn);
		}

		if (_procDone == null)
		{
			_procDone = createProc(eProcID.Done) as ProcDone;
			_procDone.Proc_Create(null);
			_procDone.visible = false;

			AddRegularProc(eProcID.Done, _procDone);
		}

		if (_procMallGold == null)
		{
			_procMallGold = createProc(eProcID.MallGold) as ProcMallGold;
			_procMallGold.Proc_Create(null);
			_procMallGold.visible = false;

			AddRegularProc(eProcID.MallGold, _procMallGold);
		}

		if (_procShotcut == null)
		{
			_procShotcut = createProc(eProcID.Shortcut) as ProcShotcut;
			_procShotcut.Proc_Create(null);
			_procShotcut.visible = false;

			AddRegularProc(eProcID.Shortcut, _procShotcut);
		}

		if (_procReward == null)
		{
			_procReward = createProc(eProcID.Reward) as ProcReward;
			_procReward.Proc_Create(null);
			_procReward.visible = false;

			AddRegularProc(eProcID.Reward, _procReward);
		}

		if (_procAddmoney == null)
		{
			_procAddmoney = createProc(eProcID.Addmoney) as ProcAddmoney;
			_procAddmoney.Proc_Create(null);
			_procAddmoney.visible = false;

			AddRegularProc(eProcID.Addmoney, _procAddmoney);
		}

		if (_proccPressInfo == null)
		{
			_proccPressInfo = createProc(eProcID.PressInfo) as ProcPressInfo;
			_proccPressInfo.Proc_Create(null);
			_proccPressInfo.visible = false;

			AddRegularProc(eProcID.PressInfo, _proccPressInfo);
		}

		if (_procChatRoom == null)
		{
			_procChatRoom = createProc(eProcID.ChatRoom) as ProcChatRoom;
			_procChatRoom.Proc_Create(null);
			_procChatRoom.visible = false;

			AddRegularProc(eProcID.ChatRoom, _procChatRoom);
		}

		// GAME follows synchronously once every resident proc exists.
		switchStep(eStartStep.GAME);
	}
	#endregion

	#region GAME
	// 首次登入才會跑進這
	public IEnumerator CoInitGame()
	{
		// The resource loading mode is set first; the test path, which skips this coroutine, sets
		// the same mode itself.
		UFXResManager.LoadByState = UFXResManager.LoadBy.AssetBundle;
        if (MagicResMgr.Instance.ReadyToUseUFX) {
        }
		// The PlayerPrefs marker means these bundles were already preloaded in an earlier session,
		// so the bar jumps to 0.99 with no downloads. The marker is written by
		// ReleaseFirstLoginUI, not by this coroutine.
		if (CheckPreLoadFinished())
		{
            SetStartupLoadingValue(0.99f);
		}
		else
		{
            if (_procStartup != null)
            {
                _procStartup.HideLoadingBar(false);
            }

            #region rc explore => load bundle(pc.bundle) ticket,bundle content can be found in /PatchHarbor/_Resource/Characters/cha
			// Head icon groups from every model row are gathered without duplicates, since many
			// models share a group, and fetched as the first batch, which fills the bar from 0.60
			// to 0.62.
			string groupName = string.Empty;

            List<string> groupNameList = new List<string>();
			ModelTable modelTable = (ModelTable)TableManager.GetTable<ModelTable>();
			Dictionary<uint, ModelRow>.KeyCollection modelTableKeys = modelTable.GetAllID();
			ModelRow modelData = null;
			foreach (uint id in modelTableKeys)
			{
				modelData = TableManager.GetItem<ModelTable, ModelRow>(id);

				groupName = IconLoader.GetHeadGroupName(modelData.faceIcon);

				if (groupNameList.Contains(groupName) == false)
				{
					groupNameList.Add(groupName);
				}
			}
			
			// WaitPreLoadFetcherListFinish clears groupNameList, so each later batch starts empty
			// and duplicates are removed only within a batch.
			yield return Main.Instance.StartCoroutine(WaitPreLoadFetcherListFinish(groupNameList, AssetbundlePath.iconPath, 0.60f, 0.62f));
			
			// 技能會有重複的圖 這邊規劃不要有太多次UI
			ActiveSkillTable activeTable = (ActiveSkillTable)TableManager.GetTable<ActiveSkillTable>();
			// Skill icon groups from active and then passive skills, skipping rows whose iconIDStr
			// is "-1", make up the 0.62 to 0.65 batch.
			Dictionary<uint, ActiveSkillRow>.KeyCollection activeTableKeys = activeTable.GetAllID();
			ActiveSkillRow activeRow = null;
			foreach (uint id in activeTableKeys)
			{
				activeRow = TableManager.GetItem<ActiveSkillTable, ActiveSkillRow>(id);
				
				if (activeRow.iconIDStr != "-1")
				{
					groupName = IconLoader.GetSkillGroupName(activeRow.iconIDStr);
				
					if (groupNameList.Contains(groupName) == false)
					{
						groupNameList.Add(groupName);
					}
				}
			}

			PassiveSkillTable passiveTable = (PassiveSkillTable)TableManager.GetTable<PassiveSkillTable>();
			Dictionary<uint, PassiveSkillRow>.KeyCollection passiveTableKeys = passiveTable.GetAllID();
			PassiveSkillRow passiveRow = null;
			foreach (uint id in passiveTableKeys)
			{
				passiveRow = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>(id);
				
				if (passiveRow.iconIDStr != "-1")
				{
					groupName = IconLoader.GetSkillGroupName(passiveRow.iconIDStr);

					if (groupNameList.Contains(groupName) == false)
					{
						groupNameList.Add(groupName);
					}
				}
			}
			
			yield return Main.Instance.StartCoroutine(WaitPreLoadFetcherListFinish(groupNameList, AssetbundlePath.iconPath, 0.62f, 0.65f));

			// Item and lottery icon groups together make up the 0.65 to 0.70 batch.
			ItemTable itemTable = TableManager.GetTable<ItemTable>();
			Dictionary<uint, ItemRow>.KeyCollection itemTableKeys = itemTable.GetAllID();
			ItemRow itemRow = null;
			foreach (uint id in itemTableKeys)
			{
				itemRow = TableManager.GetItem<ItemTable, ItemRow>(id);
				
				groupName = IconLoader.GetItemGroupName(itemRow.iconID);
			
				if (groupNameList.Contains(groupName) == false)
				{
					groupNameList.Add(groupName);
				}
			}

			LotteryTable lotteryTable = TableManager.GetTable<LotteryTable>();
			Dictionary<uint, LotteryRow>.KeyCollection lotteryTableKeys = lotteryTable.GetAllID();
			LotteryRow lotteryRow = null;
			foreach (uint id in lotteryTableKeys)
			{
				lotteryRow = TableManager.GetItem<LotteryTable, LotteryRow>(id);
				
				groupName = IconLoader.GetHeroDoorGroupName(lotteryRow.iconID);
				
				if (groupNameList.Contains(groupName) == false)
				{
					groupNameList.Add(groupName);
				}
			}
			
			yield return Main.Instance.StartCoroutine(WaitPreLoadFetcherListFinish(groupNameList, AssetbundlePath.iconPath, 0.65f, 0.70f));

			// Activity icons and announcement images both go through GetActivityGroupName and make
			// up the 0.70 to 0.75 batch.
			ActivityTable activityTable = TableManager.GetTable<ActivityTable>();
			Dictionary<uint, ActivityRow>.KeyCollection activityTableKeys = activityTable.GetAllID();
			ActivityRow activityRow = null;
			foreach (uint id in activityTableKeys)
			{
				activityRow = TableManager.GetItem<ActivityTable, ActivityRow>(id);
				
				groupName = IconLoader.GetActivityGroupName(activityRow.icon);

				if (groupNameList.Contains(groupName) == false)
				{
					groupNameList.Add(groupName);
				}
			}

			AnnounceTable announceTable = TableManager.GetTable<AnnounceTable>();
			Dictionary<uint, AnnounceRow>.KeyCollection announceTableKeys = announceTable.GetAllID();
			AnnounceRow announceRow = null;
			foreach (uint id in announceTableKeys)
			{
				announceRow = TableManager.GetItem<AnnounceTable, AnnounceRow>(id);
				
				groupName = IconLoader.GetActivityGroupName(announceRow.image);
				
				if (groupNameList.Contains(groupName) == false)
				{
					groupNameList.Add(groupName);
				}
			}

			yield return Main.Instance.StartCoroutine(WaitPreLoadFetcherListFinish(groupNameList, AssetbundlePath.iconPath, 0.70f, 0.75f));
						
			// 事件bundle比較特別 需要下載整個bundle list
			eventBundlePreLoadFetcher = new DALMEBEXAbFetcher(AssetbundlePath.GameEventPath + "Events");
			
			// 要有點時間才會把event bundle丟到init list
			
			// 音效沒SE在改動 比較好載完記憶會比較少一點 減少peak
			groupNameList.Clear();

			// Audio groups come from twelve fixed sound names in two batches of six, 0.75 to 0.80
			// and then 0.80 to 0.95. The event-bundle fetcher created above keeps downloading
			// while these batches run.
			groupName = GameAudioLoader.GetGroupName("a2d_blade_001");
			
			if (groupNameList.Contains(groupName) == false)
			{
				groupNameList.Add(groupName);
			}

			groupName = GameAudioLoader.GetGroupName("a2d_elec_001");
			
			if (groupNameList.Contains(groupName) == false)
			{
				groupNameList.Add(groupName);
			}

			groupName = GameAudioLoader.GetGroupName("a2d_energy_001");
			
			if (groupNameList.Contains(groupName) == false)
			{
				groupNameList.Add(groupName);
			}

			groupName = GameAudioLoader.GetGroupName("a2d_fire_001");
			
			if (groupNameList.Contains(groupName) == false)
			{
				groupNameList.Add(groupName);
			}

			groupName = GameAudioLoader.GetGroupName("a2d_ground_001");
			
			if (groupNameList.Contains(groupName) == false)
			{
				groupNameList.Add(groupName);
			}

			groupName = GameAudioLoader.GetGroupName("a2d_Impact_001");
			
			if (groupNameList.Contains(groupName) == false)
			{
				groupNameList.Add(groupName);
			}
			
			yield return Main.Instance.StartCoroutine(WaitPreLoadFetcherListFinish(groupNameList, AssetbundlePath.audioPath, 0.75f, 0.80f));
			
			// groupNameList was emptied by the previous call, so this line starts the second audio
			// batch.
			groupName = GameAudioLoader.GetGroupName("a2d_others_001");
			
			if (groupNameList.Contains(groupName) == false)
			{
				groupNameList.Add(groupName);
			}

			groupName = GameAudioLoader.GetGroupName("a2d_skill001_1");
			
			if (groupNameList.Contains(groupName) == false)
			{
				groupNameList.Add(groupName);
			}

			groupName = GameAudioLoader.GetGroupName("a2d_thunder_001");
			
			if (groupNameList.Contains(groupName) == false)
			{
				groupNameList.Add(groupName);
			}

			groupName = GameAudioLoader.GetGroupName("a2d_water_001");
			
			if (groupNameList.Contains(groupName) == false)
			{
				groupNameList.Add(groupName);
			}

			groupName = GameAudioLoader.GetGroupName("a2d_wind_001");
			
			if (groupNameList.Contains(groupName) == false)
			{
				groupNameList.Add(groupName);
			}

			groupName = GameAudioLoader.GetGroupName("a2d_monster_001");
			
			if (groupNameList.Contains(groupName) == false)
			{
				groupNameList.Add(groupName);
			}
			
			yield return Main.Instance.StartCoroutine(WaitPreLoadFetcherListFinish(groupNameList, AssetbundlePath.audioPath, 0.80f, 0.95f));
			#endregion
			
			#region Wait sth work

			// After the batches the coroutine also waits, once per frame, for the character model
			// generator and the event bundle. The event fetcher is then unloaded and its reference
			// cleared, leaving ForceUnloadPreloadFetcher nothing of it to release.
			while (ChaModelGenerator.ReadyToUse == false)
			{
				yield return 0;
			}

			while (eventBundlePreLoadFetcher.IsDone() == false)
			{
				yield return 0;
			}
			eventBundlePreLoadFetcher.unload();
			eventBundlePreLoadFetcher = null;
			#endregion

			// Unloaded assets are freed once every preload fetcher has been unloaded.
			Mars.UjUtils.MemFree(Mars.UjUtils.eMemFree.UNLOADED_ASSET);

			SetStartupLoadingValue(0.99f);
		}

		// A normal launch ends by hiding the startup bar and the loading screen; a client-testing
		// run switches to Home instead.
		if (Main.Instance.IsClientTesting == false)
		{
            if (_procStartup != null)
            {
                _procStartup.HideLoadingBar(true);
            }
            showLoading(false);
		}
		else
		{
			switchToProc(eProcID.Home, null);
		}
	}

	/// <summary>
	/// Starts one fetcher per non-empty name (path plus name, not marked important) in the shared
	/// preLoadFetcherList, and empties the caller's list. It then polls every frame until all
	/// fetchers are done, moving the startup bar from startBarValue toward endBarValue in
	/// proportion to the finished ones, and finally unloads them and clears the shared list.
	/// </summary>
	private IEnumerator WaitPreLoadFetcherListFinish(List<string> bundleNameList, string bundlePath, float startBarValue, float endBarValue)
	{
		for (int i = 0; i < bundleNameList.Count; i++)
		{
			// Empty group names add no fetcher.
			if (string.IsNullOrEmpty(bundleNameList[i]))
				continue;

			DALMEBEXAbFetcher fetcher = new DALMEBEXAbFetcher(bundlePath + bundleNameList[i]);
			fetcher.IsImportant = false;

			preLoadFetcherList.Add(fetcher);
		}
		bundleNameList.Clear();

		int index = 0;
		int fetcherTotalCount = preLoadFetcherList.Count;
		float curFinishCount = 0f;
		float percent = 0f;
		float deltaPrecent = endBarValue - startBarValue;
		// 加上去的bundle得要一個一個跑，但前面4個顆等檢驗現在不太需要管
		int curDownloadCount = 0;
		// Each pass counts finished fetchers in order but stops at the second unfinished one, so
		// fetchers after it are not counted that frame. Example: with 10 fetchers where the first
		// 3 are done and the 4th and 5th are pending, the scan stops at the 5th, percent is 0.3,
		// and a 0.60 to 0.62 range gives the bar 0.606. The loop ends only when all 10 are done.
		while (percent < 1.00f)
		{
			curDownloadCount = 0;
			curFinishCount = 0f;
			for (index = 0; index < fetcherTotalCount; index++)
			{
				if (preLoadFetcherList[index].IsDone() == true)
				{
					curFinishCount += 1f;
				}
				else
				{
					curDownloadCount++;

					if (curDownloadCount == 2)
					{
						break;
					}
				}
			}

			percent = curFinishCount / fetcherTotalCount;

            SetStartupLoadingValue(startBarValue + deltaPrecent * percent);
			
			yield return 0;
		}
		
		// The batch is unloaded before returning, so the next batch appends to an empty list.
		for (int i = 0; i < preLoadFetcherList.Count; i++)
		{
			preLoadFetcherList[i].unload();
		}
		preLoadFetcherList.Clear();
	}

	/// <summary>
	/// Forces the unload preload fetcher.
	/// 事件bundle快剛下載完的時候 旋轉打擾UIRoot導致下載中斷 不再啟動movie時停止
	/// </summary>
	public void ForceUnloadPreloadFetcher()
	{
		// Forced unload of the event fetcher and of any fetchers in the running batch; both
		// references are then dropped.
		if (eventBundlePreLoadFetcher != null)
		{
			eventBundlePreLoadFetcher.unload(true);
			eventBundlePreLoadFetcher = null;
		}

		for (int i = 0; i < preLoadFetcherList.Count; i++)
		{
			preLoadFetcherList[i].unload(true);
		}
		preLoadFetcherList.Clear();
	}

    /// <summary>
    /// True only when the stored string equals the marker; a missing key reads as empty, and
    /// SetPreLoadNotFinish writes empty, so both give false.
    /// </summary>
    public bool CheckPreLoadFinished()
    {
        string preLoadFinished = PlayerPrefs.GetString("PreLoadFinished");
        if (string.IsNullOrEmpty(preLoadFinished) || preLoadFinished != "PreLoadFinished")
        {
            return false;
        }
        
        return true;
    }
    
    public void SetPreLoadFinished()
    {
        PlayerPrefs.SetString("PreLoadFinished", "PreLoadFinished");
    }

    public void SetPreLoadNotFinish()
    {
        PlayerPrefs.SetString("PreLoadFinished", string.Empty);
    }

    public void ReleaseFirstLoginUI()
    {
        // Marks the preload as done, so later launches skip CoInitGame's downloads, and drops this
        // manager's reference to the startup proc without destroying it.
        SetPreLoadFinished();
        _procStartup = null;
    }

	public void startExplore(int startAreaIndex, string stageName, InGameExploreMode exploreMode)
	{
		gDefines.StageName = stageName;
		StartGame.AreaStartIndex = startAreaIndex;
		gDefines.GameExploreMode = exploreMode;

		switchToProc(eProcID.InGame, null);
	}

	public void startExplore(int startAreaIndex, SubZoneRow subZoneData)
	{
		InGameExploreMode exploreMode = InGameExploreMode.Normal;

		// The mode comes from sub-zone ID ranges checked in order: 35001 to 50000 is Activity,
		// 31001 to 33000 is Dungeon, any other ID above 9999 is Activity, and everything else is
		// Normal. The Dungeon range lies inside the last test, so it must be checked first: 32000
		// gives Dungeon, 34000 and 60000 give Activity, and 500 gives Normal.
		if (35000 < subZoneData.id && subZoneData.id <= 50000)
		{
			exploreMode = InGameExploreMode.Activity;
		}
		else if (31000 < subZoneData.id && subZoneData.id <= 33000)
		{
			exploreMode = InGameExploreMode.Dungeon;
		}
		else if (9999 < subZoneData.id)
		{
			exploreMode = InGameExploreMode.Activity;
		}

		startExplore(startAreaIndex, subZoneData.stageName, exploreMode);
	}

	public void CancelStartGameProcess()
	{
		if (StartGame.Instance != null)
		{
			StartGame.Instance.ForceStop();
		}
	}

	public void startPVP(bool isArena = false, bool isWar = false)
	{
		StartGame.AreaStartIndex = 0;

		SubZoneRow subZoneRow = null;

		// isArena wins over isWar when both are true, and with neither set the regular PVP sub
		// zone is used; the sub-zone ID comes from the matching PlayerData manager.
		if (isArena)
		{
			subZoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)PlayerData.instance.arenaMgr.currSubZoneID);
            gDefines.GameExploreMode = InGameExploreMode.Arena;
		}
		else if (isWar)
		{
			subZoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)PlayerData.instance.warMgr.currSubZoneID);
			gDefines.GameExploreMode = InGameExploreMode.War;
		}
		else
		{
			subZoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)PlayerData.instance.pvpMgr.currSubZoneID);
			gDefines.GameExploreMode = InGameExploreMode.PVP;
		}

		gDefines.StageName = subZoneRow.stageName;

		switchToProc(eProcID.InGame, null);
	}

	public void startBoss(string stageName)
	{
		StartGame.AreaStartIndex = 0;
		gDefines.StageName = stageName;
		gDefines.GameExploreMode = InGameExploreMode.Boss;

		// 打BOSS會參照top使用,那版面不會清空,換頁參數要一致
		switchToProc(eProcID.InGame, curProc.parList);
	}

	/// <summary>
	/// False before the LOADING step creates the loading proc.
	/// </summary>
	public bool isLoadingUIVisible()
	{
		if (_procLoading == null)
		{
			return false;
		}
		
		return _procLoading.IsVisible();
    }
	#endregion

	#region FIXED UI
	public void showLoading(bool show)
	{
		// Repeated calls with the same value do nothing, and the stored flag is updated even when
		// no loading proc exists yet.
		if (_controlShowLoading != show)
		{
			processLoading(show);
			_controlShowLoading = show;
		}
	}

	private void processLoading(bool show)
	{
		if (_procLoading == null)
		{
			return;
		}

		// Showing sets visible directly, while hiding goes through the loading proc's hide().
		if (show == true)
		{
			_procLoading.visible = show;
		}
		else
		{
			_procLoading.hide();
		}
	}

    public void SetLoadingBarValue(float targetValue)
    {
        // There is no null check here, so this needs the loading proc that LOADING creates.
        _procLoading.SetLoadingBarValue(targetValue);
    }

	public void showWaiting(bool show)
	{
		// Before LOADING there is no waiting proc, so the call only logs a warning and returns.
		if (_procWaiting == null)
		{
			Debug.LogWarning("_procWaiting is null!!!");
			return;
		}

		_procWaiting.visible = show;
	}

	public bool IsWaitingUIVisible()
	{
		if (_procWaiting == null)
		{
			return false;
		}
		else
		{
			return _procWaiting.visible;
		}
	}
	
	public void SetWaitingText(string textStr)
	{
        if(_procWaiting != null)
        {
            _procWaiting.SetText(textStr);
        }
	}
	
	// 金錢相關的視窗與邏輯
	public void showMallGold(bool show)
	{
		// These forward without null checks and so need the resident procs from the RESIDENT step;
		// EP and BP both use the player-info add panel, with arguments 1 and 2 respectively.
		_procMallGold.checkAndShow(show);
	}

	public void showMallEp(bool show)
	{
		_procPlayerInfo.showAdd(show, 1);
	}

	public void showMallBp(bool show)
	{
		_procPlayerInfo.showAdd(show, 2);
	}

	public void pauseShowDoneWnd(bool isPaused)
	{
		// The shortcut bar is hidden while the done window is paused, and unpausing shows it again
		// whatever checkShowShortcut chose.
		_procDone.PauseShowDoneWnd(isPaused);
		_procShotcut.visible = !isPaused;
	}

	#region Show Message Box
	/// <summary>
	/// The showMsgBox overloads fill in defaults (button label from system string 1001, null
	/// callback and argument) and all end in showCustomMsgBox with type 1, a single button.
	/// </summary>
	public void showMsgBox(string title, string content)
	{
		showMsgBox(title, content, TableManager.GetSysString(1001));
	}

	public void showMsgBox(string title, string content, ProcMsgBox.CB_messageBoxBtn func)
	{
		showMsgBox(title, content, TableManager.GetSysString(1001), func);
	}

	public void showMsgBox(string title, string content, ProcMsgBox.CB_messageBoxBtn func, ArrayList arg)
	{
		showMsgBox(title, content, TableManager.GetSysString(1001), func, arg);
	}

	public void showMsgBox(string title, string content, string btn)
	{
		showMsgBox(title, content, btn, null);
	}

	public void showMsgBox(string title, string content, string btn, ProcMsgBox.CB_messageBoxBtn func)
	{
		showMsgBox(title, content, btn, func, null);
	}

	public void showMsgBox(string title, string content, string btn, ProcMsgBox.CB_messageBoxBtn func, ArrayList arg)
	{
		showCustomMsgBox(
			1, /* TYPE_ONE_BUTTON */
			title,
			content,
			btn,
			string.Empty,
			func,
			null,
			arg,
			null);
    }

	/// <summary>
	/// The showMsgBox2 overloads default the first label to system string 1001 and the callbacks
	/// and argument lists to null. They all reach the seven-argument form, which uses type 2 and
	/// passes an empty second label.
	/// </summary>
	public void showMsgBox2(string title, string content)
	{
		showMsgBox2(
			title, 
			content, 
			TableManager.GetSysString(1001),
            null,
			null,
            null,
            null);
    }

	public void showMsgBox2(string title, string content, ProcMsgBox.CB_messageBoxBtn func)
	{
		showMsgBox2(
			title, 
			content, 
			TableManager.GetSysString(1001),
			func,
			null,
            null,
            null);
    }

	public void showMsgBox2(string title, string content, ProcMsgBox.CB_messageBoxBtn func, ArrayList arg)
	{
		showMsgBox2(
			title, 
			content, 
			TableManager.GetSysString(1001),
			func,
			null,
            arg,
            null);
    }

	public void showMsgBox2(string title, string content, ProcMsgBox.CB_messageBoxBtn func1, ProcMsgBox.CB_messageBoxBtn func2)
	{
		showMsgBox2(
			title, 
			content, 
			TableManager.GetSysString(1001),
			func1,
			func2,
            null,
            null);
    }

	public void showMsgBox2(string title, string content, ProcMsgBox.CB_messageBoxBtn func1, ProcMsgBox.CB_messageBoxBtn func2, ArrayList arg1)
	{
		showMsgBox2(
			title, 
			content, 
			TableManager.GetSysString(1001),
			func1,
			func2,
			arg1,
            null);
    }

	public void showMsgBox2(string title, string content, ProcMsgBox.CB_messageBoxBtn func1, ProcMsgBox.CB_messageBoxBtn func2, ArrayList arg1, ArrayList arg2)
	{
		showMsgBox2(
			title, 
			content, 
			TableManager.GetSysString(1001),
			func1,
			func2,
			arg1,
			arg2);
    }

	public void showMsgBox2(string title, string content, string btn1)
	{
		showMsgBox2(
			title, 
			content, 
			btn1,
			null,
			null,
            null,
            null);
    }

	public void showMsgBox2(string title, string content, string btn1, ProcMsgBox.CB_messageBoxBtn func1)
	{
		showMsgBox2(
			title, 
			content, 
			btn1,
			func1,
			null,
            null,
            null);
    }

	public void showMsgBox2(string title, string content, string btn1, ProcMsgBox.CB_messageBoxBtn func1, ArrayList arg1)
	{
		showMsgBox2(
			title, 
			content, 
			btn1,
			func1,
			null,
			arg1,
            null);
    }

	public void showMsgBox2(string title, string content, string btn1, ProcMsgBox.CB_messageBoxBtn func1, ProcMsgBox.CB_messageBoxBtn func2)
	{
		showMsgBox2(
			title, 
			content, 
			btn1,
			func1,
			func2,
            null,
            null);
    }

	public void showMsgBox2(string title, string content, string btn1, ProcMsgBox.CB_messageBoxBtn func1, ProcMsgBox.CB_messageBoxBtn func2, ArrayList arg1, ArrayList arg2)
	{
		showCustomMsgBox(
			2, /* TYPE_TWO_BUTTON_LEFT_NORMAL */
			title,
			content,
			btn1,
			string.Empty,
			func1,
			func2,
			arg1,
			arg2);
    }

	/// <summary>
	/// The showMsgBox3 overloads default the labels to system strings 1001 and 1027 and end in the
	/// eight-argument form with type 3, where the caller can choose both labels.
	/// </summary>
	public void showMsgBox3(string title, string content)
	{
		showMsgBox3(
			title, 
			content, 
			TableManager.GetSysString(1001), 
			TableManager.GetSysString(1027),
			null,
			null,
            null,
            null);
    }

	public void showMsgBox3(string title, string content, ProcMsgBox.CB_messageBoxBtn func)
	{
		showMsgBox3(
			title, 
			content, 
			TableManager.GetSysString(1001), 
			TableManager.GetSysString(1027),
			func,
			null,
            null,
            null);
    }

	public void showMsgBox3(string title, string content, ProcMsgBox.CB_messageBoxBtn func, ArrayList arg)
	{
		showMsgBox3(
			title, 
			content, 
			TableManager.GetSysString(1001), 
			TableManager.GetSysString(1027),
			func,
			null,
			arg,
            null);
    }

	public void showMsgBox3(string title, string content, ProcMsgBox.CB_messageBoxBtn func1, ProcMsgBox.CB_messageBoxBtn func2)
	{
		showMsgBox3(
			title, 
			content, 
			TableManager.GetSysString(1001), 
			TableManager.GetSysString(1027),
			func1,
			func2,
            null,
            null);
    }

	public void showMsgBox3(string title, string content, ProcMsgBox.CB_messageBoxBtn func1, ProcMsgBox.CB_messageBoxBtn func2, ArrayList arg1)
	{
		showMsgBox3(
			title, 
			content, 
			TableManager.GetSysString(1001), 
			TableManager.GetSysString(1027),
			func1,
			func2,
			arg1,
            null);
    }

	public void showMsgBox3(string title, string content, ProcMsgBox.CB_messageBoxBtn func1, ProcMsgBox.CB_messageBoxBtn func2, ArrayList arg1, ArrayList arg2)
	{
		showMsgBox3(
			title, 
			content, 
			TableManager.GetSysString(1001), 
			TableManager.GetSysString(1027),
			func1,
			func2,
			arg1,
			arg2);
    }

	public void showMsgBox3(string title, string content, string btn1, string btn2)
	{
		showMsgBox3(
			title, 
			content, 
			btn1, 
			btn2,
			null,
			null,
            null,
            null);
    }

	public void showMsgBox3(string title, string content, string btn1, string btn2, ProcMsgBox.CB_messageBoxBtn func1)
	{
		showMsgBox3(
			title, 
			content, 
			btn1, 
			btn2,
			func1,
			null,
            null,
            null);
    }

	public void showMsgBox3(string title, string content, string btn1, string btn2, ProcMsgBox.CB_messageBoxBtn func1, ArrayList arg1)
	{
		showMsgBox3(
			title, 
			content, 
			btn1, 
			btn2,
			func1,
			null,
			arg1,
            null);
    }

	public void showMsgBox3(string title, string content, string btn1, string btn2, ProcMsgBox.CB_messageBoxBtn func1, ProcMsgBox.CB_messageBoxBtn func2)
	{
		showMsgBox3(
			title, 
			content, 
			btn1, 
			btn2,
			func1,
			func2,
            null,
            null);
    }

	public void showMsgBox3(string title, string content, string btn1, string btn2, ProcMsgBox.CB_messageBoxBtn func1, ProcMsgBox.CB_messageBoxBtn func2, ArrayList arg1)
	{
		showMsgBox3(
			title, 
			content, 
			btn1, 
			btn2,
			func1,
			func2,
			arg1,
            null);
    }

	public void showMsgBox3(string title, string content, string btn1, string btn2, ProcMsgBox.CB_messageBoxBtn func1, ProcMsgBox.CB_messageBoxBtn func2, ArrayList arg1, ArrayList arg2)
	{
		// An empty second label only produces a warning; the box is still shown.
		if (btn2 == string.Empty)
		{
			Debug.LogWarning("showMsgBox2 btn2 string is empty!");
		}

		showCustomMsgBox(
			3, /* TYPE_TWO_BUTTON_LEFT_ABNORMAL */
			title,
			content,
			btn1,
			btn2,
			func1,
			func2,
			arg1,
			arg2);
	}

	/// <summary>
	/// Shows nothing when the message-box proc does not exist yet (before LOADING) or when type is
	/// not 1, 2 or 3. Otherwise it packs labels, callbacks and argument lists into arrays of one or
	/// two entries, with index 0 for the first button, and hands them to the proc together with
	/// type.
	/// </summary>
	public void showCustomMsgBox(
		int type, 
		string title, 
		string content, 
		string btn1,
		string btn2, 
		ProcMsgBox.CB_messageBoxBtn func1,
		ProcMsgBox.CB_messageBoxBtn func2,
		ArrayList arg1,
		ArrayList arg2)
	{
		if (_procMsgBox == null)
		{
			return;
		}

		const int ONE_BUTTON = 1;
		const int TWO_BUTTON = 2;

		int buttonCount = 0;
		switch (type)
		{
			case 1: // TYPE_ONE_BUTTON
				buttonCount = ONE_BUTTON;
				break;
			case 2: // TYPE_TWO_BUTTON_LEFT_NORMAL
			case 3: // TYPE_TWO_BUTTON_LEFT_ABNORMAL
				buttonCount = TWO_BUTTON;
				break;
			default:
				return;
		}

		string[] strs = new string[buttonCount];
		ProcMsgBox.CB_messageBoxBtn[] funcs = new ProcMsgBox.CB_messageBoxBtn[buttonCount];
		ArrayList[] args = new ArrayList[buttonCount];

		if (buttonCount == ONE_BUTTON)
		{
			strs[0] = btn1;
			funcs[0] = func1;
			args[0] = arg1;
		}
		else if (buttonCount == TWO_BUTTON)
		{
			strs[0] = btn1;
			funcs[0] = func1;
			args[0] = arg1;

			strs[1] = btn2;
			funcs[1] = func2;
			args[1] = arg2;
		}
		else
		{
			return;
		}

		_procMsgBox.showMsgBox(type, title, content, strs, funcs, args);
	}

	public void hideMsgBox()
	{
		// Hides only the box currently shown; clearAllMsg below drops the ones still waiting.
		if (_procMsgBox != null)
		{
			_procMsgBox.visible = false;
		}
	}

	public void clearAllMsg()   // 把所有還沒跳出來的msg清掉
	{
		if (_procMsgBox != null)
		{
			_procMsgBox.ClearAllMsg();
		}
	}
	
	public void DisableRecordMsg()
	{
		if (_procMsgBox != null)
		{
			_procMsgBox.DisableRecordMsg();
		}
	}
	
	public void EnableRecordMsg()
	{
		if (_procMsgBox != null)
		{
			_procMsgBox.EnableRecordMsg();
		}
	}
	#endregion


	#region Show Error Message Box
	public void showErrorMsgBox(int errCodeType, 
		                        object[] args=null, 
		                        ProcMsgBox.CB_messageBoxBtn func=null)
	{
		// The message and default callback both come from ErrorCode; a caller's callback replaces
		// the default, and an empty message shows nothing at all.
		string errCodeMsg = ErrorCode.getMsg(errCodeType, args);
		ProcMsgBox.CB_messageBoxBtn defaultFunc = ErrorCode.getFunc(errCodeType);

		if (func == null)
		{
			func = defaultFunc;
		}

		if (errCodeMsg.Length > 0)
		{
			showErrorMsgBox(errCodeMsg, args, func);
		}
	}

	private void showErrorMsgBox(string errorCodeMsg, 
		                         object[] args=null, 
		                         ProcMsgBox.CB_messageBoxBtn func=null)
	{
		// With no callback, errorCallbackFunc is used, so dismissing the box also hides the
		// waiting and loading overlays; args are wrapped in a new ArrayList for the callback.
		showMsgBox(string.Empty, 
		           errorCodeMsg, 
		           func == null ? errorCallbackFunc : func,
		           args == null ? null: new ArrayList(args));
	}

	private void errorCallbackFunc(ArrayList args)
	{
		showWaiting(false);
		showLoading(false);
	}
	#endregion

	public void showRewardWnd(int[] itemID, int[] itemCount, bool isFull, int titleStringID = 0)
	{
        // The reward overloads forward to ProcReward: the forms with an int title ID go to
        // showRewardWnd, the string-title forms to showRewardWnd2, and the forms with a close
        // callback to showRewardWnd3 and showRewardWnd4.
        _procReward.showRewardWnd(itemID, itemCount, isFull, titleStringID);
    }

    public void showRewardWnd2(int[] itemID, int[] itemCount, bool isFull, string titleString = null)
	{
        _procReward.showRewardWnd2(itemID, itemCount, isFull, titleString);
	}

    public void showRewardWnd(int itemID, int itemCount, bool isFull = false, int titleStringID = 0)
    {
        _procReward.showRewardWnd(itemID, itemCount, isFull, titleStringID);
    }

    public void showRewardWnd2(int itemID, int itemCount, bool isFull, string titleString = null)
    {
        _procReward.showRewardWnd2(itemID, itemCount, isFull, titleString);
    }

    public void showRewardWnd(int itemID, int itemCount, bool isFull, ProcReward.CloseUIDelegate closeUIEvent, int titleStringID = 0)
    {
        _procReward.showRewardWnd3(itemID, itemCount, isFull, closeUIEvent, titleStringID);
    }

    public void showRewardWnd2(int itemID, int itemCount, bool isFull, ProcReward.CloseUIDelegate closeUIEvent, string titleString = null)
    {
        _procReward.showRewardWnd4(itemID, itemCount, isFull, closeUIEvent, titleString);
    }

	public void showAddmoneyWnd(bool isVisible)
	{
		_procAddmoney.showAddmoneyWnd(isVisible);
	}

	public void showPressInfo(PC pc)
	{
		showWaiting(true);
		_proccPressInfo.initInfo(pc);
	}

	public void showLevelUpUI(int oldLevel, int newLevel, ProcPlayerInfo.CloseLevelUpUIDelegate closeUIEvent = null)
	{
		_procPlayerInfo.ShowLevelUpUI(oldLevel, newLevel, closeUIEvent);
	}
	#endregion

	#region Procedures管理
	//---------------------------------------------------------------
	// 管理所有Proc
	//---------------------------------------------------------------
	protected override void post_SwitchProcess(eProcID fromProcID, eProcID toProcID)
	{
		// Runs after each proc switch: the resident bars are arranged for the new proc, the return
		// proc receives the new and previous IDs, tutorials are rechecked and the music follows
		// the new proc.
		Debug.Log(string.Format("GameProcMgr::post_SwitchProcess: {0} -> {1}", fromProcID, toProcID));
		checkResident(toProcID);

		if (_procReturn != null)
		{
			_procReturn.setParentProc(toProcID, fromProcID);
		}

		if (UITutorialMgr.Instance != null)
		{
			UITutorialMgr.Instance.CheckUITutorialScript();
		}

        UIAudio.Instance.SwitchMusicByProcID(toProcID);
	}

	protected override ProcBase V_createProc(eProcID procID)
	{
		// Factory the base manager calls by ID. The three HeroListHalf IDs share one class, and
		// the two SkillItem IDs share ProcSkillItem with mode true for view and false for learn.
		// An ID with no case leaves newProc null, and the assignment after the switch then throws
		// NullReferenceException.
		ProcBase newProc = null;

		switch (procID)
		{
			case eProcID.Logo:
				newProc = new ProcLogo();
				break;
			case eProcID.Loading:
				newProc = new ProcLoading();
				break;
			case eProcID.WarningScreen:
				newProc = new ProcWarningWnd();
				break;
			case eProcID.MsgBox:
				newProc = new ProcMsgBox();
				break;
			case eProcID.PlayerInfo:
				newProc = new ProcPlayerInfo();
				break;
			case eProcID.Return:
				newProc = new ProcReturn();
				break;
			case eProcID.Done:
				newProc = new ProcDone();
				break;
			case eProcID.Waiting:
				newProc = new ProcWaiting();
				break;
			case eProcID.MallGold:
				newProc = new ProcMallGold();
				break;
			case eProcID.Shortcut:
				newProc = new ProcShotcut();
				break;
			case eProcID.Reward:
				newProc = new ProcReward();
				break;
			case eProcID.Addmoney:
				newProc = new ProcAddmoney();
				break;
			case eProcID.PressInfo:
				newProc = new ProcPressInfo();
				break;
			case eProcID.DevGameMain:
				newProc = new ProcDevGameMain();
				break;
            case eProcID.Startup:
                newProc = new ProcStartup();
                break;
			case eProcID.Name:
				newProc = new ProcName();
				break;
			case eProcID.Home:
				newProc = new ProcHome();
				break;
			case eProcID.Zone:
				newProc = new ProcSelectZone();
				break;
			case eProcID.InGame:
				newProc = new ProcInGame();
				break;
			case eProcID.TrainMain:
				newProc = new ProcTrainMain();
				break;
			case eProcID.EditTeam:
				newProc = new ProcTeam();
				break;
			case eProcID.HeroInfo:
				newProc = new ProcHeroInfo();
				break;
			case eProcID.HeroListAll:
				newProc = new ProcHeroListAll();
				break;
			case eProcID.HeroListHalfByLevel:
			case eProcID.HeroListHalfByUpgrade:
			case eProcID.HeroListHalfByRevo:
				newProc = new ProcHeroListHalf();
				break;
			case eProcID.HeroDoor:
				newProc = new ProcHeroDoor();
				break;
			case eProcID.Mail:
				newProc = new ProcMail();
				break;
			case eProcID.Friend:
				newProc = new ProcFriend();
				break;
			case eProcID.BagItem:
				newProc = new ProcBagItem();
				break;
			case eProcID.SellHero:
				newProc = new ProcSellHero();
				break;
			case eProcID.PVP:
				newProc = new ProcPVP();
				break;
			case eProcID.Achievement:
				newProc = new ProcAchievement();
				break;
			case eProcID.BOSS:
				newProc = new ProcBOSS();
				break;
			case eProcID.Ranking:
				newProc = new ProcRanking();
				break;
			case eProcID.Opening:
				newProc = new ProcOP();
				break;
            case eProcID.SkillItemView:
                newProc = new ProcSkillItem();
                (newProc as ProcSkillItem).mode = true;
                break;
            case eProcID.SkillItemLearn:
                newProc = new ProcSkillItem();
                (newProc as ProcSkillItem).mode = false;
                break;
            case eProcID.PCBOOK:
                newProc = new ProcPCBook();
                break;
            case eProcID.SecretShop:
                newProc = new ProcSecretShop();
                break;
            case eProcID.Arena:
                newProc = new ProcArena();
                break;
            case eProcID.Gift:
                newProc = new ProcGift();
                break;
            case eProcID.Guild:
                newProc = new ProcGuild();
                break;
			case eProcID.HeroEquip:
				newProc = new ProcEquipment();
				break;
			case eProcID.ChatRoom:
				newProc = new ProcChatRoom();
				break;
			case eProcID.LegendCard:
				newProc = new ProcLegendCard();
				break;
			case eProcID.War:
				newProc = new ProcWar();
				break;
		}

		// Every proc gets its ID and playDefaultSound as its click sound handler.
		newProc.procID = procID;
		newProc.playDefaultSoundHandler = playDefaultSound;

		return newProc;
	}

	public void setReturnProcFunc(eProcID procID, ProcReturn.CALL_FUNC func)
	{
		// Both return-function helpers do nothing until the RESIDENT step has created the return
		// proc.
		if (_procReturn != null)
		{
			_procReturn.setReturnProcFunc(procID, func);
		}
	}
 
	public void clearAllReturnProcFunc()
	{
		if (_procReturn != null)
		{
			_procReturn.clearAllReturnProcFunc();
		}
	}
	#endregion

	#region check proc state
	private void checkResident(eProcID procID)
	{
		// All three checks read PlayerData.tweenResetState for HeroInfo, so the flag is cleared
		// only after every one of them has used it and affects just this one switch.
		checkShowPlayerInfo(procID);
		checkShowReturn(procID);
		checkShowShortcut(procID);

        if (PlayerData.instance.tweenResetState)
        {
            PlayerData.instance.tweenResetState = false;
        }
    }

	private void checkShowPlayerInfo(eProcID procID)
	{
		if (_procPlayerInfo == null)
		{
			return;
		}

		// The procs listed below slide player info in; HeroInfo does so unless tweenResetState is
		// set, and any other proc plays the tween backward.
		bool playForward = false;
		switch (procID)
		{
			case eProcID.Home:
			case eProcID.Zone:
			case eProcID.InGame:
			case eProcID.HeroListAll:
			case eProcID.HeroListHalfByLevel:
			case eProcID.HeroListHalfByUpgrade:
			case eProcID.HeroListHalfByRevo:
			case eProcID.HeroDoor:
			case eProcID.Mail:
			case eProcID.EditTeam:
			case eProcID.Friend:
			case eProcID.BagItem:
			case eProcID.TrainMain:
			case eProcID.SellHero:
			case eProcID.PVP:
			case eProcID.BOSS:
			case eProcID.Achievement:
			case eProcID.Ranking:
            case eProcID.SkillItemView:
            case eProcID.SkillItemLearn:
            case eProcID.PCBOOK:
            case eProcID.SecretShop:
            case eProcID.Guild:
            case eProcID.Arena:
			case eProcID.HeroEquip:
			case eProcID.LegendCard:
			case eProcID.War:
				playForward = true;
				break;
			case eProcID.HeroInfo:
				playForward = !PlayerData.instance.tweenResetState;
				break;
		}

		// Home places player info at x = -30 and, during the two team-name tutorial sections,
		// hides the announcement and opens rename on the home proc; every other proc uses x = 40.
		if (procID == eProcID.Home)
		{
			SetPlayerInfoPos(-30);
			if (UITutorialMgr.CurTutorialSection == TutorialSection.SetTeamNameHint
			    || UITutorialMgr.CurTutorialSection == TutorialSection.SetTeamName)
			{
				ProcHome tempProcHome = getProc(eProcID.Home) as ProcHome;
				if (tempProcHome != null)
				{
					tempProcHome.hideUIAnnounce();
					tempProcHome.showRename(true, false);
				}
			}
		}
		else
		{
			SetPlayerInfoPos(40);
		}

		// 需要先強制close, 再play才會有效
		SetPlayerInfoVisible(false);
		// The player-info proc is hidden before its tween is played.
		SetPlayerInfoTweenPlay(playForward);
	}

	private void checkShowReturn(eProcID procID)
	{
		if (_procReturn == null)
		{
			return;
		}

		// The return bar list is close to the player-info list but leaves out Home and InGame and
		// adds Gift; any proc not listed hides the bar.
		bool showState = false;
		switch (procID)
		{
			case eProcID.Zone:
			case eProcID.HeroListAll:
			case eProcID.HeroListHalfByLevel:
			case eProcID.HeroListHalfByUpgrade:
			case eProcID.HeroListHalfByRevo:
			case eProcID.HeroDoor:
			case eProcID.Mail:
			case eProcID.EditTeam:
			case eProcID.Friend:
			case eProcID.BagItem:
			case eProcID.TrainMain:
			case eProcID.SellHero:
			case eProcID.PVP:
			case eProcID.BOSS:
			case eProcID.Achievement:
			case eProcID.Ranking:
            case eProcID.SkillItemView:
            case eProcID.SkillItemLearn:
            case eProcID.PCBOOK:
            case eProcID.SecretShop:
            case eProcID.Guild:
            case eProcID.Arena:
            case eProcID.Gift:
			case eProcID.HeroEquip:
			case eProcID.LegendCard:
				showState = true;
				break;
			case eProcID.HeroInfo:
				showState = !PlayerData.instance.tweenResetState;
				break;
			case eProcID.War:
				showState = true;
				break;
		}

		_procReturn.visible = showState;
	}

	private void checkShowShortcut(eProcID procID)
	{
		if (_procShotcut == null)
		{
			return;
		}

		// The shortcut list also leaves out the three HeroListHalf IDs and Gift, and
		// shrinkShortCut runs on every switch whatever the visibility.
		bool showState = false;
		switch (procID)
		{
			case eProcID.Zone:
			case eProcID.HeroListAll:
			case eProcID.HeroDoor:
			case eProcID.Mail:
			case eProcID.EditTeam:
			case eProcID.Friend:
			case eProcID.BagItem:
			case eProcID.TrainMain:
			case eProcID.SellHero:
			case eProcID.PVP:
			case eProcID.BOSS:
			case eProcID.Achievement:
			case eProcID.Ranking:
            case eProcID.SkillItemView:
            case eProcID.SkillItemLearn:
            case eProcID.PCBOOK:
            case eProcID.SecretShop:
            case eProcID.Guild:
            case eProcID.Arena:
			case eProcID.HeroEquip:
			case eProcID.LegendCard:
				showState = true;
				break;
			case eProcID.HeroInfo:
				showState = !PlayerData.instance.tweenResetState;
				break;
			case eProcID.War:
				showState = true;				
				break;
		}

		_procShotcut.visible = showState;
		_procShotcut.shrinkShortCut();
	}

	/// <summary>
	/// Chooses the loading screen's setHideUI flag for the proc about to appear: true for the
	/// listed procs, true for Home only while HomeModelSetter exists, and false otherwise. It
	/// always returns true.
	/// </summary>
	public bool checkShowLoadingWhenSwitch(eProcID procID)
	{
		switch (procID)
		{
			// procedure maybe not cleared promptly, so we need show loading!
			case eProcID.HeroListAll:
			case eProcID.HeroListHalfByLevel:
			case eProcID.HeroListHalfByUpgrade:
			case eProcID.HeroListHalfByRevo:
			case eProcID.Mail:
			case eProcID.Friend:
			case eProcID.BagItem:
			case eProcID.TrainMain:
			case eProcID.SellHero:
			case eProcID.PVP:
			case eProcID.BOSS:
			case eProcID.Achievement:
			case eProcID.Arena:
				_procLoading.setHideUI(true);
				break;
			// HomeModelSetter is past version stuff, but can't remove now.
			case eProcID.Home:
				if (HomeModelSetter.Instance != null)
				{
					_procLoading.setHideUI(true);
				}
				else
				{
					_procLoading.setHideUI(false);
				}
				break;
			default:
				_procLoading.setHideUI(false);
				break;
		}

		return true;			
	}

	public void showReturn(bool showState)
	{
		// There is no null check here, so this needs the return proc from the RESIDENT step.
		_procReturn.visible = showState;
	}

	public void HandleRetureInputFromAndroidButton()
	{
		// Back input is ignored while the loading screen or the waiting overlay is up. Inside
		// InGame it goes to that proc's own handler, and anywhere else the return proc handles it.
		if (isLoadingUIVisible() == true)
		{
			// do nothing
			return;
		}

		if (IsWaitingUIVisible() == true)
		{
			// do nothing
			return;
		}

		// In Game、Boss fight 直接下狗(暫停遊戲),回到最後一步,不用再按回鍵
		if (curProcID == eProcID.InGame)
		{
			ProcInGame procInGame = getProc(eProcID.InGame) as ProcInGame;

			if (procInGame != null)
			{
				procInGame.HandleRetureInputFromAndroidButton();
			}
		}
		else
		{
			_procReturn.HandleRetureInputFromAndroidButton();
		}
	}
	#endregion

	#region UI Arrange
    /// <summary>
    /// Each player-info helper here logs a warning instead of forwarding when the player-info proc
    /// has not been created.
    /// </summary>
    public void PlayItemPickUpEffect(GameEventType eventType)
    {
        if (_procPlayerInfo != null)
        {
            _procPlayerInfo.PlayItemPickUpEffect(eventType);
        }
        else
        {
            Debug.LogWarning("_procPlayerInfo = null");
        }
    }

    public void SetPlayerInfoVisible(bool visible)
    {
        if (_procPlayerInfo != null)
        {
            _procPlayerInfo.visible = visible;
        }
        else
        {
            Debug.LogWarning("_procPlayerInfo = null in SetPlayerInfoVisible()");
        }
    }

    public void SetPlayerInfoTweenPlay(bool forward)
    {
        if (_procPlayerInfo != null)
        {
            _procPlayerInfo.playPlayerInfoTween(forward);
        }
        else
        {
            Debug.LogWarning("_procPlayerInfo = null in SetPlayerInfoTweenPlay()");
        }
    }
    public void SetPlayerInfoPos(int posX)
    {
        if (_procPlayerInfo != null)
        {
            _procPlayerInfo.setPos(posX);
        }
        else
        {
            Debug.LogWarning("_procPlayerInfo = null in SetPlayerInfoPos()");
        }
    }
	#endregion

	public override void startTransformSceneOut()
	{
		// 切場景時都加上loading
		if (_controlShowLoading == false)
		{
			// On the way out of a scene the loading screen is raised with the next proc's hide
			// flag unless showLoading already raised it. startTransformSceneIn lowers it only in
			// the same case, so a loading screen shown through showLoading outlives the
			// transition.
			processLoading(true);
			checkShowLoadingWhenSwitch(nextProcID);
		}

		base.startTransformSceneOut();
	}

	public override void finishTransformSceneOut()
	{
		base.finishTransformSceneOut();
	}

	public override void startTransformSceneIn()
	{
		if (_controlShowLoading == false)
		{
			processLoading(false);
		}

		base.startTransformSceneIn();
	}

	public override void finishTransformSceneIn()
	{
		base.finishTransformSceneIn();
	}

	private void playDefaultSound(aNguiEvent e)
	{
		// Default handler that V_createProc attaches to every proc: only click events play the OK
		// sound.
		if (e.eventType == NguiEventType.onClick)
		{
			UIAudio.Instance.PlaySound(UISound.OK);
		}
	}
}
