/*
 * Runs the system-settings sub-panel. Initialize caches each toggle component from its button and
 * loads its saved state. For the seven notification toggles, Initialize also pushes that state to
 * NotificationOption under a distinct value: 1, 2, 4, 8, 16, 32 or 64. A click in ProcessInput
 * treats the toggle's current value as the new state and writes it to PlayerPrefs as a bool string
 * under the key ReadSysSetting reads, so keys and values must match across Initialize,
 * SetDefaultPushSetting and ProcessInput. The language button cycles to the next entry of the
 * language list, and updateLangBtn labels the button with that next language's name.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// The overridden hooks come from SubUIBase; the static members can be used without the panel.
/// </summary>
public class UISysSetting : SubUIBase
{
    // btn
    public GameObject bgmBtn;
    public GameObject soundBtn;
    public GameObject opBtn;
    public GameObject languageBtn;
    public GameObject epFullTipBtn;
    public GameObject bpFullTipBtn;
    public GameObject addEPTipBtn;
    public GameObject freeHerodoorTipBtn;
    public GameObject upgradePointTipBtn;
    public GameObject callbossTipBtn;
    public GameObject signTipBtn;
    public GameObject toggleBigheadBtn;

    // toggle
    private UIToggle toggleBGM;
    /// <summary>
    /// These are filled only by Initialize, so ProcessInput depends on Initialize having run first.
    /// </summary>
    private UIToggle toggleSound;
    private UIToggle toggleEpFullTip;
    private UIToggle toggleBpFullTip;
    private UIToggle toggleAddEPTip;
    private UIToggle toggleFreeHerodoorTip;
    private UIToggle toggleUpgradePointTip;
    private UIToggle toggleCallbossTip;
    private UIToggle toggleSignTip, toggleBighead;

    // Use this for initialization
    public override void Initialize()
    {
        // Music, sound and big-head start from gDefines; the notification toggles start from
        // ReadSysSetting.
        toggleBGM = bgmBtn.GetComponent<UIToggle>();
        toggleBGM.value = gDefines.EnableMusic;

        toggleSound = soundBtn.GetComponent<UIToggle>();
        toggleSound.value = gDefines.EnableSound;

        toggleEpFullTip = epFullTipBtn.GetComponent<UIToggle>();
        // Example: if "toggleEpFullTip" was never saved, ReadSysSetting returns true and option 1
        // is enabled.
        toggleEpFullTip.value = ReadSysSetting("toggleEpFullTip");
        if (toggleEpFullTip.value)
        {
            NotificationOption.enableOption(1u);
        }
        else
        {
            NotificationOption.disableOption(1u);
        }

        toggleBpFullTip = bpFullTipBtn.GetComponent<UIToggle>();
        toggleBpFullTip.value = ReadSysSetting("toggleBpFullTip");
        if (toggleBpFullTip.value)
        {
            NotificationOption.enableOption(2u);
        }
        else
        {
            NotificationOption.disableOption(2u);
        }

        toggleAddEPTip = addEPTipBtn.GetComponent<UIToggle>();
        toggleAddEPTip.value = ReadSysSetting("toggleAddEPTip");
        if (toggleAddEPTip.value)
        {
            NotificationOption.enableOption(4u);
        }
        else
        {
            NotificationOption.disableOption(4u);
        }

        toggleUpgradePointTip = upgradePointTipBtn.GetComponent<UIToggle>();
        toggleUpgradePointTip.value = ReadSysSetting("toggleUpgradePointTip");
        if (toggleUpgradePointTip.value)
        {
            // Upgrade-point uses 64, not the next value in this sequence. Each key's value must
            // stay the same in all three places it appears.
            NotificationOption.enableOption(64u);
        }
        else
        {
            NotificationOption.disableOption(64u);
        }

        toggleFreeHerodoorTip = freeHerodoorTipBtn.GetComponent<UIToggle>();
        toggleFreeHerodoorTip.value = ReadSysSetting("toggleFreeHerodoorTip");
        if (toggleFreeHerodoorTip.value)
        {
            NotificationOption.enableOption(8u);
        }
        else
        {
            NotificationOption.disableOption(8u);
        }

        toggleCallbossTip = callbossTipBtn.GetComponent<UIToggle>();
        toggleCallbossTip.value = ReadSysSetting("toggleCallbossTip");
        if (toggleCallbossTip.value)
        {
            NotificationOption.enableOption(16u);
        }
        else
        {
            NotificationOption.disableOption(16u);
        }

        toggleSignTip = signTipBtn.GetComponent<UIToggle>();
        toggleSignTip.value = ReadSysSetting("toggleSignTip");
        if (toggleSignTip.value)
        {
            NotificationOption.enableOption(32u);
        }
        else
        {
            NotificationOption.disableOption(32u);
        }

        toggleBighead = toggleBigheadBtn.GetComponent<UIToggle>();
        toggleBighead.value = gDefines.EnableBigHead;

        // The panel is hidden once setup ends.
        Show(false);
    }

    /// <summary> 读系统设置参数。没设置过时已知开关默认为开，否则读在本地存储的值。 </summary>
    public static bool ReadSysSetting(string key)
    {
        // PlayerPrefs.GetString returns an empty string for a missing key, which takes the default
        // branch. A saved value that bool.TryParse rejects also counts as on. Examples: "False"
        // gives false, "yes" gives true, and an unlisted key never saved gives false.
        bool isOn = true;
        string str = PlayerPrefs.GetString(key);
        if (!string.IsNullOrEmpty(str))
        {
            if (!bool.TryParse(str, out isOn))
            {
                isOn = true;
            }
        }
        else
        {
            if (key == "toggleAddEPTip"
                || key == "toggleEpFullTip"
                || key == "toggleBpFullTip"
                || key == "toggleUpgradePointTip"
                || key == "toggleFreeHerodoorTip"
                || key == "toggleCallbossTip"
                || key == "toggleSignTip"
                || key == "toggleBGM"
                || key == "toggleSound"
                || key == "toggleBighead") //各种tip默认开着
            {
                isOn = true;
            }
            else
            {
                isOn = false;
            }
        }
        return isOn;
    }

    /// <summary>
    /// Applies the same key-to-value mapping as Initialize, but reads only stored prefs and touches
    /// no toggle.
    /// </summary>
    public static void SetDefaultPushSetting()
    {
        if (ReadSysSetting("toggleEpFullTip"))
        {
            NotificationOption.enableOption(1u);
        }
        else
        {
            NotificationOption.disableOption(1u);
        }
        if (ReadSysSetting("toggleBpFullTip"))
        {
            NotificationOption.enableOption(2u);
        }
        else
        {
            NotificationOption.disableOption(2u);
        }

        if (ReadSysSetting("toggleAddEPTip"))
        {
            NotificationOption.enableOption(4u);
        }
        else
        {
            NotificationOption.disableOption(4u);
        }
        if (ReadSysSetting("toggleUpgradePointTip"))
        {
            NotificationOption.enableOption(64u);
        }
        else
        {
            NotificationOption.disableOption(64u);
        }

        if (ReadSysSetting("toggleFreeHerodoorTip"))
        {
            NotificationOption.enableOption(8u);
        }
        else
        {
            NotificationOption.disableOption(8u);
        }

        if (ReadSysSetting("toggleCallbossTip"))
        {
            NotificationOption.enableOption(16u);
        }
        else
        {
            NotificationOption.disableOption(16u);
        }

        if (ReadSysSetting("toggleSignTip"))
        {
            NotificationOption.enableOption(32u);
        }
        else
        {
            NotificationOption.disableOption(32u);
        }
    }

    /// <summary> 设置BGM开关。存储状态 </summary>
    public static void SetEnableMusic(bool enableState)
    {
        // This acts only on a change of state. Turning on starts the music player; turning off
        // makes no player call here. The stored "True"/"False" is what ReadSysSetting parses.
        if (gDefines.EnableMusic != enableState)
        {
            gDefines.EnableMusic = enableState;
            if (gDefines.EnableMusic)
            {
                GameAudioMgr.Instance.musicPlayer.Play();
            }
            PlayerPrefs.SetString("toggleBGM", enableState.ToString());
        }
    }

    /// <summary> 设置SE开关。存储状态 </summary>
    public static void SetEnableSound(bool enableState)
    {
        // This acts only on a change of state. Turning on plays the OK UI sound once the flag is
        // already set.
        if (gDefines.EnableSound != enableState)
        {
            gDefines.EnableSound = enableState;
            if (gDefines.EnableSound)
            {
                UIAudio.Instance.PlaySound(UISound.OK);
            }
            PlayerPrefs.SetString("toggleSound", enableState.ToString());
        }
    }

    public override void ProcessLanguage()
    {
        SetUILabel("Toggle_BGM/Label_BG", TableManager.GetString(71));
        SetUILabel("Toggle_SE/Label_SE", TableManager.GetString(72));
        SetUILabel("Button_OP/Label_OP",TableManager.GetString(73));
        SetUILabel("Button_Language/Label_Language",TableManager.GetString(75));
        SetUILabel("Label_notice",TableManager.GetString(76));
        SetUILabel("Toggle_EPFull/Label_EP",TableManager.GetString(77));
        SetUILabel("Toggle_BPFull/Label_BP",TableManager.GetString(78));
        SetUILabel("Toggle_AddEP/Label_AddEP",TableManager.GetString(79));
        SetUILabel("Toggle_FreeHerodoor/Label_FreeHero", TableManager.GetString(80));
        SetUILabel("Toggle_Addid/Label_Addid", TableManager.GetString(81));
        SetUILabel("Toggle_Callboss/Label_Callboss", TableManager.GetString(82));
        SetUILabel("Toggle_Sign/Label_Sign", TableManager.GetString(83));
        SetUILabel("Toggle_Bighead/Label_Bighead", TableManager.GetString(2131));
        SetUILabel("Label_set",TableManager.GetString(1014));

        // The language button's label is set last, from the language list rather than a fixed
        // string.
        updateLangBtn();
    }

    // Input
    public override bool ProcessInput(GameObject inputObj)
    {
        if (inputObj == bgmBtn)
        {
            SetEnableMusic(toggleBGM.value);
            return true;
        }
        else if (inputObj == soundBtn)
        {
            SetEnableSound(toggleSound.value);
            return true;
        }
        else if (inputObj == opBtn)//OP
        {
            // This clears forceVisible on the player-detail window before switching to the Opening
            // proc.
            ProcHome home = EldaTor.MainBaseBehaviour.procMgr.getProc(eProcID.Home) as ProcHome;
            home.GetWnd(DefWndNameID.UI_PLAYER_DETAIL).forceVisible = false;
            EldaTor.MainBaseBehaviour.procMgr.switchToProc(eProcID.Opening);
            return true;
        }
        else if (inputObj == toggleBigheadBtn)//toggleBighead
        {
            // The big-head flag and its pref are written together, keeping gDefines and storage
            // matched.
            gDefines.EnableBigHead = toggleBighead.value;
            PlayerPrefs.SetString("toggleBighead", toggleBighead.value.ToString());
            return true;
        }        
        else if (inputObj == languageBtn)
        {
            // This finds the current language in the list and picks the next one, wrapping at the
            // end. Example: with [a, b, c] and current c, it picks a. If the current language is
            // absent, nothing changes. A one-entry list picks itself, and changeLanguage then
            // returns early.
            List<string> tmpLangList = LanguageMgr.instance.getLangDefList();
            int tmpLangListCount = tmpLangList.Count;

            for (int i = 0; i < tmpLangListCount; i++ )
            {
                if (tmpLangList[i] == LanguageMgr.instance.getLanguageDef())
                {
                    if (i+1 >= tmpLangListCount)
                    {
                        changeLanguage(tmpLangList[0]);
                    }
                    else
                    {
                        changeLanguage(tmpLangList[i+1]);
                    }
                    
                    break;
                }
            }

            return true;
        }
        else if (inputObj == epFullTipBtn)
        {
            // Each notification toggle below enables or disables its own value, then saves the
            // toggle state under its key.
            if (toggleEpFullTip.value)
            {
                NotificationOption.enableOption(1u);
            }
            else
            {
                NotificationOption.disableOption(1u);
            }
            PlayerPrefs.SetString("toggleEpFullTip", toggleEpFullTip.value.ToString());
            return true;
        }
        else if (inputObj == bpFullTipBtn)
        {
            if (toggleBpFullTip.value)
            {
                NotificationOption.enableOption(2u);
            }
            else
            {
                NotificationOption.disableOption(2u);
            }
            PlayerPrefs.SetString("toggleBpFullTip", toggleBpFullTip.value.ToString());
            return true;
        }
        else if (inputObj == addEPTipBtn)
        {
            if (toggleAddEPTip.value)
            {
                NotificationOption.enableOption(4u);
            }
            else
            {
                NotificationOption.disableOption(4u);
            }
            PlayerPrefs.SetString("toggleAddEPTip", toggleAddEPTip.value.ToString());
            return true;
        }
        else if (inputObj == freeHerodoorTipBtn)
        {
            if (toggleFreeHerodoorTip.value)
            {
                NotificationOption.enableOption(8u);
            }
            else
            {
                NotificationOption.disableOption(8u);
            }
            PlayerPrefs.SetString("toggleFreeHerodoorTip", toggleFreeHerodoorTip.value.ToString());
            return true;
        }
        else if (inputObj == upgradePointTipBtn)
        {
            if (toggleUpgradePointTip.value)
            {
                NotificationOption.enableOption(64u);
            }
            else
            {
                NotificationOption.disableOption(64u);
            }
            PlayerPrefs.SetString("toggleUpgradePointTip", toggleUpgradePointTip.value.ToString());
            return true;
        }
        else if (inputObj == callbossTipBtn)
        {
            if (toggleCallbossTip.value)
            {
                NotificationOption.enableOption(16u);
            }
            else
            {
                NotificationOption.disableOption(16u);
            }
            PlayerPrefs.SetString("toggleCallbossTip", toggleCallbossTip.value.ToString());
            return true;
        }
        else if (inputObj == signTipBtn)
        {
            if (toggleSignTip.value)
            {
                NotificationOption.enableOption(32u);
            }
            else
            {
                NotificationOption.disableOption(32u);
            }
            PlayerPrefs.SetString("toggleSignTip", toggleSignTip.value.ToString());
            return true;
        }
        // False means the object is none of this panel's buttons.
        return false;
    }

    private void updateLangBtn()
    {
        // This uses the same next-language rule as the language click. If the current language is
        // not found, the label is set to an empty string.
        List<string> tmpLangList = LanguageMgr.instance.getLangDefList();
        int tmpLangListCount = tmpLangList.Count;
        string tmpLangExpect = string.Empty;
        string showString = string.Empty;

        for (int i = 0; i < tmpLangListCount; i++)
        {
            if (tmpLangList[i] == LanguageMgr.instance.getLanguageDef())
            {
                if (i + 1 >= tmpLangListCount)
                {
                    tmpLangExpect = tmpLangList[0];
                }
                else
                {
                    tmpLangExpect = tmpLangList[i + 1];
                }

                showString = LanguageMgr.instance.getLanguageShowString(tmpLangExpect);
                break;
            }
        }
        SetUILabel("Button_Language/Checkmark/Label", showString);
    }

    private void changeLanguage(string langDef)
    {
		// Choosing the current language is a no-op, so no reload starts.
		if (LanguageMgr.instance.getLanguageDef() == langDef)
		{
			return;
		}
        // waitLoading is passed as the completion callback so the button label is refreshed after
        // the change.
        EldaTor.MainBaseBehaviour.procMgr.onChangeLanguage(langDef, waitLoading);
    }

    void waitLoading()
    {            
        updateLangBtn();
    }
}
