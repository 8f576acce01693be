/*
 * Runs an achievement screen. On creation it asks the server to check achievements, builds four
 * achievement windows and a LINE consent window, and fills the list and tab badges from
 * PlayerData's achievement manager. The list window sorts achievements into four tabs by table
 * mainType, orders each tab, and hides entries whose prerequisite is not completed. Clicking a row
 * claims its reward. The reward reply refreshes everything and opens a reward window, and closing
 * that window can open a share prompt that posts to LINE or Facebook. The windows share the proc's
 * achienvementID field, and updateAchievementListData must run before updateAchievementListItem
 * and updateAchievementListCount because both read what it fills.
 */
using System;
using System.Collections.Generic;
using Mars;

public class ProcAchievement : EldaTor.ProcBase
{
	/// <summary>
	/// Header window with the tab toggles. The list window reads its toggle values to decide which
	/// tab to show.
	/// </summary>
	private ProcAchievement.UIAchievement _uiAchievement;

	private ProcAchievement.UIAchievementList _uiAchievementList;

	private ProcAchievement.UIAchievementBG _uiAchievementBG;

	private ProcAchievement.UIAchievementAskSns _uiAchievementAskSns;

	/// <summary>
	/// Consent window that SendSnsPost shows when the account is not bound to LINE.
	/// </summary>
	private UILineAPI _uiLineAPI;

	/// <summary>
	/// Achievement the flow is working on. OnSelectItem sets it when it requests a reward, and a
	/// click inside a row sets it before the share prompt opens. CB_CloseRewardUI and the share
	/// prompt read it, and the prompt's buttons reset it to 0.
	/// </summary>
	private int achienvementID;

	/// <summary>
	/// Tab bar over the list. It has four toggles, a badge per tab showing how many entries can be
	/// claimed, and a label with the total number of completed entries.
	/// </summary>
	public class UIAchievement : EldaTor.WndBase
	{
		private ProcAchievement _procAchievement;

		private UnityEngine.GameObject _activityToggleBtn;

		private UnityEngine.GameObject _heroToggleBtn;

		private UnityEngine.GameObject _personalToggleBtn;

		private UnityEngine.GameObject _specialToggleBtn;

		/// <summary>
		/// These are public because updateAchievementListItem reads each .value to pick the tab to
		/// show.
		/// </summary>
		public UIToggle _activityToggle;

		public UIToggle _heroToggle;

		public UIToggle _personalToggle;

		public UIToggle _specialToggle;

		private UnityEngine.GameObject _personalCountObj;

		private UnityEngine.GameObject _heroCountObj;

		private UnityEngine.GameObject _activityCountObj;

		private UnityEngine.GameObject _specialCountObj;

		private UILabel _personalCountLabel;

		private UILabel _heroCountLabel;

		private UILabel _activityCountLabel;

		private UILabel _specialCountLabel;

		private UILabel _totalCountLabel;

		public UIAchievement(EldaTor.ProcBase proc) : base(proc)
		{
			this._prefabName = "UIAchievement";
			this._pixelPerfect = false;
		}

		/// <summary>
		/// Each Find path must exist in the prefab, because a missing child gives a null Transform
		/// and the .gameObject or GetComponent call then throws. Badges start hidden and the total
		/// starts at "0" until updateAchievementListCount runs.
		/// </summary>
		protected override void V_Create()
		{
			this._procAchievement = (base.proc as ProcAchievement);
			this._activityToggleBtn = this._panelTransform.Find("Toggle_Activity").gameObject;
			this._heroToggleBtn = this._panelTransform.Find("Toggle_Hero").gameObject;
			this._personalToggleBtn = this._panelTransform.Find("Toggle_Personal").gameObject;
			this._specialToggleBtn = this._panelTransform.Find("Toggle_Special").gameObject;
			this._activityToggle = this._panelTransform.Find("Toggle_Activity").GetComponent<UIToggle>();
			this._heroToggle = this._panelTransform.Find("Toggle_Hero").GetComponent<UIToggle>();
			this._personalToggle = this._panelTransform.Find("Toggle_Personal").GetComponent<UIToggle>();
			this._specialToggle = this._panelTransform.Find("Toggle_Special").GetComponent<UIToggle>();
			this._personalCountObj = this._panelTransform.Find("Toggle_Personal/Show").gameObject;
			this._heroCountObj = this._panelTransform.Find("Toggle_Hero/Show").gameObject;
			this._activityCountObj = this._panelTransform.Find("Toggle_Activity/Show").gameObject;
			this._specialCountObj = this._panelTransform.Find("Toggle_Special/Show").gameObject;
			this._personalCountLabel = this._panelTransform.Find("Toggle_Personal/Show/Label").GetComponent<UILabel>();
			this._heroCountLabel = this._panelTransform.Find("Toggle_Hero/Show/Label").GetComponent<UILabel>();
			this._activityCountLabel = this._panelTransform.Find("Toggle_Activity/Show/Label").GetComponent<UILabel>();
			this._specialCountLabel = this._panelTransform.Find("Toggle_Special/Show/Label").GetComponent<UILabel>();
			this._totalCountLabel = this._panelTransform.Find("CountLabel/Label").GetComponent<UILabel>();
			this._personalCountObj.SetActive(false);
			this._heroCountObj.SetActive(false);
			this._activityCountObj.SetActive(false);
			this._specialCountObj.SetActive(false);
			this._totalCountLabel.text = "0";
		}

		/// <summary>
		/// All four toggle clicks make the same call, because updateAchievementListItem checks the
		/// toggle values itself to choose the tab.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool result = true;
			if (e.eventType == NguiEventType.onClick)
			{
				if (e.fromGameObj.Equals(this._personalToggleBtn))
				{
					this._procAchievement._uiAchievementList.updateAchievementListItem();
				}
				else if (e.fromGameObj.Equals(this._heroToggleBtn))
				{
					this._procAchievement._uiAchievementList.updateAchievementListItem();
				}
				else if (e.fromGameObj.Equals(this._activityToggleBtn))
				{
					this._procAchievement._uiAchievementList.updateAchievementListItem();
				}
				else if (e.fromGameObj.Equals(this._specialToggleBtn))
				{
					this._procAchievement._uiAchievementList.updateAchievementListItem();
				}
			}
			return result;
		}

		protected override void V_ProcessLabel()
		{
			base.SetUILabel("CountLabel/Label_title", TableManager.GetString(321u));
			base.SetUILabel("Title/Label_title", TableManager.GetString(304u));
			base.SetUILabel("Toggle_Personal/Label", TableManager.GetString(317u));
			base.SetUILabel("Toggle_Hero/Label", TableManager.GetString(318u));
			base.SetUILabel("Toggle_Activity/Label", TableManager.GetString(319u));
			base.SetUILabel("Toggle_Special/Label", TableManager.GetString(320u));
		}

		/// <summary>
		/// Reads the counters filled by updateAchievementListData. For example, _personalAvailable
		/// of 3 shows the personal badge with "3", and 0 hides it. The total shows _doneCount,
		/// which counts both claimable and claimed entries across all tabs.
		/// </summary>
		public void updateAchievementListCount()
		{
			if (this._procAchievement._uiAchievementList._personalAvailable == 0)
			{
				this._personalCountObj.SetActive(false);
			}
			else
			{
				this._personalCountObj.SetActive(true);
				this._personalCountLabel.text = this._procAchievement._uiAchievementList._personalAvailable.ToString();
			}
			if (this._procAchievement._uiAchievementList._heroAvailable == 0)
			{
				this._heroCountObj.SetActive(false);
			}
			else
			{
				this._heroCountObj.SetActive(true);
				this._heroCountLabel.text = this._procAchievement._uiAchievementList._heroAvailable.ToString();
			}
			if (this._procAchievement._uiAchievementList._activityAvailable == 0)
			{
				this._activityCountObj.SetActive(false);
			}
			else
			{
				this._activityCountObj.SetActive(true);
				this._activityCountLabel.text = this._procAchievement._uiAchievementList._activityAvailable.ToString();
			}
			if (this._procAchievement._uiAchievementList._specialAvailable == 0)
			{
				this._specialCountObj.SetActive(false);
			}
			else
			{
				this._specialCountObj.SetActive(true);
				this._specialCountLabel.text = this._procAchievement._uiAchievementList._specialAvailable.ToString();
			}
			this._totalCountLabel.text = this._procAchievement._uiAchievementList._doneCount.ToString();
		}
	}

	/// <summary>
	/// List window. It keeps one sorted list per tab, a filtered show list per tab, and the list
	/// the scroll view draws. Its public counters are read by UIAchievement.
	/// </summary>
	public class UIAchievementList : EldaTor.WndBase
	{
		private ProcAchievement _procAchievement;

		private UjScrollView _scrollView;

		/// <summary>
		/// Per-tab lists rebuilt by updateAchievementListData. Each holds only entries at or below
		/// the player's level, in claimable, unfinished, claimed order.
		/// </summary>
		public List<Achievement> _personalList;

		public List<Achievement> _heroList;

		public List<Achievement> _activityList;

		public List<Achievement> _specialList;

		/// <summary>
		/// Per-tab subsets left after the prerequisite filter in updateAchievementListItem. Each
		/// keeps its source list's order.
		/// </summary>
		public List<Achievement> _personalShowList;

		public List<Achievement> _heroShowList;

		public List<Achievement> _activityShowList;

		public List<Achievement> _specialShowList;

		/// <summary>
		/// Rows drawn by the scroll view. dynamicUpdateItem indexes into this list, so it must
		/// match the count passed to SetContent.
		/// </summary>
		public List<Achievement> _finalShowList;

		/// <summary>
		/// Number of claimable entries per tab, meaning completed but not yet collected. sortList
		/// returns these values.
		/// </summary>
		public int _personalAvailable;

		public int _heroAvailable;

		public int _activityAvailable;

		public int _specialAvailable;

		/// <summary>
		/// Completed entries across all tabs, claimable plus claimed. sortList adds to it, so it
		/// has to be zeroed before the four sortList calls.
		/// </summary>
		public int _doneCount;

		/// <summary>
		/// Achievement being posted to Facebook. It is held until the ShowSocialFriendList
		/// callback, which clears it.
		/// </summary>
		private int tmpAchievementID;

		private List<Achievement> _achievementList;

		private AchievementTable achievementTable;

		public UIAchievementList(EldaTor.ProcBase proc) : base(proc)
		{
			this._prefabName = "UIAchievementList";
			this._bUIRoot = false;
			this._pixelPerfect = false;
		}

		/// <summary>
		/// The lists are created here, so the update methods throw on null lists if they run before
		/// this.
		/// </summary>
		protected override void V_Create()
		{
			this._scrollView = this._panelGameObj.GetComponent<UjScrollView>();
			this._scrollView.InitLink(this._panelGameObj, "Item_AchievementList");
			this._scrollView.Reposition();
			this._personalList = new List<Achievement>();
			this._heroList = new List<Achievement>();
			this._activityList = new List<Achievement>();
			this._specialList = new List<Achievement>();
			this._personalShowList = new List<Achievement>();
			this._heroShowList = new List<Achievement>();
			this._activityShowList = new List<Achievement>();
			this._specialShowList = new List<Achievement>();
			this._finalShowList = new List<Achievement>();
			this._achievementList = new List<Achievement>();
			this.achievementTable = TableManager.GetTable<AchievementTable>();
			this._procAchievement = (base.proc as ProcAchievement);
		}

		/// <summary>
		/// A click on an object that carries KeyDataScript itself is a row, so it claims a reward.
		/// A click on anything beneath a row, such as its share button, takes the row's key from a
		/// parent and opens the share prompt.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool result = true;
			if (e.eventType == NguiEventType.onClick)
			{
				UnityEngine.GameObject fromGameObj = e.fromGameObj;
				KeyDataScript keyDataScript = fromGameObj.GetComponent<KeyDataScript>();
				if (keyDataScript != null)
				{
					this.OnSelectItem(keyDataScript.key, fromGameObj);
					return true;
				}
				// A clicked object that has no KeyDataScript on itself or any parent leaves
				// keyDataScript null, and reading key from it throws.
				keyDataScript = fromGameObj.GetComponentInParent<KeyDataScript>();
				// The id is stored on the proc so initInfo and the prompt's post button can read
				// it.
				this._procAchievement.achienvementID = keyDataScript.key;
				this._procAchievement._uiAchievementAskSns.initInfo();
				this._procAchievement._uiAchievementAskSns.visible = true;
				return true;
			}
			return result;
		}

		/// <summary>
		/// Keeps entries whose table levelon is at or below the player's level and buckets them by
		/// mainType 0 to 3. Entries with any other mainType are dropped. Each bucket is then
		/// ordered by sortList, which also sets the badge counts and adds up _doneCount.
		/// </summary>
		public void updateAchievementListData()
		{
			this._personalList.Clear();
			this._heroList.Clear();
			this._activityList.Clear();
			this._specialList.Clear();
			this._personalAvailable = 0;
			this._heroAvailable = 0;
			this._activityAvailable = 0;
			this._specialAvailable = 0;
			this._doneCount = 0;
			this._achievementList = new List<Achievement>();
			this._achievementList = PlayerData.instance.achievementMgr.GetAchievementList();
			for (int i = 0; i < this._achievementList.Count; i++)
			{
				AchievementRow item = this.achievementTable.GetItem((uint)this._achievementList[i].ID);
				if (item.levelon <= PlayerData.instance.level)
				{
					switch (item.mainType)
					{
					case 0:
						this._personalList.Add(this._achievementList[i]);
						break;
					case 1:
						this._heroList.Add(this._achievementList[i]);
						break;
					case 2:
						this._activityList.Add(this._achievementList[i]);
						break;
					case 3:
						this._specialList.Add(this._achievementList[i]);
						break;
					}
				}
			}
			this._personalAvailable = this.sortList(ref this._personalList);
			this._heroAvailable = this.sortList(ref this._heroList);
			this._activityAvailable = this.sortList(ref this._activityList);
			this._specialAvailable = this.sortList(ref this._specialList);
		}

		/// <summary>
		/// Splits entries by their flags and sorts each group by sequence, ascending. Entries with
		/// any other flag pair, such as received but not completed, are removed from the list.
		/// Example with (completed, received, sequence) values (1,0,5), (0,0,2), (1,1,1), (1,0,3):
		/// the result is [3, 5, 2, 1], the method returns 2, and _doneCount grows by 3.
		/// </summary>
		public int sortList(ref List<Achievement> input)
		{
			int result = 0;
			List<Achievement> claimable = new List<Achievement>();
			List<Achievement> unfinished = new List<Achievement>();
			List<Achievement> claimed = new List<Achievement>();
			for (int i = 0; i < input.Count; i++)
			{
				if (input[i].isReceiveReward == 0 && input[i].isCompleted == 1)
				{
					claimable.Add(input[i]);
					result++;
					this._doneCount++;
				}
				else if (input[i].isReceiveReward == 0 && input[i].isCompleted == 0)
				{
					unfinished.Add(input[i]);
				}
				else if (input[i].isReceiveReward == 1 && input[i].isCompleted == 1)
				{
					claimed.Add(input[i]);
					this._doneCount++;
				}
			}
			claimable.Sort((Achievement x, Achievement y) => x.sequence.CompareTo(y.sequence));
			unfinished.Sort((Achievement x, Achievement y) => x.sequence.CompareTo(y.sequence));
			claimed.Sort((Achievement x, Achievement y) => x.sequence.CompareTo(y.sequence));
			// Each InsertRange at index 0 goes in front of the previous one, so inserting claimed,
			// then unfinished, then claimable leaves claimable first.
			input.Clear();
			input.InsertRange(0, claimed);
			input.InsertRange(0, unfinished);
			input.InsertRange(0, claimable);
			return result;
		}

		/// <summary>
		/// Builds the show list for the first toggle that is on, checked in the order personal,
		/// hero, activity, special. An entry with preAchievement 0 is always shown. Any other entry
		/// is shown only if its prerequisite is completed in the same tab list. If no toggle is on,
		/// _finalShowList keeps its previous contents.
		/// </summary>
		public void updateAchievementListItem()
		{
			this._personalShowList.Clear();
			this._heroShowList.Clear();
			this._activityShowList.Clear();
			this._specialShowList.Clear();
			if (this._procAchievement._uiAchievement._personalToggle.value)
			{
				for (int i = 0; i < this._personalList.Count; i++)
				{
					AchievementRow item = this.achievementTable.GetItem((uint)this._personalList[i].ID);
					if (item.preAchievement != 0)
					{
						// The prerequisite may be missing from this tab's list, for example
						// because it is above the player's level or has a different mainType;
						// such an entry is then not shown.
						if (this._personalList.Exists((Achievement x) => x.ID == item.preAchievement && x.isCompleted == 1))
						{
							this._personalShowList.Add(this._personalList[i]);
						}
					}
					else
					{
						this._personalShowList.Add(this._personalList[i]);
					}
				}
				// This copy keeps the scroll view's source separate from the show list that the
				// next call clears.
				this._finalShowList = new List<Achievement>(this._personalShowList);
			}
			else if (this._procAchievement._uiAchievement._heroToggle.value)
			{
				for (int j = 0; j < this._heroList.Count; j++)
				{
					AchievementRow item = this.achievementTable.GetItem((uint)this._heroList[j].ID);
					if (item.preAchievement != 0)
					{
						if (this._heroList.Exists((Achievement x) => x.ID == item.preAchievement && x.isCompleted == 1))
						{
							this._heroShowList.Add(this._heroList[j]);
						}
					}
					else
					{
						this._heroShowList.Add(this._heroList[j]);
					}
				}
				this._finalShowList = new List<Achievement>(this._heroShowList);
			}
			else if (this._procAchievement._uiAchievement._activityToggle.value)
			{
				for (int k = 0; k < this._activityList.Count; k++)
				{
					AchievementRow item = this.achievementTable.GetItem((uint)this._activityList[k].ID);
					if (item.preAchievement != 0)
					{
						if (this._activityList.Exists((Achievement x) => x.ID == item.preAchievement && x.isCompleted == 1))
						{
							this._activityShowList.Add(this._activityList[k]);
						}
					}
					else
					{
						this._activityShowList.Add(this._activityList[k]);
					}
				}
				this._finalShowList = new List<Achievement>(this._activityShowList);
			}
			else if (this._procAchievement._uiAchievement._specialToggle.value)
			{
				for (int l = 0; l < this._specialList.Count; l++)
				{
					AchievementRow item = this.achievementTable.GetItem((uint)this._specialList[l].ID);
					if (item.preAchievement != 0)
					{
						if (this._specialList.Exists((Achievement x) => x.ID == item.preAchievement && x.isCompleted == 1))
						{
							this._specialShowList.Add(this._specialList[l]);
						}
					}
					else
					{
						this._specialShowList.Add(this._specialList[l]);
					}
				}
				this._finalShowList = new List<Achievement>(this._specialShowList);
			}
			this._scrollView.SetContent(this._finalShowList.Count, new UjScrollView.OnItemUpdate(this.dynamicUpdateItem), false);
		}

		/// <summary>
		/// Scroll view callback for each pooled row. An index past the list's end hides the row.
		/// Otherwise the row's KeyDataScript key is set to the achievement ID, which is the key
		/// V_OnNguiWndEvent reads on a click.
		/// </summary>
		private void dynamicUpdateItem(UnityEngine.Transform obj, int index)
		{
			UnityEngine.GameObject gameObject = obj.gameObject;
			if (index >= this._finalShowList.Count)
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(true);
				KeyDataScript keyDataScript = obj.GetComponent<KeyDataScript>();
				if (keyDataScript == null)
				{
					keyDataScript = gameObject.AddComponent<KeyDataScript>();
				}
				keyDataScript.key = (int)(uint)this._finalShowList[index].ID;
				this.proccessBtn(gameObject, this._finalShowList[index]);
			}
		}

		/// <summary>
		/// Only a completed, uncollected achievement sends a reward request; clicks on any other
		/// row do nothing. The id is stored so that CB_CloseRewardUI can offer sharing after the
		/// reward window closes. _doneCount is recomputed when the reply triggers
		/// updateAchievementListData.
		/// </summary>
		public void OnSelectItem(int UID, UnityEngine.GameObject item)
		{
			Achievement achievement = PlayerData.instance.achievementMgr.GetAchievement(UID);
			if (achievement != null && achievement.isCompleted == 1 && achievement.isReceiveReward == 0)
			{
				NetRequest.instance.requestGetAchievementReward(achievement.ID, false);
				EldaTor.MainBaseBehaviour.procMgr.showWaiting(true);
				this._procAchievement.achienvementID = achievement.ID;
				this._doneCount = 0;
			}
		}

		/// <summary>
		/// Does nothing unless the achievement is completed and not yet posted to the current
		/// platform. On LINE it checks the "AccountBindLine" pref, whose missing key reads as 0: an
		/// unbound account gets the consent window, and a bound one gets a confirm box that passes
		/// the id to postTimeLine. Any other platform uses the Facebook path, which holds the id in
		/// tmpAchievementID until the Facebook callback runs.
		/// </summary>
		public void SendSnsPost(int UID)
		{
			Achievement achievement = PlayerData.instance.achievementMgr.GetAchievement(UID);
			if (achievement != null)
			{
				if (UjApplicationSetting.SocialPlatform == SocialPlatform.Line)
				{
					if (!achievement.SNList.Contains(SocialPlatform.Line))
					{
						if (achievement.isCompleted == 1)
						{
							if (UnityEngine.PlayerPrefs.GetInt("AccountBindLine") != 1)
							{
								this._procAchievement._uiLineAPI.visible = true;
								this._procAchievement._uiLineAPI.agreeCallback += new UILineAPI.WhatActionAfterAgreeDel(this._procAchievement.CB_LineAPIAgreeLineLogin);
							}
							else
							{
								ProcMsgBox.CB_messageBoxBtn onConfirm = new ProcMsgBox.CB_messageBoxBtn(this.postTimeLine);
								System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
								arrayList.Add(achievement.ID);
								EldaTor.MainBaseBehaviour.procMgr.showMsgBox3(string.Empty, TableManager.GetString(9359u), onConfirm, arrayList);
							}
						}
					}
				}
				else if (!achievement.SNList.Contains(SocialPlatform.Facebook))
				{
					if (achievement.isCompleted == 1)
					{
						this.tmpAchievementID = achievement.ID;
						EldaTor.MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2133u));
						FacebookFunctions.Instance.FBOrderSetting(FacebookFunctions.TaskList.AchievementPost, TableManager.getAchievementName((uint)achievement.ID));
						FacebookFunctions.Instance.FBRequestComplete = new FacebookFunctions.OnRequestCompleteDel(this.ShowSocialFriendList);
						EldaTor.MainBaseBehaviour.procMgr.showWaiting(true);
					}
				}
			}
		}

		/// <summary>
		/// args[0] is the boxed achievement ID that SendSnsPost added to the ArrayList.
		/// </summary>
		private void postTimeLine(System.Collections.ArrayList args)
		{
			NetRequest.instance.requestLineTimeLinePost(0, (int)args[0]);
			EldaTor.MainBaseBehaviour.procMgr.showWaiting(true);
		}

		/// <summary>
		/// Facebook completion callback. A positive id is a string-table id for a message, shown
		/// after the waiting indicator is cleared. Zero or a negative id reports the finished share
		/// to the server for tmpAchievementID. The held id is cleared either way.
		/// </summary>
		public void ShowSocialFriendList(int id)
		{
			if (id > 0)
			{
				EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
				EldaTor.MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString((uint)id));
			}
			else
			{
				NetRequest.instance.requestFinishAchievementSns(this.tmpAchievementID, 1);
			}
			this.tmpAchievementID = 0;
		}

		/// <summary>
		/// Fills one pooled row. Progress is capped at the target param1, so progress 12 against a
		/// target of 10 shows "10/10" and a full bar. Completed rows hide the progress widgets.
		/// Sprite_get marks a reward ready to collect, and Sprite_Complete marks one already
		/// collected.
		/// </summary>
		private void proccessBtn(UnityEngine.GameObject listObj, Achievement achievement)
		{
			UnityEngine.Transform transform = listObj.transform;
			AchievementRow item = this.achievementTable.GetItem((uint)achievement.ID);
			int shownProgress = (achievement.progress <= item.param1) ? achievement.progress : item.param1;
			transform.Find("Label_itemHelp").GetComponent<UILabel>().text = TableManager.getAhievementDescription((uint)item.id);
			transform.Find("Label_itemName").GetComponent<UILabel>().text = TableManager.getAchievementName((uint)item.id);
			transform.Find("Label_itemNum").GetComponent<UILabel>().text = "x" + item.rewardItemCount;
			// The UID text appears only in Develop game mode; otherwise the label is emptied so
			// pooled rows do not keep old text.
			transform.Find("Label_UID").GetComponent<UILabel>().text = ((gDefines.GameMode != gDefines.eGameMode.Develop) ? string.Empty : ("UID:" + achievement.ID));
			if (achievement.isCompleted == 1)
			{
				transform.Find("Label_ProgressNum").gameObject.SetActive(false);
				transform.Find("Progress Bar").gameObject.SetActive(false);
			}
			else
			{
				transform.Find("Label_ProgressNum").gameObject.SetActive(true);
				transform.Find("Progress Bar").gameObject.SetActive(true);
				transform.Find("Label_ProgressNum").GetComponent<UILabel>().text = shownProgress + "/" + item.param1;
				transform.Find("Progress Bar").GetComponent<UISlider>().value = (float)shownProgress / (float)item.param1;
			}
			if (achievement.isCompleted == 0)
			{
				transform.Find("Sprite_get").gameObject.SetActive(false);
				transform.Find("Sprite_Complete").gameObject.SetActive(false);
			}
			else if (achievement.isCompleted == 1 && achievement.isReceiveReward == 0)
			{
				transform.Find("Sprite_get").gameObject.SetActive(true);
				transform.Find("Sprite_Complete").gameObject.SetActive(false);
			}
			else if (achievement.isCompleted == 1 && achievement.isReceiveReward == 1)
			{
				transform.Find("Sprite_get").gameObject.SetActive(false);
				transform.Find("Sprite_Complete").gameObject.SetActive(true);
			}
			IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)item.rewardItemID), listObj.transform.Find("Texture_icon").GetComponent<UITexture>());
			ItemRow rewardItem = TableManager.GetItem<ItemTable, ItemRow>((uint)item.rewardItemID);
			// The puzzle overlay shows only when the reward item is a chip with the PUZZLE flag.
			transform.Find("Texture_icon/Puzzle").gameObject.SetActive(rewardItem.IsChip(ItemRow.ItemFlag.PUZZLE));
			UnityEngine.Vector4 equipColorByItemID = PlayerData.instance.equipMgr.getEquipColorByItemID(item.rewardItemID);
			transform.Find("Texture_icon/Sprite_itemframe").GetComponent<UISprite>().color = equipColorByItemID;
			transform.Find("Texture_icon/Puzzle/Sprite (puzzle)").GetComponent<UISprite>().color = equipColorByItemID;
			// The share button needs a completed, collected achievement that has not been posted
			// to this platform and whose row has a non-zero communityItemID. On a platform other
			// than LINE or Facebook, the row's Share object is left as it was.
			if (UjApplicationSetting.SocialPlatform == SocialPlatform.Line)
			{
				if (!achievement.SNList.Contains(SocialPlatform.Line) && achievement.isCompleted == 1 && achievement.isReceiveReward == 1 && item.communityItemID != 0)
				{
					transform.Find("Share").gameObject.SetActive(true);
					transform.Find("Share/Button_LINE").gameObject.SetActive(true);
					transform.Find("Share/Button_FB").gameObject.SetActive(false);
					transform.Find("Share/Button_LINE/Label_share").GetComponent<UILabel>().text = TableManager.GetString(334u);
				}
				else
				{
					transform.Find("Share").gameObject.SetActive(false);
				}
			}
			else if (UjApplicationSetting.SocialPlatform == SocialPlatform.Facebook)
			{
				if (!achievement.SNList.Contains(SocialPlatform.Facebook) && achievement.isCompleted == 1 && achievement.isReceiveReward == 1 && item.communityItemID != 0)
				{
					transform.Find("Share").gameObject.SetActive(true);
					transform.Find("Share/Button_LINE").gameObject.SetActive(false);
					transform.Find("Share/Button_FB").gameObject.SetActive(true);
					transform.Find("Share/Button_FB/Label_share").GetComponent<UILabel>().text = TableManager.GetString(334u);
				}
				else
				{
					transform.Find("Share").gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Share prompt that shows the community reward item for achienvementID. Posting passes the id
	/// to SendSnsPost, and both buttons reset the id to 0.
	/// </summary>
	public class UIAchievementAskSns : EldaTor.WndBase
	{
		private ProcAchievement _procAchievement;

		private UnityEngine.GameObject _postBtn;

		private UnityEngine.GameObject _cancelBtn;

		private UILabel _nameLabel;

		private UILabel _numLabel;

		private UITexture _itemIcon;

		public UIAchievementAskSns(EldaTor.ProcBase proc) : base(proc)
		{
			this._prefabName = "UIAchievementReward_2";
			this._pixelPerfect = false;
		}

		protected override void V_Create()
		{
			this._postBtn = this._panelTransform.Find("Main/btn/Button_yes").gameObject;
			this._cancelBtn = this._panelTransform.Find("Main/btn/Button_no").gameObject;
			this._nameLabel = this._panelTransform.Find("Main/shareItem/Label_ItemName").GetComponent<UILabel>();
			this._numLabel = this._panelTransform.Find("Main/shareItem/Label_Number").GetComponent<UILabel>();
			this._itemIcon = this._panelTransform.Find("Main/shareItem/TextureIcon").GetComponent<UITexture>();
			this._procAchievement = (base.proc as ProcAchievement);
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool result = true;
			if (e.eventType == NguiEventType.onClick)
			{
				if (e.fromGameObj.Equals(this._postBtn))
				{
					this.visible = false;
					// SendSnsPost reads the id before the next line clears it, so these two steps
					// must stay in this order.
					this._procAchievement._uiAchievementList.SendSnsPost(this._procAchievement.achienvementID);
					this._procAchievement.achienvementID = 0;
				}
				else if (e.fromGameObj.Equals(this._cancelBtn))
				{
					this.visible = false;
					this._procAchievement.achienvementID = 0;
				}
			}
			return result;
		}

		protected override void V_ProcessLabel()
		{
			base.SetUILabel("Main/Label_title", TableManager.GetString(334u));
			base.SetUILabel("Main/btn/Button_yes/Label", TableManager.GetString(324u));
		}

		/// <summary>
		/// achienvementID must already be set, because the table row looked up from it supplies the
		/// item name, count and icon.
		/// </summary>
		public void initInfo()
		{
			AchievementRow item = TableManager.GetItem<AchievementTable, AchievementRow>((uint)this._procAchievement.achienvementID);
			this._nameLabel.text = TableManager.getItemName((uint)item.communityItemID);
			this._numLabel.text = item.communityItemCount.ToString();
			IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)item.communityItemID), this._itemIcon);
		}
	}

	/// <summary>
	/// Background window whose only job is setting its help label.
	/// </summary>
	public class UIAchievementBG : EldaTor.WndBase
	{
		public UIAchievementBG(EldaTor.ProcBase proc) : base(proc)
		{
			this._prefabName = "UIAchievement_bg";
			this._pixelPerfect = false;
		}

		protected override void V_Create()
		{
		}

		protected override void V_ProcessLabel()
		{
			base.SetUILabel("Label_help/Label", TableManager.GetString(325u));
		}
	}

	public ProcAchievement()
	{
	}

	/// <summary>
	/// Sends the check request first, then adds the windows while bEnableAddWnd is true. It then
	/// fills the list and badges from whatever data the manager already holds, and the check reply
	/// refreshes them again.
	/// </summary>
	protected override void V_Proc_Create()
	{
		NetRequest.instance.requestCheckAchievement();
		this.bEnableAddWnd = true;
		this._uiAchievement = new ProcAchievement.UIAchievement(this);
		this.AddWnd(DefWndNameID.UI_ACHIEVEMENT, this._uiAchievement);
		this._uiAchievementList = new ProcAchievement.UIAchievementList(this);
		this.AddWnd(DefWndNameID.UI_ACHIEVEMENT_LIST, this._uiAchievementList);
		this._uiAchievementBG = new ProcAchievement.UIAchievementBG(this);
		this.AddWnd(DefWndNameID.UI_ACHIEVEMENT_BG, this._uiAchievementBG);
		this._uiAchievementAskSns = new ProcAchievement.UIAchievementAskSns(this);
		this.AddWnd(DefWndNameID.UI_ACHIEVEMENT_ASK_SNS, this._uiAchievementAskSns);
		this._uiLineAPI = new UILineAPI(this);
		this.AddWnd(DefWndNameID.UILINEAPI_WND, this._uiLineAPI);
		this.bEnableAddWnd = false;
		this._uiAchievementList.updateAchievementListData();
		this._uiAchievementList.updateAchievementListItem();
		this._uiAchievement.updateAchievementListCount();
	}

	/// <summary>
	/// Shows the three main windows, hides the share prompt and the LINE window, and subscribes to
	/// the three reply commands that V_onNetReplySubjectNotify handles.
	/// </summary>
	protected override void V_Create_End()
	{
		this._uiAchievement.visible = true;
		this._uiAchievementList.visible = true;
		this._uiAchievementBG.visible = true;
		this._uiAchievementAskSns.visible = false;
		this._uiLineAPI.visible = false;
		base.attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_ACHIEVEMENT_REPLY).observer);
		base.attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_ACHIEVEMENT_REWARD_REPLY).observer);
		base.attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_CHECK_ACHIEVEMENT_REPLY).observer);
	}

	protected override void V_Proc_Destroy()
	{
		base.ObserverLinker_Destroy();
		this._uiAchievement = null;
		this._uiAchievementList = null;
		this._uiAchievementBG = null;
	}

	/// <summary>
	/// A reply is handled only while the list window is visible. Each one refreshes in the order
	/// data, then rows, then badges, and clears the waiting indicator. The reward reply also passes
	/// args 0 to 2 to the reward window and sets CB_CloseRewardUI as its close handler. For the
	/// update reply, a true args[0] shows a message box.
	/// </summary>
	protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, System.Collections.ArrayList args)
	{
		switch (notifyKind)
		{
		case eSubjectKind.ON_GET_ACHIEVEMENT_REWARD_REPLY:
			if (this._uiAchievementList.visible)
			{
				this._uiAchievementList.updateAchievementListData();
				this._uiAchievementList.updateAchievementListItem();
				this._uiAchievement.updateAchievementListCount();
				EldaTor.MainBaseBehaviour.procMgr.showRewardWnd((int)args[0], (int)args[1], (bool)args[2], new ProcReward.CloseUIDelegate(this.CB_CloseRewardUI), 0);
				EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
			}
			break;
		case eSubjectKind.ON_CHECK_ACHIEVEMENT_REPLY:
			if (this._uiAchievementList.visible)
			{
				this._uiAchievementList.updateAchievementListData();
				this._uiAchievementList.updateAchievementListItem();
				this._uiAchievement.updateAchievementListCount();
				EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
			}
			break;
		case eSubjectKind.ON_UPDATE_ACHIEVEMENT_REPLY:
			if (this._uiAchievementList.visible)
			{
				this._uiAchievementList.updateAchievementListData();
				this._uiAchievementList.updateAchievementListItem();
				this._uiAchievement.updateAchievementListCount();
				EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
				if ((bool)args[0])
				{
					EldaTor.MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2132u));
				}
			}
			break;
		}
	}

	/// <summary>
	/// Runs when the reward window closes. The share prompt opens only if the stored id is positive
	/// and its table row has a community item.
	/// </summary>
	public void CB_CloseRewardUI()
	{
		AchievementRow item = TableManager.GetItem<AchievementTable, AchievementRow>((uint)this.achienvementID);
		if (this.achienvementID > 0 && item != null && item.communityItemID != 0)
		{
			this._uiAchievementAskSns.initInfo();
			this._uiAchievementAskSns.visible = true;
		}
	}

	/// <summary>
	/// Consent callback subscribed in SendSnsPost; it starts the LINE account binding.
	/// </summary>
	public void CB_LineAPIAgreeLineLogin()
	{
		UnityEngine.Debug.Log("[Line] Line Bind : CB_LineAPIAgreeLineLogin");
		LineFunctions.Instance.BindLine();
	}
}
