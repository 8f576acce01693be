/*
 * Plays a staged UI reward effect: a row of particle objects switched on one after another, then a
 * final effect, and optionally a frozen screen capture on a board that fades in before the
 * original model is swapped for a replacement. Awake spawns a particle prefab under each fly point
 * and caches its particle systems. Play hides the hero object and starts PlayCo, which begins the
 * final-effect timeline and then starts one fly coroutine per index, spaced by activeTimeOffset.
 * Stop cancels every coroutine and restores particles, models, board and hero by hand.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIAddCardExpEffect : MonoBehaviour
{
    [Serializable]
    public class FlyObj
    {
        public GameObject       root;
        public Transform        point;
        public Transform        overridePrefab;
        /// <summary>
        /// Filled by PutParticles; ParticleEnabled and InactiveObject rely on it, and Awake fills
        /// it for each entry.
        /// </summary>
        ParticleSystem[]        pss;
        public void PutParticles(GameObject go)
        {
            pss = go.GetComponentsInChildren<ParticleSystem>();
        }
        public void ParticleEnabled(bool value)
        {
            for (int i = 0; i < pss.Length; i++) {
                // Turning off emission leaves live particles to finish, so the effect fades rather
                // than vanishing.
                pss[i].enableEmission = value;
            }
        }
        public void InactiveObject()
        {
            for (int i = 0; i < pss.Length; i++) {
                // Stop then Clear removes remaining particles so the next activation starts empty.
                pss[i].Stop();
                pss[i].Clear();
            }
            root.SetActive(false);
        }
    }

    public FlyObj[]         flyObjs = new FlyObj[0];
    public Transform        flyFxPrefab;
    public float            playbackTime            = 1.5f;
    public float            particlesFadeOutTime    = 0.5f;
    public float            activeTimeOffset        = 0.1f;

    public bool enabledModelReplaceEffect;
    public Renderer modelRTBoard;
    Texture2D modelImage;
    public Camera modelCamera;
    public GameObject originalModel;
    public GameObject replacedModel;

    public GameObject       uiMainHero;

    ParticleSystem[]        finallPss;

    /// <summary>
    /// The setter caches particle systems and hides the object, matching what Awake does for the
    /// serialized value.
    /// </summary>
    public GameObject FinalEffect
    {
        get {
            return finalEffect;
        } set {
            finalEffect = value;
            if (finalEffect != null)
            {
                finallPss = finalEffect.GetComponentsInChildren<ParticleSystem>();
                finalEffect.SetActive(false);
            }
            else {
                Debug.LogWarning("finalEffect == null UIAddCardExpEffect.cs");
            }
        }
    }

    public GameObject       finalEffect;

    void OnDestroy()
    {
        if (modelRTBoard != null && modelRTBoard.material != null)
        {
            // The material reference is cleared before the texture it points at is destroyed.
            modelRTBoard.material.mainTexture = null;
        }
        if (modelImage != null)
        {
            DestroyImmediate(modelImage);
            modelImage = null;
        }
    }

    void Awake()
    {
        for (int i = 0; i < flyObjs.Length; i++) {
            // The point's overridePrefab wins over the shared flyFxPrefab when set; the instance
            // is spawned at the point's pose.
            Transform tr = Instantiate((flyObjs[i].overridePrefab == null) ? flyFxPrefab : flyObjs[i].overridePrefab, flyObjs[i].point.position, flyObjs[i].point.rotation) as Transform;
            tr.parent       = flyObjs[i].point;
            // Reparenting keeps the world scale, so the local scale is reset to follow the point's
            // own scale.
            tr.localScale   = Vector3.one;

            flyObjs[i].PutParticles(tr.gameObject);
            flyObjs[i].root.SetActive(false);
        }

        if (finalEffect != null) {
            finallPss = finalEffect.GetComponentsInChildren<ParticleSystem>();
            finalEffect.SetActive(false);
        }
    }

    public void Play(int itemCount)
    {
        if (uiMainHero)
        {
            uiMainHero.SetActive(false);
        }

        StartCoroutine(PlayCo(itemCount));
    }

    public void Stop()
    {
        // This halts PlayCo and every child coroutine started here, so all state they would have
        // restored is reset below.
        StopAllCoroutines();
        for (int i = 0; i < flyObjs.Length; i++) {
            flyObjs[i].InactiveObject();
        }

        // finallPss is only set once a final effect has been assigned.
        for (int i = 0; i < finallPss.Length; i++) {
            finallPss[i].Stop();
            finallPss[i].Clear();
        }
        finalEffect.SetActive(false);

        if (enabledModelReplaceEffect)
        {
            if (modelImage)
            {
                Destroy(modelImage);
            }
            modelRTBoard.enabled = false;
            replacedModel.SetActive(false);
            originalModel.SetActive(true);
        }

        if (uiMainHero)
        {
            uiMainHero.SetActive(true);
        }
    }

    IEnumerator PlayCo(int count)
    {
        StartCoroutine(PlayFinalEffectCo());

        // count must not exceed flyObjs.Length, since each index addresses flyObjs directly; with
        // count 3 and an offset of 0.1, starts fall at 0, 0.1 and 0.2 seconds.
        for (int i = 0; i < count; i++) {
            StartCoroutine(PlayPerOneFlyObjectCo(i));
            yield return new WaitForSeconds(activeTimeOffset);
        }
    }

    /// <summary>
    /// With the defaults, each object emits for 1.5 seconds, fades for 0.5 seconds, then is cleared
    /// and hidden.
    /// </summary>
    IEnumerator PlayPerOneFlyObjectCo(int i)
    {
        flyObjs[i].root.SetActive(true);
        flyObjs[i].ParticleEnabled(true);

        yield return new WaitForSeconds(playbackTime);

        flyObjs[i].ParticleEnabled(false);
        yield return new WaitForSeconds(particlesFadeOutTime);

        flyObjs[i].InactiveObject();
    }

    IEnumerator CaptureRT(Texture2D tex2D, int w, int h)
    {
        RenderTexture modelRT = RenderTexture.GetTemporary(w, h);
        // ReadPixels reads the frame just rendered, so it must wait until the end of the frame.
        yield return new WaitForEndOfFrame();
        // Reads the lower-left half width and 90% height, the size modelImage is created with; a
        // 1920x1080 screen gives 960x972.
        tex2D.ReadPixels(new Rect(0, 0, w * 0.5f, h * 0.9f), 0, 0);
        tex2D.Apply();
        RenderTexture.ReleaseTemporary(modelRT);
    }

    IEnumerator PlayFinalEffectCo()
    {
        if(enabledModelReplaceEffect)
        {
            var screenRatio = (float)Screen.width / Screen.height;

            // Starts the transition at 1; ModelRTMatProgress later drives it toward 0.
            modelRTBoard.material.SetFloat("_Progress", 1);
            var modelRTBoardTrans = modelRTBoard.transform;
            // Board width follows the aspect ratio: 16:9 gives about 426.7 by 432; the next line
            // shifts it left by half that width.
            modelRTBoardTrans.localScale = new Vector3(screenRatio * 480 * 0.5f, 432, 1);
            modelRTBoardTrans.localPosition = new Vector3(modelRTBoardTrans.localScale.x * -0.5f, modelRTBoardTrans.localPosition.y, modelRTBoardTrans.localPosition.z);

            var w = Screen.width;
            var h = Screen.height;
            // Destroying the texture makes it compare equal to null, so a new one is built on the
            // next play.
            if (modelImage == null)
            {
                modelImage = new Texture2D(w / 2, h * 9 / 10, TextureFormat.ARGB32, false);
                modelImage.wrapMode = TextureWrapMode.Clamp;
                modelImage.filterMode = FilterMode.Point;
            }
            StartCoroutine(CaptureRT(modelImage, w, h));
            // The board stays disabled until after the end of the frame, so the texture is not
            // shown before the capture fills it.
            modelRTBoard.material.mainTexture = modelImage;

            yield return new WaitForEndOfFrame();
            modelRTBoard.enabled = true;

            StartCoroutine(ModelRTMatAlpha());
        }

        yield return new WaitForSeconds(playbackTime);

        if (enabledModelReplaceEffect)
        {
            StartCoroutine(ModelRTMatProgress());
            
            yield return new WaitForEndOfFrame();
            replacedModel.SetActive(true);
            originalModel.SetActive(false);
        }

        finalEffect.SetActive(true);
        // The final effect stays on for playbackTime plus the fade time, 2 seconds with the
        // defaults.
        yield return new WaitForSeconds(playbackTime + particlesFadeOutTime);

        for (int i = 0; i < finallPss.Length; i++)
        {
            finallPss[i].Stop();
            finallPss[i].Clear();
        }
        finalEffect.SetActive(false);

        if (enabledModelReplaceEffect)
        {
            if (modelImage)
            {
                Destroy(modelImage);
            }
            modelRTBoard.enabled = false;
        }

        if (uiMainHero)
        {
            uiMainHero.SetActive(true);
        }
    }

    IEnumerator ModelRTMatAlpha()
    {
        modelRTBoard.material.SetFloat("_Alpha", 0);

        float t = 0f;
        // t advances by frame time, so _Alpha rises from 0 over about one second; the last value
        // written may stay just under 1.
        while (t < 1)
        {
            modelRTBoard.material.SetFloat("_Alpha", t);
            t += Time.deltaTime;
            yield return 0;
        }
    }

    IEnumerator ModelRTMatProgress()
    {
        float t = 0f;
        while (t < 1)
        {
            // _Progress falls from 1 toward 0 over about one second.
            modelRTBoard.material.SetFloat("_Progress", 1 - t);
            t += Time.deltaTime;
            yield return 0;
        }
    }
}
