/*
 * The contract a character controller offers to the rest of the battle code. It exposes the
 * character's transforms, model, attributes, AI, magic player, performer and state flags. Its
 * methods cover moving, attacking, casting skills, taking damage, buffs, shadows and hiding.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IChaControl
{
    ChaAction ActionNow { get; set; }

    Transform MyTrans { get; }
    Vector3 CurChaPos { get; }

    Vector3 MoveTargetPos { get; set; }

    Transform MagicParentTrans { set; get; }

    Transform ShadowTrans { get; }
    GameObject MyGameObj { get; }
    GameObject CurModelObj { get; }
    ChaModelHandler ModelHandler { set; get; }

    ChaAtrribute CurAttri { get; }
    ChaAtrribute STAAttri { get; }
    ChaSetting CurChaSetting { get; }

    float ColliderRadius { get; set; }
    SphereCollider ColliderWithWall { get; }

    JobType Job { get; set; }

    MagicPlayer MyMagicPlayer { get; }
    ChaPerformer Performer { get; }

    CharacterLegion Legion { get; set; }
    
    bool IsDead { get; }
    bool IsTrulyDead { get; }
    bool IsInvincible { get; set; }
    bool IsHiding { get; }
    bool IsSpeaking { get; }
    bool IsAttacking { get; }
    bool IsWaitingTriggerSkill { get; }
    bool EnableMove { get; set; }

    /// <summary>
    /// AttackTarget has the same IChaControl type, so characters refer to each other only through
    /// this interface.
    /// </summary>
    IChaControl AttackTarget { get; set; }
    AIMgr AI { get; }

    SelectRing MySelectRing { get; }

    Transform SweatingEffectTrans { get; set; }

    ActiveSkillInfo[] ActiveSkillData { get; }

    int KilledEnemyNum { get; set; }

    float HPPercent { get; }

    float DamageAdvValue { get; set; }

    List<int> DamageAdvNPCIDList { get; set; }

    ChaDataSourceType DataSourceType { get; set; }


    void ResetChara();
    void ActionDead();
    bool ActionSkill(int index);
    void ActionMove(Vector3 pos);
    void ActionAttack(IChaControl target);
    void ShowSelecting(bool showSelecting);
    void SetSelected(bool selectState);
    void LookAt(Transform target);
    void BeenProvoke(IChaControl provoker);
    /// <summary>
    /// HurtMe receives the attacker, a push direction, the skill data behind the hit, and whether
    /// the hit was critical.
    /// </summary>
    void HurtMe(IChaControl attacker, Vector3 pushDir, ActiveSkillInfo skillData, bool isCritHit);
    void PlayHitEffect();
    void PushBack(Vector3 totalOffset);

    void AddBuff(MagicBuff.BuffAttribute buffAttribute);
    void ResetAllBuff();

    void SetActiveSkill(int index, int skillID, int skillLevel);
    void ShowWaitingTriggerSkillEffect(bool showState);

    /// <summary>
    /// Takes a float percent of the default cooldown time and applies it to the active skills'
    /// reload time.
    /// </summary>
    void UpdateActiveSkillReloadTime(float defaultCDTimePercent);

    /// <summary>
    /// Starting, after-trigger and ending are separate calls; StartSkill also flags whether a
    /// passive skill triggered it.
    /// </summary>
    void StartSkill(ActiveSkillInfo skillData, bool triggerFromPassiveSkill);
    void AfterTriggerSkill(ActiveSkillInfo skillData);
    void SkillEnd();

    void SetShadow();

    void FreeShadow();

    void AddHitValue(int hitValue);
    void AddHurtValue(int hitValue);

    void Hide(bool hideState);
}
