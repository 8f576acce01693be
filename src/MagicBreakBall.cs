/*
 * Casts a breakable ball: it plays a start effect and spawns a hitable object at the effect's hit
 * centre, and ends the skill early if that object is destroyed. Otherwise, once the start effect
 * reports its end, it removes the object and plays a hit effect on every enemy of the caster's
 * legion. The enemy list is filled in the coroutine, consumed by the hit-tag callback, and cleared
 * again when the effect ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicBreakBall : MagicTypeHandler
{
    private HitableItemControl breakBall;

    /// <summary>
    /// Collider radius given to the spawned ball.
    /// </summary>
    float colliderRadius = 0.9f;

    /// <summary>
    /// Enemies gathered for the hit effect; HitTagCB hits and clears them, and V_EndUFXCB clears
    /// them too.
    /// </summary>
    List<IChaControl> allTargetsList = new List<IChaControl>();

    public MagicBreakBall(IChaControl cha)
        : base(cha)
    { }


    public override bool IsTargetNeeded(MagicEffectDataJson magicData)
    {
        return false;
    }

    protected override void ReadCustomParam(string customParamStr)
    {

    }

    protected override void V_PlayMagicStep(MonoBehaviour monoBehavior)
    {
        monoBehavior.StartCoroutine(PlayBreakBallMagic());
    }

    IEnumerator PlayBreakBallMagic()
    {
        // Waits one frame before anything is played.
        yield return 0;
        if (this.curMagicData.startEffect != string.Empty)
        {
            UFXPlayer ufxPlayer = AddUFXPlayer(this.curMagicData.startEffect, false);

            LinkEndEffectCB(ufxPlayer);
            PlayUFX(ufxPlayer, this.curMagicData.startEffect);

            GameObject breakBallObj = new GameObject("breakBallObj");
            breakBall = breakBallObj.AddComponent<HitableItemControl>();
            // Radius and position are set one frame after the component is added, not in the same
            // frame.
            yield return 0;

            breakBall.ColliderRadius = colliderRadius;

            breakBall.MyTrans.position = ufxPlayer.magicHitCenter;

            // Counts seconds until it passes 1, then calls SkillEnd once and is pinned at 2 so
            // neither branch runs again; e.g. at 1.02 s SkillEnd fires and timeSpan becomes 2.
            float timeSpan = 0.0f;
            while (!IsEndEffectCBReceived)
            {
                if (timeSpan > 1.0f && timeSpan < 2.0f)
                {
                    this.chaControl.SkillEnd();
                    timeSpan = 2.0f;
                }
                else if (timeSpan < 2.0f)
                {
                    timeSpan += Time.deltaTime;
                }

                // A destroyed ball stops the whole magic and exits, so no hit effect is played.
                if (breakBall.IsDead)
                {
                    if (curMagicData.buffEffect != string.Empty)
                    {
                        breakBall.MyMagicPlayer.PlayBuffEffect(null, curMagicData.sprintEffect);
                        breakBall.ColliderWithWall.enabled = false;
                    }
                    this.Stop();
                    yield break;
                }
                yield return 0;
            }
        }
        chaControl.SkillEnd();

        
        // Reached when the start effect has ended or there was no start effect; the ball's wall
        // collider is switched off before it is told to die.
        if (breakBall != null)
        {
            breakBall.ColliderWithWall.enabled = false;
            breakBall.ActionDead();
            breakBall = null;
        }

        if (this.curMagicData.hitEffect != string.Empty)
        {
            SetMagicColliderNote(false);

            UFXPlayer ufxPlayer = AddUFXPlayer(this.curMagicData.hitEffect, false);
            // Targets are every enemy of the caster's legion at this moment, not only those near
            // the ball.
            allTargetsList = SceneChaMgr.GetEnemyTargets(chaControl.Legion, false);
            for (int i = 0; i < allTargetsList.Count; i++)
            {
                AddTarget(allTargetsList[i]);
            }
            LinkTargets(ufxPlayer);

            LinkHitTagCB(ufxPlayer);
            LinkEndEffectCB(ufxPlayer);
            LinkEndUFXCB(ufxPlayer);

            PlayUFX(ufxPlayer, this.curMagicData.hitEffect);
            yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
        }

        yield return myMonoBehavior.StartCoroutine(WaitForEndUFXCB());
    }

    protected override void HitTagCB(GameObject ufxPlayerObj)
    {
        // Every collected enemy is hit on the first hit tag; clearing the list means later tags in
        // the same effect hit no one.
        for (int i = 0; i < allTargetsList.Count; i++)
        {
            DoHitTarget(allTargetsList[i]);
        }
        allTargetsList.Clear();
    }

    protected override void V_EndUFXCB()
    {
        // Removes the collider note registered under colliderNoteUID when the effect finishes.
        MagicColliderNoteMgr.Instance.RemoveMagicColliderNote(colliderNoteUID);
        allTargetsList.Clear();
    }
}
