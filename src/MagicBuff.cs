/*
 * Tracks timed stat buffs on one character. Each BuffSetter computes an attribute bonus from skill
 * data, applies it to the character, plays an optional looping effect, and counts its own
 * lifetime. MagicBuff keeps a list of these setters and runs one coroutine on the caller's
 * MonoBehaviour that ticks every unfinished setter each frame. The coroutine ends itself once none
 * are left running. A new buff can push back the timers of earlier ones by its allAddTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicBuff
{
    public struct BuffAttribute
    {
        // 攻击
        public float atk;
        // 法术强度
        public float pow;
        // 奔跑速度
        public float sprintSpeed;
        // 伤害减少
        public float damageReducePCT;
        // 防御
        public float def;
        // 移动速度
        public float moveSpeed;
        // 暴击/格挡
        public float critAtkHappen;
        // 暴击伤害
        public float critDamage;
        // 普通攻击速度
        public float atkSpeed;
        // 普通攻击范围
        public float atkRange;
        // 其他BUFF的延长时间
        public float allAddTime;
    }

    #region Properties

    /// <summary>
    /// Handles one buff instance from StartBuff until its timer reaches buffTime or StopNow is
    /// called.
    /// </summary>
    public class BuffSetter
    {
        BuffAttribute buff;
        public BuffAttribute Buff { get { return buff; } }

        float timer = 0.0f;
        public float Timer { get { return timer; } set { timer = value; } }

        UFXPlayer ufxPlayer;
        IChaControl cha;

        /// <summary>
        /// Lifetime in seconds; it stays 3 when StartBuff gets no skill data and is otherwise taken
        /// from BuffTimeSpan.
        /// </summary>
        float buffTime = 3.0f;

        /// <summary>
        /// Starts true, so a setter that was never started is treated as finished and skipped by
        /// the update loop.
        /// </summary>
        bool isFinish = true;

        string effectName = string.Empty;
        public string EffectName { get { return effectName; } }

        int skillDataID;
        public int SkillDataID { get { return skillDataID; } }

        public bool IsFinish
        {
            get { return isFinish; }
        }

        /// <summary>
        /// Without skill data the previous bonus is not reapplied, and only the effect is played.
        /// </summary>
        public void StartBuff(IChaControl cha, ActiveSkillInfo skillData, string effectName)
        {
            timer = 0.0f;
            buffTime = 3.0f;

            isFinish = false;
            this.effectName = effectName;
            this.cha = cha;

            if (skillData != null)
            {
                buff = GetBuffAddAttribute(cha, skillData);
                cha.AddBuff(buff);
                buffTime = skillData.BuffTimeSpan;
                skillDataID = skillData.ID;
            }

            // Drops any effect left from an earlier start before a new one is created.
            DestroyUFXPlayer();
            if (!string.IsNullOrEmpty(effectName))
            {
                ufxPlayer = SetAndPlayEffect(cha, effectName, true, new Transform[] { cha.MyTrans });
            }
        }

        /// <summary>
        /// Counts time up to buffTime, then finishes on the following call; with buffTime 3 at
        /// about 60 fps it ends roughly 181 frames after starting.
        /// </summary>
        public void UpdateBuff()
        {
            if (isFinish)
            {
                return;
            }
            if (timer < buffTime)
            {
                timer += Time.deltaTime;
            }
            else
            {
                StopNow();
            }
        }

        /// <summary>
        /// Finishes only once, but any effect is still destroyed on every call. The stat removal is
        /// ResetAllBuff on the whole character, not a removal of this one setter's bonus.
        /// </summary>
        public void StopNow()
        {
            if (!isFinish)
            {
                isFinish = true;
                if (cha != null)
                {
                    cha.ResetAllBuff();
                }
            }
            DestroyUFXPlayer();
        }

        public void DestroyUFXPlayer()
        {
            if (ufxPlayer == null)
            {
                return;
            }
            GameObject.Destroy(ufxPlayer.ThisGameObj);
            ufxPlayer = null;
        }

        /// <summary>
        /// A missing compose is only logged, and the player is still created and given the null
        /// data.
        /// </summary>
        public UFXPlayer SetAndPlayEffect(IChaControl cha, string effectName, bool loop, Transform[] targets)
        {
            UFXComposeInternal effectData = MagicResMgr.Instance.GetUFXCompose(effectName);
            if (effectData == null)
            {
                Debug.LogWarning("effectData == null in MagicBuff " + effectName);
            }
            UFXPlayer ufxPlayer = MagicTypeHandler.CreateUFXPlayer(cha, effectName);

            ufxPlayer.SetTargets(targets);

            ufxPlayer.areaLoop = loop;

            ufxPlayer.magicUser = cha.MyGameObj;
            ufxPlayer.PlayCompose(effectData);

            return ufxPlayer;
        }


        /// <summary>
        /// Every field starts at 0, so fields that the skill data leaves unset add nothing.
        /// </summary>
        private BuffAttribute GetBuffAddAttribute(IChaControl cha, ActiveSkillInfo skillData)
        {
            BuffAttribute buff;
            buff.atk = 0;
            buff.atkRange = 0;
            buff.atkSpeed = 0;
            buff.critAtkHappen = 0;
            buff.critDamage = 0;
            buff.damageReducePCT = 0;
            buff.def = 0;
            buff.moveSpeed = 0;
            buff.pow = 0;
            buff.sprintSpeed = 0;
            buff.allAddTime = 0;

            ChaAtrribute tempAttribute = cha.STAAttri;

            if (skillData != null && tempAttribute != null)
            {
                //英雄阵营对应的技能效果
                float tempSkillEffect = 1;
                // The multiplier for atk and def starts at 1; when the character's ForceID equals
                // the skill's, it takes that ForceID value, with a floor of 1.
                if (tempAttribute.ForceID == skillData.ForceID)
                {
                    tempSkillEffect = skillData.ForceID;
                    if (tempSkillEffect < 1)
                        tempSkillEffect = 1;
                }

                if (skillData.BuffAtk != 0)
                {
                    buff.atk = skillData.BuffAtk * tempSkillEffect;
                }
                if (skillData.BuffDef != 0)
                {
                    buff.def = skillData.BuffDef * tempSkillEffect;
                }
                if (skillData.BuffAtkRangePCT != 0)
                {
                    // Percentage fields give the added amount over the base value; e.g. ARange 2
                    // with BuffAtkRangePCT 1.5 adds 2*1.5-2 = 1.
                    buff.atkRange = tempAttribute.ARange * skillData.BuffAtkRangePCT - tempAttribute.ARange;
                }
                if (skillData.BuffAtkSpdPCT != 0)
                {
                    buff.atkSpeed = tempAttribute.ASpd * skillData.BuffAtkSpdPCT - tempAttribute.ASpd;
                }

                buff.critAtkHappen = skillData.BuffCrit;
                buff.critDamage = skillData.BuffCritDmg;
                buff.damageReducePCT = skillData.BuffDmgReducePCT;

                if (skillData.BuffMovePCT != 0)
                {
                    buff.moveSpeed = tempAttribute.MSpd * skillData.BuffMovePCT - tempAttribute.MSpd;
                }
                buff.allAddTime = skillData.AllBuffAddTime;
            }

            return buff;
        }
    }

    /// <summary>
    /// Holds every setter started since the last Stop, finished ones included, in start order.
    /// </summary>
    List<BuffSetter> _buffSetterList = new List<BuffSetter>();

    protected IChaControl chaControl;

    public List<BuffSetter> BuffSetterList { get { return _buffSetterList; } }


    #endregion

    public MagicBuff( IChaControl cha )
    {
       
        chaControl = cha;
    }



    public void Dispose()
    {
        // Stops every setter before dropping the character reference.
        Stop();
        chaControl = null;
    }

    public void Stop()
    {
        //在这里将buff 列表清空
        for( int i = 0; i < _buffSetterList.Count; i ++)
        {
            _buffSetterList[ i ].StopNow();
        }

        // Setting isUpdatingBuff to false makes a running update coroutine leave its loop on its
        // next check.
        _buffSetterList.Clear();

        isUpdatingBuff = false;
    }

    private bool isUpdatingBuff = false;

    /// <summary>
    /// Only the latest earlier setter loses its effect; its stat bonus and timer continue.
    /// </summary>
    public void PlayBuff(MonoBehaviour monoBehaviour, ActiveSkillInfo skillData, string effectName)
    {
        //先删除上一个buff
        if( _buffSetterList.Count > 0 )
        {
            _buffSetterList[ _buffSetterList.Count - 1 ].DestroyUFXPlayer();
        }


        BuffSetter tempBuffSetter = new BuffSetter();
        tempBuffSetter.StartBuff(chaControl, skillData, effectName);

        // allAddTime lengthens earlier buffs by lowering their timers; e.g. a timer of 1.0 with
        // allAddTime 0.5 drops to 0.5, so a 3 s buff has 2.5 s left instead of 2.
        if (tempBuffSetter.Buff.allAddTime != 0f)
        {
            for (int i = 0; i < _buffSetterList.Count; i++)
            {
                _buffSetterList[i].Timer -= tempBuffSetter.Buff.allAddTime;
            }
        }
        _buffSetterList.Add(tempBuffSetter);

        // Only one update coroutine is started while the flag is set; PlayBuff calls made while it
        // runs just add to the list.
        if (!isUpdatingBuff)
        {
            isUpdatingBuff = true;
            monoBehaviour.StartCoroutine(UpdateBuff());
        }
    }

    /// <summary>
    /// Each frame ticks every unfinished setter; a frame with none left running clears the flag and
    /// ends the coroutine, so the next PlayBuff starts a new one.
    /// </summary>
    public IEnumerator UpdateBuff()
    {
        int index = 0;
        while (isUpdatingBuff)
        {
            bool anyActive = false;

            index = 0;
            while( index < _buffSetterList.Count )
            {
                
                //增加检查上一个回合buff是否结束
                //如果没有结束，则更新
                if( !_buffSetterList[ index ].IsFinish )
                {
                    _buffSetterList[ index ].UpdateBuff();
                    anyActive = true;
                }

                index ++;
            }

            if (!anyActive)
            {
                isUpdatingBuff = false;
                yield break;
            }

            yield return 0;
        }
    }

}
