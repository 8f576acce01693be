/*
 * Plays a dash attack as one coroutine. An optional wind-up effect must finish first; then the
 * caster sprints at one enemy, and the code polls each frame until the performer reports the
 * sprint done. Last comes an optional hit effect whose hit tag pushes and damages that enemy. The
 * enemy and the sprint start position sit in fields shared between the coroutine and HitTagCB, and
 * V_EndUFXCB drops the enemy when the handler resets. The three empty Custom hooks let subclasses
 * adjust each effect before it is linked and played.
 */
using System.Collections;

public class MagicSprint : MagicTypeHandler
{
    protected IChaControl targetEnemy;
    protected UnityEngine.Vector3 startSprintPos = UnityEngine.Vector3.zero;
    public MagicSprint(IChaControl cha) : base(cha)
    {
    }

    protected override void V_PlayMagicStep(UnityEngine.MonoBehaviour monoBehavior)
    {
        monoBehavior.StartCoroutine(PlaySprintMagic());
    }

    public override bool IsTargetNeeded(MagicEffectDataJson magicData)
    {
        return true;
    }

    protected override void ReadCustomParam(string customParamStr)
    {
    }

    protected IEnumerator PlaySprintMagic()
    {
        if (curMagicData.startEffect != string.Empty)
        {
            UFXPlayer startUFXPlayer = AddUFXPlayer(curMagicData.startEffect, true);

            CustomBeforeSprint(startUFXPlayer);

            LinkEndEffectCB(startUFXPlayer);
            PlayUFX(startUFXPlayer, curMagicData.startEffect);
            yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
        }

        // Taken before PerformSprint moves the character, so the push in HitTagCB points along the
        // path from where the dash began to the target.
        startSprintPos = chaControl.MyTrans.position;
        targetEnemy = GetChaOneEnemyTarget();
        chaControl.Performer.PerformSprint(targetEnemy);

        UFXPlayer sprintUFXPlayer = null;
        if (curMagicData.sprintEffect != string.Empty)
        {
            sprintUFXPlayer = AddUFXPlayer(curMagicData.sprintEffect, true);

            CustomInSprint(sprintUFXPlayer);

            LinkEndEffectCB(sprintUFXPlayer);
            PlayUFX(sprintUFXPlayer, curMagicData.sprintEffect);
        }

        // Polled once per frame until the performer reports the sprint finished; the sprint effect
        // is then stopped explicitly.
        while (chaControl.Performer.IsPerformingSprint)
        {
            yield return 0;
        }

        if (sprintUFXPlayer != null)
        {
            sprintUFXPlayer.Stop();
        }

        chaControl.SkillEnd();

        if (curMagicData.hitEffect != string.Empty)
        {
            UFXPlayer hitUFXPlayer = AddUFXPlayer(curMagicData.hitEffect, true);

            CustomAfterSprint(hitUFXPlayer);

            LinkHitTagCB(hitUFXPlayer);
            LinkEndUFXCB(hitUFXPlayer);

            PlayUFX(hitUFXPlayer, curMagicData.hitEffect);
        }

        // If hitEffect is empty, nothing linked EndUFXCB, so this wait ends only through its
        // 15-second timeout.
        yield return myMonoBehavior.StartCoroutine(WaitForEndUFXCB());
    }

    protected override void HitTagCB(UnityEngine.GameObject ufxPlayerObj)
    {
        if (chaControl == null)
            return;

        if (targetEnemy != null)
        {
            UnityEngine.Vector3 pushVec = FuncData.GetPushRange(100.0f, 0.0f, targetEnemy.MyTrans.position - startSprintPos);
            targetEnemy.PushBack(pushVec);

            DoHitTarget(targetEnemy);
        }
    }

    protected override void V_EndUFXCB()
    {
        targetEnemy = null;
    }

    protected virtual void CustomBeforeSprint(UFXPlayer ufxPlayer)
    { }

    protected virtual void CustomInSprint(UFXPlayer ufxPlayer)
    { }

    protected virtual void CustomAfterSprint(UFXPlayer ufxPlayer)
    { }
}
