/*
 * Records the attribute values of the player's and enemy characters during a match and sends them
 * to the server in one request, with a small check code. Each Add call is forwarded to one of two
 * coders, the player-character one or the NPC one. Each coder appends one text entry per character
 * and adds a rounded sum of that character's values to its running checksum. SendToServer joins
 * each coder's entries into one string and folds both checksums into one check digit. A flag
 * allows only one send until Reset clears both coders.
 */
using System.Collections.Generic;
using System.Globalization;

public class ChaAttriChecker
{
    /// <summary>
    /// Created on first access to Instance and never replaced, so the coders and the sent flag last
    /// across matches until Reset is called.
    /// </summary>
    static ChaAttriChecker instance;
    public static ChaAttriChecker Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ChaAttriChecker();
            }
            return instance;
        }
    }

    PCAttriCoder pcAttriCoder = new PCAttriCoder();
    NPCAttriCoder npcAttriCoder = new NPCAttriCoder();

    /// <summary>
    /// Set before the request is built, so any later early return in SendToServer still counts as
    /// sent until Reset.
    /// </summary>
    bool haveSendToServer = false;

    public int PCDataCount { get { return pcAttriCoder.AttriStringListCount; } }
    public int NPCDataCount { get { return npcAttriCoder.AttriStringListCount; } }
    public bool HaveSendToServer { get { return haveSendToServer; } }

    public void Reset()
    {
        pcAttriCoder.Reset();
        npcAttriCoder.Reset();
        haveSendToServer = false;
    }

    /// <summary>
    /// Returns without recording while the tutorial is still at or before the given step, the same
    /// gate used by AddNormalNPC and SendToServer.
    /// </summary>
    public void AddPC(PCControl cha)
    {
        //只在訓練完後開始算數值
        if (UITutorialMgr.CurTutorialSection <= UITutorialMgr.TutorialSectionEnum.FightingMatchTutorialEmotionStep3) return;
         
        pcAttriCoder.AddPC(cha);
    }

    public void AddNormalNPC(CharaControl cha)
    {
        //只在訓練完後開始算數值
        if (UITutorialMgr.CurTutorialSection <= UITutorialMgr.TutorialSectionEnum.FightingMatchTutorialEmotionStep3) return;

        // Only enemies are kept, and only while the NPC list has fewer than 100 entries. Boss and
        // other-player entries share that list and count toward the cap, but they are not limited
        // by it or by the tutorial gate.
        if (cha.Legion == CharacterLegion.Enemy && npcAttriCoder.AttriStringListCount < 100)
        {
            npcAttriCoder.AddNormalNPC(cha);
        }
    }

    public void AddBoss(CharaControl cha, int bossDataID)
    {
        npcAttriCoder.AddBoss(cha, bossDataID);
    }

    public void AddNPCFromOtherPlayer(CharaControl cha, string otherPlayerPID)
    {
        npcAttriCoder.AddNPCFromOtherPlayer(cha, otherPlayerPID);
    }
    
    /// <summary>
    /// Works through both numbers one decimal digit at a time, from the ones place up, with a
    /// weight that starts at 2. Example: sn=12, magic=34 gives 2*2*4+238=254, then 1*3*3+238=247.
    /// The total is 501, so it returns 1. The loop stops when sn runs out of digits, so any higher
    /// digits of magic are ignored. sn=0 still runs once, giving 238 and a result of 8.
    /// </summary>
    int Generate_ck_code(int sn, int magic) //序號, 魔數
    {
        int result = 0;

        int tempSN = sn;
        int tempMagic = magic;
        int pos = 1;

        int sn_ten_place;
        int magic_ten_place;

        do
        {
            pos = pos + 1;  //由個位數開始開始 

            //取得個位數 (sn 除以 10 餘 magic 除以 10 的餘數)
            sn_ten_place = tempSN % 10;
            magic_ten_place = tempMagic % 10;

            tempSN = tempSN / 10;   //將個位數捨去
            tempMagic = tempMagic / 10; //將個位數捨去

            result = result + sn_ten_place * pos * magic_ten_place + 238;

        } while (tempSN != 0);  //直到輸入的 sn 除完為止

        int result_ten_place = result % 10;

        return result_ten_place;
    }


    public void SendToServer()
    {
        if (StateControl.Instance == null)
        {
            UnityEngine.Debug.LogWarning("StateControl.Instance == null in SendToServer()");
            return;
        }
        if (Main.Instance.IsClientTesting) return;
        //只在訓練完後開始算數值
        if (UITutorialMgr.CurTutorialSection <= UITutorialMgr.TutorialSectionEnum.FightingMatchTutorialEmotionStep3) return;
        //避免重送
        if (haveSendToServer) return;
        haveSendToServer = true;

        // These UI flags are reset to "no reply yet, assumed OK" before the request, so the
        // server's reply can overwrite them.
        UIFacade.InGameUI.HaveReceiveServerVarifyResult = false;
        UIFacade.InGameUI.ServerVarifyAttributeOK = true;

        // Stays 0 when there is no boss bonus formula.
        int bossTableID = 0;
        if (StateControl.Instance.BossBonusFormula != null)
        {
            bossTableID = StateControl.Instance.BossBonusFormula.id;
        }

        // Uses the sum of both coders' checksums, so this must run after every Add call for the
        // match.
        int checkCode = Generate_ck_code(pcAttriCoder.CheckSumSource + npcAttriCoder.CheckSumSource, 24942);

        string pcAttriStr = pcAttriCoder.GetAttriCode();
        // An empty player string means no player was recorded; nothing is sent.
        if (string.IsNullOrEmpty(pcAttriStr))
        {
            UnityEngine.Debug.LogWarning("string.IsNullOrEmpty(pcAttriStr) = true");
            return;
        }
        NetRequest.instance.requestVerifyChaAttribute(StateControl.Instance.SubZoneID, bossTableID, pcAttriStr, npcAttriCoder.GetAttriCode(), checkCode);
    }
}

/// <summary>
/// Holds one coder's entries and their checksum. Both grow together and are cleared together by
/// Reset.
/// </summary>
public class AttriCoderBase
{
    //這個數字與AttriStringList一起使用，作為簡易驗證最後AttriStringList是否被竄改
    protected int checkSumSource = 0;
    public int CheckSumSource { get { return checkSumSource; } }

    protected List<string> attriStringList = new List<string>();
    public int AttriStringListCount { get { return attriStringList.Count; } }

    public void Reset()
    {
        checkSumSource = 0;
        attriStringList.Clear();
    }
    /// <summary>
    /// Each entry is followed by "X", the last one included. Entries "a" and "b" give "aXbX". An
    /// empty list gives an empty string.
    /// </summary>
    public virtual string GetAttriCode()
    {
        string result = string.Empty;
        for (int i = 0; i < attriStringList.Count; i++)
        {
            result += (attriStringList[i] + "X");
        }
        return result;
    }

    //指定小數點後捨位位置 precision=8
    public float RoundNum(float num, float precision = 8)
    {
        float tenScale = UnityEngine.Mathf.Pow(10, precision);
        if (num >= 0)
        {
            return UnityEngine.Mathf.Floor((num * tenScale) + 0.5f) / tenScale;
        }
        return UnityEngine.Mathf.Ceil((num * tenScale) - 0.5f) / tenScale;
    }
    //指定整數小數點位置
    public int RemoveLastNum(int num)
    {
        return num - (num % 10);
    }
}

public class NPCAttriCoder : AttriCoderBase
{
    public void AddNormalNPC(CharaControl cha)
    {
        if (cha == null) return;
        ChaSetting chaSetting = cha.CurChaSetting;
        ChaAtrribute attri = cha.CurAttri;
        // Entry format is "sourceType,tableID@hp,atk,def".
        string newAttriStr = ((int)cha.DataSourceType).ToString() + "," +
            chaSetting.TableID.ToString() + "@";

        newAttriStr +=
            attri.Hp.ToString(CultureInfo.InvariantCulture) + "," +
            attri.Atk.ToString(CultureInfo.InvariantCulture) + "," +
            attri.Def.ToString(CultureInfo.InvariantCulture);

        attriStringList.Add(newAttriStr);
        // Each value is cast to int (truncating) and its ones digit is dropped before summing. Hp
        // 1234.7, Atk 56 and Def 9 add 1230+50+0=1280.
        checkSumSource += RemoveLastNum((int)attri.Hp) + RemoveLastNum((int)attri.Atk) + RemoveLastNum((int)attri.Def);
    }
    public void AddBoss(CharaControl cha, int bossDataID)
    {
        if (cha == null) return;
        ChaSetting chaSetting = cha.CurChaSetting;
        ChaAtrribute attri = cha.CurAttri;

        // Boss entries add bossDataID before "@" and use MaxHp instead of the current Hp.
        string newAttriStr = ((int)cha.DataSourceType).ToString() + "," +
            chaSetting.TableID.ToString() + "," + bossDataID.ToString() + "@";

        newAttriStr +=
            attri.MaxHp.ToString(CultureInfo.InvariantCulture) + "," +
            attri.Atk.ToString(CultureInfo.InvariantCulture) + "," +
            attri.Def.ToString(CultureInfo.InvariantCulture);

        attriStringList.Add(newAttriStr);
        checkSumSource += RemoveLastNum((int)attri.MaxHp) + RemoveLastNum((int)attri.Atk) + RemoveLastNum((int)attri.Def);
    }
    public void AddNPCFromOtherPlayer(CharaControl cha, string otherPlayerPID)
    {
        if (cha == null) return;
        ChaSetting chaSetting = cha.CurChaSetting;
        ChaAtrribute attri = cha.CurAttri;

        // Entry format is
        // "sourceType,cardUID,tableID,otherPlayerPID@hp,level,atk,def,crit,critDamage,reg". The
        // checksum below covers the same seven values.
        string newAttriStr = ((int)cha.DataSourceType).ToString() + "," +
            chaSetting.CardUID.ToString() + "," +
            chaSetting.TableID.ToString() + "," + otherPlayerPID + "@";

        newAttriStr +=
            attri.Hp.ToString(CultureInfo.InvariantCulture) + "," +
            attri.Level.ToString(CultureInfo.InvariantCulture) + "," +
            attri.Atk.ToString(CultureInfo.InvariantCulture) + "," +
            attri.Def.ToString(CultureInfo.InvariantCulture) + "," +
            attri.Crit.ToString(CultureInfo.InvariantCulture) + "," +
            attri.CritDamage.ToString(CultureInfo.InvariantCulture) + "," +
            attri.Reg.ToString(CultureInfo.InvariantCulture);

        attriStringList.Add(newAttriStr);
        checkSumSource += RemoveLastNum((int)attri.Hp) + RemoveLastNum(attri.Level) + RemoveLastNum((int)attri.Atk) + RemoveLastNum((int)attri.Def) + RemoveLastNum((int)attri.Crit) + RemoveLastNum((int)attri.CritDamage) + RemoveLastNum((int)attri.Reg);
    }
}
