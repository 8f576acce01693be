using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Reflection;

using EldaTor;
using Mars;
using UFXDefine;
using System.Linq;

public class ProcStartup : ProcBase
{
	/// <summary>
	/// Empty means no server is chosen, and setup then shows "Select Server". It is written by the
	/// popup's change handler and by LoadServerListXML when an entry's fourth field is "1".
	/// </summary>
	private string _selectServer = string.Empty;
	public string selectServer
	{
		get {return this._selectServer;}
		set {this._selectServer = value;}
	}
	
	/// <summary>
	/// Maps each server entry's first field to its second field, only for entries whose third field
	/// is "1". setup shows the keys in the popup.
	/// </summary>
	private Dictionary<string, string> _serverList = new Dictionary<string, string>();
	
	
	private class UILogin : WndBase
	{
		private ProcStartup _procStartup;
		
		private GameObject _btOneClickObj;
		private GameObject _btSNSObj;
		
		private GameObject _snsBlockObj;
		private GameObject _snsBlockBGObj;
		
		private GameObject _btFBObj;
        private GameObject _btLineObj;
		private GameObject _btOpenPassObj;

		private GameObject _passBlockObj;
		private GameObject _passBlockBGObj;

		private GameObject _btPassObj;
		
		private UILabel _uidLable;
		private UILabel _pwLable;

		public UILogin(ProcBase proc) : base(proc)
		{
			this._prefabName = "dev_Panel_ServerList";
			this._anchor = UIAnchor.Side.Center;
			this._pixelPerfect = false;
			
			// The cast gives null when the owning proc is not a ProcStartup. Every handler below
			// dereferences this field.
			this._procStartup = this._proc as ProcStartup;
		}
		
		/// <summary>
		/// Looks up child objects by path. Transform.Find returns null for a missing path, so a
		/// prefab without any of these children throws on .gameObject.
		/// </summary>
		protected override void V_Create()
		{
			this._btOneClickObj = this._panelTransform.Find("btLoginByOneClick").gameObject;
			this._btSNSObj = this._panelTransform.Find("btLoginFB").gameObject;
			
			this._snsBlockObj = this._panelTransform.Find("SNSLogin").gameObject;
			this._snsBlockBGObj = this._panelTransform.Find("SNSLogin/SpriteClose_bg").gameObject;
			
			this._btFBObj = this._panelTransform.Find("SNSLogin/FacebookBtn").gameObject;
			this._btLineObj = this._panelTransform.Find("btLoginLINE").gameObject;
			this._btOpenPassObj = this._panelTransform.Find("btLoginByUID").gameObject;

			this._passBlockObj = this._panelTransform.Find("Panel_btLoginByUID").gameObject;
			this._passBlockBGObj = this._panelTransform.Find("Panel_btLoginByUID/SpriteClose_bg").gameObject;

			this._btPassObj = this._panelTransform.Find("Panel_btLoginByUID/Btn_Language_1").gameObject;

			this._uidLable = this._panelTransform.Find("Panel_btLoginByUID/Input_UID/Label").GetComponent< UILabel >();

			// Fills the UID field with the stored player id when one exists, so a returning player
			// sees it already filled in.
			if(!String.IsNullOrEmpty(Mars.LoginManager.GetPlayerId()))
				this._uidLable.text = Mars.LoginManager.GetPlayerId();

			this._pwLable = this._panelTransform.Find("Panel_btLoginByUID/Input_PW/Label").GetComponent< UILabel >();

            // When SocialPlatform is 14, only the LINE button shows. Otherwise the one-click and
            // UID-open buttons show, and the SNS button shows only while PlayerPrefs
            // "PlatformFacebook" is 0.
            if (UjApplicationSetting.SocialPlatform == 14)
            {
                this._btLineObj.SetActive(true);
                this._btOneClickObj.SetActive(false);
                this._btSNSObj.SetActive(false);
                this._btFBObj.SetActive(false);
                this._btOpenPassObj.SetActive(false);
            }
            else
            {
                if (PlayerPrefs.GetInt("PlatformFacebook", 0) == 0)
                {
                    this._btSNSObj.SetActive(true);
                }
                else
                {
                    this._btSNSObj.SetActive(false);
                }

                this._btOneClickObj.SetActive(true);
                this._btOpenPassObj.SetActive(true);
                this._btLineObj.SetActive(false);
            }

			// These lines run after the platform branch. Both panels start closed, and the
			// UID-open button ends hidden on every path.
			this._snsBlockObj.SetActive(false);

			this._passBlockObj.SetActive(false);
			this._btOpenPassObj.SetActive(false);
		}
		
		protected override void V_Destroy()
		{
		}

		protected override void V_ProcessLabel()
		{
            SetUILabel("btLoginLINE/Label", TableManager.GetString(9306));//LINE Login
            SetUILabel("btLoginByOneClick/Label", TableManager.GetString(2110));//OneClick
            SetUILabel("btLoginFB/Label", TableManager.GetString(2112));//FB Login

			SetUILabel("SNSLogin/Label_title", TableManager.GetString(2113));
			SetUILabel("SNSLogin/FacebookBtn", TableManager.GetString(2114));
			SetUILabel("SNSLogin/Gift/Label_title", TableManager.GetString(2115));
			
			SetUILabel("btLoginByUID/Label", TableManager.GetString(2147));

			SetUILabel("Panel_btLoginByUID/Label_title", TableManager.GetString( 2146 ));
			SetUILabel("Panel_btLoginByUID/Btn_Language_1/Label", TableManager.GetSysString(1001));
		}
		
		/// <summary>
		/// Returns true for every click except two cases: an FB click with no server returns false,
		/// and a LINE click returns the inverse of LoginByLine. A press returns true only on one of
		/// the two panel backdrops.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if(e.eventType == NguiEventType.onClick) {
                // Each click clears "DoBinding", so when the login reply arrives it takes the
                // normal start path unless something sets the key again.
                PlayerPrefs.DeleteKey("DoBinding");
				if(this._btOneClickObj.Equals(e.fromGameObj)) {
					if(string.IsNullOrEmpty(this._procStartup.getSelectServerUrl())) {
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "please select a server");
						return true;
					}
					
					MainBaseBehaviour.netMgr.SetGameServerURL(this._procStartup.getSelectServerUrl());
				 
					if (UjApplicationSetting.SocialPlatform == 14)
					{
                        MainBaseBehaviour.procMgr.showMsgBox3(string.Empty, TableManager.GetString(9309), TableManager.GetString(9312), TableManager.GetString(9311), CB_Line_LoginByLine, CB_Line_LoginByOneClick);  
					}
                    else if (UjApplicationSetting.SocialPlatform == 15)
                    {
                    }
                    else
					{
                        if (PackageConfig.operatorID == "tormevan")
                        {
                            // The handler is removed before it is added, so repeated clicks keep
                            // a single handler.
                            _procStartup._uiLineCopyright.agreeCallback -= CB_TormevanCopyrightAgreeForOneClick;
                            _procStartup._uiLineCopyright.agreeCallback += CB_TormevanCopyrightAgreeForOneClick;
                            _procStartup._uiLineCopyright.visible = true;
                        }
                        else
                        {
                            // checknet shows the waiting indicator, checks connectivity and only
                            // then calls LoginByOneClick.
                            Main.Instance.StartCoroutine(_procStartup.checknet(new Action(LoginManager.LoginByOneClick)));
                        }
					}
				} else if(this._btSNSObj.Equals(e.fromGameObj)) {
                    // For this operator, the SNS panel opens only after agreement. Otherwise it
                    // opens right away.
                    if (PackageConfig.operatorID == "tormevan")
                    {
                        _procStartup._uiLineCopyright.agreeCallback += CB_TormevanCopyrightAgreeForFB;
                        _procStartup._uiLineCopyright.visible = true;
                    }
                    else
                    {
                        this._snsBlockObj.SetActive(true);
                    }
				} else if(this._btLineObj.Equals(e.fromGameObj)) {
					return !LoginByLine();
				} else if(this._btFBObj.Equals(e.fromGameObj)) {
					this._snsBlockObj.SetActive(false);
					
					if(string.IsNullOrEmpty(this._procStartup.getSelectServerUrl())) {
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "please select a server");
						return false;
					}
					
					MainBaseBehaviour.netMgr.SetGameServerURL(this._procStartup.getSelectServerUrl());

					MainBaseBehaviour.procMgr.showWaiting(true);
					MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2130));
					
					if(PlayerPrefs.GetInt("PlatformFacebook", 0) == 0) {
						Debug.Log("Login by Facebook");
						this.visible = false;
						FacebookFunctions.Instance.LoginFaceBook();
					}
				}
				else if (this._btOpenPassObj.Equals(e.fromGameObj)) {
					this._passBlockObj.SetActive(true);
					return true;
				} else if (this._btPassObj.Equals(e.fromGameObj)) {
					// The UID must be digits only and the password only letters, digits or
					// underscore. Because of `*`, empty text passes both checks. For example,
					// "1234" with "pw_1" logs in, while "12a" shows the UID error.
					if(!Regex.IsMatch(this._uidLable.text, @"^[0-9]*$", RegexOptions.IgnoreCase))
					    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "UID format error!!");
					else if(!Regex.IsMatch(this._pwLable.text, @"^[0-9a-zA-Z_]*$", RegexOptions.IgnoreCase))
					    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "Password format error!!");
					else {
						MainBaseBehaviour.procMgr.showWaiting(true);
						this._passBlockObj.SetActive(false);
						
						// Sends the UID and password as a two-element array to the SNS login under
						// the Mars platform. The waiting indicator stays up until the reply
						// arrives.
						Mars.LoginManager.LoginBySNS(Mars.PlatformDefinition.Mars, true, new string[]{this._uidLable.text, this._pwLable.text});
					}
	
					return true;
				} 

				return true;
			} else if(e.eventType == NguiEventType.onPress) {
				if(this._snsBlockBGObj.Equals(e.fromGameObj)) {
					this._snsBlockObj.SetActive(false);
					return true;
				}
				else if( this._passBlockBGObj.Equals(e.fromGameObj) ) {
					this._passBlockObj.SetActive(false);
					return true;
				}
			}
		
			return false;
		}
		

		/// <summary>
		/// Called through checknet from gotoLogin once the network check passes. It sets the server
		/// URL again, then picks Beluga, LINE or one-click login by SocialPlatform.
		/// </summary>
		public void doLogin()
		{
			MainBaseBehaviour.netMgr.SetGameServerURL(this._procStartup.getSelectServerUrl());
            if(UjApplicationSetting.SocialPlatform == 15)
            {
                Debug.Log(" [Beluga] Login BelugaLogin ");

                // The using blocks dispose the Java references. LoginBeluga is posted with
                // runOnUiThread, so it runs on the Android activity's UI thread rather than on
                // Unity's thread.
                using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                    {
                        BelugaFunctions.Instance.LoginBeluga();
                    })
                    );
                }
            }
            else if(UjApplicationSetting.SocialPlatform == 14)
            {
                Debug.Log(" [Line] HasInfoForLogin and start LineLogin ");
                LineFunctions.Instance.LoginLine();
            }
            else
            {
                Mars.LoginManager.LoginByOneClick();
            }
		}

		void CB_TormevanCopyrightAgreeForOneClick()
		{
			_procStartup._uiLineCopyright.agreeCallback -= CB_TormevanCopyrightAgreeForOneClick;
			Main.Instance.StartCoroutine(_procStartup.checknet(new Action(LoginManager.LoginByOneClick)));
		}
        /// <summary>
        /// Same one-shot pattern as the one-click handler; it opens the SNS panel after agreement.
        /// </summary>
        void CB_TormevanCopyrightAgreeForFB()
        {
            _procStartup._uiLineCopyright.agreeCallback -= CB_TormevanCopyrightAgreeForFB;
            this._snsBlockObj.SetActive(true);
        }

		bool LoginByLine()
		{
			if(string.IsNullOrEmpty(this._procStartup.getSelectServerUrl()))
			{
				MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "please select a server");
				return false;
			}
			

			MainBaseBehaviour.netMgr.SetGameServerURL(this._procStartup.getSelectServerUrl());

            _procStartup._uiLineCopyright.agreeCallback += CB_LineCopyrightAgreeLineLogin;
			_procStartup._uiLineCopyright.visible = true;

            return true;
		}

		/// <summary>
		/// Handles the LINE choice in the three-button message. If there is no server, the waiting
		/// indicator is hidden so the user is not left stuck.
		/// </summary>
		void CB_Line_LoginByLine(ArrayList args)
		{
			if(!LoginByLine())
			{
				MainBaseBehaviour.procMgr.showWaiting(false);
			}
		}
        void CB_Line_LoginByOneClick(ArrayList args)
        {
            MainBaseBehaviour.procMgr.showMsgBox3(  string.Empty, 
                                                    TableManager.GetString(9310), 
                                                    TableManager.GetString(1018), 
                                                    TableManager.GetString(1027), 
                                                    CB_Line_LoginByOneClickAgainOK,
                                                    CB_Line_LoginByOneClickAgainCancel);
        }


		void CB_Line_LoginByOneClickAgainCancel(ArrayList args)
		{
            MainBaseBehaviour.procMgr.hideMsgBox();
            MainBaseBehaviour.procMgr.showWaiting(false);
        }
		void CB_Line_LoginByOneClickAgainOK(ArrayList args)
		{
            _procStartup._uiLineCopyright.visible = true;
            _procStartup._uiLineCopyright.agreeCallback += CB_LineCopyrightAgreeGuestPlay;
		}
		void CB_LineCopyrightAgreeGuestPlay()
		{
			Debug.Log("[Line] CB_LineCopyrightAgreeGuestPlay");
			
			_procStartup._uiLineCopyright.agreeCallback = null;
			
			Main.Instance.StartCoroutine(_procStartup.checknet(new Action(LoginManager.LoginByOneClick)));
		}
		/// <summary>
		/// Clears all agree handlers the same way, then shows the waiting text and starts the LINE
		/// login directly, without checknet.
		/// </summary>
		void CB_LineCopyrightAgreeLineLogin()
		{
			Debug.Log("[Line] CB_LineCopyrightAgreeLineLogin");
			
			_procStartup._uiLineCopyright.agreeCallback = null;

			MainBaseBehaviour.procMgr.showWaiting(true);
			MainBaseBehaviour.procMgr.SetWaitingText("Line Initialize...");
			LineFunctions.Instance.LoginLine();
		}

    }
	
	
	/// <summary>
	/// Start page from the prefab "UIStartPage": background, loading bar, intro effect, version
	/// label, language switcher and the developer login block with the server popup.
	/// </summary>
	private class UIStartPage : WndBase
	{
		private ProcStartup _procStartup;
		
		private GameObject _loginBGObj;
		private GameObject _loginBlockObj;
		private GameObject _serverListObj;
		private GameObject _btLoginObj;
		private GameObject _effectObj;
		private GameObject _loadingUIObj;
		private GameObject _touchScreenSpriteObj;
		private GameObject _switchLangBtnObj;
		private GameObject _switchLangPanelObj;
		private GameObject _switchLangBgObj;
		private List<GameObject> _langBtnObjList;

		private List < string > _langDefList;
		
		private BoxCollider _loginCollider;
		
		private UIPopupList _popupServerList;
		private UILabel _accountLabel;
		private LoadingBar _loadingBar;
        private UILabel _loadingLabel;
		private UILabel _versionLabel;
		private UIGrid _uiLangGrid;

		/// <summary>
		/// Set by ShowEffect and cleared when its animation stops or by StopEffect.
		/// ProcStartup.IsEffectPlaying exposes it.
		/// </summary>
		private bool bIsEffectPlaying;
		public bool IsEffectPlaying{get{return this.bIsEffectPlaying;}}
		
		public UIStartPage(ProcBase proc) : base(proc)
		{
			this._prefabName = "UIStartPage";

			this._anchor = UIAnchor.Side.Center;
			this._pixelPerfect = false;
			
			this._procStartup = this._proc as ProcStartup;
		}
		
		protected override void V_Create()
		{
			this._loginBGObj = this._panelTransform.Find("Sprite_startpage").gameObject;
			
			this._loginBlockObj = this._panelTransform.Find("Login").gameObject;
			this._serverListObj = this._panelTransform.Find("Login/pmServerlist").gameObject;
			this._btLoginObj = this._panelTransform.Find("Login/btLogin").gameObject;
			this._loginBlockObj.SetActive(false);
			
            this._panelTransform.Find("Texture_logo").gameObject.SetActive(true);

			// Find runs again inside the check because the LINE logo exists only in some prefabs.
			// When present, it is hidden.
			if( (this._panelTransform.Find( "Texture_logoLINE" ) != null ) )
			{
				GameObject logoObj = this._panelTransform.Find( "Texture_logoLINE" ).gameObject;
				if(logoObj != null)
				{
					logoObj.SetActive(false);
				}
			}
			
			this._switchLangBtnObj = this._panelTransform.Find("Btn_LanguageSwitch").gameObject;
			this._switchLangPanelObj = this._panelTransform.Find( "Panel_LanguageSwitch" ).gameObject;
			this._uiLangGrid = this._switchLangPanelObj.GetComponentInChildren< UIGrid >();
			this._switchLangBgObj = this._panelTransform.Find("Panel_LanguageSwitch/SpriteClose_bg").gameObject;
			GameObject langBtnObj = null;
			this._langBtnObjList = new List< GameObject >();
			// Btn_Language_1 through Btn_Language_12 must all exist, or .gameObject throws.
			// updateLanguageBtn indexes exactly these 12 entries.
			for(int i=1; i <= 12; i++)
			{
				langBtnObj = this._panelTransform.Find( "Panel_LanguageSwitch/Grid/Btn_Language_" + i ).gameObject;
				this._langBtnObjList.Add( langBtnObj );
			}
			
			this._switchLangBtnObj.SetActive(false);
			this._switchLangPanelObj.SetActive( false );

			// collider
			this._loginCollider = this._loginBGObj.GetComponent<BoxCollider>();
			// The background collider stays off until HideLoadingBar(true), so a tap during
			// loading cannot call gotoLogin.
			this._loginCollider.enabled = false;

			// 伺服器清單
			this._popupServerList = this._serverListObj.GetComponent<UIPopupList>();
			// The false is NGUI's oneShot flag, so the handler stays on every change until
			// V_Destroy removes it.
			EventDelegate.Add(this._popupServerList.onChange, OnSetServerNameEvent, false);
			this._serverListObj.SetActive(false);
			
			// account
			this._accountLabel = this._panelTransform.Find("Login/ipAc/Label").GetComponent<UILabel>();
			
			this._touchScreenSpriteObj = this._panelTransform.Find("Sprite_totch").gameObject;
			this._touchScreenSpriteObj.SetActive( false );
			
			Transform loadingTrans = this._panelTransform.Find("Loading");
			this._loadingUIObj = loadingTrans.gameObject;
			this._loadingUIObj.SetActive(true);
			this._loadingBar = loadingTrans.Find("Slider").GetComponent<LoadingBar>();
			this._loadingLabel = loadingTrans.Find( "Label_desc" ).GetComponent<UILabel>();
			
			this._versionLabel = this._panelTransform.Find( "Label_Ver" ).GetComponent<UILabel>();
			// Gives the bar a small non-zero start target before any real progress arrives.
			this._loadingBar.TargetValue = 0.01f;
			
			var strFoo = DevPrefsMgr.GetAccount();
			this._accountLabel.text = !string.IsNullOrEmpty(strFoo)? strFoo : string.Empty;
			
			// Version text is "apk.holder". For example, versions 1 and 23 give "1.23".
			this.setVersion(string.Format("{0}.{1}", AbVersionHolder.Apk_Version, AbVersionHolder.VerHolder_Version));
		}
		
		/// <summary>
		/// Stops any running intro effect and unregisters the popup handler added in V_Create.
		/// </summary>
		protected override void V_Destroy()
		{
			this.StopEffect();
			EventDelegate.Remove(this._popupServerList.onChange, OnSetServerNameEvent);
		}
		
		/// <summary>
		/// Starts the bar animation on becoming visible, unless it is already playing.
		/// </summary>
		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
                // for 優化在顯示前啟動progress bar
                if (!this._loadingBar.IsPlaying)
                    this._loadingBar.Play();
			}
		}
		
		protected override void V_ProcessLabel()
		{
			LoadUIText();
		}
		
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if(e.eventType == NguiEventType.onClick)
			{
				if(this._btLoginObj.Equals(e.fromGameObj))
				{
					string s = this._procStartup.getSelectServerUrl();
					if(string.IsNullOrEmpty(s))
					{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "please select a server");
						return true;
					}
					
					var bCheck = true;
					
					// 驗證帳號格式
					if(!Regex.IsMatch(this._accountLabel.text, @"^[0-9a-zA-Z_]*$", RegexOptions.IgnoreCase)) {
						Debug.Log("帳號格式: 任何字元與數字以及 '_' 不能包含特殊符號");
						bCheck = false;
					}
					
					if(string.IsNullOrEmpty(this._accountLabel.text)) {
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "username is error!!");
						bCheck = false;
					}
					
					if(bCheck) {
						// Stores the name, server and tester source in gDefines and saves the
						// account and "LastServer". checknet passes the name as the only
						// reflection argument, which matches the one-string Action.
						StringBuilder username = new StringBuilder(this._accountLabel.text);
						Debug.Log(username + "," + s + "," + PlatformDefinition.tester);
						
						gDefines.LoginName = username.ToString();
						gDefines.LoginSrv = s;
						gDefines.SnsSrc = PlatformDefinition.tester.ToString();
						DevPrefsMgr.SetAccount(username.ToString());

						MainBaseBehaviour.netMgr.SetGameServerURL(s);
						
						PlayerPrefs.SetString("LastServer", s);
						
						Main.Instance.StartCoroutine(this._procStartup.checknet(new Action<string>(Mars.LoginManager.LoginByUsername), username.ToString()));
					}
				} else if(this._loginBGObj.Equals(e.fromGameObj)) {
					this._procStartup.gotoLogin();
					this._loginBlockObj.SetActive(false);
					this._touchScreenSpriteObj.SetActive(false);
					this._switchLangBtnObj.SetActive( false );
					this._switchLangPanelObj.SetActive( false );
				} else if( this._switchLangBtnObj.Equals( e.fromGameObj ) ) {
					this._switchLangPanelObj.SetActive( true );
				} else {
					// Button n maps to _langDefList[n], which only updateLanguageBtn fills, so
					// that method must run before language buttons can be clicked. The loop does
					// not break after a match, and the language changes only when it differs from
					// the current one.
					for( int i = this._langBtnObjList.Count, n = 0; n < i; n++ ) {
						if( this._langBtnObjList[n].Equals( e.fromGameObj ) ) {
							// change language
							if( LanguageMgr.instance.getLanguageDef() != this._langDefList[n] ) {
								MainBaseBehaviour.procMgr.onChangeLanguage( this._langDefList[n], null );
							}
							
							this._switchLangPanelObj.SetActive( false );
						}
					}
				}
				
				return true;
			} else if(e.eventType == NguiEventType.onPress) {
				if( this._switchLangBgObj.Equals( e.fromGameObj ) ) {
					this._switchLangPanelObj.SetActive( false );
					return true;
				}
			}
			
			return false;
		}
		
		public void LoadUIText()
		{
		    SetUILabel( "Loading/Label_desc", TableManager.GetString(9351));//Loading...
            SetUILabel("Loading/Label_desc2", TableManager.GetString(9352));//為最佳的遊戲體驗
			SetUILabel( "Btn_LanguageSwitch/Label", TableManager.GetString( 2141));
			SetUILabel( "Panel_LanguageSwitch/Label_title", TableManager.GetString( 2142));

			string langDef = LanguageMgr.instance.getLanguageDef();
			string langStr = LanguageMgr.instance.getLanguageShowString( langDef );
			
			// String 2143 is a format string, and {0} receives the display name of the current
			// language.
			SetUILabel( "Panel_LanguageSwitch/Label", string.Format( TableManager.GetString( 2143 ), langStr ) );
		}
		
		/// <summary>
		/// UIPopupList.current is the popup raising onChange. Its value is the selected server key
		/// or the "Select Server" placeholder.
		/// </summary>
		private void OnSetServerNameEvent()
		{
			this._procStartup.selectServer = UIPopupList.current.value;
			
			Debug.LogWarning("_serverName " + this._procStartup.selectServer);
		}
		
		protected override bool V_OnPlaySound(aNguiEvent e)
		{
			return true;
		}

		/// <summary>
		/// Rebuilds the popup from the list's keys in dictionary enumeration order. An empty
		/// selection shows the placeholder "Select Server" instead of a server.
		/// </summary>
		public void setup(Dictionary<string, string> serverList, string selectServer)
		{
			this._popupServerList.Clear();
			foreach(string item in serverList.Keys)
			{
				this._popupServerList.items.Add(item);
			}

			if(selectServer == string.Empty)
			{
				this._popupServerList.value = "Select Server";
			} else {
				this._popupServerList.value = selectServer;
			}
		}
		
        public void SetLoadingLable(string text)
        {
            this._loadingLabel.text = text;
        }

        public void SetLoadingBarValue(float targetValue)
		{
			this._loadingBar.TargetValue = targetValue;
		}
		
		/// <summary>
		/// true means loading finished: the tap collider and touch prompt turn on, the bar stops,
		/// and the language button shows only when more than one language exists. The developer
		/// block follows the game mode. false restores the loading state and hides every login
		/// control.
		/// </summary>
		public void HideLoadingBar(bool hideState)
		{
			if(hideState)
			{
				this._loginCollider.enabled = true;
				this._touchScreenSpriteObj.SetActive(true);
				this._loadingBar.Stop();
				
				// 只有多國語系才顯示
				if (LanguageMgr.instance.getLangDefList().Count > 1)
				{
					this._switchLangBtnObj.SetActive(true);
				} 
				else 
				{
					this._switchLangBtnObj.SetActive(false);
				}
				
				
				this.ckeckShowDevLogin();
				
				this._loadingUIObj.SetActive(false);
			} else {
				this._loginCollider.enabled = false;
				this._touchScreenSpriteObj.SetActive(false);
				
				
				this._loadingUIObj.SetActive(true);
				this._loadingBar.Play();
				
				this._loginBlockObj.SetActive(false);
				this._switchLangBtnObj.SetActive( false );
				this._switchLangPanelObj.SetActive( false );
			}
		}
		
		/// <summary>
		/// The developer account login shows only in Develop mode or in RC builds.
		/// </summary>
		public void ckeckShowDevLogin()
		{
			if(gDefines.GameMode == gDefines.eGameMode.Develop || gDefines.isRC)
			    this._loginBlockObj.SetActive(true);
			else
			    this._loginBlockObj.SetActive(false);
		}
		
		/// <summary>
		/// Coroutine for the intro. It instantiates the effect next to the panel, plays it, and
		/// destroys it once both the animation and all particle systems have stopped.
		/// </summary>
		public IEnumerator ShowEffect()
		{
			bIsEffectPlaying = true;
			UnityEngine.Object effectPrefab = Resources.Load("FX/UIEffect/UIStartIntroAnim") as UnityEngine.Object;
			this._effectObj = UnityEngine.Object.Instantiate(effectPrefab) as GameObject;
			
			Transform effectTrans = this._effectObj.transform;
			effectTrans.parent = this._panelTransform.parent;
			effectTrans.localPosition = Vector3.forward * -10;
			effectTrans.localScale = Vector3.one;

			Animation effectAnim = effectTrans.GetComponent<Animation>();
			var particleTrans = effectTrans.GetComponentsInChildren<ParticleSystem>();

            TweenAlpha tweenAlpha = effectTrans.Find("UIPanel/Sprite_startpage").GetComponent<TweenAlpha>();

			// For the first second, the particles play with the effect moved up 2000 units. They
			// are then cleared, stopped and hidden before it moves back to its real position.
			effectTrans.position += Vector3.up * 2000;

			for(int i = 0; i < particleTrans.Length; i++)
				particleTrans[i].Play();
				
			yield return new WaitForSeconds(1.0f);
			
			for(int i = 0; i < particleTrans.Length; i++)
			{
				particleTrans[i].Clear(true);
				particleTrans[i].Stop();
				particleTrans[i].gameObject.SetActive(false);
			}
			
			effectTrans.position -= Vector3.up * 2000;

			int count = 0;
			effectAnim.Play();

			for(count = 0; count < particleTrans.Length; count++)
			{
				particleTrans[count].gameObject.SetActive(true);
				particleTrans[count].Play();
			}
			
			tweenAlpha.enabled = true;
			
			// Checked once per frame: the flag drops to false on the first frame the animation is
			// not playing, and the loop then exits.
			while(bIsEffectPlaying)
			{
				bIsEffectPlaying = false;
				
				if(effectAnim.isPlaying)
				    bIsEffectPlaying = true;
				
				yield return 0;
			}

            UIAudio.Instance.PlayMusic( "a2d_002" );
            var allEffectFinished = false;
            // Music starts after the animation. The effect object is destroyed only on a frame
            // where no particle system reports isPlaying.
            while (!allEffectFinished)
            {
                allEffectFinished = true;
                for (count = 0; count < particleTrans.Length; count++)
                {
                    if (particleTrans[count].isPlaying)
                    {
                        allEffectFinished = false;
                    }
                }
                yield return 0;
            }

            UnityEngine.Object.Destroy(this._effectObj);
            this._effectObj = null;
		}
		
		/// <summary>
		/// Does nothing once the effect object is gone. After the intro finishes by itself, this
		/// call neither stops coroutines nor restarts the music.
		/// </summary>
		public void StopEffect()
		{
			if(this._effectObj != null)
			{
				Main.Instance.StopCoroutineAll();
				UnityEngine.Object.Destroy(this._effectObj);
				this._effectObj = null;
				bIsEffectPlaying = false;
				UIAudio.Instance.PlayMusic( "a2d_002" );
			}
		}

		public void setVersion(string ver)
		{
			this._versionLabel.text = ver;
		}
		
		/// <summary>
		/// Shows one button per language up to 12 and hides the rest. With 3 languages, buttons 0
		/// to 2 get labels and 3 to 11 are hidden. Entries past 12 never get a button.
		/// </summary>
		public void updateLanguageBtn()
		{
			
			this._langDefList = LanguageMgr.instance.getLangDefList();
			
			GameObject butObj = null;
			UILabel label = null;
			int count = this._langDefList.Count;
			string langDef = string.Empty;
			string langStr = string.Empty;
			
			for( int i = 0; i < 12; i++ ) {
				butObj = this._langBtnObjList[ i ];
				if( count <= i ) {
					butObj.SetActive( false );
				} else {
					butObj.SetActive( true );
					
					langDef = this._langDefList[ i ];
                    langStr = LanguageMgr.instance.getLanguageShowString(langDef);
					label = butObj.transform.Find( "Label" ).GetComponent<UILabel>();
					
					if( label != null ) {
						label.text = langStr;
					}
				}
			}
			
			if( this._uiLangGrid != null ) {
				this._uiLangGrid.Reposition();
			}
		}
	}
	
	/// <summary>
	/// Created in V_Proc_Create and set to null in V_Proc_Destroy.
	/// </summary>
	private UIStartPage _uiStartPage;
	private UILogin _uiLogin;
    private UILineCopyRight _uiLineCopyright;
	
	public ProcStartup() : base()
	{
	}
	
	/// <summary>
	/// Window registration works only while bEnableAddWnd is true, so all three AddWnd calls sit
	/// between setting it and clearing it.
	/// </summary>
	protected override void V_Proc_Create()
	{
		LoginManager.network_agent = new LoginManagerNetworkAgent(string.Empty);
		
		this.bEnableAddWnd = true;
		
		this._uiStartPage = new UIStartPage(this);
		this.AddWnd(DefWndNameID.START_GAME_BTN, this._uiStartPage);
		
		this._uiLogin = new UILogin(this);
		this.AddWnd(DefWndNameID.LOGIN_WND, this._uiLogin);
				
        this._uiLineCopyright = new UILineCopyRight(this);
        this.AddWnd(DefWndNameID.LINE_COPYRIGHT_WND, this._uiLineCopyright);
		
		this.bEnableAddWnd = false;
		
	}
	
	/// <summary>
	/// Every window starts hidden. The observers route login and bind-platform replies to
	/// V_onNetReplySubjectNotify, and the intro effect starts. ShowStartPageUI makes the start page
	/// visible later.
	/// </summary>
	protected override void V_Create_End()
	{
        this._uiLogin.visible = false;
        this._uiLineCopyright.visible = false;
		// 監聽登入回傳
        attachNetReplyObserver(Mars.NetReplyCollect.GetReplySubject(eNetCmd_Shared.Login_reply).observer);
        attachNetReplyObserver(Mars.NetReplyCollect.GetReplySubject(eNetCmd_Shared.RequestBindPlatform_reply).observer);
		this._uiStartPage.setup (this._serverList, this._selectServer);
		this._uiStartPage.visible = false;
        
        Main.Instance.StartCoroutine(this._uiStartPage.ShowEffect());
	}
	
	protected override void V_Proc_Destroy()
	{
		this._uiStartPage = null;
		this._uiLogin = null;
        this._uiLineCopyright = null;
		
		ObserverLinker_Destroy();
	}
	
	protected override void V_OnNguiEvent(aNguiEvent e)
	{}
	
	// NOTE: 回來的也是Subject, 只能用obs去filter
	protected override void V_onNetReplySubjectNotify(Mars.Subject suject, eSubjectKind notifyKind, ArrayList args)
	{
		if(notifyKind == eSubjectKind.second)
        {
            MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2127));   //正在登入...
            
            if(LoginManager.IsNewAccount == 1)
            {
                PartyDef.sendEvent(PartyDef.PartyEvent.role);
            }

            Debug.Log("OnLoginReply : Binding = " + PlayerPrefs.GetInt("DoBinding", 0));

            if(PlayerPrefs.GetInt("DoBinding", 0) == 1)//if do data binding
            {
                if (UjApplicationSetting.SocialPlatform == 1)
                {
                    FacebookFunctions.Instance.FBRequestComplete = ShowFinishMsgBox;
                    FacebookFunctions.Instance.BindFaceBook();
                }
                else if (UjApplicationSetting.SocialPlatform == 14)
                {
                    PlayerPrefs.DeleteKey("DoBinding");
                    Main.Instance.StartCoroutine(WaitInitializeThenStart());
                }

                return;
            }

            Main.Instance.StartCoroutine(WaitInitializeThenStart());
		}
        else if (notifyKind == eSubjectKind.third)
        {
            MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2127));   //正在登入...

            bool isStartGame = false;
            if ((int)args[3] == 1)
            {
                isStartGame = FacebookFunctions.Instance.onBindPlatformReply((int)args[0]);
            }
            else if ((int)args[3] == 14)
            {
                isStartGame = LineFunctions.Instance.onBindPlatformReply((int)args[0]);
            }

            if (isStartGame)
            {
                Main.Instance.StartCoroutine(WaitInitializeThenStart());
            }
        }
	}
    /// <summary>
    /// Callback for the Facebook bind request: it clears the binding flag and hides the waiting
    /// indicator.
    /// </summary>
    private void ShowFinishMsgBox(int id)
    {
        PlayerPrefs.DeleteKey("DoBinding");

        MainBaseBehaviour.procMgr.showWaiting(false);
    }

	/// <summary>
	/// Shows the start page and hides the login window.
	/// </summary>
	public void ShowStartPageUI()
	{       
		this._uiStartPage.visible = true;
		this._uiLogin.visible = false;
	}
	
	/// <summary>
	/// Callback for the broken-connection message: it quits the application.
	/// </summary>
	private void doQuit(ArrayList args)
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Coroutine for the shared network check. It waits for ToolsHelp.checknet to finish, offers
	/// quit if the connection broke, and otherwise waits 0.5 s and invokes the delegate by
	/// reflection with objs. An Action with no objs gets an empty array, and Action&lt;string&gt;
	/// with "dev01" gets ["dev01"]. A count mismatch is logged; other exceptions, wrapped in
	/// TargetInvocationException, leave the coroutine.
	/// </summary>
	internal protected IEnumerator checknet(Delegate callback, params object[] objs)
	{
		MainBaseBehaviour.procMgr.showWaiting(true);
		MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2125));
		
		yield return Main.Instance.StartCoroutine(ToolsHelp.checknet());
		if(MainBaseBehaviour.netMgr.connectBreak)
		{
			MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(10004), doQuit);
		} else {
			MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2126));
			yield return new WaitForSeconds(0.5f);
			
			if(callback != null)
			{
				try {
					callback.Method.Invoke(callback.Target, objs);
				} catch(System.Reflection.TargetParameterCountException) {
					Debug.LogError("System.Reflection.TargetParameterCountException...");
				}
				
				MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2130));
			}
		}
	}
	
	/// <summary>
	/// When SocialPlatform is 15, login always goes through checknet and doLogin. Otherwise, stored
	/// login info chooses that path, and without it the login window opens.
	/// </summary>
	public void gotoLogin()
	{
        if(UjApplicationSetting.SocialPlatform == 15)
        {
            Main.Instance.StartCoroutine(checknet(new Action(this._uiLogin.doLogin)));
        }
        else
        if(!LoginManager.HasInfoForLogin())
        {
            MainBaseBehaviour.procMgr.showWaiting(false);
            this._uiLogin.visible = true;
        } else {
            Main.Instance.StartCoroutine(checknet(new Action(this._uiLogin.doLogin)));
        }
	}
    /// <summary>
    /// Every login path reads the server URL here, so an empty LoginPath makes each of them show
    /// "please select a server".
    /// </summary>
    public string getSelectServerUrl()
    {
        return UjApplicationSetting.LoginPath;
    }
	/// <summary>
	/// Null-safe, so it can be called before V_Proc_Create or after V_Proc_Destroy.
	/// </summary>
	public void setVersion(string ver)
	{
		if(this._uiStartPage != null)
		{
			this._uiStartPage.setVersion(ver);
		}
	}
	
	public void updateLanguageBtn()
	{
		if(this._uiStartPage != null)
		{
			this._uiStartPage.updateLanguageBtn();
		}
	}
	
	/// <summary>
	/// Waits each frame until IsReadyQuantum(100) passes, then rebuilds the list. Each "root/data"
	/// entry must split into exactly 4 fields. For example, "A,p,1,1" adds A→p and selects A, while
	/// "B,p,0,1" is not added but still selects B. The last selected entry wins, and the duplicate
	/// check only sees names already added.
	/// </summary>
	private IEnumerator LoadServerListXML(XMLData oXData)
	{
		while(!oXData.IsReadyQuantum(100))
		{
			Debug.Log("Load ServerList XML Progress = " + oXData.fProg);
			yield return 0;
		}
		
		this._selectServer = string.Empty;
		this._serverList.Clear();
		
		var dataList = oXData.readStrings("root/data");
		foreach(string v in dataList)
		{
			var strv  = v.Trim();
			var strvs = strv.Split(new []{','});
			
			if(strvs.Length == 4)
			{
				if(!this._serverList.ContainsKey(strvs[0]))
				{
					if(strvs[2] == "1")
					{
						this._serverList.Add(strvs[0], strvs[1]);
					}
					
					if(strvs[3] == "1")
					{
						this._selectServer = strvs[0];
					}
				} else {
					Debug.LogError(string.Format("duplicate {0}", strvs[0]));
				}
			} else {
				Debug.LogWarning("serverlist length isn't 3, strv=" + strv);
			}
		}
	}
	
	/// <summary>
	/// Requests data for the current language, switches resource loading to AssetBundles and waits
	/// until loadState is finished. It then shows loading, routes by tutorial section and finally
	/// destroys this proc, so nothing here may run after Proc_Destroy.
	/// </summary>
	IEnumerator WaitInitializeThenStart()
	{
        if (AntiLackTextControl.Instance != null)
		{
	    	AntiLackTextControl.Instance.SetText("0123456789Full");
		}

		// 開始讀檔
        NetRequest.instance.requestLoadInfo(LanguageMgr.instance.getLanguageDef());

        UFXResManager.LoadByState = UFXResManager.LoadBy.AssetBundle;

		MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2128));
		while(DefConst.loadState != DefConst.LOAD_STATE_FINISH) {
			yield return 0;
		}

        UIAudio.Instance.PlaySound(UISound.TouchScreen);

		MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2129));
		yield return new WaitForSeconds(0.1f);
		MainBaseBehaviour.procMgr.showLoading(true);
		yield return new WaitForSeconds(0.1f);
		MainBaseBehaviour.procMgr.SetWaitingText( "Loading..." );
		MainBaseBehaviour.procMgr.showWaiting(false);

        NotificationManager.LoadAndCleanNotification();

        // The opening section switches to the Opening proc. The two first-time sections trigger
        // their tutorials without switching proc here, and every other case goes to Home.
        if (UITutorialMgr.CheckNeedTutorial())
        {
            UITutorialMgr.Init();
        }
        if (UITutorialMgr.CurTutorialSection == TutorialSection.OP)
            MainBaseBehaviour.procMgr.switchToProc(eProcID.Opening);
        else if (UITutorialMgr.CurTutorialSection == TutorialSection.FirstChapter)
            UITutorialMgr.Instance.TriggerFirstChaperTutorial();
        else if (UITutorialMgr.CurTutorialSection == TutorialSection.FirstExplore)
            UITutorialMgr.Instance.TriggerFirstExploreTutorial();
        else
            MainBaseBehaviour.procMgr.switchToProc(eProcID.Home);

        AppLovinDef.init(Main.Instance.gameObject, PlayerData.instance.pid);

        MainBaseBehaviour.procMgr.ReleaseFirstLoginUI();
        this.Proc_Destroy();
    }
    /// <summary>
    /// These wrappers dereference _uiStartPage without a check, so they may only be called between
    /// V_Proc_Create and V_Proc_Destroy.
    /// </summary>
    public bool IsEffectPlaying()
    {
        return this._uiStartPage.IsEffectPlaying;
    }
    public void StopEffect()
    {
        this._uiStartPage.StopEffect();
    }
    public void LoadUIStartPageUIText()
    {
        this._uiStartPage.LoadUIText();
    }
    public void SetLoadingBarValue(float targetValue)
	{
        this._uiStartPage.SetLoadingBarValue(targetValue);
	}
    public void SetLoadingLable(string text)
    {
        this._uiStartPage.SetLoadingLable(text);
    }
	public void HideLoadingBar(bool hideState)
	{
        this._uiStartPage.HideLoadingBar(hideState);
	}
}
