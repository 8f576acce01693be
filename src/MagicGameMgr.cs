/*
 * Drives a scene for trying magic effects. Start runs as a coroutine: it loads the model and
 * character tables, waits for them and for the effect resources, then sets up the first area.
 * After Start has finished, Update runs a one-time setup of player targets and collider paths.
 * OnGUI shows a text field for a magic ID and a load button that registers the magic and starts
 * the effect and audio loaders. Once both loaders finish, a play button makes the first player
 * character play that magic.
 */
using UnityEngine;
using System.Collections;

public class MagicGameMgr : MonoBehaviour {

    private bool isInitialized;
    private bool isStartFinished;
    private int magicID;

    float btnHeight;
    float btnWidth;
    string magicIDStr = string.Empty;

	IEnumerator Start () {
        if (gDefines.Instance == null)
        {
            Debug.LogWarning("gDefines.Instance == null");
        }

        TableManager.CheckAndLoadDesign<ModelTable>();
        TableManager.CheckAndLoadDesign<GoodGuyTable>();
        TableManager.CheckAndLoadDesign<BadGuyTable>();

        // Yielding 0 waits one frame between checks until every requested design table reports
        // loaded.
        while (!TableManager.isLoadDesignAllFinish()) 
        { yield return 0; }


        // Effects come from asset bundles, and the in-game manager is assigned only after
        // MagicResMgr reports it is ready.
        UFXResManager.LoadByState = UFXResManager.LoadBy.AssetBundle;
        while (!MagicResMgr.Instance.ReadyToUseUFX)
        { yield return 0; }
        UFXResManager.mgrInGame = MagicResMgr.Instance;


        StateControl.curAreaIndex = 0;
        StateControl.Instance.InitializeStartingArea();

        // Button size scales with the screen: on a 1920 by 1080 screen, buttons are 192 wide and
        // 162 high.
        btnHeight = Screen.height * 0.15f;
        btnWidth = Screen.width * 0.1f;
        // Update checks this flag, so its one-time setup waits until all loading above is done.
        isStartFinished = true;
	}


	void Update () {
        // Runs once, on the first Update after Start has finished. Every player character gets the
        // enemy NPC at index 3 as its attack target.
        if (!isInitialized && isStartFinished)
        {
            StateControl.Instance.finger.SetPCsControllable(false);
            for (int i = 0; i < SceneChaMgr.PcNum; i++)
            {
                SceneChaMgr.GetPC(i).AttackTarget = SceneChaMgr.GetNPC(CharacterLegion.Enemy, 3);
            }
            GameObject rootStageObj = GameObject.FindGameObjectWithTag("RootStage");
            ColliderPathMgr colliderMgr = rootStageObj.GetComponent<ColliderPathMgr>();
            colliderMgr.BuildColliderPath();
            isInitialized = true;
        }
	}

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(Screen.width * 0.6f, 0, Screen.width * 0.9f, btnHeight));
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("載入", GUILayout.Width(btnWidth), GUILayout.Height(btnHeight)))
        {
            // A non-numeric entry makes TryParse set magicID to 0, and 0 is then registered.
            int.TryParse(magicIDStr, out magicID);
            MagicPlayer.RegisterMagic(magicID);
            UFXObjectLoader.Instance.startLoad();
            GameAudioLoader.Instance.startLoad();
        }
        magicIDStr = GUILayout.TextField(magicIDStr, GUILayout.Width(btnWidth), GUILayout.Height(btnHeight * 0.5f));
        if (UFXObjectLoader.Instance.IsLoadFinish && GameAudioLoader.Instance.IsLoadFinish)
        {
            if (GUILayout.Button("播放", GUILayout.Width(btnWidth), GUILayout.Height(btnHeight)))
            {
                int.TryParse(magicIDStr, out magicID);
                SceneChaMgr.GetPC(0).MyMagicPlayer.PlayMagic(magicID);
            }
        }
        else
        {
            GUILayout.Label("載入中");
        }
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }
}
