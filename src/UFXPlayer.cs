/*
 * PlayCompose resets the two sent flags and restarts the Play coroutine. Play turns elapsed time
 * into a frame number and hands every frame index passed since the last tick to ProcessFrame, so a
 * slow tick skips no clip. ProcessFrame fires the callbacks and actions of the clips beginning at
 * that frame. SendSkillEnd and SendUFXEnd are guarded by flags, so each callback fires at most
 * once per PlayCompose, whichever comes first: its frame, the end of Play, or Stop.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays one effect composition (UFXComposeInternal) frame by frame at its fps and reports to the
/// magic code: hitTagCB at the first frame of each damage clip (at bloodDisplayFrame when no clip
/// carries the damage flag), endSkillCB at skillEndFrame and endUFXCB at maxFrame. With areaLoop
/// the frames loopBeginFrame..loopEndFrame repeat (or the last frame holds) until Stop. The
/// effect objects themselves are art and are not shown; player animation, camera shake and
/// message clips are carried out.
/// </summary>
public class UFXPlayer : MonoBehaviour
{
    public static bool EnableShakeCamera = true;

    public bool areaLoop = false;
    public bool editorMode = false;
    public int editorEffectOption = 0;
    public string serialNum = string.Empty;

    public Animation playerAnimation;
    public ChaPerformer chaPerformer;
    public GameAudioMgr gameAudioMgr;
    public GameObject magicUser;
    public Vector3 magicHitCenter = Vector3.zero;
    public ModelDummyPack[] modelDummyPacks;
    public Transform[] targets;

    public Action<GameObject> hitTagCB;
    public Action<GameObject> endSkillCB;
    public Action<GameObject> endUFXCB;

    /// <summary>
    /// Name and layer given to the effect's damage colliders.
    /// </summary>
    string damageName = string.Empty;
    int damageLayer = 0;

    UFXComposeInternal compose;
    bool bSkillEndSent = false;
    bool bUFXEndSent = false;

    GameObject thisGameObj;
    Transform thisTransform;

    public GameObject ThisGameObj
    {
        get
        {
            if (thisGameObj == null)
                thisGameObj = gameObject;
            return thisGameObj;
        }
    }

    public Transform ThisTransform
    {
        get
        {
            if (thisTransform == null)
                thisTransform = transform;
            return thisTransform;
        }
    }

    public void SetTargets(Transform[] targets)
    {
        this.targets = targets;
    }

    public void SetDamageInfo(string name, int layer)
    {
        damageName = name;
        damageLayer = layer;
    }

    float Fps
    {
        // A missing composition or a non-positive fps falls back to 30, so time and frame
        // conversions never divide by zero. For example, maxFrame 45 at the fallback gives
        // GetDuration 1.5 seconds.
        get { return (compose != null && compose.fps > 0) ? compose.fps : 30f; }
    }

    public float GetDuration()
    {
        return compose != null ? compose.maxFrame / Fps : 0f;
    }

    public float GetEffectMaxDuration()
    {
        return GetDuration();
    }

    public void PlayCompose(UFXComposeInternal effect)
    {
        // A null effect becomes an empty composition, so compose is non-null from here on for
        // Play, ProcessFrame and SendUFXEnd.
        compose = effect != null ? effect : new UFXComposeInternal();
        bSkillEndSent = false;
        bUFXEndSent = false;
        // The flags are already reset, so a playback cut off here never sends its own end
        // callbacks.
        StopAllCoroutines();
        StartCoroutine(Play());
    }

    public void Stop()
    {
        // Cleared for good, so a later PlayCompose loops only if areaLoop is set again.
        areaLoop = false;
        StopAllCoroutines();
        SendSkillEnd();
        SendUFXEnd();
    }

    IEnumerator Play()
    {
        // Scanned once per play. When any clip carries the damage flag, bloodDisplayFrame no
        // longer triggers hitTagCB on its own.
        bool hasDamageClip = false;
        for (int i = 0; i < compose.clips.Length; i++)
        {
            if (compose.clips[i] != null && compose.clips[i].damageFlag)
                hasDamageClip = true;
        }

        float time = 0f;
        int lastFrame = -1;
        while (true)
        {
            int frame = (int)(time * Fps);
            // Catches up on every frame since the last tick, capped at maxFrame. For example, a
            // tick that moves from frame 2 to frame 5 processes frames 3, 4 and 5 in order.
            for (int f = lastFrame + 1; f <= frame && f <= compose.maxFrame; f++)
            {
                ProcessFrame(f, hasDamageClip);
            }
            lastFrame = frame;

            // lastFrame is set one before loopBeginFrame, so the loop's first frame is processed
            // again on the next tick. For example, a loop of 10..20 at 30 fps sends time back to
            // about 0.333 s.
            if (areaLoop && compose.loopEndFrame > compose.loopBeginFrame && frame >= compose.loopEndFrame)
            {
                time = compose.loopBeginFrame / Fps;
                lastFrame = compose.loopBeginFrame - 1;
            }
            else if (frame >= compose.maxFrame)
            {
                // With areaLoop but no usable loop range, the coroutine keeps ticking, but frames
                // above maxFrame are never processed, so nothing new fires until Stop.
                if (!areaLoop)
                    break;
            }

            // Time is added after the wait, so frame 0 is processed inside PlayCompose itself,
            // before any time passes.
            yield return 0;
            time += Time.deltaTime;
        }

        SendSkillEnd();
        SendUFXEnd();
    }

    void ProcessFrame(int frame, bool hasDamageClip)
    {
        if (!hasDamageClip && frame == compose.bloodDisplayFrame && hitTagCB != null)
            hitTagCB(ThisGameObj);

        for (int i = 0; i < compose.clips.Length; i++)
        {
            UFXClipInternal clip = compose.clips[i];
            if (clip == null || clip.beginFrame != frame)
                continue;

            if (clip.damageFlag && hitTagCB != null)
                hitTagCB(ThisGameObj);

            switch (clip.type)
            {
                case ClipType.PlayerAnimation:
                    if (playerAnimation != null && !string.IsNullOrEmpty(clip.animClip))
                        playerAnimation.CrossFade(clip.animClip);
                    break;
                case ClipType.CameraShake:
                    if (EnableShakeCamera && StateControl.Instance != null)
                        StateControl.Instance.ShakeCamera();
                    break;
                case ClipType.SendMessage:
                    if (magicUser != null && !string.IsNullOrEmpty(clip.sendMsg))
                        magicUser.SendMessage(clip.sendMsg, clip.sendVal, SendMessageOptions.DontRequireReceiver);
                    break;
            }
        }

        // Checked after the clips, so a clip that begins on skillEndFrame runs before endSkillCB.
        if (frame == compose.skillEndFrame)
            SendSkillEnd();
    }

    void SendSkillEnd()
    {
        if (bSkillEndSent)
            return;
        bSkillEndSent = true;
        if (endSkillCB != null)
            endSkillCB(ThisGameObj);
    }

    void SendUFXEnd()
    {
        // A null compose means nothing has been played. Stop before any PlayCompose still sends
        // the skill end but not the effect end.
        if (bUFXEndSent || compose == null)
            return;
        bUFXEndSent = true;
        if (endUFXCB != null)
            endUFXCB(ThisGameObj);
    }
}
