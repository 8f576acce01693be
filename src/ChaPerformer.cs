/*
 * Drives a character's animations, and those of an optional mount, through the two ModelAnimPlayer
 * instances passed to SetPerform. SetPerform must run before anything else, since nearly every
 * method reads the character player. Most play, stop and speed requests are copied to the mount
 * player when one exists. Perform is the single entry point: it maps a ModelAnim value either to a
 * plain crossfade or to the coroutine-based combo and sprint routines. Those routines use the
 * bIsPerformingCritAtk and bIsPerformingSprint flags to refuse overlapping runs. The attack speed
 * setters also derive HitEffectDelay and AtkAniLength for hit timing, and body-part transforms are
 * looked up by name on the CharaControl's model handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChaPerformer : MonoBehaviour, IChaPerformer
{
    private ModelAnimPlayer _chaAnimPlayer;
    private ModelAnimPlayer _rideAnimPlayer;
    /// <summary>
    /// Half of the shorter of the first attack clip's length and the requested attack time,
    /// recomputed by SetAttackPerformSpeed and SetCritAttackPerformSpeed.
    /// </summary>
    private float _hitEffectDelay;
    /// <summary>
    /// The shorter of the first attack clip's length and the requested attack time, set by the same
    /// two methods as _hitEffectDelay.
    /// </summary>
    private float _atkAniLength;
    private CharaControl _chaControl;
    private bool bIsPerformingCritAtk;    //避免在執行連擊的過程中重複執行動畫
    /// <summary>
    /// Seconds spent in the current sprint; reset by PerformSprint and checked against a 5 second
    /// cap in WaitSprintFinish.
    /// </summary>
    private float sprintTimer;
    /// <summary>
    /// Set for the whole WaitSprintFinish coroutine so PerformSprint ignores calls while a sprint
    /// is running.
    /// </summary>
    private bool bIsPerformingSprint;
    //帥完時隨機要播的Suwait
    private string _curAppearanceName = string.Empty;
    //endof 帥完時隨機要播的Suwait
    private List<int> _enablePerformIDList = new List<int>();

    public ModelAnimPlayer ChaAnimPlayer { get { return _chaAnimPlayer; } }
    public ModelAnimPlayer RideAnimPlayer { get { return _rideAnimPlayer; } }
    public float HitEffectDelay
    {
        get { return _hitEffectDelay; }
        set { _hitEffectDelay = value; }
    }
    public float AtkAniLength
    {
        get { return _atkAniLength; }
        set { _atkAniLength = value; }
    }
    /// <summary>
    /// Filled by getEnablePerformID; the same list instance is cleared and refilled, never
    /// replaced.
    /// </summary>
    public List<int> EnablePerformIDList { get { return _enablePerformIDList; } }
    /// <summary>
    /// Attack speed divided by 3, floored at 0.35 seconds: ASpd 1.5 gives 0.5, ASpd 0.9 gives 0.3
    /// which becomes 0.35. Used as the wait between combo steps.
    /// </summary>
    public float CritAtkIntervalTime
    {
        get
        {
            float LimitIntervalTime = _chaControl.CurAttri.ASpd / 3;
            if (LimitIntervalTime < 0.35f)
            {
                return 0.35f;
            }
            else
            {
                return LimitIntervalTime;
            }
        }
    }
    public bool IsPerformingCritAtk { get { return bIsPerformingCritAtk; } }
    public bool IsPerformingSprint { get { return bIsPerformingSprint; } }

    //==============================================================================================
    public void SetPerform(ModelAnimPlayer chaAnim, ModelAnimPlayer rideAnim, CharaControl chaControl)
    {
        // Each player is initialized on assignment; a null mount player means every later mount
        // branch is skipped.
        _chaAnimPlayer = chaAnim;
        if (_chaAnimPlayer != null)
            _chaAnimPlayer.Initialize();
        _rideAnimPlayer = rideAnim;
        if (_rideAnimPlayer != null)
            _rideAnimPlayer.Initialize();
        _chaControl = chaControl;
    }

    /// <summary>
    /// True only when every assigned player reports ReadyToUse; waitForAppearance polls this each
    /// frame before playing.
    /// </summary>
    public bool IsPerformReady()
    {
        if (_rideAnimPlayer != null)
        {
            return _chaAnimPlayer.ReadyToUse && _rideAnimPlayer.ReadyToUse;
        }
        else
        {
            return _chaAnimPlayer.ReadyToUse;
        }
    }

    //==============================================================================================
    //半待命 (使用於移動停止到對目標攻擊前)
    public void PerformIdle()
    {
        PlayAnimation(ModelAnim.atkidle);
    }
    /// <summary>
    /// Resampling applies only when no mount is assigned.
    /// </summary>
    public void ReSampleIdle()
    {
        if (_rideAnimPlayer == null)
        {
            _chaAnimPlayer.RandSample(ModelAnim.atkidle);
        }
    }
    //----------------------------------------------------------------------------------------------
    //移動
    public void PerformMove()
    {
        PlayAnimation(ModelAnim.run);
    }
    public void ReSampleMove()
    {
        if (_rideAnimPlayer == null)
        {
            _chaAnimPlayer.RandSample(ModelAnim.run);
        }
    }
    public void StopMove()
    {
        StopAnimation(ModelAnim.run);
    }
    /// <summary>
    /// Checks only the character player's move clip; the mount player is not consulted.
    /// </summary>
    public bool IsPerformingMove()
    {
        return _chaAnimPlayer.IsPlaying(_chaAnimPlayer.move);
    }
    //----------------------------------------------------------------------------------------------
    //普通攻擊
    public void PerformAttack()
    {
        // Random.Range with ints excludes the upper bound, so idx falls in 0 to Length-1; with an
        // empty array it returns 0, but the guard below then skips playback.
        int idx = UnityEngine.Random.Range(0, _chaAnimPlayer.atk.Length);
        if (_chaAnimPlayer.atk.Length > 0)
        {
            _chaAnimPlayer.CrossFade(_chaAnimPlayer.atk[idx], 0.1f, PlayMode.StopAll);
        }
        // The mount always plays its first attack clip, whatever index the character picked.
        if (_rideAnimPlayer != null && _rideAnimPlayer.atk.Length > 0)
        {
            _rideAnimPlayer.CrossFade(_rideAnimPlayer.atk[0], 0.1f, PlayMode.StopAll);
        }
    }

    /// <summary>
    /// Each player plays only if its array is longer than index, so a mount with fewer attack clips
    /// is left untouched.
    /// </summary>
    public void PerformAttack(int index)
    {
        if (_chaAnimPlayer.atk.Length > index)
        {
            _chaAnimPlayer.CrossFade(_chaAnimPlayer.atk[index], 0.1f, PlayMode.StopAll);
        }
        if (_rideAnimPlayer != null && _rideAnimPlayer.atk.Length > index)
        {
            _rideAnimPlayer.CrossFade(_rideAnimPlayer.atk[index], 0.1f, PlayMode.StopAll);
        }
    }

    public void SetAttackPerformSpeed(float time)
    {
        // A zero or negative time returns early, which avoids dividing by it and leaves speeds and
        // timings unchanged.
        if (time <= 0)
        {
            return;
        }
        float Speed = 0f;
        for (int i = 0; i < _chaAnimPlayer.atk.Length; i++)
        {
            if ((_chaAnimPlayer.atk[i] == string.Empty) || (_chaAnimPlayer.atk[i] == null))
            {
                continue;
            }
            // Speed is never below 1, so clips can be sped up but not slowed: a 1.2 s clip with
            // time 0.6 plays at 2, and with time 2 it would be 0.6, clamped to 1.
            Speed = Mathf.Max(1, _chaAnimPlayer.GetLength(_chaAnimPlayer.atk[i]) / time);
            _chaAnimPlayer.SetSpeed(_chaAnimPlayer.atk[i], Speed);
            // The mount's first clip is set on every pass, so it ends up with the speed of the
            // last non-empty character clip.
            if (_rideAnimPlayer != null)
                _rideAnimPlayer.SetSpeed(_rideAnimPlayer.atk[0], Speed);
        }
        if (_chaAnimPlayer.atk.Length > 0 &&
            (_chaAnimPlayer.atk[0] != string.Empty) &&
            _chaAnimPlayer.atk[0] != null)
        {
            // Timing comes from the first clip only: length 1.2 and time 0.6 give a delay of
            // min(0.6, 0.3) = 0.3 and a length of min(1.2, 0.6) = 0.6.
            _hitEffectDelay = Mathf.Min(_chaAnimPlayer.GetLength(_chaAnimPlayer.atk[0]) * 0.5f, time * 0.5f);
            _atkAniLength = Mathf.Min(_chaAnimPlayer.GetLength(_chaAnimPlayer.atk[0]), time);
        }
    }
    //----------------------------------------------------------------------------------------------
    //要求連續攻擊的
    public void PerformAttackCrit()
    {
        // While a combo is running, further requests are dropped, so the coroutine never runs
        // twice at once.
        if (!bIsPerformingCritAtk)
        {
            StartCoroutine(PerformAllAttackCrit());
        }
    }

    /// <summary>
    /// Plays the three combo steps in order, one every IntervalTime seconds. The interval is read
    /// once at the start, so attack speed changes mid-combo do not affect it. Afterwards it resets
    /// the clip speeds, returns to atkidle and clears the flag.
    /// </summary>
    private IEnumerator PerformAllAttackCrit()
    {
        bIsPerformingCritAtk = true;
        float IntervalTime = CritAtkIntervalTime;
        for (int i = 0; i < 3; i++)//所有動作都是3連續攻擊形式
        {
            // Each clip is stretched to 1.3 times the interval, but the next step starts after one
            // interval. Unless Speed is clamped to 1, the next crossfade cuts in before the clip
            // ends.
            SetCritAttackPerformSpeed(i, IntervalTime * 1.3f);
            // If this step's clip is already playing, it is rewound instead of crossfaded, and the
            // mount is not touched in that branch.
            if (_chaAnimPlayer.IsPlaying(_chaAnimPlayer.critAtk[i]))
            {
                _chaAnimPlayer.Rewind();
            }
            else
            {
                _chaAnimPlayer.CrossFade(_chaAnimPlayer.critAtk[i], _chaControl.CurAttri.ASpd * 0.1f, PlayMode.StopAll);
                if (_rideAnimPlayer != null)
                {
                    _rideAnimPlayer.CrossFade(_rideAnimPlayer.critAtk[i], _chaControl.CurAttri.ASpd * 0.1f, PlayMode.StopAll);
                }
            }
            yield return new WaitForSeconds(IntervalTime);
        }

        // Resets speed by passing ASpd*0.8 as the target time, for example ASpd 1 targets 0.8 s
        // per clip, still clamped to at least speed 1.
        for (int i = 0; i < 3; i++)
        {
            SetCritAttackPerformSpeed(i, _chaControl.CurAttri.ASpd * 0.8f);
        }
        PlayAnimation(ModelAnim.atkidle);
        bIsPerformingCritAtk = false;
    }

    /// <summary>
    /// Plays one combo step. step must index critAtk; Perform passes 0, 1 or 2. It shares the busy
    /// flag with the full combo, so either one blocks the other.
    /// </summary>
    public void PerformAttackCrit(int step)
    {
        if (bIsPerformingCritAtk)
        {
            return;
        }
        bIsPerformingCritAtk = true;
        float IntervalTime = CritAtkIntervalTime;
        SetCritAttackPerformSpeed(step, IntervalTime * 1.3f);
        if (_chaAnimPlayer.IsPlaying(_chaAnimPlayer.critAtk[step]))
        {
            _chaAnimPlayer.Rewind();
        }
        else
        {
            _chaAnimPlayer.CrossFade(_chaAnimPlayer.critAtk[step], _chaControl.CurAttri.ASpd * 0.1f, PlayMode.StopAll);
            if (_rideAnimPlayer != null)
            {
                // The mount uses its first combo clip regardless of step.
                _rideAnimPlayer.CrossFade(_rideAnimPlayer.critAtk[0], _chaControl.CurAttri.ASpd * 0.1f, PlayMode.StopAll);
            }
        }
        // The flag stays set until this coroutine clears it after IntervalTime.
        StartCoroutine(WaitForRecoverCirtAtkSpeed(IntervalTime, step));
    }
    /// <summary>
    /// After the interval, restores step speed the same way as the full combo and returns to
    /// atkidle through Perform, which ends in PlayAnimation.
    /// </summary>
    private IEnumerator WaitForRecoverCirtAtkSpeed(float intervalTime, int step)
    {
        yield return new WaitForSeconds(intervalTime);
        SetCritAttackPerformSpeed(step, _chaControl.CurAttri.ASpd * 0.8f);
        Perform(ModelAnim.atkidle);
        bIsPerformingCritAtk = false;
    }
    //==============================================================
    public void SetCritAttackPerformSpeed(int step, float time)
    {
        if (time <= 0)
        {
            return;
        }
        // Combo clip 0.9 s with time 0.65 gives speed 0.9/0.65 ≈ 1.38; time 2 would give 0.45,
        // clamped to 1.
        float Speed = Mathf.Max(1, _chaAnimPlayer.GetLength(_chaAnimPlayer.critAtk[step]) / time);
        _chaAnimPlayer.SetSpeed(_chaAnimPlayer.critAtk[step], Speed);
        if (_rideAnimPlayer != null)
            _rideAnimPlayer.SetSpeed(_rideAnimPlayer.critAtk[0], Speed);
        //HitEffectDelay需要以一般攻擊爆擊打完再給到DoingPhysicalAppraisal,不然打一發爆擊 有兩發命中
        if (_chaAnimPlayer.atk.Length > 0)
        {
            _hitEffectDelay = Mathf.Min(_chaAnimPlayer.GetLength(_chaAnimPlayer.atk[0]) * 0.5f, time * 0.5f);
            _atkAniLength = Mathf.Min(_chaAnimPlayer.GetLength(_chaAnimPlayer.atk[0]), time);
        }
    }
    //----------------------------------------------------------------------------------------------
    public void PerformDead()
    {
        PlayAnimation(ModelAnim.death);
    }

    public void PerformVictory()
    {
        PlayAnimation(ModelAnim.victory);
    }

    /// <summary>
    /// Once an appearance clip is playing, repeated calls do not start another coroutine.
    /// </summary>
    public void PerformAppearance()
    {
        if (IsPerformingAppearance())
        {
            return;
        }
        StartCoroutine(waitForAppearance());
    }

    /// <summary>
    /// With a mount that has appearance clips, only the mount's first one is checked; otherwise the
    /// name picked in waitForAppearance is checked on the character player.
    /// </summary>
    public bool IsPerformingAppearance()
    {
        if (_rideAnimPlayer != null && _rideAnimPlayer.appearance.Length > 0)
        {
            return _rideAnimPlayer.IsPlaying(_rideAnimPlayer.appearance[0]);
        }
        else
        {
            // Before any appearance has been picked the name is still empty, so this reports
            // false.
            if (_curAppearanceName == string.Empty)
            {
                return false;
            }
            return _chaAnimPlayer.IsPlaying(_curAppearanceName);
        }
    }

    /// <summary>
    /// Waits frame by frame until both players are ready, plays an appearance, then keeps movement
    /// disabled until IsPerformingAppearance turns false.
    /// </summary>
    private IEnumerator waitForAppearance()
    {
        while (!IsPerformReady())
        {
            yield return 0;
        }
        if (_rideAnimPlayer != null)
        {
            PlayAnimation(ModelAnim.appearance_1);
        }
        else
        {
            // The random pick is stored so IsPerformingAppearance can poll it by name.
            int randNum = UnityEngine.Random.Range(0, _chaAnimPlayer.appearance.Length);
            _curAppearanceName = _chaAnimPlayer.appearance[randNum];
            _chaAnimPlayer.CrossFade(_curAppearanceName);
        }
        // Movement is blocked only after playback starts and is restored once the appearance ends.
        _chaControl.EnableMove = false;
        while (IsPerformingAppearance())
        {
            yield return 0;
        }
        _chaControl.EnableMove = true;
    }

    public void PerformSprint(IChaControl targetCha)
    {
        if (bIsPerformingSprint)
        {
            return;
        }

        // Falls back to the current attack target; if both are null, no sprint starts and the flag
        // stays clear.
        if (targetCha == null)
        {
            targetCha = _chaControl.AttackTarget;
        }
        if (targetCha != null)
        {
            sprintTimer = 0;
            StartCoroutine(WaitSprintFinish(targetCha));
        }
    }

    /// <summary>
    /// Locks control, makes the character invincible and drops wall collision, then moves toward
    /// the target. Everything is restored afterwards even when the move is skipped.
    /// </summary>
    private IEnumerator WaitSprintFinish(IChaControl targetCha)
    {
        bIsPerformingSprint = true;
        _chaControl.IsControlable = false;
        _chaControl.IsInvincible = true;
        _chaControl.ColliderWithWall.enabled = false;//禁止碰撞牆壁 避免被推出移動範圍
        // If the target is using a skill, no movement happens, but the cleanup below still runs.
        if (targetCha != null && targetCha.ActionNow != ChaAction.Skill)
        {
            // The target's position is captured once, so a target that moves during the sprint is
            // not followed.
            Vector3 targetPos = targetCha.MyTrans.position;
            _chaControl.LookAt(targetCha.MyTrans);
            // Moves at ten times move speed each frame until Move returns true, or until more than
            // 5 seconds of deltaTime have added up.
            while (!_chaControl.Move(targetPos, false, _chaControl.CurAttri.MSpd * 10))
            {
                sprintTimer += Time.deltaTime;
                if (sprintTimer > 5)//因為有除錯有可能走不到 
                {
                    break;
                }
                yield return 0;
            }
        }
        _chaControl.ColliderWithWall.enabled = true;
        _chaControl.IsControlable = true;
        _chaControl.IsInvincible = false;
        // Setting the move target to the current position leaves no pending destination after the
        // sprint.
        _chaControl.MoveTargetPos = _chaControl.MyTrans.position;
        Perform(ModelAnim.atkidle);
        bIsPerformingSprint = false;
    }
    //==============================================================================================
    private void PlayAnimation(ModelAnim eAnim)
    {
        // Plays the same ModelAnim on both players so the mount stays in step with the rider.
        _chaAnimPlayer.CrossFade(eAnim);
        if (_rideAnimPlayer != null)
            _rideAnimPlayer.CrossFade(eAnim);
    }

    private void StopAnimation(ModelAnim eAnim)
    {
        _chaAnimPlayer.Stop(eAnim);
        if (_rideAnimPlayer != null)
            _rideAnimPlayer.Stop(eAnim);
    }

    /// <summary>
    /// Stops every clip on both players, unlike StopAnimation, which stops one ModelAnim.
    /// </summary>
    public void StopAllAnimation()
    {
        _chaAnimPlayer.Stop();//修正:暈眩 - 再復活後切入其他動畫主體沒有停掉暈眩動畫
        if (_rideAnimPlayer != null)
            _rideAnimPlayer.Stop();
    }

    /// <summary>
    /// Stops all character clips first so Perform starts clean.
    /// </summary>
    public void ForcePerform(ModelAnim modelAnim)
    {
        _chaAnimPlayer.Stop();
        if (_rideAnimPlayer != null)
        {
            _chaAnimPlayer.Stop();//目前洗卡播放"骑术"认为是主动态 会将之暂停 (修复洗卡不会跟着玩家镜头视线)(暂时修正:战斗开始 待命急停暂时阻挡战斗开始变待命阶段骑宠抬头)
        }
        Perform(modelAnim);
    }

    /// <summary>
    /// Sets Loop wrap mode on both players before Perform. The mode persists until StopLoopPerform
    /// restores it.
    /// </summary>
    public void LoopPerform(ModelAnim modelAnim)
    {
        _chaAnimPlayer.Stop();
        if (_rideAnimPlayer != null)
        {
            _chaAnimPlayer.Stop();
        }

        _chaAnimPlayer.SetWrapMode(modelAnim, WrapMode.Loop);
        if (_rideAnimPlayer != null)
        {
            _rideAnimPlayer.SetWrapMode(modelAnim, WrapMode.Loop);
        }

        Perform(modelAnim);
    }
    //回复原本的playmode
    public void StopLoopPerform(ModelAnim modelAnim)
    {
        _chaAnimPlayer.SetDefaultWrapMode(modelAnim);
        if (_rideAnimPlayer != null)
        {
            _rideAnimPlayer.SetDefaultWrapMode(modelAnim);
        }
    }

    /// <summary>
    /// Adds every ModelAnim below count that the character player contains. It then always adds
    /// critAtkAll and sprint, which Perform handles through coroutines rather than a single clip.
    /// </summary>
    public void getEnablePerformID()
    {
        EnablePerformIDList.Clear();
        for (int i = 0; i < (int)ModelAnim.count; i++)
        {
            if (_chaAnimPlayer.Containt((ModelAnim)i))
            {
                _enablePerformIDList.Add(i);
            }
        }
        _enablePerformIDList.Add((int)ModelAnim.critAtkAll);
        _enablePerformIDList.Add((int)ModelAnim.sprint);
    }
    //-------------
    public void Perform(ModelAnim modelAnim)
    {
        // Combo steps and sprint go to their coroutine-based methods; every other value becomes a
        // plain crossfade on both players.
        switch (modelAnim)
        {
            case ModelAnim.critAtk_1:
                PerformAttackCrit(0);
                break;
            case ModelAnim.critAtk_2:
                PerformAttackCrit(1);
                break;
            case ModelAnim.critAtk_3:
                PerformAttackCrit(2);
                break;
            case ModelAnim.critAtkAll:
                PerformAttackCrit();
                break;
            case ModelAnim.sprint:
                PerformSprint(null);
                break;
            default:
                PlayAnimation(modelAnim);
                break;
        }
    }

    public Animation GetAnimation()
    {
        return _chaAnimPlayer.Ani;
    }
    //存起來飄血位置(避免2次Apply造成添加兩次)(UI高度隨著尺寸高低)
    public void StoreAdditionHPPoint(Transform hpPointTrans)
    {
        // The list lives on the model handler and is also searched by GetBodyLocationTransform.
        if (!_chaControl.ModelHandler.additionHPList.Contains(hpPointTrans))
        {
            _chaControl.ModelHandler.additionHPList.Add(hpPointTrans);
        }
    }
    //根據目前技能對目標的身體部位取得正確位置
    public Transform GetBodyLocationTransform(string locationTransName)
    {
        if (_chaControl.ModelHandler.bip01 != null && locationTransName == _chaControl.ModelHandler.bip01.name)
        {
            return _chaControl.ModelHandler.bip01;
        }
        for (int i = 0; i < _chaControl.ModelHandler.additionHPList.Count; i++)//(UI高度隨著尺寸高低)
        {
            if (_chaControl.ModelHandler.additionHPList[i].name == locationTransName)
            {
                return _chaControl.ModelHandler.additionHPList[i];
            }
        }
        if (_chaControl.ModelHandler.effectOnBodyHP != null && locationTransName == _chaControl.ModelHandler.effectOnBodyHP.name)
        {
            return _chaControl.ModelHandler.effectOnBodyHP;
        }
        if (_chaControl.ModelHandler.rightHand != null && locationTransName == _chaControl.ModelHandler.rightHand.name)
        {
            return _chaControl.ModelHandler.rightHand;
        }
        // Unity's implicit Object-to-bool conversion acts as the null check on this and the other
        // checks without "!= null".
        if (_chaControl.ModelHandler.leftHand && locationTransName == _chaControl.ModelHandler.leftHand.name)
        {
            return _chaControl.ModelHandler.leftHand;
        }
        if (_chaControl.ModelHandler.rightHandWep != null && locationTransName == _chaControl.ModelHandler.rightHandWep.name)
        {
            return _chaControl.ModelHandler.rightHandWep;
        }
        if (_chaControl.ModelHandler.leftHandWep && locationTransName == _chaControl.ModelHandler.leftHandWep.name)
        {
            return _chaControl.ModelHandler.leftHandWep;
        }
        if (_chaControl.ModelHandler.back != null && locationTransName == _chaControl.ModelHandler.back.name)
        {
            return _chaControl.ModelHandler.back;
        }
        if (_chaControl.ModelHandler.head && locationTransName == _chaControl.ModelHandler.head.name)
        {
            return _chaControl.ModelHandler.head;
        }
        if (_chaControl.ModelHandler.rideHP != null && locationTransName == _chaControl.ModelHandler.rideHP.name)
        {
            return _chaControl.ModelHandler.rideHP;
        }
        if (_chaControl.ModelHandler.rideFeet != null)
        {
            for (int i = 0; i < _chaControl.ModelHandler.rideFeet.Length; i++)
            {
                if (locationTransName == _chaControl.ModelHandler.rideFeet[i].name)
                {
                    return _chaControl.ModelHandler.rideFeet[i];
                }
            }
        }
        return null;
    }
    //取得對方攻擊的動畫性質 (例如近戰或遠程)
    public IChaPerformer GetTargetChaPerformer(Transform target)
    {
        // GetComponent returns null when the target has no ChaPerformer.
        return target.GetComponent<ChaPerformer>();
    }
    //編輯器使用於此Class動畫陣列初始
    public static string GetModelAnimName(ModelAnim modelAnim)
    {
        // Maps each listed ModelAnim to an editor label; any unlisted value returns "Empty".
        switch (modelAnim)
        {
            case ModelAnim.appearance_1:
                return "出場動作1";
            case ModelAnim.appearance_2:
                return "出場動作2";
            case ModelAnim.atkidle:
                return "戰鬥idle";
            case ModelAnim.attack_1:
                return "攻擊1";   
            case ModelAnim.attack_2:
                return "攻擊2";   
            case ModelAnim.attack_3:
                return "攻擊3";   
            case ModelAnim.attack_4:
                return "攻擊4";   
            case ModelAnim.attack_5:
                return "攻擊5";   
            case ModelAnim.attack_6:
                return "攻擊6";   
            case ModelAnim.attack_7:
                return "攻擊7";   
            case ModelAnim.attack_8:
                return "攻擊8";
            case ModelAnim.critAtkAll:
                return "三連擊";
            case ModelAnim.critAtk_1:
                return "連擊1";
            case ModelAnim.critAtk_2:
                return "連擊2";
            case ModelAnim.critAtk_3:
                return "連擊3";
            case ModelAnim.death:
                return "死亡";
            case ModelAnim.idle:
                return "idle";
            case ModelAnim.run:
                return "移動";
            case ModelAnim.skill_1:
                return "技能1";
            case ModelAnim.skill_2:
                return "技能2";
            case ModelAnim.skill_3:
                return "技能3";
            case ModelAnim.skill_4:
                return "技能4";
            case ModelAnim.skill_5:
                return "技能5";
            case ModelAnim.skill_6:
                return "技能6";
            case ModelAnim.skill_7:
                return "技能7";
            case ModelAnim.skill_8:
                return "技能8";
            case ModelAnim.skill_9:
                return "技能9";
            case ModelAnim.skill_10:
                return "技能10";
            case ModelAnim.sprint:
                return "衝刺";
            case ModelAnim.victory:
                return "勝利";
            default:
                return "Empty";
        }
    }
}
