/// <summary>
/// Sprint variant that deals damage through a registered collider note instead of the hit tag. The
/// note is registered before the sprint starts, and the hit effect carries its UID. Every target
/// the note reports is pushed away from the sprint start and damaged, with the shared hit visual
/// shown.
/// </summary>
public class MagicSprintCollider : MagicSprint
{
    public MagicSprintCollider(IChaControl cha) : base(cha)
    {
    }

    protected override void V_PlayMagicStep(UnityEngine.MonoBehaviour monoBehavior)
    {
        SetMagicColliderNote(false);
        monoBehavior.StartCoroutine(PlaySprintMagic());
    }

    public override bool IsTargetNeeded(MagicEffectDataJson magicData)
    {
        return true;
    }

    protected override void ReadCustomParam(string customParamStr)
    {
    }

    protected override void HitTagCB(UnityEngine.GameObject ufxPlayerObj)
    {
        //衝刺中撞到敵人 不等結束動作才執行擊飛攻擊
    }

    protected override void DoHitTarget(IChaControl targetCha)
    {
        if (targetCha == null)
            return;

        UnityEngine.Vector3 pushVec = FuncData.GetPushRange(100.0f, 0.0f, targetCha.MyTrans.position - startSprintPos);
        targetCha.PushBack(pushVec);

        // Setting needOtherHit makes the base DoHitTarget show the shared hit visual on the
        // target.
        curMagicData.needOtherHit = true;
        base.DoHitTarget(targetCha);
    }

    protected override void V_EndUFXCB()
    {
        // Unregisters the note created in V_PlayMagicStep by its UID, then lets the base drop the
        // target.
        MagicColliderNoteMgr.Instance.RemoveMagicColliderNote(colliderNoteUID);

        base.V_EndUFXCB();
    }

    protected override void CustomAfterSprint(UFXPlayer ufxPlayer)
    {
        ufxPlayer.SetDamageInfo(colliderNoteUID.ToString(), LayerDefines.MagicLayer);
    }
}
