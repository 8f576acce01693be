using UnityEngine;
using EldaTor;

/// <summary>
/// Leads a new player section by section (TutorialSection). The battle sections run as clips in
/// their stages; every other section has a script, a prefab whose UITutorialStep children are
/// played in order, each waiting for the tap it names. When the last step ends the section is
/// saved (TutorialSectionRecorder, NC_SAVE_TUTORIAL) and the next section's script may start.
/// The finger, tip, mask and dialog are shared by all steps and clips.
/// </summary>
public class UITutorialMgr : MonoBehaviour
{
	/// <summary>
	/// Section names the battle code compares against.
	/// </summary>
	public static class TutorialSectionEnum
	{
		/// <summary>
		/// The last tutorial battle; its results are not sent to the server.
		/// </summary>
		public const TutorialSection FightingMatchTutorialEmotionStep3 = TutorialSection.FirstExplore;
	}

	private const string PrefabName = "gui_prefabs/UITutorial";

	/// <summary>
	/// A section's script is the prefab "Tutorial/" + the section's name.
	/// </summary>
	private const string ScriptPath = "Tutorial/";

	/// <summary>
	/// The first chapter's stage is its own scene, outside the sub-zone table, named after its
	/// section.
	/// </summary>
	private const string FirstChapterStageName = "FirstChapter";

	private const int TutorialFriendCardID = 11000100;

	private const string CenterAnchorPath = "_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Center";

	private const string TopColliderName = "UITutorialMgr";

	/// <summary>
	/// Set only by the editing tool: steps are laid out but never end, and nothing is saved.
	/// </summary>
	public static bool IsEditingMode = false;

	private static UITutorialMgr instance;

	private static TutorialSection curTutorialSection = TutorialSection.Finished;

	private UITutorialFinger uiFinger;

	private UITutorialTip uiTip;

	private UITutorialMask tutorialMask;

	private UITutorialDialog dialog;

	private GameObject scriptObj;

	private TutorialSection scriptSection;

	private UITutorialStep[] steps;

	private int stepIndex;

	private bool bNextStep;

	public static UITutorialMgr Instance
	{
		get
		{
			return UITutorialMgr.instance;
		}
	}

	public static TutorialSection CurTutorialSection
	{
		get
		{
			return UITutorialMgr.curTutorialSection;
		}
	}

	public UITutorialFinger UIFinger
	{
		get
		{
			return this.uiFinger;
		}
	}

	public UITutorialTip UITip
	{
		get
		{
			return this.uiTip;
		}
	}

	public UITutorialMask TutorialMask
	{
		get
		{
			return this.tutorialMask;
		}
	}

	public UITutorialDialog Dialog
	{
		get
		{
			return this.dialog;
		}
	}

	/// <summary>
	/// Reads the saved record; the current section is the first one not finished.
	/// </summary>
	public static bool CheckNeedTutorial()
	{
		UITutorialMgr.curTutorialSection = TutorialSectionRecorder.GetUnFinishedSection();
		return UITutorialMgr.curTutorialSection != TutorialSection.Finished;
	}

	/// <summary>
	/// Builds the tutorial widgets once, under the centre anchor, which is the space the steps'
	/// positions are given in.
	/// </summary>
	public static void Init()
	{
		if (UITutorialMgr.instance != null)
		{
			return;
		}
		GameObject prefab = Resources.Load(PrefabName) as GameObject;
		GameObject obj = Object.Instantiate(prefab) as GameObject;
		Transform trans = obj.transform;
		trans.parent = GameObject.Find(CenterAnchorPath).transform;
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = Vector3.one;

		UITutorialMgr.instance = obj.AddComponent<UITutorialMgr>();
		UITutorialMgr.instance.uiFinger = UITutorialMgr.instance.InitComponent<UITutorialFinger>("Finger");
		UITutorialMgr.instance.uiTip = UITutorialMgr.instance.InitComponent<UITutorialTip>("Tip");
		UITutorialMgr.instance.tutorialMask = UITutorialMgr.instance.InitComponent<UITutorialMask>("Mask");
		UITutorialMgr.instance.dialog = UITutorialMgr.instance.InitComponent<UITutorialDialog>("Dialog");
		UITutorialMgr.instance.HideAllComponents();
	}

	private T InitComponent<T>(string childName) where T : UITComponentBase
	{
		T component = base.transform.Find(childName).GetComponent<T>();
		component.Initialize(0);
		return component;
	}

	public static void UpdateToNextSection(TutorialSection section)
	{
		TutorialSectionRecorder.SetSectionFinished(section);
		UITutorialMgr.curTutorialSection = TutorialSectionRecorder.GetUnFinishedSection();
	}

	/// <summary>
	/// The helper lent in the first explore, in place of the player's friends.
	/// </summary>
	public static Support CreateTutorialSupportFriendData()
	{
		Support support = new Support();
		support.cardID = TutorialFriendCardID;
		support.cardLevel = 1;
		support.level = 1;
		support.nickname = TableManager.getCardName((uint)support.cardID);
		return support;
	}

	/// <summary>
	/// The tutorial battles are played without the server, as their results are not sent.
	/// </summary>
	public void TriggerFirstChaperTutorial()
	{
		UITutorialMgr.curTutorialSection = TutorialSection.FirstChapter;
		MainBaseBehaviour.procMgr.startExplore(0, FirstChapterStageName, InGameExploreMode.Normal);
	}

	/// <summary>
	/// Plays the booked sub zone, the one the ChooseZone section led to.
	/// </summary>
	public void TriggerFirstExploreTutorial()
	{
		UITutorialMgr.curTutorialSection = TutorialSection.FirstExplore;
		SubZoneRow subZoneData = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)PlayerData.instance.subZoneMgr.bookSubZone);
		MainBaseBehaviour.procMgr.startExplore(0, subZoneData);
	}

	public void HideAllComponents()
	{
		this.uiFinger.SetActive(false);
		this.uiTip.SetActive(false);
		this.tutorialMask.SetActive(false);
		this.dialog.SetActive(false);
	}

	/// <summary>
	/// Starts the current section's script when none runs. Scripts start at Home, once the server
	/// has readied the section; a running script goes on across screens.
	/// </summary>
	public void CheckUITutorialScript()
	{
		if (this.scriptObj != null || UITutorialMgr.curTutorialSection == TutorialSection.Finished)
		{
			return;
		}
		if (MainBaseBehaviour.procMgr.curProcID != eProcID.Home || !TutorialSectionRecorder.IsServerReady(UITutorialMgr.curTutorialSection))
		{
			return;
		}
		GameObject prefab = Resources.Load(ScriptPath + UITutorialMgr.curTutorialSection) as GameObject;
		if (prefab == null)
		{
			return;
		}
		this.scriptObj = Object.Instantiate(prefab) as GameObject;
		this.scriptObj.transform.parent = base.transform;
		this.steps = this.scriptObj.GetComponentsInChildren<UITutorialStep>(true);
		if (this.steps.Length == 0)
		{
			// A section without steps is led by its own screens.
			Object.Destroy(this.scriptObj);
			this.scriptObj = null;
			return;
		}
		this.scriptSection = UITutorialMgr.curTutorialSection;
		this.stepIndex = -1;
		UITopCamMgr.Instance.UICameraUseTopGUICollider(true, TopColliderName);
		this.NextStep();
	}

	public void OnStepEnd(UITutorialStep step)
	{
		if (this.scriptObj == null || this.steps[this.stepIndex] != step)
		{
			return;
		}
		// The next step starts on the next frame: the finger drops every click handler right after
		// calling them, which would take the next step's handler with it.
		this.bNextStep = true;
	}

	private void Update()
	{
		if (this.bNextStep)
		{
			this.bNextStep = false;
			this.NextStep();
		}
	}

	private void NextStep()
	{
		this.stepIndex++;
		if (this.stepIndex < this.steps.Length)
		{
			this.steps[this.stepIndex].SetContent(UITutorialMgr.IsEditingMode);
			return;
		}
		this.HideAllComponents();
		UITopCamMgr.Instance.UICameraUseTopGUICollider(false, TopColliderName);
		Object.Destroy(this.scriptObj);
		this.scriptObj = null;
		UITutorialMgr.UpdateToNextSection(this.scriptSection);
		this.CheckUITutorialScript();
	}
}
