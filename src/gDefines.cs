/*
 * Holds the client's global runtime settings in one lazily built singleton and exposes them
 * through static properties that forward to its fields. The first read of Instance runs the
 * private constructor. It loads the "Arguments" project settings section, turns on debug output
 * for the fetcher, procedures and windows, and reads saved toggles for music, sound and
 * notifications. It also seeds four default characters, keeps the screen awake and sets the Line
 * mode flag. So the first touch of almost any static property performs that whole setup once.
 * isEntryScene, machineInfo, recordDate and activeFont's field are plain statics and do not
 * trigger it.
 */
using System;
using System.Globalization;
using UnityEngine;
using LitJson;

public sealed class gDefines
{    
	public enum eGameMode{ 
		Game,
		Develop,
	};
	public enum eCamp { Wu = 1, Shu = 2, Han = 3 };	// PC.force of the camp-limited decks
	/// <summary>
	/// Each member takes its number from the matching RankingType value, so casting between the two
	/// enums keeps the value.
	/// </summary>
	public enum ePVP_TOP_RANK_TYPE { BOSS = RankingType.BOSS_POINT, GLORY = RankingType.PVP_POINT, ACTIVITY = RankingType.ACTIVITY, ARENA = RankingType.ARENA_POINT, WAR = RankingType.WAR };
	/// <summary>
	/// The Develop initializer is always replaced in the constructor, and a missing GameDevelopMode
	/// setting yields Game.
	/// </summary>
	eGameMode _gameMode = eGameMode.Develop;
	public static eGameMode GameMode{
		get{ return Instance._gameMode; }
	}
	
	string	_loginSrv = string.Empty;
	public static string LoginSrv{
		get{ return Instance._loginSrv; }
		set{ Instance._loginSrv = value; }
	}

	/// <summary>
	/// Holds the tester platform's name until it is assigned.
	/// </summary>
	string	_snsSrc = Mars.PlatformDefinition.tester.ToString();
	public static string SnsSrc{
		get{ return Instance._snsSrc; }
		set{ Instance._snsSrc = value; }
	}

    string  _loginName = string.Empty;
    public static string LoginName{
        get{ return Instance._loginName; }
        set{ Instance._loginName = value; }
    }

	string	_language = string.Empty;
    string	_clientBuildVer = string.Empty;
    public static string ClientBuildVer{
        get{ return Instance._clientBuildVer; }
    }

	string _nguiPath = string.Empty;
	/// <summary>
	/// Builds the GUI asset folder as guiPath plus the language subfolder chosen by PartLanguage,
	/// followed by a trailing slash.
	/// </summary>
	public static string NguiFilePart{
		get{
			return AssetbundlePath.guiPath + Instance._nguiPath + "/";
		}
	}
	public static string NguiPath{
		get{
			return Instance._nguiPath;
		}
	}
	
	string _patchHost = string.Empty;
	public static string PatchHost{
		get{ return Instance._patchHost; }
	}
	
	bool _ssl = false;
	public static bool IsSSL{
		get{ return Instance._ssl; }
	}
	
	bool _isGM = false;
	public static bool IsGM{
		get{ return Instance._isGM; }
		set{ Instance._isGM = value; }
	}
	
	/// <summary>
	/// Has no field here; it reads and writes the flag on EldaTor.MainBaseBehaviour.netMgr
	/// directly.
	/// </summary>
	public static bool ProfService{
		get{ return EldaTor.MainBaseBehaviour.netMgr.ProfService; }
		set{ EldaTor.MainBaseBehaviour.netMgr.ProfService = value; }
	}
	
	public static string NguiLanguage{
		get{ return Instance._language; }
	}
		
	static Font _activeFont = null;
	public static Font activeFont{
		get{ return _activeFont; }
		set{ _activeFont = value; }
	}	
	
	bool nguiloaded = false;
	public static bool PreloadNguiDone{
		get{ return Instance.nguiloaded; }
		set{ Instance.nguiloaded = value; }
	}
	
	string _stageName = string.Empty;
	public static string StageName{
		get{ return Instance._stageName; }
		set{ Instance._stageName = value; }
	}
	
	/// <summary>
	/// Captured from the current culture when the singleton is built, and replaced only when the
	/// project setting names a culture.
	/// </summary>
	CultureInfo _CultureInfo = CultureInfo.CurrentCulture;
	public static CultureInfo CultureInfo{
		get{ return Instance._CultureInfo; }
	}
	
	InGameExploreMode gameExploreMode;
	public static InGameExploreMode GameExploreMode{
		get{ return Instance.gameExploreMode; }
		set{ Instance.gameExploreMode = value; }
	}
	
	/// <summary>
	/// Four slots that the constructor fills with hero ids and gender flags; the setter replaces
	/// the whole array.
	/// </summary>
	DefaultChaInfo[] defaultCha = new DefaultChaInfo[4];
	public static DefaultChaInfo[]  DefaultCha{
		get{ return Instance.defaultCha; }
		set{ Instance.defaultCha = value; }
	}
	
	bool enableMusic = true;
	public static bool EnableMusic{
		get{ return Instance.enableMusic; }
		set{ 
			// The player component is toggled only when the value changes, so setting the same
			// value twice touches GameAudioMgr once.
			if(Instance.enableMusic != value)
			{
				GameAudioMgr.Instance.musicPlayer.enabled = value;
				Instance.enableMusic = value;
			}
		}
	}
	
	bool enableSound = true;
	public static bool EnableSound{
		get{ return Instance.enableSound; }
		set{ 
			// Same change-only rule as EnableMusic, applied to the sound player.
			if(Instance.enableSound != value)
			{
				GameAudioMgr.Instance.soundPlayer.enabled = value;
				Instance.enableSound = value;
			}
		}
	}
	bool enableShowHitValue = true;
	public static bool EnableShowHitValue{
		get{ return Instance.enableShowHitValue; }
		set{ Instance.enableShowHitValue = value; }
	}
	
	//可显示外部用户自己的英雄
	bool _useMyCard = false;
	public static bool	useMyCard{
		get{ return Instance._useMyCard; }
		set
		{
		 	Instance._useMyCard = value;    
		}
	}
	
    bool  enableUseHeroDoorEffect = true;
    public static bool  EnableUseHeroDoorEffect{
        get{ return Instance.enableUseHeroDoorEffect; }
        set{ Instance.enableUseHeroDoorEffect = value; }
    }
	bool _enableBigHead = true;
	public static bool  EnableBigHead{
		get{ return Instance._enableBigHead; }
		set{ Instance._enableBigHead = value; }
	}
	
	bool _isRC = false;
	public static bool isRC{
		get{ return Instance._isRC; }
		set{ Instance._isRC = value; }
	}
	
	float gameTimeScale = 1.0f;
	public static float GameTimeScale{
		get{ return Instance.gameTimeScale; }
		set{ Instance.gameTimeScale = value; }
	}
	
	bool isUsingSpeedUp = false;
	public static bool IsUsingSpeedUp{
		get{ return Instance.isUsingSpeedUp; }
		set{ Instance.isUsingSpeedUp = value; }
	}
	
	public static bool EnableSpeedUp{
		get{ 
			
			if(!guiControlbyServer.useSpeedUp)
				return false;
		
			// Speed-up is allowed only when the server flag is on, the mode is not PVP, Boss or
			// Arena, and the tutorial is not in FirstChapter or FirstExplore. For example, the
			// server flag on in Boss mode gives false.
			return !(GameExploreMode == InGameExploreMode.PVP ||
		   			 GameExploreMode == InGameExploreMode.Boss ||
					 GameExploreMode == InGameExploreMode.Arena ||
					 UITutorialMgr.CurTutorialSection == TutorialSection.FirstChapter ||
					 UITutorialMgr.CurTutorialSection == TutorialSection.FirstExplore);
		
		}

	}
	string _officialWebsite = string.Empty;
	public static string officialWebsite{
		get{ return Instance._officialWebsite; }
	}
	string _treasureWebsite = string.Empty;
	public static string treasureWebsite{
		get{ return Instance._treasureWebsite; }
	}
	string _reportWebsite = string.Empty;
	public static string reportWebsite{
		get{ return Instance._reportWebsite; }
	}
    string _publishTitle = string.Empty;
    public static string  publishTitle{
        get{ return Instance._publishTitle; }
    }
	string _fbPostImage = string.Empty;
	public static string  fbPostImage{
		get{ return Instance._fbPostImage; }
	}
	bool _fbNativeInvite = false;
	public static bool  fbNativeInvite{
		get{ return Instance._fbNativeInvite; }
	}
	string _fbNativeInviteURL = string.Empty;
	public static string  fbNativeInviteURL{
		get{ return Instance._fbNativeInviteURL; }
	}
	string _fbNativeInviteImage = string.Empty;
	public static string  fbNativeInviteImage{
		get{ return Instance._fbNativeInviteImage; }
	}

	/// <summary>
	/// Plain static fields, readable without building the singleton.
	/// </summary>
	public static bool  isEntryScene = false;

	public static string machineInfo = string.Empty;

	public static DateTime recordDate;
	
    private static gDefines s_instance = null;
    public static gDefines Instance
    {
        get
        {
            // The constructor's whole setup runs here on first access, not at program start.
            if (s_instance == null)
            {
                s_instance = new gDefines();
            }
            return s_instance;
        }
    }
    private gDefines()
    {
		initByProjSetting("Arguments");
        initAndriodByProjSetting("AndroidArguments");
        initIosByProjSetting("IosArguments");
		//设置debug输出
		UjAb.abFetcher.DebugWWW = true;
		EldaTor.ProcBase.DebugShowProcCreate = true;
		EldaTor.WndBase.DebugShowWndCreate = true;		
		
		// Saved toggles are written to the fields directly, bypassing EnableMusic and EnableSound,
		// so the audio players are not touched during construction.
		enableMusic = UISysSetting.ReadSysSetting("toggleBGM");
		enableSound = UISysSetting.ReadSysSetting("toggleSound");
		// Entries are set in place on the array created by the field initializer.
		defaultCha[0].heroID = 10000100; defaultCha[0].isBoy = true;
		defaultCha[1].heroID = 10000200; defaultCha[1].isBoy = false;
		defaultCha[2].heroID = 10000400; defaultCha[2].isBoy = false;
		defaultCha[3].heroID = 10000300; defaultCha[3].isBoy = true;
        
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        // Each saved toggle switches one notification type on or off, so every type listed here
        // ends up in a defined state whatever it was before.
        if (UISysSetting.ReadSysSetting("toggleEpFullTip"))
            NotificationOption.enableOption((uint)NotificationOption.NotificationType.EP);
        else
            NotificationOption.disableOption((uint)NotificationOption.NotificationType.EP);
        
        if (UISysSetting.ReadSysSetting("toggleBpFullTip"))
            NotificationOption.enableOption((uint)NotificationOption.NotificationType.BP);
        else
            NotificationOption.disableOption((uint)NotificationOption.NotificationType.BP);


        if (UISysSetting.ReadSysSetting("toggleAddEPTip"))
            NotificationOption.enableOption((uint)NotificationOption.NotificationType.ADDEP);
        else
            NotificationOption.disableOption((uint)NotificationOption.NotificationType.ADDEP);

        if (UISysSetting.ReadSysSetting("toggleUpgradePointTip"))
            NotificationOption.enableOption((uint)NotificationOption.NotificationType.UPGRADEPOINT);
        else
            NotificationOption.disableOption((uint)NotificationOption.NotificationType.UPGRADEPOINT);


        if (UISysSetting.ReadSysSetting("toggleFreeHerodoorTip"))
            NotificationOption.enableOption((uint)NotificationOption.NotificationType.FREEDOORCARD);
        else
            NotificationOption.disableOption((uint)NotificationOption.NotificationType.FREEDOORCARD);


        if (UISysSetting.ReadSysSetting("toggleCallbossTip"))
            NotificationOption.enableOption((uint)NotificationOption.NotificationType.CALLBOSS);
        else
            NotificationOption.disableOption((uint)NotificationOption.NotificationType.CALLBOSS);

        if (UISysSetting.ReadSysSetting("toggleSignTip"))
            NotificationOption.enableOption((uint)NotificationOption.NotificationType.DAILYSIGN);
        else
            NotificationOption.disableOption((uint)NotificationOption.NotificationType.DAILYSIGN);

        // Line mode is on only when the configured social platform equals the Line entry of
        // Mars.SnsType, and the result is logged.
        if (UjApplicationSetting.SocialPlatform == (int)Mars.SnsType.line)
            UJPlugin.LineMode = true;
        else
            UJPlugin.LineMode = false;

        Debug.Log(string.Format("LineMode : {0}", UJPlugin.LineMode));
    }

	void initByProjSetting(string section)
	{
        UnityEngine.Debug.Log(string.Format("initByProjSetting from : {0}", section));
        
		UnityEngine.Debug.Log(string.Format("MobileEditorMouse is {0}", AndroidArguments_Dev.MobileEditorMouse.ToString()));

		int val = ProjSettingReader.Instance.getValue<int>(section, "GameDevelopMode", (int)eGameMode.Game);
		// Only the Game value gives Game; any other number gives Develop.
		this._gameMode = val == (int)eGameMode.Game ? eGameMode.Game : eGameMode.Develop;
		
		// The setting is copied into the app config as an int, with 0 when absent.
		AppConfig.Use_Unity_Cache = ProjSettingReader.Instance.getValue<int>(section, "UseUnityCache", 0);
		
		//设置专案中服务器原始补丁地址
		AssetbundlePath.PatchHost = UjApplicationSetting.PatchHost;
		
		//设置 AssetbundlePath使用的专案补丁服务器
		UnityEngine.Debug.Log(string.Format("AssetbundlePath.PatchHost = `{0}`", AssetbundlePath.PatchHost));

		//设置语系
		string culture = ProjSettingReader.Instance.getValue<string>(section, "CultureInfo", string.Empty);
		// An empty setting keeps the culture captured when the singleton was built.
		if(!string.IsNullOrEmpty(culture))
			_CultureInfo = CultureInfo.GetCultureInfo(culture);

        // The language subfolder comes from the application setting, not from this section.
        PartLanguage();

		PartyDef.partyID = ProjSettingReader.Instance.getValue<int>(section, "PartytrackID", 0);
		PartyDef.partyKey = ProjSettingReader.Instance.getValue<string>(section, "PartytrackKey", string.Empty);		
		int partyEvent = ProjSettingReader.Instance.getValue<int>(section, "PartytrackEvent", 0);
		// The event collection is cleared first, so it ends with exactly one role entry.
		PartyDef.eventColl.Clear();
		PartyDef.eventColl.Add(PartyDef.PartyEvent.role, partyEvent);
		
		//AppLovin
		AppLovinDef.sdkKey = ProjSettingReader.Instance.getValue<string>(section, "AppLovinKey", string.Empty);
		
		//for link button
		_officialWebsite = ProjSettingReader.Instance.getValue<string>(section, "OfficialWebsite", string.Empty);
		_treasureWebsite = ProjSettingReader.Instance.getValue<string>(section, "TreasureWebsite", string.Empty);
		_reportWebsite = ProjSettingReader.Instance.getValue<string>(section, "ReportWebsite", string.Empty);
		
		LineFunctions.appId = ProjSettingReader.Instance.getValue<string>(section, "LineAppID", string.Empty);
        
        _publishTitle = ProjSettingReader.Instance.getValue<string>(section, "PublishTitle", string.Empty);

		//facebook share		
		_fbPostImage = ProjSettingReader.Instance.getValue<string>(section, "FacebookPostImage", string.Empty);
		
		// Any nonzero setting enables native invites.
		_fbNativeInvite = ProjSettingReader.Instance.getValue<int>(section, "FacebookNativeInvite", 0)==0 ? false : true;
		_fbNativeInviteURL = ProjSettingReader.Instance.getValue<string>(section, "FacebookNativeInviteURL", string.Empty);
		_fbNativeInviteImage = ProjSettingReader.Instance.getValue<string>(section, "FacebookNativeInviteImage", string.Empty);
		
		_enableBigHead = ProjSettingReader.Instance.getValue<int>(section, "BigHeadMode", 0)==0 ? false : true;
		// The project setting gives the default, and a saved toggleBighead string then overrides
		// it. "False" gives false, "True" gives true, an unparseable string gives true, and an
		// absent or empty one leaves the project value.
		var playerPrefsBigHead = PlayerPrefs.GetString("toggleBighead");
		if (!string.IsNullOrEmpty(playerPrefsBigHead))
		{
			bool bBigHead = true;
			if (!bool.TryParse(playerPrefsBigHead, out bBigHead))
			{
				_enableBigHead = true;
			}
			else
			{
				_enableBigHead = bBigHead;
			}
		}
	}
	
	void initAndriodByProjSetting(string section)
	{
		//show debug information
        UnityEngine.Debug.Log(string.Format("initAndriodByProjSetting from : {0}", section));
	}
	
	void initIosByProjSetting(string section)
	{
	}
	
	void PartLanguage(){
		//设置专案指定语系资源子目录
		if(UjApplicationSetting.DefaultNguiPath.Length>0){
			this._nguiPath = UjApplicationSetting.DefaultNguiPath;			
			Debug.Log(string.Format("Set nguiPath: {0}", this._nguiPath));
		}
	}
}
