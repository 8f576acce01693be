/*
 * Drives the personal-info sub-panel. Initialize hides buttons whose target is unset and sets up
 * the account-binding button. ProcessInput matches the clicked object against each button field
 * and runs that button's action, mostly through the Home proc looked up from procMgr. Renaming
 * outside the tutorial goes through a confirmation box whose callback, onConfirm, checks gold
 * before opening the rename window. ProcessLanguage and the Set/Update methods fill labels from
 * PlayerData and table strings. updateSnsBtn reads the binding prefs only when it is called, so
 * the button shows their state at that moment.
 */
using UnityEngine;
using System;
using System.Collections;



/// <summary>
/// The overridden hooks come from SubUIBase; the panel is driven entirely through them and the
/// public setters below.
/// </summary>
public class UIPersonal : SubUIBase
{
    /// <summary>
    /// ProcessInput identifies buttons by comparing these references. Unassigned ones are skipped
    /// by Initialize's null checks.
    /// </summary>
    public GameObject	announceBtn;
    public GameObject	changeNameBtn;
    public GameObject	passwordBtn;
    public GameObject	customerBtn;
    public GameObject	enterNumBtn;
    public GameObject	idLockBtn;
    public GameObject	dalmebexWebBtn;
    public GameObject	secretshopBtn;

    // label
    public UILabel	teamNameLabel;
    public UILabel	uidLabel;
    public UILabel	vipTimeLabel;
    public UILabel	teamExpLabel;
    public UILabel	idLockLabel;
    public UILabel	verLabel;


    // Use this for initialization
    public override void Initialize () 
	{
        // The secret-shop button is always hidden at setup, though ProcessInput still handles it
        // if it is clicked.
        if (secretshopBtn != null)
        {
            secretshopBtn.SetActive(false);
        }
        // A null URL does not equal string.Empty, so only an empty string hides these two buttons.
        if (enterNumBtn != null && gDefines.treasureWebsite == string.Empty)
        {
            enterNumBtn.SetActive(false);
        }
        if (dalmebexWebBtn != null && gDefines.officialWebsite == string.Empty)
        {
            dalmebexWebBtn.SetActive(false);
        }
        // Only the literal text "null" hides the customer button. An empty reportWebsite keeps it
        // visible, because ProcessInput then falls back to the web-view token request.
        if (customerBtn != null && gDefines.reportWebsite == "null")
        {
            customerBtn.SetActive(false);
        }
        updateSnsBtn();
	}



    // Input
    public override bool ProcessInput(GameObject inputObj)
    {
        if (inputObj == changeNameBtn)
        {
            // The as-cast yields null if the proc is missing or not a ProcHome; the click is then
            // consumed with no effect.
            ProcHome home = EldaTor.MainBaseBehaviour.procMgr.getProc(eProcID.Home) as ProcHome;
            if (home != null)
            {
                // During the team-name tutorial step, renaming opens without reading the price
                // row.
                if (UITutorialMgr.CurTutorialSection == TutorialSection.SetTeamName)
                {
                    // 固定免費
                    home.showRename(true);
                    // Every path here that opens rename or announce also clears forceVisible on
                    // the player-detail window.
                    home.GetWnd(DefWndNameID.UI_PLAYER_DETAIL).forceVisible = false;
                    return true;
                }

                // 改名要錢錢
                FormulaRow formula_row = TableManager.GetItem<FormulaTable, FormulaRow>(306);
                if (formula_row != null)
                {
					if (formula_row.param1 > 0)
					{
						string	str	= TableManager.GetString(85);
						// String 85 is formatted with the price, and the price is boxed as an int
						// into the ArrayList that onConfirm reads as args[0]. Example: param1 =
						// 100 shows 100, and confirming compares gold with 100.
						EldaTor.MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, string.Format(str, formula_row.param1),delegate (ArrayList args) {onConfirm(args);}, new ArrayList{((int)formula_row.param1)});
					}else{
	                    // A price of zero or less opens rename directly, with no confirmation box.
	                    home.showRename(true);
	                    home.GetWnd(DefWndNameID.UI_PLAYER_DETAIL).forceVisible = false;
					}
                }
            }
            return true;
        }
        else if (passwordBtn == inputObj)
        {
            ProcHome home = EldaTor.MainBaseBehaviour.procMgr.getProc(eProcID.Home) as ProcHome;
            if (home != null)
            {
                home.showPassword(true);
            }
            return true;
        }
        else if (inputObj == announceBtn)
        {
            ProcHome home = EldaTor.MainBaseBehaviour.procMgr.getProc(eProcID.Home) as ProcHome;
            if (home != null)
            {
                home.showUIAnnounce();
                home.GetWnd(DefWndNameID.UI_PLAYER_DETAIL).forceVisible = false;
            }
            return true;
        }
        else if (inputObj == customerBtn)
        {
            // The literal "null" disables customer service entirely; the click is consumed
            // silently.
            if (gDefines.reportWebsite == "null")
            {
                return true;
            }
            if (gDefines.reportWebsite != string.Empty)
            {
                Application.OpenURL(gDefines.reportWebsite);
            }
            else
            {
                // An empty report URL falls back to the web-view path: the redirect number and
                // show type are stored on the main behaviour first, then the token request is
                // issued.
                EldaTor.MainBaseBehaviour.ujPluginRedirectNo = 5;
                EldaTor.MainBaseBehaviour.ujPluginShowType = 1;
                EldaTor.MainBaseBehaviour.RequestGetWebviewUjToken();
            }
            return true;
        }
        else if (inputObj == idLockBtn)
        {
            if (UjApplicationSetting.SocialPlatform == 14)
            {
                Debug.Log(" [Line] Bind It ");
                if (PlayerPrefs.GetInt("AccountBindLine", 0) == 1)
                {
                    EldaTor.MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "已綁定Line");
                    return true;
                }
                ProcHome home = EldaTor.MainBaseBehaviour.procMgr.getProc(eProcID.Home) as ProcHome;
                if (home != null)
                {
                    home.ShowLineCopyright();
                }
            }
            else if (UjApplicationSetting.SocialPlatform == 1)
            {
                // For platform value 1, the DoBinding key is cleared first. Binding starts only
                // when PlatformFacebook is 0 and login info exists, and the waiting indicator is
                // switched on before the bind call.
                PlayerPrefs.DeleteKey("DoBinding");
                if (PlayerPrefs.GetInt("PlatformFacebook", 0) == 0 && Mars.LoginManager.HasInfoForLogin())
                {
                    Debug.Log("DoBinding");
                    EldaTor.MainBaseBehaviour.procMgr.showWaiting(true);
                    FacebookFunctions.Instance.BindFaceBook();
                }
            }
            // Any other platform value does nothing, but the click still counts as handled.
            return true;
        }
        else if (inputObj == dalmebexWebBtn)
        {
            if (gDefines.officialWebsite != string.Empty)
            {
                Application.OpenURL(gDefines.officialWebsite);
            }
            return true;
        }
        else if (inputObj.Equals(secretshopBtn))
        {
            EldaTor.MainBaseBehaviour.procMgr.switchToProc(eProcID.SecretShop);
            return true;
        }
        else if (inputObj == enterNumBtn)
        {
            if (gDefines.treasureWebsite != string.Empty)
            {
                Application.OpenURL(gDefines.treasureWebsite);
            }
            return true;
        }
        // False means the object is none of this panel's buttons.
        return false;
    }

	void onConfirm(ArrayList args) {
		// Gold is only compared here, not deducted. If gold is short, Tick_Error is registered
		// with a 0.1 delay instead of opening rename.
		if (PlayerData.instance.gold < (int)args[0]) {
			//no resource!
			Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData("Tick_Error", 0.1f, new Mars.NetLibBehaviour.IK_Func(Tick_Error), null));
			return;
		}

		ProcHome home = EldaTor.MainBaseBehaviour.procMgr.getProc(eProcID.Home) as ProcHome;
		if (home != null)
        {
            home.showRename(true);
            home.GetWnd(DefWndNameID.UI_PLAYER_DETAIL).forceVisible = false;
        }
	}
	void Tick_Error(System.Object arg) {
		// Shows the error box for code -8.
		EldaTor.MainBaseBehaviour.procMgr.showErrorMsgBox(-8);
	}
    // Localization
    public override void ProcessLanguage()
    {
        // The VIP time is re-rendered because its text comes from table strings.
        SetVipTime(PlayerData.instance.vipTime);
        SetUILabel("Label_Name/Label_Name_title", TableManager.GetString(26));
        SetUILabel("Btn_changeName/Label", TableManager.GetString(28));
		SetUILabel("Btn_ShowPW/Label", TableManager.GetString(2145));
        SetUILabel("Btn_Announcement/Label", TableManager.GetString(53));
        SetUILabel("Label_TeamEXP/Label_TeamEXP_title", TableManager.GetString(65));

		// param1 of formula row 436 is formatted into string 93 for the max-EXP label. A missing
		// row blanks that label.
		FormulaRow formula_row = TableManager.GetItem<FormulaTable, FormulaRow>(436);
		if (formula_row != null) {
			SetUILabel("Label_TeamEXP/Label_TeamEXP_MAX", string.Format(TableManager.GetString(93),formula_row.param1));
		}else{
			SetUILabel("Label_TeamEXP/Label_TeamEXP_MAX",string.Empty);
		}
        SetUILabel("Btn_IDLock/Label", string.Empty);
        SetUILabel("Btn_IDLock/Sprite/Label", TableManager.GetString(2106));
        SetUILabel("Btn_Customer/Label", TableManager.GetString(69));
		SetUILabel("Btn_EnterNum/Label",TableManager.GetString(70));
		SetUILabel("Btn_FAZweb/Label",TableManager.GetString(84));
    }

    public void SetTeamName(string name)
    {
        // Null or empty input shows the placeholder "Name"; SetUID does the same with "UID".
        if (string.IsNullOrEmpty(name))
        {
            teamNameLabel.text = "Name";
        }
        else
        {
            teamNameLabel.text = name;
        }
    }

    public void SetUID(string UID)
    {
        if (string.IsNullOrEmpty(UID))
        {
            uidLabel.text = "UID";
        }
        else
        {
            uidLabel.text = UID;
        }
    }

    /// <summary> 设置当前VIP有效期。 </summary>
    public void SetVipTime( int time )
    {
        // diff is in seconds. Example: 90000 is over 86400, so integer division shows 1 day with
        // string 42. Exactly 86400 falls to the last branch as a time string. Zero or less shows
        // string 62.
        int	diff	= TimeCounter.getServerTimeLeft (time);
        if (diff > 86400)
        {
            diff = diff / 86400;
            vipTimeLabel.text = string.Format(TableManager.GetString(42), diff);
        }
        else if (diff <= 0 ) 
        {
            vipTimeLabel.text = TableManager.GetString(62);
        } 
        else
        {
            vipTimeLabel.text = string.Format(TableManager.GetString(63), ToolsHelp.convertTimeToStr(diff));
        }
    }

    public void UpdateTeamExp()
    {
        int exp_max = 0;
        
        // Rows for the previous, current and next level are read. The bar's maximum is the next
        // row's playerExp minus the current one's, or, when no next row exists, the current minus
        // the previous.
        LevelRow level_row1 = TableManager.GetItem<LevelTable, LevelRow>((uint)(PlayerData.instance.level-1));
        LevelRow level_row2 = TableManager.GetItem<LevelTable, LevelRow>((uint)(PlayerData.instance.level));
        LevelRow level_row3 = TableManager.GetItem<LevelTable, LevelRow>((uint)(PlayerData.instance.level+1));

        // With no next row and no previous row, exp_max stays 0.
        if (level_row3 == null)
        {
            if ( level_row1 != null)
                exp_max = level_row2.playerExp - level_row1.playerExp;
        }
        else
        {
            exp_max = level_row3.playerExp - level_row2.playerExp;
        }


        
        // Progress is total exp minus the current level's threshold. Example: thresholds 400 and
        // 600 with exp 450 gives "50 / 200".
        teamExpLabel.text = (PlayerData.instance.exp - level_row2.playerExp).ToString() + " / " + exp_max.ToString();
    }

    public void updateSnsBtn()
    {
        if (idLockBtn != null)
        {
            // For platform values 14 and 1, the button is shown with a blank label while unbound.
            // Once bound, it is hidden and the label gets string 91. Any other value hides it.
            if (UjApplicationSetting.SocialPlatform == 14)
            {
                if (PlayerPrefs.GetInt("AccountBindLine", 0) == 0)
                {
                    idLockBtn.SetActive(true);

                    UISprite sp = idLockBtn.GetComponentInChildren<UISprite>();
                    // Only the value-14 branch swaps the button's child sprite to "LINE".
                    sp.spriteName = "LINE";
                    SetUILabel("Btn_IDLock/Label", string.Empty);
                }
                else
                {
                    idLockBtn.SetActive(false);
                    SetUILabel("Btn_IDLock/Label", TableManager.GetString(91));
                }
            }
            else if (UjApplicationSetting.SocialPlatform == 1)
            {
                if (PlayerPrefs.GetInt("PlatformFacebook", 0) == 0)
                {
                    idLockBtn.SetActive(true);
                    SetUILabel("Btn_IDLock/Label", string.Empty);
                }
                else
                {
                    idLockBtn.SetActive(false);
                    SetUILabel("Btn_IDLock/Label", TableManager.GetString(91));
                }
            }
            else
            {
                idLockBtn.SetActive(false);
            }
        }
    }

    public void updateVer()
    {
        if (verLabel == null)
        {
            return;
        }
        // Renders as "Ver " followed by the two version numbers joined by a dot.
        verLabel.text = string.Format("Ver {0}.{1}", AbVersionHolder.Apk_Version, AbVersionHolder.VerHolder_Version);
    }
}
