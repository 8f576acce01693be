/*
 * Builds an attribute code string for a batch of player characters. Each AddPC call appends one
 * "CardUID,TableID@MaxHp,Level,Atk,Def,Crit,CritDamage,Reg" entry to the inherited
 * attriStringList, queues the character, and adds its truncated stats into checkSumSource.
 * GetAttriCode then adds each character's skill interval data and empties the queue, so AddPC
 * calls must come first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class PCAttriCoder : AttriCoderBase
{
    private List<PCControl> curChaList = new List<PCControl>();

    /// <summary>
    /// Entry i of attriStringList is paired with curChaList[i], and each is wrapped as entry + 'Y'
    /// + intervals + 'X'. With no queued characters, it logs a warning and returns an empty string.
    /// </summary>
    public override string GetAttriCode()
    {
        if( curChaList.Count == 0 )
        {
            Debug.LogWarning("curChaList.Count == 0 in PCAttriCoder.GetAttriCode()");
            return string.Empty;
        }

        string attriString = string.Empty;
        for(int i=0; i<attriStringList.Count; i++)
        {
            attriString += attriStringList[i] +
                'Y' + GetMinSkillTriggerIntervalString(curChaList[i]) + 
                'X';
        }
        
        // After this clear, a second call with no new AddPC calls takes the empty-list branch.
        curChaList.Clear();

     
        return attriString;
    }

    public void AddPC(PCControl cha)
    {
        if( cha == null)
            return;

        curChaList.Add(cha);

        int[] skillIdAry = new int[cha.ActiveSkillData.Length];
        for(int i=0; i<cha.ActiveSkillData.Length; ++i)
        {
            if(cha.ActiveSkillData[i] != null)
                skillIdAry[i] = cha.ActiveSkillData[i].ID;
            else
                skillIdAry[i] = -1;
        }            

        ChaSetting chaSetting = cha.CurChaSetting;
        ChaAtrribute chaAttri = cha.CurAttri;

        // 重建角色的屬性字串
        string attriString;
        attriString = chaSetting.CardUID.ToString() + "," + 
            chaSetting.TableID.ToString() +                                
            '@';
        // InvariantCulture keeps '.' as the decimal point, so a value like 1.5 never becomes "1,5"
        // and collides with the ',' separators.
        attriString += chaAttri.MaxHp.ToString(CultureInfo.InvariantCulture) + "," +
            chaAttri.Level.ToString() + "," +
            chaAttri.Atk.ToString(CultureInfo.InvariantCulture) + "," +
            chaAttri.Def.ToString(CultureInfo.InvariantCulture) + "," +
            chaAttri.Crit.ToString(CultureInfo.InvariantCulture) + "," +
            chaAttri.CritDamage.ToString(CultureInfo.InvariantCulture) + "," +
            chaAttri.Reg.ToString(CultureInfo.InvariantCulture);

        attriStringList.Add(attriString);

        // 把與 "最大HP、等級、攻擊、防禦、爆擊、爆傷、回復" 有關的資料都經由"移位"加總起來成為CheckCode的來源
        checkSumSource +=   RemoveLastNum((int)chaAttri.MaxHp) +
            RemoveLastNum((int)chaAttri.Level) +
            RemoveLastNum((int)chaAttri.Atk) +
            RemoveLastNum((int)chaAttri.Def) +
            RemoveLastNum((int)chaAttri.Crit) +
            RemoveLastNum((int)chaAttri.CritDamage) +
            RemoveLastNum((int)chaAttri.Reg);
    }

    /// <summary>
    /// Lists only the slots whose interval is below float.MaxValue, as "index,value_". For example,
    /// [1.5, MaxValue, 3] gives "0,1.5_2,3_", and an empty array gives an empty string.
    /// </summary>
    private string GetMinSkillTriggerIntervalString(PCControl cha)
    {
        string minSkillTriggerTimeIntervalString = string.Empty;
        for(int i=0; i<cha.MinSkillTriggerTimeInterval.Length; ++i)
        {
            if(cha.MinSkillTriggerTimeInterval[i] < float.MaxValue)
                minSkillTriggerTimeIntervalString += i.ToString() + ',' + 
                cha.MinSkillTriggerTimeInterval[i].ToString(CultureInfo.InvariantCulture) + '_';                
        }

        return minSkillTriggerTimeIntervalString;
    }

}
