/*
 * Plays a three-stage skill effect (start, hit, end) in editor mode, running each stage on a new
 * GameObject that carries a new UFXPlayer. Each player copies its position, rotation, animation
 * and effect option from ufxplayer. PlayMagicCo runs the stages in order, skips any stage whose
 * compose is null, and keeps isPlaying true while it runs. A separate stress test spawns a hit
 * effect at a random spot each frame while isPlayUFXPerformanceTestCo is true.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UFXEditPlayMagic : MonoBehaviour {

	public UFXComposeInternal ufxStart;
	public UFXComposeInternal ufxHit;
	public UFXComposeInternal ufxEnd;
	public float skillPrepareTime = 1.0f;
	public UFXPlayer ufxplayer;

    public Transform skilltarget;

    public bool isPlaying;

    /// <summary>
    /// Points to the player of whichever stage ran last, and is replaced at each stage.
    /// </summary>
    public UFXPlayer currentPlayer;

    public void PlayMagic()
    {
        // Started by name, so StopCoroutine with the same string can end it.
        StartCoroutine("PlayMagicCo");
    }

	IEnumerator PlayMagicCo()
	{

        // isPlaying stays false until the next frame, so a check made right after PlayMagic still
        // reads false.
        yield return null;

        isPlaying = true;

		if (ufxStart != null) {
			
			GameObject go = new GameObject("PlayMagic_Step1");
			go.transform.position = this.ufxplayer.transform.position;
			go.transform.rotation = this.ufxplayer.transform.rotation;

			UFXPlayer ufx = go.AddComponent<UFXPlayer> ();
            currentPlayer = ufx;
            ufx.playerAnimation = this.ufxplayer.playerAnimation;
			ufx.editorMode = true;
			ufx.serialNum = go.GetInstanceID ().ToString ();
            // The start effect loops for the whole prepare time and is switched back to
            // non-looping just before Stop.
            ufx.areaLoop = true;
            ufx.editorEffectOption = this.ufxplayer.editorEffectOption;
            ufx.PlayCompose(ufxStart);

			// The start stage lasts exactly skillPrepareTime seconds (default 1), whatever the
			// effect's own length, and its object is destroyed at once.
			yield return new WaitForSeconds(skillPrepareTime);
            ufx.areaLoop = false;
            ufx.Stop();
            GameObject.Destroy(go);

		}

		if (ufxHit != null) {

            GameObject go = new GameObject("PlayMagic_Step2");
            go.transform.position = this.ufxplayer.transform.position;
            go.transform.rotation = this.ufxplayer.transform.rotation;

            UFXPlayer ufx = go.AddComponent<UFXPlayer>();
            currentPlayer = ufx;
            ufx.playerAnimation = this.ufxplayer.playerAnimation;
            ufx.serialNum = go.GetInstanceID().ToString();
			ufx.editorMode = true;
			ufx.areaLoop = false;
            ufx.editorEffectOption = this.ufxplayer.editorEffectOption;
            // The hit and end stages read skilltarget.position, so they need a target assigned.
            ufx.SetTargets(new Transform[]{this.skilltarget});
            ufx.magicHitCenter = this.skilltarget.position;
			ufx.PlayCompose(this.ufxHit);

            // With a 2 s max duration, the stage waits 2 s and then stops, and its object is
            // removed 2 s after that, while the next stage is already playing.
            yield return new WaitForSeconds(ufx.GetEffectMaxDuration());
            ufx.Stop();
            GameObject.Destroy(go, ufx.GetEffectMaxDuration());

		}

		if (ufxEnd != null) {

            GameObject go = new GameObject("PlayMagic_Step3");
            go.transform.position = this.ufxplayer.transform.position;
            go.transform.rotation = this.ufxplayer.transform.rotation;

            UFXPlayer ufx = go.AddComponent<UFXPlayer>();
            currentPlayer = ufx;
            ufx.playerAnimation = this.ufxplayer.playerAnimation;
            ufx.serialNum = go.GetInstanceID().ToString();
			ufx.editorMode = true;
			ufx.areaLoop = false;
            ufx.editorEffectOption = this.ufxplayer.editorEffectOption;
            ufx.SetTargets(new Transform[]{this.skilltarget});
			ufx.magicHitCenter = this.skilltarget.position;
			ufx.PlayCompose(this.ufxEnd);

            yield return new WaitForSeconds(ufx.GetEffectMaxDuration());
            ufx.Stop();
            GameObject.Destroy(go, ufx.GetEffectMaxDuration());

		}

        isPlaying = false;

		yield break;
	}

    public bool isPlayUFXPerformanceTestCo = false;

    public void PlayUFXPerformanceTest()
    {
        // Update spawns one test effect per frame for as long as this flag stays true.
        isPlayUFXPerformanceTestCo = true;
    }

    public void StopUFXPerformanceTest()
    {
        isPlayUFXPerformanceTestCo = false;
    }

    IEnumerator PlayUFXPerformanceTestCo()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.01f);

            if (!isPlayUFXPerformanceTestCo)
            {
                break;
            }
            PlayUFXPerformanceTestContent();
        }
    }

    void PlayUFXPerformanceTestContent()
    {
        GameObject testObj = new GameObject("Test");
        // The integer overload of Random.Range gives whole offsets from -10 to 9 on x and z, with
        // y fixed at 0.1.
        testObj.transform.position = ufxplayer.transform.position + new Vector3(UnityEngine.Random.Range(-10, 10), 0.1f, UnityEngine.Random.Range(-10, 10));
        UFXPlayer ufx = testObj.AddComponent<UFXPlayer>();
        ufx.editorMode = true;
        ufx.serialNum = testObj.GetInstanceID().ToString();
        ufx.editorEffectOption = this.ufxplayer.editorEffectOption;
        ufx.magicHitCenter = ufxplayer.transform.position + new Vector3(UnityEngine.Random.Range(-10, 10), 0.1f, UnityEngine.Random.Range(-10, 10));
        // The spawned object is its own target, while the hit center is a separate random point.
        ufx.SetTargets(new Transform[] { testObj.transform });
        ufx.PlayCompose(ufxHit);
        // Lifetime comes from GetDuration here, whereas the magic stages use GetEffectMaxDuration.
        GameObject.Destroy(testObj, ufx.GetDuration());
    }

    void Update()
    {
        if (isPlayUFXPerformanceTestCo)
        {
            PlayUFXPerformanceTestContent();
        }
    }

}
