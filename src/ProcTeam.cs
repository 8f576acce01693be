/*
 * Runs the team-editing screen: it builds its windows and a persistent set of 3D character model
 * handlers, keeps the card list and deck tabs in step with server replies, and moves between the
 * team view and the card-list view. Co_Proc_Create creates the windows, loads models, sounds and
 * icons, and hides the loading screen only after all of them finish; V_Create_End then sets which
 * windows start visible. After a card swap is confirmed, UICardReplace calls upadateModel(true):
 * fakeLoadModelID shows a placeholder model and calls UITeamBG.playEffect, whose DestroyWhenFinish
 * coroutine swaps in the real model. Many sequences share Main.Instance's coroutine runner, so
 * StopCoroutineAll cancels every one of them at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mars;
using EldaTor;

/// <summary>
/// Owns every window of the screen as a private field; the nested window classes reach back through
/// their ProcTeam reference to read these fields and to call its model and list methods.
/// </summary>
public class ProcTeam : ProcBase
{
	UITeam _uiTeam;
	UITeamBG _uiTeamBG;
	UIAssemblyinfo _uiAssemblyInfo;

	UITeamCardList _uiTeamCardList;
	UITeamCardListScroll _uiTeamCardListScroll;
	UICardReplace _uiCardReplace;
	UIHeroListBG _uiHeroListBG;

	UISortMenu _uiSortMenu;
	UISortBtn _uiSortBtn;

	UITeamReturn _uiTeamReturn;
	UITrainCardReplace _uiCardReplaceSingle;

#region Model Data
	/// <summary>
	/// Exposes the handler array found under the model prefab; index i is deck slot i and also
	/// lines up with gDefines.DefaultCha[i].
	/// </summary>
	public UIChaModelHandler[] ModelHandlers
	{
		get { return modelHandlers; }
	}
	UIChaModelHandler[] modelHandlers;
	/// <summary>
	/// Instance of the model prefab; it is marked DontDestroyOnLoad, so only V_Proc_Destroy removes
	/// it.
	/// </summary>
	GameObject uiChaModelLoaderObj;
	/// <summary>
	/// Camera found under the model prefab; ShowList switches it off while the card list covers the
	/// screen.
	/// </summary>
	Camera modelCamera;
#endregion

#region | Proc Run |
	protected override void V_Proc_Create()
	{
		// Runs the setup as a coroutine because it must wait for level loading, icons, models and
		// audio over several frames.
		Main.Instance.StartCoroutine(Co_Proc_Create());
	}
	protected override void V_Create_End()
	{
		// Starting layout shows only the team window and its background; the list, sort, replace
		// and return windows stay hidden until ShowList or ShowMenu opens them.
		_uiSortMenu.visible = false;
		_uiSortBtn.visible = false;
		_uiTeam.visible = true;
		_uiAssemblyInfo.visible = false;
		_uiTeamBG.visible = true;
		_uiTeamCardListScroll.visible = false;
		_uiTeamCardList.visible = false;
		_uiCardReplace.visible = false;
		_uiHeroListBG.visible = false;
		_uiTeamReturn.visible = false;
		_uiCardReplaceSingle.visible = false;

		// Subscribes to six card and deck reply commands; each reply arrives in
		// V_onNetReplySubjectNotify as one of the eSubjectKind values handled there.
		attachNetReplyObserver(Mars.NetReplyCollect.GetReplySubject(eNetCmd.NC_CARD_LIST_REPLY).observer);
		attachNetReplyObserver(Mars.NetReplyCollect.GetReplySubject(eNetCmd.NC_ADD_CARD_REPLY).observer);
		attachNetReplyObserver(Mars.NetReplyCollect.GetReplySubject(eNetCmd.NC_DEL_CARD_REPLY).observer);
		attachNetReplyObserver(Mars.NetReplyCollect.GetReplySubject(eNetCmd.NC_DEL_MULTI_CARD_REPLY).observer);
		attachNetReplyObserver(Mars.NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DECK_REPLY).observer);
		attachNetReplyObserver(Mars.NetReplyCollect.GetReplySubject(eNetCmd.NC_ADD_DECK_REPLY).observer);

		_uiTeam.updateAll();
	}
	protected override void V_Proc_Destroy()
	{
		// Stops every coroutine on the shared runner before the fields are set to null, so a
		// running fakeLoadModelID or DestroyWhenFinish cannot touch a cleared handler array
		// afterward.
		Main.Instance.StopCoroutineAll();

		_uiSortMenu = null;
		_uiSortBtn = null;
		_uiTeam = null;
		_uiAssemblyInfo = null;
		_uiTeamBG = null;
		_uiTeamCardListScroll = null;
		_uiTeamCardList = null;
		_uiCardReplace = null;
		_uiHeroListBG = null;
		_uiTeamReturn = null;
		_uiCardReplaceSingle = null;
		modelCamera = null;
		modelHandlers = null;
		// The model object survives scene loads because of DontDestroyOnLoad, so it has to be
		// destroyed here or it would stay in the next scene.
		if (uiChaModelLoaderObj != null)
		{
			GameObject.Destroy(uiChaModelLoaderObj);
			uiChaModelLoaderObj = null;
		}
		ChaModelGenerator.DisposeAbFetcher();
		ObserverLinker_Destroy();
		UjUtils.MemFree(UjUtils.eMemFree.ProcTeam);
	}
	protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
	{
		Debug.Log(string.Format("ProcTeam::V_onNetReplySubjectNotify {0}", notifyKind));
		// Every reply that changes which cards the player owns rebuilds the filtered list and
		// refills the scroll view; an added deck only needs the tabs redrawn; a deck update reply
		// needs no change here.
		switch (notifyKind)
		{
			case eSubjectKind.ON_CARD_LIST_REPLY:
			case eSubjectKind.ON_ADD_CARD_REPLY:
			case eSubjectKind.ON_DEL_CARD_REPLY:
			case eSubjectKind.ON_DEL_MULTI_CARD_REPLY:
				{
					_uiTeamCardListScroll.updateTeamCardList();
					_uiTeamCardListScroll.updateAll();
				}
				break;
			case eSubjectKind.ON_UPDATE_DECK_REPLY:
				{
				}
				break;
			case eSubjectKind.ON_ADD_DECK_REPLY:
				{
					_uiTeam.updateTab();
				}
				break;
		}
	}
#endregion
	public void updateSort()
	{
		// Null until Co_Proc_Create builds the scroll window, so a sort request that comes
		// earlier, or after destruction, does nothing.
		if (_uiTeamCardListScroll == null)
		{
			return;
		}
		_uiTeamCardListScroll.updateTeamCardList();
	}
	public void ShowMenu(bool show, int tmpOriginCardID, int tmpTargetCardID)
	{
		// A positive origin ID means the chosen slot already holds a card, so the side-by-side
		// comparison window opens; otherwise the slot is empty and the single-card window opens
		// for the target card.
		if (tmpOriginCardID > 0)
		{
			// replace card
			_uiCardReplace._tmpOriginCardID = tmpOriginCardID;
			_uiCardReplace._tmpTargetCardID = tmpTargetCardID;
			_uiCardReplace.InitInfo();
			_uiCardReplace.visible = show;
		}
		else
		{
			// add one card
			_uiCardReplace._tmpTargetCardID = tmpTargetCardID;
			// The target ID is also written to _uiCardReplace in this branch, so both windows hold
			// the same target even though only the single-card window is shown.
			_uiCardReplaceSingle._tmpTargetCardID = tmpTargetCardID;
			_uiCardReplaceSingle.InitInfo();
			_uiCardReplaceSingle.visible = show;
		}
	}

	public int getListCount()
	{
		// Returns 0 while the scroll window does not exist yet; UITeamCardList.V_Create calls this
		// and may run first.
		if (_uiTeamCardListScroll == null)
		{
			return 0;
		}
		return _uiTeamCardListScroll.getListCount();
	}
	public void ShowList(bool show)
	{
		// Team view and list view exclude each other: each window gets show or its negation, and
		// the sort menu is always closed on either change.
		_uiTeam.visible = !show;
		_uiTeamBG.visible = !show;
		modelCamera.enabled = !show;
		_uiTeamCardListScroll.visible = show;
		_uiTeamCardList.visible = show;
		_uiHeroListBG.visible = show;
		_uiSortBtn.visible = show;
		_uiTeamReturn.visible = show;
		_uiSortMenu.visible = false;

		// On return to the team view, the replace window is closed first; the single-card window
		// is closed only if the replace window was not open.
		if (show == false)
		{
			if (_uiCardReplace.visible == true)
			{
				_uiCardReplace.visible = false;
			}
			else if (_uiCardReplaceSingle.visible == true)
			{
				_uiCardReplaceSingle.visible = false;
			}
		}
		else
		{
			// Opening the list rebuilds it against the slot that was just selected, because the
			// card masks depend on the current deck and slot.
			_uiTeamCardListScroll.updateTeamCardList();
			_uiTeamCardListScroll.updateAll();
		}
	}


	/// <summary>
	/// Used after a swap is confirmed. Each occupied slot whose loaded model ID differs from the
	/// card's transform ID gets that slot's default hero model with the victory animation; empty
	/// slots lose their model. Once the loads finish, a drop effect plays on the last slot that
	/// changed.
	/// </summary>
	IEnumerator fakeLoadModelID()
	{
		// reloadPos keeps only the highest slot index that changed, so when several slots change
		// in one pass the effect plays on one slot only.
		int reloadPos = -1;
		int curTeam = PlayerData.instance.deckMgr.GetCurrDeckID(DeckType.NORMAL);
		int tmpStar = 0;
		if (modelHandlers != null)
		{
			int cardID = 0;
			for (int i = 0; i < modelHandlers.Length; i++)
			{
				cardID = PlayerData.instance.deckMgr.GetDeckMember(curTeam, i);
				PC pc = PlayerData.instance.pcMgr.GetPC((uint)cardID);
				if (cardID > 0 && pc != null)
				{
					// The DefaultCha entry for the slot decides which transform ID field is
					// compared: heroTransformID when isBoy is set, heroineTransformID otherwise.
					if (gDefines.DefaultCha[i].isBoy)
					{
						if (modelHandlers[i].CurModelID != pc.chaData.heroTransformID)
						{
							reloadPos = i;
							tmpStar = pc.chaData.starNumber;
							GoodGuyRow heroData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>(
								(uint)gDefines.DefaultCha[i].heroID);
							modelHandlers[i].LoadModel(heroData.modelID, ModelAnim.victory);
						}
					}
					else
					{
						if (modelHandlers[i].CurModelID != pc.chaData.heroineTransformID)
						{
							reloadPos = i;
							tmpStar = pc.chaData.starNumber;
							GoodGuyRow heroData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>(
								(uint)gDefines.DefaultCha[i].heroID);
							modelHandlers[i].LoadModel(heroData.modelID, ModelAnim.victory);
						}
					}
				}
				else
				{
					modelHandlers[i].DestroyChaModel();
				}
			}
			bool allModelLoadFinish = false;
			// Polls once per frame; only slots whose deck member is positive are waited on, so
			// empty slots with no model cannot hold the loop.
			while (!allModelLoadFinish)
			{
				allModelLoadFinish = true;
				for (int i = 0; i < modelHandlers.Length; i++)
				{
					if(modelHandlers[i] != null)
					{
						if (PlayerData.instance.deckMgr.GetDeckMember(curTeam, i) > 0)
						{
							if (!modelHandlers[i].IsLoadingFinish)
							{
								allModelLoadFinish = false;
								break;
							}
						}
					}
				}
				yield return 0;
			}
			// Example: slot 1 changed to a card with starNumber 3, so the effect name is
			// "UIFX_DropChess4", placed under Sprite_hero_bg_2. A star of 0 or no changed slot
			// plays no effect.
			if (_uiTeamBG != null && reloadPos != -1 && tmpStar != 0)
			{
				_uiTeamBG.playEffect("UIFX_DropChess" + (tmpStar + 1), reloadPos);
			}
		}
	}
	/// <summary>
	/// Warms a model for one slot of any deck without showing it; Co_Proc_Create calls it for the
	/// decks that are not current, and DestroyWhenFinish calls it for the slot being swapped.
	/// </summary>
	void PreLoadTeamCardModel(int teamID, int memIndex)
	{
		if (modelHandlers == null)
		{
			return;
		}
		// Guards the handler array length first and then the slot constant, so an out-of-range
		// slot only logs a warning and returns.
		if (memIndex >= modelHandlers.Length)
		{
			Debug.LogWarning("memIndex >= modelHandlers.Length " + memIndex);
			return;
		}
		if (memIndex > DefConst.MAX_PC_NUM)
		{
			Debug.LogWarning("memIndex > DefConst.MAX_PC_NUM " + memIndex);
			return;
		}
		// Only positive member IDs are preloaded; 0 and -1 both mean the slot has no card and are
		// skipped.
		int cardID = PlayerData.instance.deckMgr.GetDeckMember(teamID, memIndex);
		if (cardID > 0)
		{
			PC pc = PlayerData.instance.pcMgr.GetPC((uint)cardID);
			if (gDefines.DefaultCha[memIndex].isBoy)
			{
				modelHandlers[memIndex].PreLoadModel(pc.chaData.heroTransformID);
			}
			else
			{
				modelHandlers[memIndex].PreLoadModel(pc.chaData.heroineTransformID);
			}
		}
	}
	/// <summary>
	/// Called at the end of DestroyWhenFinish, after the real model has finished loading, so the
	/// animation plays on the new model.
	/// </summary>
	public void LetCardModelPlayVictory(int index)
	{
		modelHandlers[index].PlayAnim(ModelAnim.victory);
		modelHandlers[index].PlayAtkSound();
	}
	/// <summary>
	/// Counts every handler, including slots with no card, so it relies on a handler whose model
	/// was destroyed reporting IsLoadingFinish as true.
	/// </summary>
	public bool IsLoadCardModelFinished()
	{
		for (int i = 0; i < modelHandlers.Length; i++)
		{
			if (!modelHandlers[i].IsLoadingFinish)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Loads the real model of each current-deck member with the idle animation and clears any slot
	/// with no card; the team view and the return button call it to restore models.
	/// </summary>
	void LoadCardModel()
	{
		if (modelHandlers == null)
		{
			Debug.LogWarning("modelHandlers == null");
			return;
		}
		int curTeam = PlayerData.instance.deckMgr.GetCurrDeckID(DeckType.NORMAL);
		int cardID = 0;
		for (int i = 0; i < modelHandlers.Length; i++)
		{
			cardID = PlayerData.instance.deckMgr.GetDeckMember(curTeam, i);
			// The ID is cast to uint before the positive check, so 0 and -1 are also looked up;
			// the following test needs both a positive ID and a non-null PC before a model is
			// loaded.
			PC pc = PlayerData.instance.pcMgr.GetPC((uint)cardID);
			if (cardID > 0 && pc != null)
			{
				if (gDefines.DefaultCha[i].isBoy)
				{
					modelHandlers[i].LoadModel(pc.chaData.heroTransformID, ModelAnim.idle);
				}
				else
				{
					modelHandlers[i].LoadModel(pc.chaData.heroineTransformID, ModelAnim.idle);
				}
			}
			else
			{
				modelHandlers[i].DestroyChaModel();
			}
		}
	}

	/// <summary>
	/// Both windows read deck membership for lock markers and slot buttons; UITeam.updateAll and
	/// the confirm button in UICardReplace call this.
	/// </summary>
	public void updateCher()
	{
		_uiTeam.updateCher();
		_uiTeamBG.updateCher();
	}

	/// <summary>
	/// The fake path plays the swap animation sequence; the plain path loads real models at once.
	/// Either way, all pending coroutines on the shared runner are stopped first, so an earlier
	/// swap animation stops before the new load starts.
	/// </summary>
	public void upadateModel(bool isFake = false)
	{
		Main.Instance.StopCoroutineAll();
		if (isFake)
		{
			Main.Instance.StartCoroutine(fakeLoadModelID());
		}
		else
		{
			LoadCardModel();
		}
	}

	public void updateInfo()
	{
		_uiTeam.updateInfo();
	}
	
	IEnumerator Co_Proc_Create()
	{
		// The loading overlay stays up until models and audio finish at the end of this coroutine.
		procMgr.showLoading(true);
		while (Application.isLoadingLevel)
		{
			yield return 0;
		}

		// AddWnd is only expected while bEnableAddWnd is true, so every window is added between
		// this line and the reset below.
		bEnableAddWnd = true;
		// The sort menu and the hero-list background are created before the scroll list, because
		// updateHeroListData reads the filters from _uiSortMenu and sets the empty label on
		// _uiHeroListBG.
		_uiHeroListBG = new UIHeroListBG(this);
		AddWnd(DefWndNameID.UI_HERO_LIST_BG, _uiHeroListBG);
		_uiSortMenu = new UISortMenu(this);
		AddWnd(DefWndNameID.UI_SORT_MENU, _uiSortMenu);
		_uiSortBtn = new UISortBtn(this);
		AddWnd(DefWndNameID.UI_SORT_BTN, _uiSortBtn);
		_uiTeam = new UITeam(this);
		AddWnd(DefWndNameID.UI_TEAM, _uiTeam);
		_uiAssemblyInfo = new UIAssemblyinfo(this);
		AddWnd(DefWndNameID.UI_ASSEMBLY_INFO, _uiAssemblyInfo);
		_uiTeamBG = new UITeamBG(this);
		AddWnd(DefWndNameID.UI_TEAMBG, _uiTeamBG);
		_uiTeamCardListScroll = new UITeamCardListScroll(this);
		AddWnd(DefWndNameID.UI_CARD_LIST_SCROLL, _uiTeamCardListScroll);
		_uiTeamCardList = new UITeamCardList(this);
		AddWnd(DefWndNameID.UI_CARD_LIST, _uiTeamCardList);
		_uiCardReplace = new UICardReplace(this);
		AddWnd(DefWndNameID.UI_CARD_REPLACE, _uiCardReplace);
		_uiCardReplaceSingle = new UITrainCardReplace(this);
		AddWnd(DefWndNameID.UI_CARD_REPLACE_SINGLE, _uiCardReplaceSingle);
		_uiTeamReturn = new UITeamReturn(this);
		AddWnd(DefWndNameID.UI_FAKE_RETURN, _uiTeamReturn);
		bEnableAddWnd = false;

		// Registers the sound that DestroyWhenFinish plays; the actual load starts only with
		// startLoad further down, after the model handlers are set up.
		GameAudioLoader.Instance.register("a2d_wind_002");

		GameObject uiChaModelLoaderPrefab = Resources.Load("gui_prefabs/UITeamModelSetting") as GameObject;
		uiChaModelLoaderObj = Object.Instantiate(uiChaModelLoaderPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		// the uiTeamModelSetting need to exist in whole process, any other Proc use this need to create new one
		if (uiChaModelLoaderObj != null)
		{
			// Keeps the model rig alive across scene loads; V_Proc_Destroy destroys it by hand.
			Object.DontDestroyOnLoad(uiChaModelLoaderObj);
			modelHandlers = uiChaModelLoaderObj.GetComponentsInChildren<UIChaModelHandler>();
			if (modelHandlers != null)
			{
				List<string> atkSoundList = new List<string>();
				ModelRow modelData = null;
				string[] atkSoundName = null;
				{
					// For each handler, hair color and attack sound names come from the ModelTable
					// row of the slot's default hero; handlers with no DefaultCha entry are
					// skipped with a warning.
					for (int i = 0; i < modelHandlers.Length; i++)
					{
						// The same list is reused for each handler, so it is cleared before each
						// slot's names are added; ToArray then hands each handler its own array.
						atkSoundList.Clear();

						if (i >= gDefines.DefaultCha.Length)
						{
							Debug.LogWarning("i >= gDefines.DefaultCha.Length " + i);
							continue;
						}
						modelData = TableManager.GetItem<ModelTable, ModelRow>((uint)gDefines.DefaultCha[i].heroID);
						modelHandlers[i].SetSharedHairColor(ChaModelHandler.GetColorFromString(modelData.hairColorRGB));
						// preload atk sounds
						atkSoundName = modelData.longSkillSoundNames.Split(new string[]{","}, System.StringSplitOptions.None);
						// Example: a longSkillSoundNames value "a,b" becomes { "a", "b" }; None
						// keeps empty entries, so "a,,b" gives three names, one of them empty.
						for(int j = 0; j < atkSoundName.Length; ++j)
						{ atkSoundList.Add(atkSoundName[j]); }
						modelHandlers[i].SetSharedAtkSoundNames(atkSoundList.ToArray());
					}
				}
				LoadCardModel();
			}
			else
			{
				Debug.LogWarning("modelHandlers == null");
			}
			modelCamera = uiChaModelLoaderObj.GetComponentInChildren<Camera>();

			GameAudioLoader.Instance.startLoad();
		}
		else
		{
			Debug.LogWarning("uiChaModelLoaderObj == null");
		}

		// prepare other card model
		{
			// Preloads the default hero model of every slot that has both a DefaultCha entry and a
			// handler; fakeLoadModelID later loads these same models on a swap.
			for (int i = 0; i < gDefines.DefaultCha.Length; i++)
			{
				if (i >= modelHandlers.Length)
				{
					continue;
				}
				GoodGuyRow heroData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>(
					(uint)gDefines.DefaultCha[i].heroID);
				modelHandlers[i].PreLoadModel(heroData.modelID);
			}
		}

		// Subscribes the warm-up of the drop effects to the effect loader's pre-play event, then
		// triggers that pre-play at once.
		UFXObjectLoader.Instance.prePlayEvent += PrePlayChangeEffect;
		UFXObjectLoader.Instance.PrePlayUFX();

		// Waits for the icon loading that the UITeamCardListScroll constructor started.
		while (!IconLoader.Instance.IsLoadFinish)
		{
			yield return 0;
		}
		// preLoad
		int curTeamID = PlayerData.instance.deckMgr.GetCurrDeckID(DeckType.NORMAL);
		// Preloads card models for every deck except the current one, which LoadCardModel already
		// requested, so a later tab switch has them ready.
		for (int i = 0; i < PlayerData.instance.deckMgr.getDeckCount(); i++)
		{
			if(i != curTeamID)
			{
				for (int j = 0; j < DefConst.MAX_PC_NUM; j++)
				{	
					PreLoadTeamCardModel(i, j);
				}
			}
		}

		// Wait for model loading
		while (!IsLoadCardModelFinished())
		{
			yield return 0;
		}
		while (!GameAudioLoader.Instance.IsLoadFinish)
		{
			yield return 0;
		}
		procMgr.showLoading(false);
	}

	/// <summary>
	/// Instantiates each of the six drop-effect prefabs once, 500 units forward from the given
	/// world position, and destroys each copy after one second; playEffect later loads these same
	/// prefabs by name.
	/// </summary>
	void PrePlayChangeEffect(Vector3 prePlayWorldPos)
	{
		GameObject uiEffectPrefab = null;
		for(int i = 1; i<= 6; ++i)
		{
			uiEffectPrefab = Resources.Load("FX/UIEffect/TeamEdit/UIFX_DropChess" + i) as GameObject;
			GameObject uiEffectObj = GameObject.Instantiate(uiEffectPrefab, prePlayWorldPos + Vector3.forward * 500f,
				Quaternion.identity) as GameObject;
			GameObject.Destroy(uiEffectObj, 1f);
		}
	}

	/// <summary>
	/// Background behind the team slots: it shows a lock marker on each slot that is locked and
	/// hosts the drop effect that plays when a card is swapped in.
	/// </summary>
	class UITeamBG : WndBase
	{
		const int DeckSize = DefConst.MAX_PC_NUM;
		
		ProcTeam _procTeam;
		/// <summary>
		/// Filled in V_Create; an entry stays null when its slot prefab has no "lock" child.
		/// </summary>
		GameObject[] _charLockObjs = new GameObject[DeckSize];
		/// <summary>
		/// Holds at most one effect at a time; playEffect destroys the old one before creating a
		/// new one.
		/// </summary>
		GameObject uiEffectObj;
		/// <summary>
		/// This is read again from the deck manager each time updateCher runs, so it follows tab
		/// switches like UITeam.curTeam.
		/// </summary>
		int curTeam = PlayerData.instance.deckMgr.GetCurrDeckID(DeckType.NORMAL);

		public UITeamBG(ProcBase proc) : base(proc)
		{
			_prefabName = "UITeamSelect_bg";
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			_procTeam = proc as ProcTeam;
			for (int i = 0; i < DeckSize; i++)
			{
				// Slot objects are named from 1, so array index i maps to Sprite_hero_bg_(i + 1).
				Transform t = _panelTransform.Find("Child/Sprite_hero_bg_" + (i + 1) + "/lock");
				if (t != null)
				{
					_charLockObjs[i] = t.gameObject;
				}
			}
		}

		protected override void V_postVisible(bool isVisible)
		{
			// Hiding the background removes any effect still playing, so it does not stay on
			// screen over the list view.
			if (!isVisible && uiEffectObj != null)
			{
				GameObject.Destroy(uiEffectObj);
			}
		}

		public void playEffect(string fileName, int pos)
		{
			if (uiEffectObj != null)
			{
				GameObject.Destroy(uiEffectObj);
			}
			// A missing prefab is skipped quietly; then no coroutine starts, and the model swap in
			// DestroyWhenFinish does not happen.
			UnityEngine.Object resObj = Resources.Load("FX/UIEffect/TeamEdit/" + fileName);
			if (resObj != null)
			{
				uiEffectObj = Object.Instantiate(resObj) as GameObject;
				Transform ueTransform = uiEffectObj.transform;
				// Setting transform.parent keeps the world position, so the prefab's own local
				// position and scale are saved first and restored under the slot object.
				Vector3 savePos = ueTransform.localPosition;
				Vector3 saveScale = ueTransform.localScale;
				ueTransform.parent = _panelTransform.Find("Child/Sprite_hero_bg_" + (pos + 1));
				ueTransform.localPosition = savePos;
				ueTransform.localScale = saveScale;
				uiEffectObj.SetActive(true);
				Main.Instance.StartCoroutine(DestroyWhenFinish(uiEffectObj, pos));
			}
		}

		protected override void V_ProcessLabel()
		{
			SetUILabel("Label_help/Label", TableManager.GetString(312));
			SetUILabel("Child/Sprite_hero_bg_3/lock/Label", TableManager.GetString(346));
			SetUILabel("Child/Sprite_hero_bg_4/lock/Label", TableManager.GetString(347));
			SetUILabel("Child/Sprite_hero_bg_1/charName/Label", TableManager.GetString(350));
			SetUILabel("Child/Sprite_hero_bg_2/charName/Label", TableManager.GetString(351));
			SetUILabel("Child/Sprite_hero_bg_3/charName/Label", TableManager.GetString(352));
			SetUILabel("Child/Sprite_hero_bg_4/charName/Label", TableManager.GetString(353));
		}

		/// <summary>
		/// The swap sequence: preload the slot's real model, wait one second, remove the
		/// placeholder, play the wind sound, wait 0.1 s, load all real models, show the waiting
		/// indicator until they finish, play victory on the slot, then destroy the effect once all
		/// its particles stop.
		/// </summary>
		IEnumerator DestroyWhenFinish(GameObject uiEffectObj, int pos)
		{
			// Reads the current deck again rather than using the field, so it follows the deck
			// that is active when the effect starts.
			_procTeam.PreLoadTeamCardModel(PlayerData.instance.deckMgr.GetCurrDeckID(DeckType.NORMAL), pos);
			yield return new WaitForSeconds(1.0f);
			_procTeam.modelHandlers[pos].DestroyChaModel();
			AudioClip audioClip = GameAudioLoader.Instance.GetAudio("a2d_wind_002");
			GameAudioMgr.Instance.PlaySound(audioClip);
			yield return new WaitForSeconds(0.1f);
			_procTeam.LoadCardModel();
			while (!_procTeam.IsLoadCardModelFinished())
			{
				procMgr.showWaiting(true);
				yield return 0;
			}
			procMgr.showWaiting(false);
			_procTeam.LetCardModelPlayVictory(pos);

			// The parameter hides the field of the same name, so this destroys the effect object
			// passed in for this run, even if playEffect has since replaced the field.
			if (uiEffectObj != null)
			{
				ParticleSystem[] allParticleSystem = uiEffectObj.GetComponentsInChildren<ParticleSystem>();
				while (!allEffectStopped(allParticleSystem))
				{
					yield return 0;
				}
				GameObject.Destroy(uiEffectObj);
			}
		}

		/// <summary>
		/// Returns true right away while the window is hidden, which lets DestroyWhenFinish end
		/// without waiting; while visible, a null entry counts as not stopped.
		/// </summary>
		public bool allEffectStopped(ParticleSystem[] list)
		{
			bool _bool = true;
			if (visible)
			{
				for (int i = 0; i < list.Length; ++i)
				{
					if (list[i] != null)
					{
						_bool &= list[i].isStopped;
					}
					else
					{
						_bool = false;
					}
				}
			}
			return _bool;
		}

		/// <summary>
		/// Example: members { 5, 0, -1, 7 } show the lock only on the third slot; 0 and positive
		/// IDs both hide it.
		/// </summary>
		public void updateCher()
		{
			int cardID = -1;
			curTeam = PlayerData.instance.deckMgr.GetCurrDeckID(DeckType.NORMAL);
			for (int i = 0; i < DeckSize; ++i)
			{
				cardID = PlayerData.instance.deckMgr.GetDeckMember(curTeam, i);
				if (cardID == -1)
				{
					_charLockObjs[i].SetActive(true);
				}
				else if (cardID > 0)
				{
					_charLockObjs[i].SetActive(false);
				}
				else
				{
					_charLockObjs[i].SetActive(false);
				}
			}
		}


	}


	/// <summary>
	/// Main team window: it holds one column per deck slot with model drag and click, info, remove
	/// and combo buttons, plus the deck tabs. It also writes changed decks back to the server when
	/// it is destroyed.
	/// </summary>
	class UITeam : WndBase
	{
		const int DeckSize = DefConst.MAX_PC_NUM;
		const int TabAmount = 5;

		ProcTeam _procTeam;
		/// <summary>
		/// The collider over each slot's 3D model; it is public, but only this class's event
		/// handler compares against it in this code.
		/// </summary>
		public GameObject[] _modelCollider = new GameObject[DeckSize];
		GameObject[] _tabObjs = new GameObject[TabAmount];
		UIToggle[] _tabs = new UIToggle[TabAmount];
		GameObject[] _tabLockObjs = new GameObject[TabAmount];
		/// <summary>
		/// The selected deck for this window; a tab click changes it together with the deck
		/// manager's current deck.
		/// </summary>
		int curTeam = PlayerData.instance.deckMgr.GetCurrDeckID(DeckType.NORMAL);

		GameObject[] _cancelBtn = new GameObject[DeckSize];
		GameObject[] _infoBtn = new GameObject[DeckSize];
		GameObject[] _comboBtn = new GameObject[DeckSize];

		UISprite[] _jobSprite = new UISprite[DeckSize];
		UISprite[] _starSprite = new UISprite[DeckSize];
		UILabel[] _levelLabel = new UILabel[DeckSize];
		UISprite[] _propertySprite = new UISprite[DeckSize];
		
		public UITeam(ProcBase proc) : base(proc)
		{
			_prefabName = "UITeam";
			_pixelPerfect = false;
			_procTeam = proc as ProcTeam;
		}

		/// <summary>
		/// Read-only view of the deck this window shows.
		/// </summary>
		public int CurTeamID
		{
			get { return curTeam; }
		}

		protected override void V_Create()
		{
			for (int i = 0; i < DeckSize; i++)
			{
				// Every path is built from "Char" plus slot index + 1, so the prefab must provide
				// Char1 up to Char(DeckSize); Find returns null for a missing child and
				// .gameObject would then throw.
				_modelCollider[i] = _panelTransform.Find("Char" + (i + 1) + "/Char_Collider").gameObject;
				_cancelBtn[i] = _panelTransform.Find("Char" + (i + 1) + "/CancelBtn_01").gameObject;
				_comboBtn[i] = _panelTransform.Find("Char" + (i + 1) + "/Btn_Assembly").gameObject;
				_infoBtn[i] = _panelTransform.Find("Char" + (i + 1) + "/InfoBtn_01").gameObject;
				_starSprite[i] = _panelTransform.Find("Char" + (i + 1) + "/StarLevelShow/Sprite_Star").GetComponent<UISprite>();
				_levelLabel[i] = _panelTransform.Find("Char" + (i + 1) + "/StarLevelShow/Label_Lv").GetComponent<UILabel>();
				_jobSprite[i] = _panelTransform.Find("Char" + (i + 1) + "/StarLevelShow/Sprite_job").GetComponent<UISprite>();
				_propertySprite[i] = _panelTransform.Find("Char" + (i + 1) + "/StarLevelShow/Sprite_property").GetComponent<UISprite>();
			}
			for (int i = 0; i < TabAmount; i++)
			{
				// Tab names are built as "TeamTab_0" plus (i + 1), which fits only while TabAmount
				// stays below 10.
				_tabObjs[i] = _panelTransform.Find("TeamTab_0" + (i + 1)).gameObject;
				_tabs[i] = _tabObjs[i].GetComponent<UIToggle>();
				Transform t = _tabObjs[i].transform.Find("lock");
				if (t != null)
				{
					_tabLockObjs[i] = t.gameObject;
				}
			}

		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool ret = true;

			// Each break inside a for loop leaves only that loop, so every path here ends at ret =
			// false and the event is never reported as handled.
			do {
				if (e.eventType == NguiEventType.onDrag)
				{
					for (int i = 0; i < DeckSize; i++)
					{
						if (e.fromGameObj.Equals(_modelCollider[i]))
						{
							// A drag over a slot's collider turns that slot's model through its
							// handler.
							_procTeam.modelHandlers[i].OnDrag((Vector2) e.value);
							break;
						}
					}
				}
				else if (e.eventType == NguiEventType.onClick)
				{
					// Model
					for (int i = 0; i < DeckSize; i++)
					{
						// A negative member ID marks a slot that is not open yet, so the player
						// gets a message box and no list opens.
						if (e.fromGameObj.Equals(_modelCollider[i]))
						{
							// check empty
							if( PlayerData.instance.deckMgr.GetDeckMember(curTeam, i) < 0)
							{
								procMgr.showMsgBox("", TableManager.GetString(349));
								break;
							}
							// Backup, look out!
							PlayerData.instance.deckMgr.SetSlotInfo(curTeam, i);
							// The model is removed while the list is open, and its rotation is
							// reset to 180 degrees around Y so it faces the same way when
							// LoadCardModel brings it back.
							_procTeam.modelHandlers[i].DestroyChaModel();
							// reset the rotation
							_procTeam.modelHandlers[i].posTrans.localRotation = Quaternion.Euler(new Vector3(0,180, 0));
							_procTeam.ShowList(true);
							break;
						}
						else if (e.fromGameObj.Equals(_cancelBtn[i]))
						{
							// Removing a member is followed by updateAll for buttons and labels,
							// and by an immediate real model load so the slot's model goes away.
							PlayerData.instance.deckMgr.RemoveDeckMember(curTeam, i);
							updateAll();
							_procTeam.upadateModel();
							break;
						}
						else if (e.fromGameObj.Equals(_infoBtn[i]))
						{
							PlayerData.instance.deckMgr.SetSlotInfo(curTeam, i);
							// look out!
							PlayerData.instance.passID = PlayerData.instance.deckMgr.GetDeckMember(curTeam, i);
							// Leaves this screen; passID carries the card ID of this slot to the
							// hero info screen.
							procMgr.switchToProc(eProcID.HeroInfo);
							break;
						}
						else if (e.fromGameObj.Equals(_comboBtn[i]))
						{
							// The combo button reads members from the current normal deck of the
							// deck manager; curTeam is kept equal to it by the tab handler.
							PC pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.deckMgr.GetCurDeck(DeckType.NORMAL).GetMember(i));
							if (pc != null)
							{
								ActiveSkillInfo skillInfo = pc.GetActiveSkillInfo((int)ActiveSkillInfo.APTITUDE.TEAM);
								if (skillInfo != null)
								{
									ActiveSkillRow data = skillInfo.SkillData;

									bool coExist = false;

									// The partner ID shown is the first "_"-separated part of
									// coChaID; coExist is set when coChaID contains the text of
									// any member's character id.
									uint coID = System.Convert.ToUInt32(data.coChaID.Split("_"[0])[0]);
									for (int j = 0; j < DeckSize; j++)
									{
										PC cpc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.deckMgr.GetCurDeck(DeckType.NORMAL).GetMember(j));
										if (cpc != null)
										{
											if (data.coChaID.Contains(cpc.chaData.id.ToString()))
											{
												coExist = true;
												break;
											}
										}
									}

									_procTeam._uiAssemblyInfo.showWnd(coExist, coID);
								}
							}
						}
					}
					// Tabs
					for (int i = 0; i < TabAmount; i++)
					{
						if (e.fromGameObj.Equals(_tabObjs[i]))
						{
							// Tabs at or above deckLimit, or without a deck, ignore the click;
							// clicking the already selected tab does nothing.
							if (i >= PlayerData.instance.deckLimit)
							{
								break;
							}
							Deck deck = PlayerData.instance.deckMgr.GetDeck(i);
							if (deck == null)
							{
								break;
							}
							if (curTeam != i)
							{
								curTeam = i;
								// Updates the deck manager first, because upadateModel and
								// updateAll both read the current deck from it.
								PlayerData.instance.deckMgr.SetCurrDeckID(i);
								_procTeam.upadateModel();
								updateAll();
							}
							break;
						}
					}
				}
				ret = false;
			} while (false);

			return ret;
		}
		
		protected override void V_ProcessLabel()
		{
			SetUILabel("Title/Label_title", TableManager.GetString(302));
			SetUILabel("Char1/InfoBtn_01/Label_title", TableManager.GetString(345));
			SetUILabel("Char2/InfoBtn_01/Label_title", TableManager.GetString(345));
			SetUILabel("Char3/InfoBtn_01/Label_title", TableManager.GetString(345));
			SetUILabel("Char4/InfoBtn_01/Label_title", TableManager.GetString(345));
		}
		protected override void V_Destroy()
		{
			// Sends every deck below deckLimit to the server only when the deck manager has
			// flagged a change, then clears the flag so the next destroy sends nothing.
			if (PlayerData.instance.deckMgr.updateDecksFlag == true)
			{
				for (int i = 0; i < PlayerData.instance.deckLimit; i++)
				{
					Deck deck = PlayerData.instance.deckMgr.GetDeck(i);
					if (deck != null)
					{
						// The request takes exactly four member values, members 0 to 3 of the
						// deck.
						NetRequest.instance.requestUpdateDeck((uint)i, deck.GetMember(0), deck.GetMember(1), deck.GetMember(2), deck.GetMember(3));
					}
				}
				PlayerData.instance.deckMgr.updateDecksFlag = false;
			}
		}

		public void updateInfo()
		{
			// The warnings only log a missing manager or deck; the lookup on the next lines still
			// runs after a warning.
			for (int i = 0; i < DefConst.MAX_PC_NUM; i++)
			{
				if (PlayerData.instance.pcMgr == null)
				{
					Debug.LogWarning("PlayerData.instance.pcMgr == null");
				}
				if (PlayerData.instance.deckMgr == null)
				{
					Debug.LogWarning("PlayerData.instance.deckMgr == null");
				}
				if (PlayerData.instance.deckMgr.GetCurDeck(DeckType.NORMAL) == null)
				{
					Debug.LogWarning("PlayerData.instance.deckMgr.GetCurDeck(DeckType.NORMAL) == null");
				}
				PC pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.deckMgr.GetCurDeck(DeckType.NORMAL).GetMember(i));
				if (pc != null)
				{
					_starSprite[i].enabled = true;
					_levelLabel[i].enabled = true;
					_jobSprite[i].enabled = true;
					_propertySprite[i].enabled = true;
					// Sprite names are built from card data, e.g. starNumber 4 gives "star4" and
					// classID 2 gives "profession_2".
					_starSprite[i].spriteName = "" + ("star" + pc.chaData.starNumber);
					_levelLabel[i].text = "" + ("Lv." + pc.level);
					_levelLabel[i].color = ToolsHelp.setLevelColor(pc);
					_jobSprite[i].spriteName = "" + ("profession_" + pc.chaData.classID);
					_propertySprite[i].spriteName = "" + ("Property_" + pc.force);

					ActiveSkillInfo skillInfo = pc.GetActiveSkillInfo((int)ActiveSkillInfo.APTITUDE.TEAM);
					// The combo button is hidden when the card has no team skill or no
					// co-character list; otherwise it starts with the "Background" image and
					// switches to "Background_ok" once any member's id appears in coChaID.
					if (skillInfo == null || skillInfo.CoChaIDs == null)
					{
						_comboBtn[i].SetActive(false);
					}
					else
					{
						_comboBtn[i].SetActive(true);
						ActiveSkillRow data = skillInfo.SkillData;
						_comboBtn[i].transform.Find("Background").gameObject.SetActive(true);
						_comboBtn[i].transform.Find("Background_ok").gameObject.SetActive(false);
						for( int j = 0; j< DefConst.MAX_PC_NUM; j++)
						{
							PC cpc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.deckMgr.GetCurDeck(DeckType.NORMAL).GetMember(j));
							if (cpc != null)
							{
								if (data.coChaID.Contains(cpc.chaData.id.ToString()))
								{
									_comboBtn[i].transform.Find("Background").gameObject.SetActive(false);
									_comboBtn[i].transform.Find("Background_ok").gameObject.SetActive(true);
									break;
								}
							}
						}

					}
				}
				else
				{
					_starSprite[i].enabled = false;
					_levelLabel[i].enabled = false;
					_jobSprite[i].enabled = false;
					_propertySprite[i].enabled = false;
					_comboBtn[i].SetActive(false);
				}

			}
		}

		/// <summary>
		/// Order: the tabs first, then the slot buttons and lock markers through the ProcTeam, then
		/// the star, level, job and combo data of each slot.
		/// </summary>
		public void updateAll()
		{
			updateTab();
			_procTeam.updateCher();
			updateInfo();
		}

		public void updateTab()
		{
			int limit = PlayerData.instance.deckLimit;
			for (int i = 0; i < TabAmount; i++)
			{
				// set value for current one
				if (i == curTeam)
				{
					_tabs[i].value = true;
				}
				else
				{
					_tabs[i].value = false;
				}
				// set valid or invalid
				if ((i + 1) <= limit)
				{
					_tabs[i].enabled = true;
					if (_tabLockObjs[i] != null)
					{
						_tabLockObjs[i].SetActive(false);
					}
				}
				else
				{
					_tabs[i].enabled = false;
					if (_tabLockObjs[i] != null)
					{
						_tabLockObjs[i].SetActive(true);
					}
				}
			}
			// The index comes from the deck manager's current deck ID, so that ID has to stay
			// below TabAmount.
			_tabs[PlayerData.instance.deckMgr.GetCurrDeckID(DeckType.NORMAL)].startsActive = true;
		}

		/// <summary>
		/// Info and remove buttons appear only for slots holding a card (positive ID); empty (0)
		/// and locked (-1) slots hide both.
		/// </summary>
		public void updateCher()
		{
			int cardID = -1;
			for (int i = 0; i < DefConst.MAX_PC_NUM; i++)
			{
				cardID = PlayerData.instance.deckMgr.GetDeckMember(curTeam, i);
				if (cardID == -1)
				{
					_infoBtn[i].SetActive(false);
					_cancelBtn[i].SetActive(false);
				}
				else if (cardID > 0)
				{
					_infoBtn[i].SetActive(true);
					_cancelBtn[i].SetActive(true);
				}
				else
				{
					_infoBtn[i].SetActive(false);
					_cancelBtn[i].SetActive(false);
				}

			}
		}
	}
#region UIAssemblyinfo
	/// <summary>
	/// Popup with details of a card's team-skill partner; UITeam's combo button opens it with the
	/// partner ID and whether the partner is in the current deck.
	/// </summary>
	class UIAssemblyinfo : WndBase
	{
		GameObject closeWnd;
		UILabel title;
		UILabel cardName;
		UITexture icon;
		UISprite star;

		public UIAssemblyinfo(ProcBase proc)
			: base(proc)
		{
			_prefabName = "UIAssemblyinfo";
			_pixelPerfect = false;
		}
		
		protected override void V_Create()
		{
			closeWnd = _panelTransform.Find("Main/Button_cancel").gameObject;
			title = _panelTransform.Find("Main/Info/Label_Title").GetComponent<UILabel>();
			cardName = _panelTransform.Find("Main/Info/Label_heroname").GetComponent<UILabel>();
			icon = _panelTransform.Find("Main/Item_Herohelper/Icon").GetComponent<UITexture>();
			star = _panelTransform.Find("Main/Item_Herohelper/Sprite_star").GetComponent<UISprite>();
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if (e.eventType == NguiEventType.onClick)
			{
				if (e.fromGameObj.Equals(closeWnd))
				{
					visible = false;
				}
			}
			// Reports every event as handled, so clicks never pass through the popup.
			return true;
		}

		public void showWnd(bool inTeam, uint cardID)
		{
			visible = true;
			// Exactly one of the two marks shows: Sprite_ok when the partner is in the deck,
			// Sprite_no otherwise; the title text is picked the same way.
			_panelTransform.Find("Main/Info/Label_Title/Sprite_no").GetComponent<UISprite>().gameObject.SetActive(!inTeam);
			_panelTransform.Find("Main/Info/Label_Title/Sprite_ok").GetComponent<UISprite>().gameObject.SetActive(inTeam);

			GoodGuyRow data = TableManager.GetItem<GoodGuyTable, GoodGuyRow>(cardID);
			title.text = !inTeam ? TableManager.GetString(985) : TableManager.GetString(986);
			cardName.text = TableManager.getCardName(cardID);
			IconLoader.Instance.loadIcon(TableManager.getCardIcon(cardID), icon);
			star.spriteName = "star" + data.starNumber;
		}
	}
#endregion

	/// <summary>
	/// Header of the card list with the buy-more-space plus button; the count label is kept hidden.
	/// </summary>
	class UITeamCardList : WndBase
	{
		int _iTotalCount = 0;
		GameObject _countLabelObj = null;
		GameObject _plusBtnObj = null;
		ProcTeam _procTeam;

		public UITeamCardList(ProcBase proc) : base(proc)
		{
			_prefabName = "UIHeroList";
			_bUIRoot = false;
			_pixelPerfect = false;
			_procTeam = proc as ProcTeam;
		}

		protected override void V_Create()
		{
			_countLabelObj = _panelTransform.Find("CountLabel").gameObject;
			_plusBtnObj = _panelTransform.Find("CountLabel/Sprite (plus)").gameObject;

			// Reads the count from the scroll window, which gives 0 while that window has not been
			// created yet.
			SetItemCount(_procTeam.getListCount());

			// Matched by the Unregister in V_Destroy, so the updater does not keep a callback into
			// a destroyed window.
			PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_CARD_LIMIT, localGameUpdater);
		}

		protected override void V_Destroy()
		{
			PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_CARD_LIMIT, localGameUpdater);
		}

		protected override void V_ProcessLabel()
		{
			SetUILabel("UItitleLabel/Label", TableManager.GetString(328));
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool ret = false;
			if (e.eventType == NguiEventType.onClick)
			{
				if (e.fromGameObj.Equals(_plusBtnObj))
				{
					// Checks run in order: the formula row must exist, the purchase count must be
					// below param1, and gold must cover param3; only then does a confirm box ask,
					// with param3 and param2 filled into the text.
					do
					{
						FormulaRow formulaRow = TableManager.GetItem<FormulaTable, FormulaRow>(300);
						if (formulaRow == null)
						{
							break;
						}
						if (PlayerData.instance.buyCardLimitCount >= formulaRow.param1)
						{
							procMgr.showMsgBox("", TableManager.GetString(1052));
							break;
						}
						if (PlayerData.instance.gold < formulaRow.param3)
						{
							procMgr.showErrorMsgBox(-8);
							break;
						}
						string stringFormat = TableManager.GetString(1051);
						procMgr.showMsgBox2("", string.Format(stringFormat, formulaRow.param3, formulaRow.param2), onOKCB);
					} while (false);
					
					ret = true;
				}
			}
			return ret;
		}
		void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
		{
			switch (eventName)
			{
				case eGameDataUpdate.ON_UPDATE_CARD_LIMIT:
					{
						// Passes the stored count back in, so the only effect is to hide the count
						// label again.
						SetItemCount(_iTotalCount);
					}
					break;
			}
		}

		/// <summary>
		/// Saves the count and hides the label; the count is not drawn anywhere.
		/// </summary>
		void SetItemCount(int count)
		{
			_iTotalCount = count;
			_countLabelObj.SetActive(false);
		}

		/// <summary>
		/// Runs only when the player confirms the purchase box; the reply is not handled in this
		/// file.
		/// </summary>
		void onOKCB(ArrayList args)
		{
			NetRequest.instance.requestCommand(22, 0, true);
		}
	}

#region UITeamReturn
	/// <summary>
	/// Return button shown over the card list; it closes the list and brings back the team view.
	/// </summary>
	class UITeamReturn : WndBase
	{
		ProcTeam procTeam;
		GameObject _returnBtn = null;
		public UITeamReturn(ProcBase proc) : base(proc)
		{
			_prefabName = "UI_Btn_return";
			_pixelPerfect = false;
			procTeam = proc as ProcTeam;
		}

		protected override void V_Create()
		{
			_returnBtn = _panelTransform.Find("Btn_return").gameObject;
		}

		protected override void V_postVisible(bool isVisible)
		{
			// Depth 72 is applied on every show or hide, keeping the button above the list
			// windows.
			SetOrderWithDepth(72);
		}

		protected override void V_ProcessLabel()
		{}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool ret = false;
			if (e.eventType == NguiEventType.onClick)
			{
				if (e.fromGameObj == null)
				{
					// A click with no source object is still reported as handled.
					ret = true;
				}
				else if (e.fromGameObj.Equals(_returnBtn))
				{
					procTeam.ShowList(false);
					// Clicking a slot destroys its model before the list opens, so leaving without
					// a choice has to load the models again.
					procTeam.LoadCardModel();
					ret = true;
				}
			}
			return ret;
		}
	}
#endregion

	/// <summary>
	/// Scrollable list of the player's cards for the slot being edited. It filters and sorts cards
	/// with the sort menu's settings and marks cards that cannot be picked; press-and-hold shows
	/// card details, and a click opens the replace window.
	/// </summary>
	class UITeamCardListScroll : WndBase
	{
		ProcTeam _procTeam;
		UjScrollView _cardSView;
		PCManager.JobSiftType _jobSift;
		PCManager.StarSiftType _starSift;
		PCManager.PropertySiftType _propertySift;
		PCManager.LockSiftType _lockSift;
		PCManager.RevolutionSiftType _revolutionSift;
		PCManager.ListOrderType _sortMode = PCManager.ListOrderType.LIST_ORDER_TYPE_STAR_ADV;
		/// <summary>
		/// Deck and slot being edited; read in the constructor and again whenever the window
		/// becomes visible, because UITeam sets the slot just before ShowList(true).
		/// </summary>
		int _deckID;
		int _slotID;
		/// <summary>
		/// UIDs of the cards that pass the filter, in display order; the scroll view takes its item
		/// count and contents from this list.
		/// </summary>
		List<int> _itemList;

		public UITeamCardListScroll(ProcBase proc) : base(proc)
		{
			_prefabName = "SV_HeroList_All";
			_bUIRoot = false;
			_pixelPerfect = false;
			_procTeam = proc as ProcTeam;
			_deckID = PlayerData.instance.deckMgr.GetCurrDeckID(DeckType.NORMAL); 
			_slotID = PlayerData.instance.deckMgr.GetCurSlotID();
			_itemList = new List<int>();
			// Starts icon loading here; Co_Proc_Create waits for IconLoader to finish before it
			// preloads models.
			IconLoader.Instance.startLoad();
		}
		protected override void V_Create()
		{
			_cardSView = _panelGameObj.GetComponent<UjScrollView>();
			_cardSView.InitLink(_panelGameObj, "Item_HeroView");
			_cardSView.Reposition();
			updateTeamCardList(true);
		}
		protected override void V_Destroy()
		{

		}
		protected override void V_ProcessLabel()
		{}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool ret = true;
			do
			{
				if (e.eventType == NguiEventType.onPress)
				{
					GameObject fromObj = null;
					// A press longer than 0.3 s opens the info popup for the card UID stored on
					// the item; a release before then cancels it.
					fromObj = e.fromGameObj.gameObject;
					KeyDataScript kds = fromObj.GetComponent<KeyDataScript>();
					if (kds != null)
					{
						if ((bool)e.value)
						{
							PressPresenter.press(onPress, (int)kds.key, .3f);
						}
						else
						{
							PressPresenter.cancel();
						}
					}
					return true;
				}
				else if (e.eventType == NguiEventType.onClick)
				{
					// A click that ends a completed long press is swallowed, so the info popup
					// does not also open the replace window.
					if(PressPresenter.checkPressed())
					{
						return true;
					}
					GameObject fromObj = null;
					fromObj = e.fromGameObj.gameObject;
					KeyDataScript kds = fromObj.GetComponent<KeyDataScript>();
					if (kds != null)
					{
						buttonProcess(kds.key);
						return true;
					}
				}
				ret = false;
			} while (false);
			return ret;
		}

		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
				_deckID = PlayerData.instance.deckMgr.GetCurrDeckID(DeckType.NORMAL); 
				_slotID = PlayerData.instance.deckMgr.GetCurSlotID();
			}
		}
		void onPress(object arg)
		{
			PC pc = PlayerData.instance.pcMgr.GetPC((uint)((int)arg));
			procMgr.showPressInfo(pc);
		}

		public void buttonProcess(int UID)
		{
			// A masked item cannot be picked; only unmasked items pass the current slot's member
			// to ShowMenu as the origin, and an empty slot's 0 selects the single-card window
			// there.
			HeroListItem item = _cardSView.GetItem<int>(UID).GetComponent<HeroListItem>();
			// only used for disable the button
			if (item.mask.enabled == false)
			{
				_procTeam.ShowMenu(true, PlayerData.instance.deckMgr.GetDeckMember(_deckID, _slotID), UID);
			}
		}
		public void updateAll()
		{
			updateTeamCardList(true);
		}

		public void updateHeroListData()
		{
			_itemList.Clear();
			// Passed to getListByOrder as its card argument, so the sorted list gets the slot's
			// current card.
			int cardID = PlayerData.instance.deckMgr.GetDeckMember(_deckID, _slotID);

			_jobSift = _procTeam._uiSortMenu.getJobSift();
			_starSift = _procTeam._uiSortMenu.getStarSift();
			_propertySift = _procTeam._uiSortMenu.getPropSift();
			_lockSift = _procTeam._uiSortMenu.getLockSift();
			_revolutionSift = _procTeam._uiSortMenu.getRevolutionSift();
			_sortMode = _procTeam._uiSortMenu.getSortMode();

			List<PC> _tmpPCList = PlayerData.instance.pcMgr.getListByOrder(_sortMode,
				(uint)cardID, _jobSift, _starSift, _propertySift, _lockSift, _revolutionSift);
			for (int i = 0; i < _tmpPCList.Count; i++)
			{
				// Decks 2, 3 and 4 only list cards whose force is the Wu, Shu and Han camp in that
				// order; any other deck index lists every card.
				switch (_deckID)
				{
					case 2:
						{
							if (_tmpPCList[i].force == (int)gDefines.eCamp.Wu)
							{
								_itemList.Add((int)_tmpPCList[i].UID);
							}
						}
						break;
					case 3:
						{
							if (_tmpPCList[i].force == (int)gDefines.eCamp.Shu)
							{
								_itemList.Add((int)_tmpPCList[i].UID);
							}
						}
						break;
					case 4:
						{
							if (_tmpPCList[i].force == (int)gDefines.eCamp.Han)
							{
								_itemList.Add((int)_tmpPCList[i].UID);
							}
						}
						break;
					default:
						_itemList.Add((int)_tmpPCList[i].UID);
						break;
				}
			}
			// Shows the background's empty-list label when no card passes the filter.
			_procTeam._uiHeroListBG.setNoneLabel(_itemList.Count == 0);
		}
		// 根据hero列表刷新所有卡牌
		public void updateTeamCardList(bool isInit = false)
		{
			updateHeroListData();

			// add all new
			if (_cardSView != null && _itemList != null)
			{
				// Skipped before V_Create has found the scroll view; V_Create calls this method
				// once the view exists.
				_cardSView.SetContent(_itemList.Count, dynamicUpdateItem);
			}
		}

		private void dynamicUpdateItem(Transform obj, int index)
		{
			GameObject go = obj.gameObject;
			// The scroll view may pass more pooled items than there are cards; the extra ones are
			// hidden.
			if (index >= _itemList.Count)
			{
				go.SetActive(false);
				return;
			}
			go.SetActive(true);
			KeyDataScript kds = obj.GetComponent<KeyDataScript>();
			if (kds == null)
			{
				// Each item stores the card UID, which the press and click handlers read back.
				kds = go.AddComponent<KeyDataScript>();
			}
			uint UID = (uint)_itemList[index];
			kds.key = (int)UID;

			setupCard(UID, go);
		}

		private void setupCard(uint UID, GameObject cardObj)
		{
			PC pc = PlayerData.instance.pcMgr.GetPC(UID);
			// A UID with no PC leaves the pooled item with the card it last showed.
			if (pc == null)
			{
				return;
			}

			HeroListItem item = cardObj.GetComponent<HeroListItem>();
			// mask
			item.mask.enabled = false;
			item.mask.alpha = 0.6f;

			// icon
			item.icon.enabled = true; 
			item.iconProperty.spriteName = "Property_" + pc.force;
			item.starBG.spriteName = "star" + pc.chaData.starNumber;
			item.jobSprite.spriteName = "profession_" + pc.chaData.classID;
			// Example: upgradeCount 3 shows "+2"; counts 0 and 1 show nothing.
			item.upgradeLabel.text = pc.chaData.upgradeCount <= 1 ? string.Empty : "+" + (pc.chaData.upgradeCount - 1);
			// lock
			item.lockSprite.gameObject.SetActive(pc.isLocked);
			item.lockSprite.enabled = pc.isLocked;

			IconLoader.Instance.loadIcon(pc.faceIcon, item.icon);
			int cardID = PlayerData.instance.deckMgr.GetDeckMember(_deckID, _slotID);
			// in team
			bool isInDeck = PlayerData.instance.deckMgr.CheckInDeck((int)UID);
			item.teamTagObj.SetActive(isInDeck);

			if (isInDeck == true)
			{
				// The card already in this slot is labelled and masked, so the same card cannot be
				// picked again.
				if ((long)UID == (long)cardID)
				{
					item.teamLabel.text = TableManager.GetString(356);
					item.mask.enabled = true;
				}
				else
				{
					Deck deck = PlayerData.instance.deckMgr.GetDeck(_deckID);
					// A card placed in another slot is masked when SameDeck matches it against any
					// member of this deck; the label text is the same either way.
					for (int k = 0; k < DefConst.MAX_PC_NUM; ++k)
					{
						if (PlayerData.instance.deckMgr.SameDeck((int)UID, deck.GetMember(k), _deckID))
						{
							item.teamLabel.text = TableManager.GetString(1049);
							item.mask.enabled = true;
							break;
						}
						item.teamLabel.text = TableManager.GetString(1049);
						item.mask.enabled = false;
					}
				}


			}
			else
			{
				// A card outside every deck is masked only when its class is the main character,
				// so the main character cannot be added.
				item.mask.enabled = pc.chaData.classID == (int)GoodGuyTable.eClassID.MainChar;
			}

			if (gDefines.GameMode == gDefines.eGameMode.Develop)
			{
				item.uIDLabel.text = "NO." + UID + "-" + pc.chaData.id;
			}
			else
			{
				item.uIDLabel.enabled = false;
			}

			// Level-type sort orders show the level with its sprite; stat orders put the sorted
			// stat in the level label in a fixed color and hide the level sprite.
			switch (_sortMode)
			{
				case PCManager.ListOrderType.LIST_ORDER_TYPE_STAR:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_LEVEL:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_UPGRADE:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_STAR_ADV:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_LEVEL_ADV:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_UPGRADE_ADV:
					{
						item.setLevel(pc);
						item.lvSprite.enabled = true;
					}
					break;
				case PCManager.ListOrderType.LIST_ORDER_TYPE_HP:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_HP_ADV:
					{
						item.levelLabel.text = pc.realHp.ToString();
						item.levelLabel.color = new Color(1, 1, 0.827f);
						item.lvSprite.enabled = false;
					}
					break;
				case PCManager.ListOrderType.LIST_ORDER_TYPE_ATK:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_ATK_ADV:
					{
						item.levelLabel.text = pc.realAtk.ToString();
						item.levelLabel.color = new Color(1, 1, 0.827f);
						item.lvSprite.enabled = false;
					}
					break;
				case PCManager.ListOrderType.LIST_ORDER_TYPE_DEF:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_DEF_ADV:
					{
						item.levelLabel.text = pc.realDef.ToString();
						item.levelLabel.color = new Color(1, 1, 0.827f);
						item.lvSprite.enabled = false;
					}
					break;
				case PCManager.ListOrderType.LIST_ORDER_TYPE_REG:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_REG_ADV:
					{
						item.levelLabel.text = pc.realRecover.ToString();
						item.levelLabel.color = new Color(1, 1, 0.827f);
						item.lvSprite.enabled = false;
					}
					break;
				case PCManager.ListOrderType.LIST_ORDER_TYPE_CRIT:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_CRIT_ADV:
					{
						item.levelLabel.text = pc.realComboDmg.ToString();
						item.levelLabel.color = new Color(1, 1, 0.827f);
						item.lvSprite.enabled = false;
					}
					break;
			}
		}

		public int getListCount()
		{
			return _itemList.Count;
		}
	}

	/// <summary>
	/// Comparison popup shown when a slot already holds a card: the current card is on the left,
	/// the chosen card on the right, with arrows and colors for each stat.
	/// </summary>
	class UICardReplace : WndBase
	{
		ProcTeam _procTeam;
		GameObject _bgObj;
		GameObject _confirmBtn;
		GameObject _cancelBtn;

		/// <summary>
		/// Set by ProcTeam.ShowMenu before InitInfo runs; InitInfo reads both to fill the two
		/// sides.
		/// </summary>
		public int _tmpOriginCardID;
		public int _tmpTargetCardID;
		int _deckID;
		int _slotID;

		UILabel _tipLabel;

		UILabel _preName;
		UILabel _postName;
		HeroListItem _preCard;
		HeroListItem _postCard;
		UILabel _preAtkLabel;
		UILabel _postAtkLabel;
		UILabel _preDefLabel;
		UILabel _postDefLabel;
		UILabel _preHpLabel;
		UILabel _postHpLabel;
		UILabel _preRegLabel;
		UILabel _postRegLabel;
		UILabel _preCritLabel;
		UILabel _postCritLabel;

		UISprite _atkArrowUp;
		UISprite _defArrowUp;
		UISprite _hpArrowUp;
		UISprite _regArrowUp;
		UISprite _critArrowUp;
		UISprite _atkArrowDown;
		UISprite _defArrowDown;
		UISprite _hpArrowDown;
		UISprite _regArrowDown;
		UISprite _critArrowDown;

		string atkColor;
		string defColor;
		string hpColor;
		string regColor;
		string critColor;

		public UICardReplace(ProcBase proc) : base(proc)
		{
			_prefabName = "UICardReplace";
			_pixelPerfect = false;
			_procTeam = proc as ProcTeam;
		}

		protected override void V_Create()
		{
			_bgObj = _panelTransform.Find("BGSprite").gameObject;
			_confirmBtn = _panelTransform.Find("Main/Btn_check").gameObject;
			_cancelBtn = _panelTransform.Find("Main/Btn_cancel").gameObject;

			_tipLabel = _panelTransform.Find("Main/Label_title/Label").GetComponent<UILabel>();

			_preName = _panelTransform.Find("Main/Playerdata_left/info/Label_name").GetComponent<UILabel>();
			_postName = _panelTransform.Find("Main/Playerdata_right/info/Label_name").GetComponent<UILabel>();
			_preCard = _panelTransform.Find("Main/Playerdata_left/Item_HeroView").GetComponent<HeroListItem>();
			_postCard = _panelTransform.Find("Main/Playerdata_right/Item_HeroView").GetComponent<HeroListItem>();

			_preAtkLabel = _panelTransform.Find("Main/Playerdata_left/Show_ATK/Label_Value").GetComponent<UILabel>();
			_postAtkLabel = _panelTransform.Find("Main/Playerdata_right/Show_ATK/Label_Value").GetComponent<UILabel>();
			_preDefLabel = _panelTransform.Find("Main/Playerdata_left/Show_DEF/Label_Value").GetComponent<UILabel>();
			_postDefLabel = _panelTransform.Find("Main/Playerdata_right/Show_DEF/Label_Value").GetComponent<UILabel>();
			_preHpLabel = _panelTransform.Find("Main/Playerdata_left/Show_HP/Label_Value").GetComponent<UILabel>();
			_postHpLabel = _panelTransform.Find("Main/Playerdata_right/Show_HP/Label_Value").GetComponent<UILabel>();
			_preRegLabel = _panelTransform.Find("Main/Playerdata_left/Show_REV/Label_Value").GetComponent<UILabel>();
			_postRegLabel = _panelTransform.Find("Main/Playerdata_right/Show_REV/Label_Value").GetComponent<UILabel>();
			_preCritLabel = _panelTransform.Find("Main/Playerdata_left/Show_CRIT/Label_Value").GetComponent<UILabel>();
			_postCritLabel = _panelTransform.Find("Main/Playerdata_right/Show_CRIT/Label_Value").GetComponent<UILabel>();

			_atkArrowUp = _panelTransform.Find("Main/Playerdata_right/Show_ATK/Sprite_arrow_up").GetComponent<UISprite>();
			_defArrowUp = _panelTransform.Find("Main/Playerdata_right/Show_DEF/Sprite_arrow_up").GetComponent<UISprite>();
			_hpArrowUp = _panelTransform.Find("Main/Playerdata_right/Show_HP/Sprite_arrow_up").GetComponent<UISprite>();
			_regArrowUp = _panelTransform.Find("Main/Playerdata_right/Show_REV/Sprite_arrow_up").GetComponent<UISprite>();
			_critArrowUp = _panelTransform.Find("Main/Playerdata_right/Show_CRIT/Sprite_arrow_up").GetComponent<UISprite>();
			_atkArrowDown = _panelTransform.Find("Main/Playerdata_right/Show_ATK/Sprite_arrow_down").GetComponent<UISprite>();
			_defArrowDown = _panelTransform.Find("Main/Playerdata_right/Show_DEF/Sprite_arrow_down").GetComponent<UISprite>();
			_hpArrowDown = _panelTransform.Find("Main/Playerdata_right/Show_HP/Sprite_arrow_down").GetComponent<UISprite>();
			_regArrowDown = _panelTransform.Find("Main/Playerdata_right/Show_REV/Sprite_arrow_down").GetComponent<UISprite>();
			_critArrowDown = _panelTransform.Find("Main/Playerdata_right/Show_CRIT/Sprite_arrow_down").GetComponent<UISprite>();
		}

		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
				// The slot is read again each time the popup opens, so confirming writes into the
				// slot that UITeam recorded.
				_deckID = PlayerData.instance.deckMgr.GetCurrDeckID(DeckType.NORMAL); 
				_slotID = PlayerData.instance.deckMgr.GetCurSlotID();
			}
		}

		protected override void V_ProcessLabel()
		{
			SetUILabel("Main/Btn_cancel/Label", TableManager.GetSysString(1027));
			SetUILabel("Main/Btn_check/Label", TableManager.GetString(1018));
			SetUILabel("Main/Playerdata_left/Show_HP/Label_title", TableManager.GetString(108));
			SetUILabel("Main/Playerdata_left/Show_ATK/Label_title", TableManager.GetString(109));
			SetUILabel("Main/Playerdata_left/Show_DEF/Label_title", TableManager.GetString(110));
			SetUILabel("Main/Playerdata_left/Show_REV/Label_title", TableManager.GetString(111));
			SetUILabel("Main/Playerdata_left/Show_CRIT/Label_title", TableManager.GetString(112));
			SetUILabel("Main/Playerdata_right/Show_HP/Label_title", TableManager.GetString(108));
			SetUILabel("Main/Playerdata_right/Show_ATK/Label_title", TableManager.GetString(109));
			SetUILabel("Main/Playerdata_right/Show_DEF/Label_title", TableManager.GetString(110));
			SetUILabel("Main/Playerdata_right/Show_REV/Label_title", TableManager.GetString(111));
			SetUILabel("Main/Playerdata_right/Show_CRIT/Label_title", TableManager.GetString(112));
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool ret = true;

			do
			{
				if (e.eventType == NguiEventType.onClick)
				{
					if (e.fromGameObj == null)
					{
						break;
					}
					if (e.fromGameObj.Equals(_confirmBtn))
					{
						// Confirming writes the new member, closes the list, and redraws the slot
						// buttons; then the fake model load runs and plays the swap effect, and
						// the labels are refreshed.
						PlayerData.instance.deckMgr.SetDeckMember(_deckID, _slotID, (uint)_tmpTargetCardID);
						_procTeam.ShowList(false);
						_procTeam.updateCher();
						_procTeam.upadateModel(true);
						_procTeam._uiTeam.updateInfo();
						break;
					}
					else if (e.fromGameObj.Equals(_cancelBtn))
					{
						// Cancelling keeps the list open and rebuilds it so the masks match the
						// deck again.
						visible = false;
						_procTeam._uiTeamCardListScroll.updateAll();
						break;
					}
				}
				else if (e.eventType == NguiEventType.onPress)
				{
					// A press on the backdrop closes the popup without changing the deck.
					if (e.fromGameObj.Equals(_bgObj))
					{
						visible = false;
						break;
					}
				}

				ret = false;
			} while (false);
			return ret;
		}

		/// <summary>
		/// Both IDs must name existing cards; their fields are read without a null check.
		/// </summary>
		public void InitInfo()
		{
			PC originPC = PlayerData.instance.pcMgr.GetPC((uint)_tmpOriginCardID);
			PC targetPC = PlayerData.instance.pcMgr.GetPC((uint)_tmpTargetCardID);

			string originFaceIcon = string.Empty;
			string targetFaceIcon = string.Empty;

			if (originPC.faceIcon != string.Empty)
			{
				originFaceIcon = originPC.faceIcon;
			}
			if (targetPC.faceIcon != string.Empty)
			{
				targetFaceIcon = targetPC.faceIcon;
			}

			string tmpTeam = null;
			// The slot number picks the card string shown in the tip: slots 0 and 1 use 1 and 2,
			// slot 2 uses 4, slot 3 uses 3, and any other slot falls back to 1.
			switch (PlayerData.instance.deckMgr.GetCurSlotID())
			{
				case 0:
				default:
					tmpTeam = TableManager.GetCardString(1);
					break;
				case 1:
					tmpTeam = TableManager.GetCardString(2);
					break;
				case 2:
					tmpTeam = TableManager.GetCardString(4);
					break;
				case 3:
					tmpTeam = TableManager.GetCardString(3);
					break;
			}
			_tipLabel.text = string.Format(TableManager.GetString(360), tmpTeam);

			_preName.text = TableManager.getCardName((uint)originPC.chaData.id);
			_postName.text = TableManager.getCardName((uint)targetPC.chaData.id);

			_preCard.levelLabel.text = originPC.level.ToString();
			_preCard.iconProperty.spriteName = "Property_" + originPC.force;
			_preCard.starBG.spriteName = "star" + originPC.chaData.starNumber;
			_preCard.jobSprite.spriteName = "profession_" + originPC.chaData.classID;
			IconLoader.Instance.loadIcon(originPC.faceIcon, _preCard.icon);
			if (gDefines.GameMode == gDefines.eGameMode.Develop)
			{
				_preCard.uIDLabel.text = originPC.UID.ToString();
			}
			else
			{
				_preCard.uIDLabel.text = string.Empty;
			}

			_postCard.levelLabel.text = targetPC.level.ToString();
			_postCard.iconProperty.spriteName = "Property_" + targetPC.force;
			_postCard.starBG.spriteName = "star" + targetPC.chaData.starNumber;
			_postCard.jobSprite.spriteName = "profession_" + targetPC.chaData.classID;
			IconLoader.Instance.loadIcon(targetPC.faceIcon, _postCard.icon);
			if (gDefines.GameMode == gDefines.eGameMode.Develop)
			{
				_postCard.uIDLabel.text = targetPC.UID.ToString();
			}
			else
			{
				_postCard.uIDLabel.text = string.Empty;
			}

			// Each stat gets a down arrow when the new card is lower, no arrow when equal, and an
			// up arrow when higher; only the right-hand sprites change.
			if (originPC.realAtk > targetPC.realAtk)
			{
				_atkArrowUp.enabled = false;
				_atkArrowDown.enabled = true;
				atkColor = "D23636"; //紅
			}
			else if (originPC.realAtk == targetPC.realAtk)
			{
				_atkArrowUp.enabled = false;
				_atkArrowDown.enabled = false;
				atkColor = "FFFFFF";		// 白
			}
			else if (originPC.realAtk < targetPC.realAtk)
			{
				_atkArrowUp.enabled = true;
				_atkArrowDown.enabled = false;
				atkColor = "36B8D2";
			}
			if (originPC.realDef > targetPC.realDef)
			{
				_defArrowUp.enabled = false;
				_defArrowDown.enabled = true;
				defColor = "D23636";		//紅
			}
			else if (originPC.realDef == targetPC.realDef)
			{
				_defArrowUp.enabled = false;
				_defArrowDown.enabled = false;
				defColor = "FFFFFF";		// 白
			}
			else if (originPC.realDef < targetPC.realDef)
			{
				_defArrowUp.enabled = true;
				_defArrowDown.enabled = false;
				defColor = "36B8D2";
			}

			if (originPC.realHp > targetPC.realHp)
			{
				_hpArrowUp.enabled = false;
				_hpArrowDown.enabled = true;
				hpColor = "D23636";		//紅
			}
			else if (originPC.realHp == targetPC.realHp)
			{
				_hpArrowUp.enabled = false;
				_hpArrowDown.enabled = false;
				hpColor = "FFFFFF";		// 白
			}
			else if (originPC.realHp < targetPC.realHp)
			{
				_hpArrowUp.enabled = true;
				_hpArrowDown.enabled = false;
				hpColor = "36B8D2";
			}

			if (originPC.realRecover > targetPC.realRecover)
			{
				_regArrowUp.enabled = false;
				_regArrowDown.enabled = true;
				regColor = "D23636";		//紅
			}
			else if (originPC.realRecover == targetPC.realRecover)
			{
				_regArrowUp.enabled = false;
				_regArrowDown.enabled = false;
				regColor = "FFFFFF";		// 白
			}
			else if (originPC.realRecover < targetPC.realRecover)
			{
				_regArrowUp.enabled = true;
				_regArrowDown.enabled = false;
				regColor = "36B8D2";
			}

			if (originPC.realComboDmg > targetPC.realComboDmg)
			{
				_critArrowUp.enabled = false;
				_critArrowDown.enabled = true;
				critColor = "D23636";		//紅
			}
			else if (originPC.realComboDmg == targetPC.realComboDmg)
			{
				_critArrowUp.enabled = false;
				_critArrowDown.enabled = false;
				critColor = "FFFFFF";		// 白
			}
			else if (originPC.realComboDmg < targetPC.realComboDmg)
			{
				_critArrowUp.enabled = true;
				_critArrowDown.enabled = false;
				critColor = "36B8D2";
			}

			_preAtkLabel.text = originPC.realAtk.ToString();
			// The new card's value is wrapped in an NGUI color tag, e.g. a higher attack of 150
			// against 120 becomes "[36B8D2]150[-]"; the old values stay plain text.
			_postAtkLabel.text = "[" + atkColor + "]" + targetPC.realAtk + "[-]";
			_preDefLabel.text = originPC.realDef.ToString();
			_postDefLabel.text = "[" + defColor + "]" + targetPC.realDef + "[-]";
			_preHpLabel.text = originPC.realHp.ToString();
			_postHpLabel.text = "[" + hpColor + "]" + targetPC.realHp + "[-]";
			_preRegLabel.text = originPC.realRecover.ToString();
			_postRegLabel.text = "[" + regColor + "]" + targetPC.realRecover + "[-]";
			_preCritLabel.text = originPC.realComboDmg.ToString();
			_postCritLabel.text = "[" + critColor + "]" + targetPC.realComboDmg + "[-]";
		}
	}

}
