/*
 * Drives a non-player character on each AI tick. It refreshes the HP fraction and may switch once
 * to another AI table row when HP drops. It then tries one-shot HP skills, then timed active
 * skills, and picks an attack target only if none of these acted. Targeting, thresholds and skills
 * come from an AIRow loaded through SetAIData, which also resets the skill timer and the
 * character. Starting the AI launches a coroutine that blocks attacks until the character is clear
 * of the wall trigger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPCAI : BaseAI
{
    protected AITargetType targetSearchType = AITargetType.Rand;
    protected float selectTargetPercent;
    protected float selectRandomPercent;
    protected float autoSearchByTime = -1.0f;
    protected float lastSearchTargetTime = 0.0f;
    protected float[] hateByJob = new float[5];
    protected float randomSkillCheckTime = 1.0f;		// Default 1.0f
    protected float randomSkillCheckTimeNow = 0;
    protected ActiveSkillInfo hpSkill1;
    protected bool hpSkill1Used;
    protected float hpSkill1Percent = 0.8f; 			// Default 0.8f
    /// <summary>
    /// Reciprocal of max HP, set once in the constructor: MaxHp 200 gives 0.005, so Hp 150 yields
    /// hpPercent 0.75. It stays 1 when attributes are missing, which makes hpPercent the raw HP.
    /// </summary>
    private float hpDenominator = 1f;					// HP 비율 계산 시 관리하여 나누기 제거
    private float hpPercent = 1f;
    protected ActiveSkillInfo hpSkill2;
    private bool hpSkill2Used;
    protected float hpSkill2Percent = 0.5f; 			// Default 0.5f
    protected bool bEnableChangeAI = false;
    protected float aiChangeHP = 0.8f; 					// Default 0.8f
    protected int aiChangeID = 1; 						// Default 1

    // AI 데이터
    protected AIRow aiData = default(AIRow);

    public NPCAI(IChaControl cha, MonoBehaviour mono)
        : base(cha, mono)
    {
      if (cha.CurAttri != null ) {
        hpDenominator = 1f / cha.CurAttri.MaxHp;
      } else {
        Debug.LogWarning("cha.CurAttri = null in NPCAI()");
      }
    }

    public AITargetType TargetSearchType
    {
        get { return targetSearchType; }
    }

    public float RandomSkillCheckTime
    {
        get { return randomSkillCheckTime; }
        set { randomSkillCheckTime = value; }
    }

    public ActiveSkillInfo HPSkill1
    {
        get { return hpSkill1; }
        set { hpSkill1 = value; }
    }

    public ActiveSkillInfo HPSkill2
    {
        get { return hpSkill2; }
        set { hpSkill2 = value; }
    }

    public bool EnableChangeAI
    {
        get { return bEnableChangeAI; }
        set { bEnableChangeAI = value; }
    }

    public AIRow AIData	// AI 데이터 접근
    {
        get { return aiData; }
    }

    protected override void V_Go(bool act)
    {
        if (act == true)
        {
            mono.StartCoroutine(WaitControlerInArea());
            // Backdating the check time by one interval makes the first random skill check due at
            // once.
            randomSkillCheckTimeNow = Time.time - randomSkillCheckTime;
        }
    }

    protected override void V_UpdateAI()
    {
        if (bTempStopUpdateAI) return;

		hpPercent = chaControl.CurAttri.Hp *  hpDenominator;

        // The AI switch is one-shot: the flag is cleared after a single HP comparison whether or
        // not the row changed, and that tick does nothing else.
        if (bEnableChangeAI == true)
        {
            CheckHPTrigger();
            bEnableChangeAI = false;
            return;
        }

        // Each check that acts ends the tick, so HP skills outrank active skills, which outrank
        // picking new targets.
        if (CheckHPSkill() == true)
        {
            return;
        }

        if (CheckActionSkill() == true)
        {
            return;
        }

        if (chaControl.Job == JobType.Priest)
        {
            // Relies on ActionState ordering: any state before sitDownStart counts as free to
            // retarget.
            if (chaControl.ActionNow < ActionState.sitDownStart)
            {
                chaControl.ActionAttack(SearchMinHPPercentTarget());
            }
        }        
        else if (chaControl.ActionNow == ActionState.Move || 
				 (autoSearchByTime > 0 && (lastSearchTargetTime + autoSearchByTime) < Time.time))
        {
            // Timed autosearch retargets even when not moving. With autoSearchByTime 3 and the
            // last search at 10, it searches again after 13; the default -1 turns it off.
            lastSearchTargetTime = Time.time;
            chaControl.ActionAttack(SearchTarget(chaControl.CurAttri.AutoAIRadius));
        }
    }

    protected override void V_ChangeTargetByHit(IChaControl cha)
    {
        // An NPC in the Enemy legion rallies nobody. Otherwise every living, moving, non-priest PC
        // whose AI targets cha's legion attacks cha.
        if (chaControl.Legion == CharacterLegion.Enemy)
            return;

        for (int i = 0; i < SceneChaMgr.PcNum; i++)
        {
            IChaControl chaPC = SceneChaMgr.GetPC(i);
            if (chaPC != null)
            {
                if (chaPC.IsDead == false && chaPC.ActionNow == ActionState.Move && chaPC.Job != JobType.Priest && chaPC.AI.IsTargetLegion(cha.Legion) == true)
                {
                    chaPC.ActionAttack(cha);
                }
            }
        }
    }

    IEnumerator WaitControlerInArea()
    {
        // Attack range is zeroed while the wall collider is a trigger, so no attack starts, and it
        // is restored once the collider stops being a trigger.
        float oriAtkRange = chaControl.CurAttri.ARange;
        chaControl.CurAttri.ARange = 0.0f;

		float waitTimer = 0.0f;
        while (chaControl.ColliderWithWall.isTrigger == true)
        {
            // After two seconds, a moving character is sent toward the camera spot every frame
            // until it leaves the trigger.
            if (waitTimer < 2.0f) waitTimer += Time.deltaTime;	// 2초 넘어가지 않도록
            else {
				if (chaControl.ActionNow == ActionState.Move)
				{
					chaControl.ActionMove(StateControl.CameraSpot.position);
				}
			}

            yield return 0;
        }

        chaControl.CurAttri.ARange = oriAtkRange;
    }

    protected IChaControl SearchTarget(float searchDis)
    {
        // The first roll uses the configured search type and falls back to nearest when that finds
        // nothing. A second roll picks a random target. In every other case, including an empty
        // configured nearest search, the nearest search at the end decides.
        if (CheckRandom(selectTargetPercent) == true)
        {
            IChaControl retTarget = SearchSpecificTarget(targetSearchType, searchDis);
            if (retTarget != null)
                return retTarget;
            else
            {
                if (targetSearchType != AITargetType.Nearest)
                {
                    return SearchSpecificTarget(AITargetType.Nearest, searchDis);
                }
            }
        }
        else if (CheckRandom(selectRandomPercent) == true)
        {
            return SearchSpecificTarget(AITargetType.Rand, searchDis);
        }

        return SearchSpecificTarget(AITargetType.Nearest, searchDis);
    }

    protected void CheckHPTrigger()
    {
        // A negative aiChangeID disables switching. Otherwise the new row is applied with its
        // skills once HP falls below aiChangeHP; with 0.8, a fraction of 0.79 triggers it.
        if (aiChangeID >= 0)
        {
            if (hpPercent < aiChangeHP)
            {
                SetAIData(TableManager.GetItem<AITable, AIRow>((uint)aiChangeID), true);
            }
        }
    }

    protected IChaControl SearchSpecificTarget(AITargetType targetType, float dis)
    {
        IChaControl retTarget = null;
        List<IChaControl> targets = null;

        // The NPC type searches the friendly legion, and every other type searches the legions
        // this AI targets; an empty list returns null.
        if (targetType == AITargetType.NPC)
        {
            targets = SceneChaMgr.GetLegionTargets(SceneChaMgr.FriendLegion, false);
        }
        else
        {
            targets = SceneChaMgr.GetLegionTargets(targetLegions, false);
        }

        if (targets.Count <= 0)
        {
            return retTarget;
        }

        switch (targetType)
        {
            case AITargetType.Nearest:
            case AITargetType.NPC:
                {
                    retTarget = SearchNearestTargets(targets, dis);
                    break;
                }
            case AITargetType.Priest:
                {
                    retTarget = SearchNearestTargetsByJob(targets, dis, JobType.Priest);
                    break;
                }
            case AITargetType.FarDPS:
                {
                    retTarget = SearchNearestTargetsByJob(targets, dis, JobType.FarDPS);
                    break;
                }
            case AITargetType.NearDPS:
                {
                    retTarget = SearchNearestTargetsByJob(targets, dis, JobType.NearDPS);
                    break;
                }
            case AITargetType.Tank:
                {
                    retTarget = SearchNearestTargetsByJob(targets, dis, JobType.Tank);
                    break;
                }
            case AITargetType.Rand:
                {
                    retTarget = SearchRandomTarget(targets);
                    break;
                }
        }

        return retTarget;
    }

    public void SetAIData(AIRow data, bool applySkillFromAITable)
    {
        // A null row is rejected and the previous configuration stays in place.
        if (data == null)
        {
            Debug.LogWarning("data == null in SetAIData()");
            return;
        }
        aiData = data; // AI 데이터

        targetSearchType = (AITargetType)data.aiTargetType;

        aiChangeHP = data.aiChangeHP;
        if (aiChangeHP <= 0)
            bEnableChangeAI = false;

        aiChangeID = data.aiChangeID;

        selectTargetPercent = data.selectTargetPercent;
        selectRandomPercent = data.selectRandomPercent;

        hateByJob[0] = data.hateByTank;
        hateByJob[1] = data.hateByNearDPS;
        hateByJob[2] = data.hateByFarDPS;
        hateByJob[3] = data.hateByPriest;
        autoSearchByTime = data.autoSearchByTime;

        if (applySkillFromAITable == true)
        {
            // HP skills are cleared and rebuilt only for positive IDs. Their percents change only
            // along with a skill, and both used flags reset so each skill can fire once more.
            hpSkill1 = null;
            if (data.hpSkill1ID > 0)
            {
                ActiveSkillRow row = TableManager.GetItem<ActiveSkillTable, ActiveSkillRow>((uint)data.hpSkill1ID);
                hpSkill1 = new ActiveSkillInfo(row, 0);
                hpSkill1Percent = data.hpSkill1Percent;
            }

            hpSkill2 = null;
            if (data.hpSkill2ID > 0)
            {
                ActiveSkillRow row = TableManager.GetItem<ActiveSkillTable, ActiveSkillRow>((uint)data.hpSkill2ID);
                hpSkill2 = new ActiveSkillInfo(row, 0);
                hpSkill2Percent = data.hpSkill2Percent;
            }

            hpSkill1Used = hpSkill2Used = false;

            // Random skills fill slots 0 to 2 only for positive IDs; a slot whose ID is zero keeps
            // whatever skill it already held.
            if (data.randomSkill1ID > 0)
            {
                chaControl.SetActiveSkill(0, data.randomSkill1ID, 0);
            }

            if (data.randomSkill2ID > 0)
            {
                chaControl.SetActiveSkill(1, data.randomSkill2ID, 0);
            }

            if (data.randomSkill3ID > 0)
            {
                chaControl.SetActiveSkill(2, data.randomSkill3ID, 0);
            }

            chaControl.UpdateActiveSkillReloadTime(0.2f);
        }

        // Zero puts the next active skill check in the past, so it runs on the next tick.
        randomSkillCheckTimeNow = 0.0f;

        chaControl.ResetChara();
    }

    protected bool CheckHPSkill()
    {
        // Each HP skill fires once until SetAIData resets it, skill 1 first and only one per tick.
        // At 45% HP with thresholds 0.8 and 0.5, skill 1 fires this tick and skill 2 fires on the
        // next.
        if (hpSkill1 != null && hpSkill1Percent >= hpPercent && hpSkill1Used == false)
        {
            chaControl.StartSkill(hpSkill1, false);
            hpSkill1Used = true;
            return true;
        }
        else if (hpSkill2 != null && hpSkill2Percent >= hpPercent && hpSkill2Used == false)
        {
            chaControl.StartSkill(hpSkill2, false);
            hpSkill2Used = true;
            return true;
        }

        return false;
    }

    protected bool CheckActionSkill()
    {
        if (chaControl.AttackTarget == null)
            return false;

        // PVP and player-legion characters recheck skills every 1 to 2 seconds; other NPCs recheck
        // every 5 to 10.
        if (gDefines.GameExploreMode == InGameExploreMode.PVP)
        {
            return CheckActionSkill(1.0f, 2.0f);
        }
        else
        {
            if (chaControl.Legion == CharacterLegion.Player)
            {
                return CheckActionSkill(1.0f, 2.0f);
            }
            else
            {
                return CheckActionSkill(5.0f, 10.0f);
            }
        }
    }

    private bool CheckActionSkill(float minNextTimeSpan, float maxNextTimeSpan)
    {
        if (Time.time < randomSkillCheckTimeNow)
            return false;

        // A speaking character skips the check without rescheduling, so it tries again on the next
        // tick.
        if (chaControl.IsSpeaking == true)
            return false;

        // 다음 체크시간
        randomSkillCheckTimeNow = Time.time + UnityEngine.Random.Range(minNextTimeSpan, maxNextTimeSpan);



        // The next check time is already set, so a pass where no skill fires still waits the full
        // interval.
        int count = chaControl.ActiveSkillData.Length;

        for (int i = 0; i < count; i++)
        {
            if (chaControl.ActiveSkillData[i] == null)
            {
                continue;
            }

            // AddPowerType 1 skills are used only when someone is below 60% HP. A priest looks at
            // its attack target; other jobs look for the first friend under 60%, try the skill
            // once, then move on to the next slot.
            if (chaControl.ActiveSkillData[i].AddPowerType == 1)
            {
                if (chaControl.Job == JobType.Priest)
                {
                    if (chaControl.AttackTarget.HPPercent < 0.6f && chaControl.ActionSkill(i))
                        return true;
                }
                else
                {
                    List<IChaControl> friends = SceneChaMgr.GetFriendTargets(chaControl.Legion, false);
                    for (int index = 0; index < friends.Count; index++)
                    {
                        if (friends[index].HPPercent < 0.6f)
                        {
                            if (chaControl.ActionSkill(i))
                                return true;
                            break;
                        }
                    }
                }
            }
            else
            {
                if (chaControl.ActionSkill(i))
                    return true;
            }
        }

        return false;
    }
}
