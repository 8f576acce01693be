/*
 * Loads a scene additively for the effect editor and reports progress. Awake stores the first
 * component as instance and requests the level "FXLevel". buildStage hands the request to a lazily
 * created GenerateStage singleton, which starts CoLoadingScene as a coroutine on
 * FXEditorStageBulider.instance, so instance must be set before any build. The coroutine waits on
 * Application.LoadLevelAdditiveAsync frame by frame, then records the level name and sets the
 * ready flag. isBuilding and isBuilt read the singleton's busy and ready flags.
 */
using System.Collections;
using UnityEngine;

public class FXEditorStageBulider : MonoBehaviour
{
    private static FXEditorStageBulider _instance;
    private string _stage = string.Empty;

    public FXEditorStageBulider()
    {
    }

    static FXEditorStageBulider()
    {
    }

    public static FXEditorStageBulider instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        buildStage("FXLevel");
    }


    public void init()
    {
    }

    public void clear()
    {
        GenerateStage.instance.clear();
    }

    public bool isBuilding
    {
        get { return GenerateStage.instance.buzy; }
    }

    public bool isBuilt
    {
        get { return GenerateStage.instance.isReady; }
    }

    public void buildStage(string stage)
    {
        // The checks that matter for repeated level names are made in GenerateStage.buildStage.
        if (stage == _stage)
            return;

        // The singleton is shared, so every FXEditorStageBulider feeds the same load state.
        GenerateStage.instance.buildStage(stage);
    }

    private class GenerateStage
    {
        private static GenerateStage _instance;

        private bool _buzy;

        private bool _isReady;

        private AsyncOperation _async;

        /// <summary>
        /// Name of the last level whose load finished; set only by CoLoadingScene.
        /// </summary>
        private string _levelName = string.Empty;

        /// <summary>
        /// Name of the level being loaded, compared only while _buzy is true.
        /// </summary>
        private string _loadingLevel = string.Empty;

        public GenerateStage()
        {
        }
        static GenerateStage()
        {
        }

        public static GenerateStage instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GenerateStage();
                }
                return _instance;
            }
        }

        /// <summary>
        /// buildStage does not call this. _isReady stays true after the first finished load until
        /// init runs, even while a later level is loading.
        /// </summary>
        public void init()
        {
            _buzy = false;
            _isReady = false;
        }

        public void clear()
        {
        }

        public bool buzy
        {
            get { return _buzy; }
        }

        public bool isReady
        {
            get { return _isReady; }
        }

        public void buildStage(string level)
        {
            // _levelName is recorded only after a load completes. A request for the same level
            // while it is still loading is filtered through _loadingLevel.
            if (_levelName == level || (_buzy && _loadingLevel == level))
                return;

            string path = AssetbundlePath.scenePath + level;

            _buzy = true;
            _loadingLevel = level;
            // The coroutine runs on the component, so it stops if that component's GameObject is
            // disabled or destroyed.
            FXEditorStageBulider.instance.StartCoroutine(CoLoadingScene(level, path));
        }

        IEnumerator CoLoadingScene(string level, string path)
        {

            // Additive loading adds the scene to those already open instead of replacing them.
            // isDone is polled once per frame.
            _async = Application.LoadLevelAdditiveAsync(level);
            while (!_async.isDone)
            {

                yield return 0;
            }


            // Ready state changes only after the scene has fully loaded, so isBuilt turns true only
            // then.
            _levelName = level;
            _buzy = false;
            _isReady = true;

        }

    }



}// end of FXEditorStageBuilder
