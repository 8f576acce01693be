/*
 * Static registry of every character in the scene: living and dead party members in two lists, and
 * NPCs in lists keyed by legion. Characters are added, removed and moved between lists through
 * these methods. They can be queried by index, by friendly or hostile legion set, or by ForceID
 * within the current area. Legion sets are fixed shared arrays chosen by GetFriendLegionArray and
 * GetEnemyLegionArray. ClearAllCharacters destroys every registered object and the root transforms
 * and empties all collections, while the remaining methods apply story mode, HP visibility, AI and
 * reload timers to the party.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneChaMgr
{
    public static int[] MonsterEnemys = new int[] { 2, 3 };
    public static int[] PlayerEnemys = new int[] { 0 };
	
	/// <summary>
	/// Root transforms, destroyed and set to null by ClearAllCharacters.
	/// </summary>
	public static Transform[] ChaRoot = new Transform[3];

    static List<PCControl> deathPCList = new List<PCControl>(); //死亡的队员
    public static int DeathPcNum { get { return deathPCList.Count; } }
    /// <summary>
    /// Living party members, re-sorted by TeamMemberIndex whenever a dead member comes back through
    /// RemoveFromDeathPCList.
    /// </summary>
    static List<PCControl> playerChaList = new List<PCControl>();
    public static int PcNum { get { return playerChaList.Count; } }

    /// <summary>
    /// A legion's list is created on its first AddNPC and is only dropped by ClearAllCharacters.
    /// </summary>
    static Dictionary<CharacterLegion, List<NPCControl>> npcDic = new Dictionary<CharacterLegion, List<NPCControl>>();

    static CharacterLegion[] playerLegion = new CharacterLegion[] { CharacterLegion.Player };
    static CharacterLegion[] friendLegion = new CharacterLegion[1];
    static CharacterLegion[] playerFriendLegion = new CharacterLegion[] { CharacterLegion.Player, CharacterLegion.Friend };
    static CharacterLegion[] enemyLegion = new CharacterLegion[] { CharacterLegion.Enemy };
    static CharacterLegion[] neutralLegion = new CharacterLegion[] { };
    /// <summary>
    /// These properties hand out the shared arrays themselves, so writing into one changes what
    /// every later lookup returns.
    /// </summary>
    public static CharacterLegion[] PlayerLegion { get { return playerLegion; } }
    public static CharacterLegion[] FriendLegion { get { return friendLegion; } }
    public static CharacterLegion[] PlayerFriendLegion { get { return playerFriendLegion; } }
    public static CharacterLegion[] EnemyLegion { get { return enemyLegion; } }

    public static void ClearAllCharacters()
    {
        for (int i = 0; i < deathPCList.Count; i++)
        {
            if (deathPCList[i] != null)
            {
                GameObject.Destroy(deathPCList[i].gameObject);
            }
        }

        deathPCList.Clear();

        for (int i = 0; i < playerChaList.Count; i++)
        {
            if (playerChaList[i] != null)
            {
                GameObject.Destroy(playerChaList[i].gameObject);
            }
        }

        playerChaList.Clear();

        // Clearing the inner lists during the foreach is allowed, since only the dictionary's own
        // entries must not change while it is enumerated.
        foreach (KeyValuePair<CharacterLegion, List<NPCControl>> npc in npcDic)
        {
            if (npc.Value == null)
            {
                continue;
            }

            foreach (NPCControl cha in npc.Value)
            {
                if (cha != null)
                {
                    GameObject.Destroy(cha.gameObject);
                }
            }
            npc.Value.Clear();
        }

        npcDic.Clear();

        if (ChaRoot != null)
        {
            for (int i = 0; i < ChaRoot.Length; i++)
            {
                if (ChaRoot[i] != null)
                {
                    GameObject.Destroy(ChaRoot[i].gameObject);
                    ChaRoot[i] = null;
                }
            }
        }
    }

    //将 list 中为 空的项 从list 中移除
    public static void checkRemovedCha() {
        // Unity objects compare equal to null once destroyed, which is what this finds; i-- makes
        // the item shifted into slot i get checked too.
        for (int i = 0; i < playerChaList.Count; i++)
        {
            if (playerChaList[i] == null)
            {
                playerChaList.RemoveAt(i);
                i--;
            }
        }

        foreach (KeyValuePair<CharacterLegion, List<NPCControl>> npc in npcDic)
        {
            if (npc.Value == null)
            {
                continue;
            }

            npc.Value.RemoveAll(cha => cha == null);
        }
    }

    #region PC

    public static PCControl GetPC(int index)
    {
        // An index past the end or below zero logs a warning and returns null.
        if (index < playerChaList.Count)
        {
            if (index < 0)
            {
                Debug.LogWarning("index < 0 in GetPC()");
                return null;
            }
            return playerChaList[index];
        }
        Debug.LogWarning("index out of range at playerChaList! " + index);
        return null;
    }

    /// <summary>
    /// Returns 0 when pc is not in the living list.
    /// </summary>
    public static int GetIndexOfPC(PCControl pc)
    {
        for (int i = 0; i < playerChaList.Count; i++)
        {
            if (playerChaList[i] == pc)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same search through the interface type, also 0 when absent.
    /// </summary>
    public static int GetIndexOfPC(IChaControl pcCharaControl)
    {
        for (int i = 0; i < playerChaList.Count; i++)
        {
            if (playerChaList[i] == pcCharaControl)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Adding does not sort; call SortPCList if order by TeamMemberIndex matters.
    /// </summary>
    public static void AddPC(PCControl cha)
    {
        if (!playerChaList.Contains(cha))
        {
            playerChaList.Add(cha);
        }
    }

    public static void RemovePC(PCControl cha)
    {
        if (playerChaList.Contains(cha))
        {
            playerChaList.Remove(cha);
        }
    }

    public static void SortPCList()
    {
        playerChaList.Sort(new PCSortComparer());
    }

    public static void AddToDeathPCList(PCControl pc)
    {
        // Only a member found in the living list moves to the dead list, so a repeated or unknown
        // call does nothing.
        if (playerChaList.Remove(pc))
        {
            if (!deathPCList.Contains(pc))
            {
                deathPCList.Add(pc);
            }
        }
    }

    public static void RemoveFromDeathPCList(PCControl pc)
    {
        // The member rejoins and the list is re-sorted so indices from GetPC follow
        // TeamMemberIndex again.
        if (deathPCList.Remove(pc))
        {
            playerChaList.Add(pc);
            SortPCList();
        }
    }

    public static PCControl GetDeathPC(int index)
    {
        if (index < deathPCList.Count)
        {
            return deathPCList[index];
        }
        return null;
    }

    public static void ReliveAllDeathPC(bool isInBattle)
    {
        if (deathPCList.Count == 0)
            return;

        // Loops over a snapshot so the loop stays correct even if reviving changes deathPCList.
        PCControl[] deathPCArray = deathPCList.ToArray(); //数组
        PCControl deathPC = null;
        for (int i = 0; i < deathPCArray.Length; i++)
        {
            deathPC = deathPCArray[i];
            deathPC.ActionRelive(isInBattle);
            deathPC.MyMagicPlayer.PlayMagic(31);//一键复活 Magic
        }
    }
    #endregion

    #region NPC
    public static NPCControl GetNPC(CharacterLegion legion, int index)
    {
        // An unknown legion or an index past the end gives null.
        if (!npcDic.ContainsKey(legion))
        {
            return null;
        }
        if (index < npcDic[legion].Count)
        {
            return npcDic[legion][index];
        }
        return null;
    }

    public static void AddNPC(CharacterLegion legion, NPCControl cha)
    {
        // A character already in the legion's list is not added again.
        if (!npcDic.ContainsKey(legion))
        {
            npcDic.Add(legion, new List<NPCControl>());
        }

        if (!npcDic[legion].Contains(cha))
            npcDic[legion].Add(cha);
    }

    public static void RemoveNPC(CharacterLegion legion, NPCControl cha)
    {
        if (!npcDic.ContainsKey(legion))
            return;

        if (npcDic[legion].Contains(cha))
            npcDic[legion].Remove(cha);
    }

    //让怪物消失
    public static void SetNPCDead(CharacterLegion legion, NPCControl cha)
    {
        // Unlike RemoveNPC this also destroys the object after 0.1 s, and only if it was
        // registered under that legion.
        if (!npcDic.ContainsKey(legion))
            return;

        if (npcDic[legion].Contains(cha))
        {
            npcDic[legion].Remove(cha);
            GameObject.Destroy(cha.gameObject, 0.1f);
        }
    }

    public static NPCControl[] GetAllNPCs()
    {
        List<NPCControl> allList = new List<NPCControl>();

        // Flattens every legion's list, skipping destroyed or null entries.
        foreach (KeyValuePair<CharacterLegion, List<NPCControl>> npc in npcDic)
        {
            if (npc.Value == null)
            {
                continue;
            }

            for (int i = 0; i < npc.Value.Count; i++)
            {
                if (npc.Value[i] != null)
                {
                    allList.Add(npc.Value[i]);
                }
            }
        }

        return allList.ToArray();
    }

    public static int GetNPCNum(CharacterLegion legion)
    {
        if (!npcDic.ContainsKey(legion))
        {
            return 0;
        }
        return npcDic[legion].Count;
    }
    #endregion

    #region 按军团获取队友/敌人

    //获取目标的友方
    public static CharacterLegion[] GetFriendLegionArray(CharacterLegion myLegion)
    {
        // Player and the enum's zero value map to Player plus Friend, Enemy to Enemy alone, and
        // every other legion to the empty set.
        if (myLegion == CharacterLegion.Player)
            return playerFriendLegion;
        else if (myLegion == 0)
            return playerFriendLegion;
        else if (myLegion == CharacterLegion.Enemy)
            return enemyLegion;
        return neutralLegion;
    }
    public static List<IChaControl> GetFriendTargets(CharacterLegion myLegion, bool includeOutArea = false)
    {
        return GetLegionTargets(GetFriendLegionArray(myLegion), includeOutArea);
    }

    //获取目标的敌方
    public static CharacterLegion[] GetEnemyLegionArray(CharacterLegion myLegion)
    {
        // Player or the zero value faces Enemy, Neutral faces nobody, and every other legion,
        // Enemy and Friend included, faces Player plus Friend.
        if (myLegion == CharacterLegion.Player || myLegion == 0)
            return enemyLegion;
        else if (myLegion == CharacterLegion.Neutral)
            return neutralLegion;
        return playerFriendLegion;
    }
    public static List<IChaControl> GetEnemyTargets(CharacterLegion myLegion, bool includeOutArea = false)
    {
        return GetLegionTargets(GetEnemyLegionArray(myLegion), includeOutArea);
    }

    //获取一个军团的所有角色
    public static List<IChaControl> GetLegionTargets(CharacterLegion[] targetLegions, bool includeOutArea = false)
    {
        List<IChaControl> chaList = new List<IChaControl>();

        for (int i = 0; i < targetLegions.Length; i++)
        {
            // Party members are all included with no area or view check.
            if (targetLegions[i] == CharacterLegion.Player)
            {
                for (int n = 0; n < playerChaList.Count; n++)
                {
                    chaList.Add(playerChaList[n] as IChaControl);
                }
            }
            else
            {
                if (!npcDic.ContainsKey(targetLegions[i]))
                    continue;

                NPCControl npc = null;

                for (int n = 0; n < npcDic[targetLegions[i]].Count; n++)
                {
                    // NPCs outside the current area are skipped even with includeOutArea; that
                    // flag only drops the IsInAreaViewRange check.
                    if (npcDic[targetLegions[i]][n].AreaIndex != StateControl.curAreaIndex)
                    {
                        continue;
                    }
                    npc = npcDic[targetLegions[i]][n];
                    if (includeOutArea)
                    {
                        chaList.Add(npc as IChaControl);
                    }
                    else//仅在战场范围内的角色
                    {
                        if (npc.IsInAreaViewRange)
                        {
                            chaList.Add(npc as IChaControl);
                        }
                    }
                }
            }
        }

        return chaList;
    }

    //获得军团中指定ForceID怪的数量
    public static int GetForceNum(CharacterLegion myLegion, int forceID)
    {
        int count = 0;
        // Counts over the friendly set of myLegion: an Enemy caller counts only Enemy NPCs in the
        // current area with this ForceID, while a Player caller also counts every party member
        // whatever its area.
        CharacterLegion[] teamArray = GetFriendLegionArray(myLegion);
        for (int i = 0; i < teamArray.Length; i++)
        {
            if (teamArray[i] == CharacterLegion.Player)
            {
                for (int n = 0; n < playerChaList.Count; n++)
                {
                    if (playerChaList[n].CurAttri.ForceID == forceID)
                    {
                        count++;
                    }
                }
            }
            else
            {
                if (!npcDic.ContainsKey(teamArray[i]))
                    continue;

                for (int n = 0; n < npcDic[teamArray[i]].Count; n++)
                {
                    if (npcDic[teamArray[i]][n].AreaIndex != StateControl.curAreaIndex)
                    {
                        continue;
                    }

                    if (npcDic[teamArray[i]][n].CurAttri.ForceID == forceID)
                    {
                        count++;
                    }
                }
            }
        }

        return count;
    }
    #endregion

    #region 设置角色AI锁定状态. true 显示可选择状态，可锁定攻击
    public static void SetAllPCStoryMode(bool isStoryMode)
    {
        // Entering story mode deselects every member, clears the finger selection and disables
        // control; leaving it does not re-enable control here, but both directions pass the flag
        // to living and dead members.
        if (isStoryMode)
        {
            foreach (PCControl pcCha in playerChaList)
            {
                pcCha.SetSelected(false);
            }

            StateControl.Instance.finger.SelectingCha = null;
            StateControl.Instance.finger.SetPCsControllable(false);
        }

        for (int i = 0; i < playerChaList.Count; i++)
        {
            playerChaList[i].ActionStory(isStoryMode);
        }

        for (int i = 0; i < deathPCList.Count; i++)
        {
            deathPCList[i].ActionStory(isStoryMode);
        }
    }
    #endregion

    #region 控制角色头顶是否显示 血条等安排
    public static void SetAllPCHPVisible(bool visibleState)
    {
        // HideHP is set on living members only; dead ones keep theirs.
        for (int i = 0; i < playerChaList.Count; i++)
        {
            playerChaList[i].HideHP = !visibleState;
        }
    }
    #endregion
    #region 队员 AI 开关
    public static void SetAllPCAIEnable(bool enableAI)
    {
        for (int i = 0; i < playerChaList.Count; i++)
        {
            playerChaList[i].AI.Go(enableAI);
        }
    }
    #endregion

    #region 在战斗场景需要让角色马上发动技能时 = 0.2 (为了让释放技能的间隔增加一点时间)
    public static void ResetAllPCReloadSkillTimer()
    {
        // Only living members get the 0.2 s reset.
        for (int i = 0; i < playerChaList.Count; i++)
        {
            playerChaList[i].ResetReloadSkillTimer(0.2f);
        }
    }
    #endregion
}

/// <summary>
/// Orders party members for SortPCList by ascending TeamMemberIndex; e.g. 1 against 3 returns -2,
/// so index 1 comes first.
/// </summary>
class PCSortComparer : IComparer<PCControl>
{
    public int Compare(PCControl itemA, PCControl itemB)
    {
        return itemA.TeamMemberIndex - itemB.TeamMemberIndex;
    }
}
