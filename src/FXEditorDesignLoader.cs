/*
 * Loads the design tables once per run when the editor scene starts. Awake records the first
 * component as the static instance, then calls the lazily created nested DesignLoader singleton.
 * Its loadDesign calls TableManager.CheckAndLoadDesign for five table types and then sets a flag,
 * so later calls return at once. isLoadedDesign forwards that flag, so it reads true after the
 * first Awake of any FXEditorDesignLoader.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


////// DesignLoader

public class FXEditorDesignLoader : MonoBehaviour
{
    private static FXEditorDesignLoader _instance;

    public FXEditorDesignLoader()
    {
    }
    static FXEditorDesignLoader()
    {
    }

    public static FXEditorDesignLoader instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // Only the first component becomes the instance. A later one still reaches loadDesign,
        // which returns at once once the flag is set.
        if (_instance == null)
        {
            _instance = this;
        }

        DesignLoader.instance.loadDesign();

    }

    public bool isLoadedDesign
    {
        get { return DesignLoader.instance.isLoadedDesign; }
    }

    private class DesignLoader
    {
        /// <summary>
        /// Created on first access to instance and kept for the rest of the run, so the loaded flag
        /// is shared by every FXEditorDesignLoader.
        /// </summary>
        private static DesignLoader _instance;

        private bool _isLoadedDesign = false;

        private List<string> _designs = new List<string>();
        public DesignLoader()
        {
        }
        static DesignLoader()
        {
        }

        public static DesignLoader instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DesignLoader();
                }
                return _instance;
            }
        }


        public bool isLoadedDesign
        {
            get { return _isLoadedDesign; }
        }

        public void loadDesign()
        {
            // The flag is the only guard, so the five table loads run at most once per singleton.
            if (_isLoadedDesign)
                return;

            TableManager.CheckAndLoadDesign<ModelTable>();
            TableManager.CheckAndLoadDesign<AITable>();
            TableManager.CheckAndLoadDesign<MagicTable>();
            TableManager.CheckAndLoadDesign<GoodGuyTable>();
            TableManager.CheckAndLoadDesign<BadGuyTable>();


            int cnt = _designs.Count;
            cnt = _designs.Count;
            for (int i = 0; i < cnt; ++i)
            {
            }

            _isLoadedDesign = true;

        }

        /// <summary>
        /// Coroutine form: clears the flag, then polls TableManager.loadDesign with the owning
        /// component once per frame until it returns true.
        /// </summary>
        IEnumerator loadingDesignData()
        {

            _isLoadedDesign = false;
            while (!TableManager.loadDesign(FXEditorDesignLoader.instance))
                yield return 0;

            _isLoadedDesign = true;


        }
    }


}
