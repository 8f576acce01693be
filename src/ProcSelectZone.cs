/*
 * Runs the zone selection screen: a flipping-book scene where each page is a zone, a map of that
 * zone's sub zones, panels for inspecting and entering a sub zone, and two other views, one for
 * activities and one for dungeons. Co_Proc_Create switches to the FlippingBook scene, builds every
 * nested window and picks the first view from the proc's parameters. Co_Proc_Destroy unregisters
 * the polling callbacks and returns to the Game scene unless the next proc is InGame. The current
 * view is held in _currActivityMode, which setActivityMode sets when a view is entered and which
 * onReturn reads to decide what back does. Nested windows call the outer proc's public methods or
 * reach each other through GetWnd, and server replies arrive in V_onNetReplySubjectNotify, which
 * finishes what the windows started, such as entering a sub zone or showing sweep results.
 */
using UnityEngine;
using System;
using System.Collections;

using EldaTor;
using System.Collections.Generic;
using Mars;
using LitJson;
using Message;

public class ProcSelectZone : ProcBase
{
	/// <summary>
	/// Zone whose sub-zone map is open, or 0 for none. RotateToBook turns the book to page
	/// _currOpenZoneID - 1 and stops when this is 0, and a sub-zone list reply rebuilds the map for
	/// this zone.
	/// </summary>
	private int _currOpenZoneID = 0;

	/// <summary>
	/// View mode last entered through setActivityMode. -1 means no mode has been set yet, either
	/// before switchUI picks one or after Co_Proc_Destroy resets it. No case of onReturn matches
	/// -1, so back does nothing in that state.
	/// </summary>
	private int _currActivityMode = -1;
	/// <summary>
	/// Mode values for setActivityMode. NONE shows the book and turns it to a zone, LIST closes the
	/// book and then shows the activity list, SELECT opens the sub zones of one activity, and
	/// DUNGEON_UI_MODE_LIST closes the book and then shows the dungeon pages.
	/// </summary>
	public const int ACTIVITY_UI_MODE_NONE = 0;
	public const int ACTIVITY_UI_MODE_LIST = 1;
	public const int ACTIVITY_UI_MODE_SELECT = 2;
	public const int DUNGEON_UI_MODE_LIST = 3;

	/// <summary>
	/// Windows built and registered in Co_Proc_Create and cleared in Co_Proc_Destroy. Most methods
	/// here use them without null checks, so they may only run between those two points.
	/// </summary>
	private UISubZone _uiSubZone = null;
	private UIZoneTitle _uiZoneTitle = null;
	private UISubZoneInfo _uiSubZoneInfo = null;
	private UISubZoneFriend _uiSubZoneFriend = null;
	private UIChooseFriend _uiChooseFriend = null;
	private UIDropItemInfo _uiDropItemInfo = null;
	private UIDropItemListScroll _uiItemList = null;
	private UIActivityMenuBtn _uiActivityMenuBtn = null;
	private UIActivityList _uiActivityList = null;
	private UIActivityLevel _uiActivityLevel = null;
	private UISubZoneSweep _uiSubZoneSweep = null;
	private UISweepRewardList _uiSweepRewardList = null;
	private UIDungeonList _uiDugeonList = null;

	/// <summary>
	/// Creation runs as a coroutine on Main.Instance so it can wait across frames for the scene
	/// switch. The method returns before any window exists.
	/// </summary>
	protected override void V_Proc_Create()
	{
		Main.Instance.StartCoroutine(Co_Proc_Create());
	}

	/// <summary>
	/// Hides every window except the activity menu button, then subscribes to the reply subjects
	/// whose notifications V_onNetReplySubjectNotify handles. It reads every window field, so it
	/// relies on Co_Proc_Create having built them first.
	/// </summary>
	protected override void V_Create_End()
	{
		_uiSubZone.visible = false;
		_uiZoneTitle.visible = false;
		_uiSubZoneInfo.visible = false;
		_uiChooseFriend.visible = false;
		_uiSubZoneFriend.visible = false;
		_uiDropItemInfo.visible = false;
		_uiItemList.visible = false;
		_uiActivityMenuBtn.visible = true;

		_uiActivityList.visible = false;
		_uiActivityLevel.visible = false;
		_uiSubZoneSweep.visible = false;
		_uiSweepRewardList.visible = false;
		_uiDugeonList.visible = false;

		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ENTER_SUB_ZONE_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_SUB_ZONE_LIST_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_SUPPORT_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ACTIVITY_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_SUPPORT_LIST_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_SWEEP_SUB_ZONE_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ENTER_DUNGEON_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DUNGEON_LIST_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_RESET_DUNGEON_TIMES_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_2_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_COMPLETE_DUNGEON_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_SWEEP_DUNGEON_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_INFO_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_RANKING_REPLY).observer);
	}

	protected override void V_Proc_Destroy()
	{
		Main.Instance.StartCoroutine(Co_Proc_Destroy());
	}

	/// <summary>
	/// Teardown. The three named polls registered by setActivityMode are removed first, because
	/// they would otherwise keep firing against this proc after its window fields are set to null
	/// below.
	/// </summary>
	IEnumerator Co_Proc_Destroy()
	{
		if (Main.Instance.IkContain("ProcSelectZone"))
		{
			Main.Instance.IkUnRegInvoke("ProcSelectZone");
		}

		if (Main.Instance.IkContain("checkCloseBook"))
		{
			Main.Instance.IkUnRegInvoke("checkCloseBook");
		}
		if (Main.Instance.IkContain("checkCloseBook2"))
		{
			Main.Instance.IkUnRegInvoke("checkCloseBook2");
		}

		_uiSubZone = null;
		_uiZoneTitle = null;
		_uiSubZoneInfo = null;
		_uiSubZoneFriend = null;
		_uiChooseFriend = null;
		_uiDropItemInfo = null;
		_uiItemList = null;
		_uiActivityMenuBtn = null;
		_uiActivityList = null;
		_uiActivityLevel = null;
		_uiSubZoneSweep = null;
		_uiSweepRewardList = null;
		_uiDugeonList = null;

		// Back to the unset value, so a later onReturn on this instance does nothing.
		_currActivityMode = -1;

		// The Game scene switch and the memory release are skipped when the next proc is InGame.
		// Otherwise the coroutine waits until the scene manager is idle before freeing memory.
		if (MainBaseBehaviour.procMgr.nextProcID != eProcID.InGame)
		{
			Main.sceneMgr.SwitchScene("Game", false);
			while (Main.sceneMgr.busy)
			{
				yield return 0;
			}
			UjUtils.MemFree(UjUtils.eMemFree.MEM_NORMAL);
		}
	}

	/// <summary>
	/// Finishes actions started by windows once the server replies. The kinds that are handled
	/// least often sit in the nested switch under default, and any kind matched by neither switch
	/// is ignored.
	/// </summary>
	protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
	{
		switch (notifyKind)
		{
			// Entering a sub zone: the row for currSubZone is looked up and exploring starts in
			// currArea. When the row is missing, the error is logged and the waiting indicator
			// stays shown.
			case eSubjectKind.ON_ENTER_SUB_ZONE_REPLY:
				{
					SubZoneRow subZoneData = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)PlayerData.instance.subZoneMgr.currSubZone);
					if (subZoneData == null)
					{
						Debug.LogError("subZoneData == null in ProcSelectZone.cs");
						break;
					}
					MainBaseBehaviour.procMgr.showWaiting(false);
					MainBaseBehaviour.procMgr.startExplore(PlayerData.instance.subZoneMgr.currArea, subZoneData);
				}
				break;
			// Same as the sub-zone case, but with the dungeon manager's currDungeon and
			// currDungeonArea.
			case eSubjectKind.ON_ENTER_DUNGEON_REPLY:
				{
					SubZoneRow subZoneData = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)PlayerData.instance.dungeonMgr.currDungeon);
					if (subZoneData == null)
					{
						Debug.LogError("subZoneData == null in ProcSelectZone.cs");
						break;
					}
					MainBaseBehaviour.procMgr.showWaiting(false);
					MainBaseBehaviour.procMgr.startExplore(PlayerData.instance.dungeonMgr.currDungeonArea, subZoneData);
				}
				break;
			// Rebuilds the open zone's map from the refreshed data, then hides and shows the
			// window again so it is shown with the new items.
			case eSubjectKind.ON_SUB_ZONE_LIST_REPLY:
				_uiSubZone.setSubZoneData(_currOpenZoneID);
				_uiSubZone.ApplyVisible(false);
				_uiSubZone.ApplyVisible(true);
				break;
			// The reply's keys "0" to "5" go to showWndBySweep in order as originalLv, lv, nowExp,
			// getExp, getEp and getMoney. Key "6" holds an object mapping item id strings to
			// counts, which UISweepRewardList.showReward lists.
			case eSubjectKind.ON_SWEEP_SUB_ZONE_REPLY:
				{
					JsonData json = (JsonData)args[0];
					_uiSubZoneSweep.showWndBySweep((int)json["0"], (int)json["1"], (int)json["2"], (int)json["3"], (int)json["4"], (int)json["5"]);
					_uiSweepRewardList.showReward(json["6"]);
				}
				break;
			case eSubjectKind.ON_UPDATE_ITEM_REPLY: //only for sweep item count now
				_uiSubZoneInfo.setSweepItemCount();
				break;
			case eSubjectKind.ON_SWEEP_DUNGEON_REPLY:
				{
					JsonData json = (JsonData)args[0];
					_uiSubZoneSweep.showWndBySweep((int)json["0"], (int)json["1"], (int)json["2"], (int)json["3"], (int)json["4"], (int)json["5"]);
					_uiSweepRewardList.showReward(json["6"]);
				}
				break;
			// After a dungeon completion, the info panel closes and the dungeon list reopens when
			// today's run count for that dungeon has reached the daily maximum.
			case eSubjectKind.ON_COMPLETE_DUNGEON_REPLY:
				_uiSubZoneInfo.checkNowDungeonTimes();
				break;
			// Only rewrites the counters when the dungeon list is visible. resetTimes returns
			// early otherwise.
			case eSubjectKind.ON_RESET_DUNGEON_TIMES_REPLY:
				_uiDugeonList.resetTimes();
				break;
			default:
				switch (notifyKind)
				{
					case eSubjectKind.ON_UPDATE_SUPPORT_REPLY:
						// Marks the support that the server now holds as current in the friend
						// list.
						_uiChooseFriend.SetSupport(PlayerData.instance.supportMgr.currSupportData.pid);
						break;
					case eSubjectKind.ON_ACTIVITY_REPLY:
						// The activity data request sent by switchUI or the menu button ends here.
						// The activity list itself is shown later by checkCloseBook, once the book
						// animation finishes.
						setActivityMode(ACTIVITY_UI_MODE_LIST, 0);
						break;
					case eSubjectKind.ON_UPDATE_INFO_REPLY:
						// Re-evaluates the level gate on the dungeon button after player info
						// changes.
						_uiActivityMenuBtn.checkDungeonBtnVisible();
						break;
					// Ranking data arrived: the waiting indicator closes, rankingReturnCB is
					// registered as the way back, and the Ranking proc opens with this proc's id
					// as its parameter.
					case eSubjectKind.ON_UPDATE_RANKING_REPLY:
						MainBaseBehaviour.procMgr.showWaiting(false);
						MainBaseBehaviour.procMgr.setReturnProcFunc(eProcID.Ranking, rankingReturnCB);
						MainBaseBehaviour.procMgr.switchToProc(eProcID.Ranking, new System.Collections.ArrayList { procID });
						break;
				}
				break;
		}
	}

	/// <summary>
	/// Return path from Ranking. It passes a first parameter of 1, the value switchUI maps to
	/// requesting activity data and then showing the activity list, so the player lands back on the
	/// list the ranking was opened from. The given procID is not used.
	/// </summary>
	void rankingReturnCB(eProcID procID)
	{
		MainBaseBehaviour.procMgr.switchToProc(eProcID.Zone, new System.Collections.ArrayList { 1 });
	}

	protected override void V_OnNguiEvent(aNguiEvent e)
	{
	}

	/// <summary>
	/// Asks the zone controller whether the sub zone can be chosen; bShowMesg lets the controller
	/// show its own message on failure. On RESULT_OK the choice is optionally saved and the info
	/// panel is filled. Any other result is only logged and returned, so callers can show their own
	/// messages. Map clicks keep the default save of true. The activity and dungeon paths pass
	/// false; the dungeon list saves through saveSelectDungeon itself.
	/// </summary>
	public ZoneDataController.SELECT_ZONE_RESULT onSelectSubZoneItem(int iSubZoneID, bool bShowMesg = false, bool save = true)
	{
		ZoneDataController.SELECT_ZONE_RESULT result = Main.Instance.zoneDataController.onSelectSubZone((uint)iSubZoneID, bShowMesg);
		switch (result)
		{
			case ZoneDataController.SELECT_ZONE_RESULT.RESULT_OK:
				{
					if (save)
					{
						Main.Instance.zoneDataController.saveSelectSubZone(iSubZoneID);
					}
					_uiSubZoneInfo.showInfo(iSubZoneID);
				}
				break;

			default:
				{
					Debug.LogWarning("ProcSelectZone.onSelectZoneItem() error : type = " + result);
				}
				break;
		}
		return result;
	}

	/// <summary>
	/// Records the zone for later rotation and refreshes, then builds its map. With 0,
	/// setSubZoneData hides every existing sub-zone node and builds nothing unless a zone row with
	/// id 0 exists, which is how openActivity clears the map.
	/// </summary>
	public void showSubZone(int zoneID)
	{
		_currOpenZoneID = zoneID;
		_uiSubZone.setSubZoneData(zoneID);
		_uiSubZone.visible = true;
	}

	/// <summary>
	/// Setting the zone to 0 also makes a pending RotateToBook poll unregister itself on its next
	/// tick.
	/// </summary>
	public void hideSubZone()
	{
		_currOpenZoneID = 0;
		_uiSubZone.setSubZoneData(0);
		_uiSubZone.visible = false;
		_uiSubZoneInfo.visible = false;
		_uiSubZoneFriend.visible = false;
	}

	/// <summary>
	/// Opens a zone's map only when the controller accepts the zone (no message). On success,
	/// onReturn becomes this proc's back handler.
	/// </summary>
	public void openBook(int zoneID)
	{
		ZoneDataController.SELECT_ZONE_RESULT result = Main.Instance.zoneDataController.onSelectZone((uint)zoneID, false);
		switch (result)
		{
			case ZoneDataController.SELECT_ZONE_RESULT.RESULT_OK:
				{
					showSubZone(zoneID);
					MainBaseBehaviour.procMgr.setReturnProcFunc(procID, onReturn);
				}
				break;

			default:
				{
					Debug.LogWarning("ProcSelectZone.onSelectZoneItem() error : type = " + result);

				}
				break;
		}
	}

	// The book of zone index + 1 was chosen; a negative index is a deselect.
	private void onSelectBook(int index)
	{
		if (index < 0)
		{
			return;
		}
		// The title is set before openBook checks the zone. SetZoneTitle does its own check and
		// falls back to a default string for zones that cannot be chosen. Example: index 2 gives
		// zone 3 for both calls.
		_uiZoneTitle.SetZoneTitle(index + 1);
		openBook(index + 1);
	}

	public void closeBook()
	{
		hideSubZone();

		// The scroll controller exists only once the FlippingBook scene is loaded, so the deselect
		// is skipped before that.
		if (ScrollController.Instance != null)
		{
			ScrollController.Instance.DeSelect();
		}
	}

	/// <summary>
	/// Reopens the page that UIDungeonList remembers in curZoneID. currCompleteDungeon is then
	/// cleared so checkCloseBook2 does not treat the same completion as new the next time.
	/// </summary>
	public void showDungeonListWithOriginalPage()
	{
		_uiDugeonList.showDungeonList();
		PlayerData.instance.dungeonMgr.currCompleteDungeon = 0;
	}

	/// <summary>
	/// Opens the player's available dungeon map with autoChange on, so the list may move to the
	/// next zone when every dungeon on the page has been passed.
	/// </summary>
	public void showDungeonList()
	{
		_uiDugeonList.showDungeonList(PlayerData.instance.dungeonMgr.availableMap, true);
		PlayerData.instance.dungeonMgr.currCompleteDungeon = 0;
	}


	/// <summary>
	/// The single place that moves between views. Each case sets result to true only when its view
	/// is entered. SELECT shows a message and breaks on any failed check, which leaves
	/// _currActivityMode at the previous mode. An unknown mode returns at once without touching
	/// anything, while every other path, including a failed SELECT, re-registers onReturn as the
	/// back handler.
	/// </summary>
	public void setActivityMode(int mode, int param = 0)
	{
		bool result = false;

		switch (mode)
		{
			case ACTIVITY_UI_MODE_NONE:
				{
					_uiSubZone.hideActivity();

					// Leaving NONE or SELECT closes the sub-zone panels, and leaving the dungeon
					// view closes the dungeon list as well. Coming from LIST or from the unset -1
					// touches none of these panels.
					if (_currActivityMode == ACTIVITY_UI_MODE_NONE || _currActivityMode == ACTIVITY_UI_MODE_SELECT)
					{
						_uiSubZoneFriend.visible = false;
						_uiChooseFriend.visible = false;
						_uiSubZoneInfo.visible = false;
					}
					else if (_currActivityMode == DUNGEON_UI_MODE_LIST)
					{
						_uiDugeonList.visible = false;
						_uiSubZoneFriend.visible = false;
						_uiChooseFriend.visible = false;
						_uiSubZoneInfo.visible = false;
					}

					closeActivity();
					// Chooses the zone for the book to turn to. Client testing uses the scroll's
					// texture count. Otherwise a param of 0, or one above availableZone, falls
					// back to the zone of bookSubZone's row, or to availableZone when that row is
					// missing. Example: availableZone 5 and param 3 gives 3; param 7 gives the
					// zone of bookSubZone, say 4, or 5 when no row is found.
					if (Main.Instance.IsClientTesting)
					{
						_currOpenZoneID = ScrollController.Instance.TextureListCount;
					}
					else
					{
						SubZoneRow data = null;
						data = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)PlayerData.instance.subZoneMgr.bookSubZone);
						if (param == 0 || PlayerData.instance.subZoneMgr.availableZone < param)
						{
							if (data != null)
							{
								_currOpenZoneID = data.zoneID;
							}
							else
							{
								_currOpenZoneID = PlayerData.instance.subZoneMgr.availableZone;
							}
						}
						else
						{
							_currOpenZoneID = param;
						}
					}

					// RotateToBook is registered under the name ProcSelectZone with 0.25. It
					// removes that same name itself when there is nothing left to rotate, and
					// Co_Proc_Destroy removes it too.
					Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData("ProcSelectZone", 0.25f, RotateToBook));

					result = true;

					_uiSubZone.showActivity();
				}
				break;
				
			case ACTIVITY_UI_MODE_LIST:
				{
					// The list is not shown here. checkCloseBook polls under its own name with 0.1
					// until the book's animation has stopped, and only then shows the list.
					closeBook();
					Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData("checkCloseBook", 0.1f, checkCloseBook));
					if (_currActivityMode == DUNGEON_UI_MODE_LIST)
					{
						_uiDugeonList.visible = false;
					}
					
					result = true;
				}
				break;
			case DUNGEON_UI_MODE_LIST:
				{
					// Works like the LIST case: checkCloseBook2 waits for the book animation, then
					// picks which dungeon page to show. Leaving an activity view first restores
					// the book and menu through closeActivity.
					closeBook();
					Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData("checkCloseBook2", 0.1f, checkCloseBook2));
					if (_currActivityMode == ACTIVITY_UI_MODE_LIST || _currActivityMode == ACTIVITY_UI_MODE_SELECT)
					{
						closeActivity();
					}

					result = true;
				}
				break;
			case ACTIVITY_UI_MODE_SELECT:
				{
					// param is an activity id. The checks run in order: table row, player
					// activity, expiry, allowed type, zone row, and for DAILY the daily cap,
					// cooldown and remaining day time. The first one that fails shows its message
					// and stops.
					ActivityRow activityRow = TableManager.GetItem<ActivityTable, ActivityRow>((uint)param);
					if (activityRow == null)
					{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "activit data error:" + param);
						break;
					}

					Activity activityData = PlayerData.instance.activityMgr.getActivity(param);
					if (activityData == null)
					{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "activit error:" + param);
						break;
					}

					// An endTime of -1 means the activity has no end. Otherwise it counts as over
					// once the server time left is zero or less.
					if (activityData.endTime != -1 && TimeCounter.getServerTimeLeft(activityData.endTime) <= 0)
					{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1030));
						break;
					}

					if (activityRow.type == (int)ActivityType.DAILY || activityRow.type == (int)ActivityType.ZONE)
					{
						int zondID = activityRow.param1;
						ZoneRow zoneRow = TableManager.GetItem<ZoneTable, ZoneRow>((uint)zondID);
						if (zoneRow == null)
						{
							MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "zone error:" + zondID);
							break;
						}

						if (activityRow.type == (int)ActivityType.DAILY)
						{

							// param2 is the daily cap compared with today's count. Example: param2
							// 3 and count 3 is refused, while count 2 goes on to the cooldown
							// check.
							if (activityData.count >= activityRow.param2)
							{
								MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(840)); //today reach max;
								break;
							}

							// Any positive time left on the cooldown blocks entry, and the message
							// shows that time converted to a string.
							int cd = TimeCounter.getServerTimeLeft(activityData.cooldown);
							if (cd > 0)
							{
								string msg = string.Format(TableManager.GetString(827), ToolsHelp.convertTimeToStr(cd, false, true)); //cooldown msg;
								MainBaseBehaviour.procMgr.showMsgBox(string.Empty, msg);
								break;
							}

							if (TimeCounter.getServerTimeLeft(activityData.daily) <= 0)
							{
								MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1030));
								break;
							}
						}

						openActivity(param, zondID);
					}
					else
					{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "activit type is not a daily or zone");
						break;
					}

					result = true;
				}
				break;
			default:
				return;
		}

		// Only a view that was actually entered is stored, so back after a failed SELECT still
		// behaves as in the earlier view.
		if (result)
		{
			_currActivityMode = mode;
		}

		MainBaseBehaviour.procMgr.setReturnProcFunc(procID, onReturn);
	}

	/// <summary>
	/// Book pages are 0-based while zone ids start at 1, so zone 3 is page 2, the reverse of
	/// onSelectBook's index + 1. Without a scroll controller the poll returns without unregistering
	/// and tries again on the next tick. It stops when no zone is set or when RotateTo returns
	/// false.
	/// </summary>
	private void RotateToBook(object arg)
	{
		if (ScrollController.Instance == null)
		{
			return;
		}

		if (_currOpenZoneID == 0)
		{
			Main.Instance.IkUnRegInvoke("ProcSelectZone");
			return;
		}

		if (!ScrollController.Instance.RotateTo(_currOpenZoneID - 1))
		{
			Main.Instance.IkUnRegInvoke("ProcSelectZone");
		}
	}

	/// <summary>
	/// Polls until CheckAnim(false) reports no running animation, then shows the list, closes the
	/// waiting indicator left by the activity request, and removes itself.
	/// </summary>
	private void checkCloseBook(object arg = null)
	{
		if (!ScrollController.Instance.CheckAnim(false))
		{
			showActivityList();
			MainBaseBehaviour.procMgr.showWaiting(false);
			Main.Instance.IkUnRegInvoke("checkCloseBook");
		}
	}

	/// <summary>
	/// Polls like checkCloseBook, then chooses the dungeon page. A completed dungeon passed more
	/// than once reopens the remembered page, and one passed for the first time opens availableMap
	/// with autoChange. Without a completion, a current dungeon opens its own zone without
	/// autoChange, and otherwise availableMap is opened with autoChange.
	/// </summary>
	private void checkCloseBook2(object arg = null)
	{
		if (ScrollController.Instance == null)
		{
			return;
		}

		if (!ScrollController.Instance.CheckAnim(false))
		{
			int completePassID = PlayerData.instance.dungeonMgr.currCompleteDungeon;

			_uiActivityMenuBtn.visible = false;
			if (completePassID > 0)
			{
				// Example: a first clear gives a pass count of 1, so the list goes to the newest
				// map and may advance; a repeat run keeps the page the player came from.
				if (PlayerData.instance.dungeonMgr.GetPassCount(completePassID) > 1)
				{
					showDungeonListWithOriginalPage();
					Debug.LogWarning("open dungeonList by currCompleteDungeon, currCompleteDungeon = " + completePassID);
				}
				else
				{
					showDungeonList();
					Debug.LogWarning("open dungeonList by currCompleteDungeon and lastDungeon, PlayerData.instance.dungeonMgr.availableMap = " + PlayerData.instance.dungeonMgr.availableMap);
				}
			}
			else if (PlayerData.instance.dungeonMgr.currDungeon > 0)
			{
				SubZoneRow passRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)PlayerData.instance.dungeonMgr.currDungeon);
				if (passRow != null)
				{
					_uiDugeonList.showDungeonList(passRow.zoneID, false);
				}
				else
				{
					Debug.LogWarning("unknown dungeonID = " + PlayerData.instance.dungeonMgr.currDungeon);
				}
				Debug.LogWarning("open dungeonList by currDungeon, currDungeon = " + PlayerData.instance.dungeonMgr.currDungeon);
			}
			else
			{
				showDungeonList();
				Debug.LogWarning("open dungeonList by lastDungeon, PlayerData.instance.dungeonMgr.availableMap = " + PlayerData.instance.dungeonMgr.availableMap);
			}

			Main.Instance.IkUnRegInvoke("checkCloseBook2");
		}
	}

	/// <summary>
	/// Back handler. In NONE the book closes only when neither the info panel nor the friend panel
	/// is open. The activity and dungeon lists return to the book, a selected activity returns to
	/// the activity list, and the unset -1 does nothing.
	/// </summary>
	public void onReturn(eProcID ID)
	{
		switch (_currActivityMode)
		{
			case ACTIVITY_UI_MODE_NONE:
				if(_uiSubZoneInfo.visible == false && _uiSubZoneFriend.visible == false)
                    closeBook();
				break;
			case ACTIVITY_UI_MODE_LIST:
			case DUNGEON_UI_MODE_LIST:
				setActivityMode(ACTIVITY_UI_MODE_NONE, 0);
				break;
			case ACTIVITY_UI_MODE_SELECT:
				setActivityMode(ACTIVITY_UI_MODE_LIST, 0);
				break;
		}
	}

	/// <summary>
	/// Cancel from a sub-zone panel opened by an activity, identified by currActivity. An activity
	/// zone with a single sub zone had no level picker, so cancel goes back to the list. With more
	/// sub zones SELECT runs again and reopens the picker. Zones that have no sub zones, and other
	/// activity types, do nothing.
	/// </summary>
	public void onCancel()
	{
		int id = PlayerData.instance.activityMgr.currActivity;
		ActivityRow activityRow = TableManager.GetItem<ActivityTable, ActivityRow>((uint)id);
		if (activityRow == null)
		{
			MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "activit data error:" + id);
			return;
		}

		Activity activityData = PlayerData.instance.activityMgr.getActivity(id);
		if (activityData == null)
		{
			MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "activit error:" + id);
			return;
		}

		if (activityRow.type == (int)ActivityType.DAILY || activityRow.type == (int)ActivityType.ZONE)
		{
			int zondID = activityRow.param1;
			if (TableManager.dictZone2SubZone.ContainsKey(zondID))
			{
				List<int> subZoneIDList = TableManager.dictZone2SubZone[zondID];
				if (subZoneIDList.Count > 0)
				{
					if (subZoneIDList.Count == 1)
					{
						setActivityMode(ACTIVITY_UI_MODE_LIST, 0);
					}
					else
					{
						setActivityMode(ACTIVITY_UI_MODE_SELECT, id);
					}
				}
			}
		}
	}

	/// <summary>
	/// Hides the book, menu and list and clears the map. currActivity is set only when the zone has
	/// sub zones. A single sub zone is selected straight away with messages and without saving,
	/// while several fill the level picker in ascending id order.
	/// </summary>
	private void openActivity(int activityID, int zoneID)
	{
		ScrollController.hideBook(true, false);

		_uiZoneTitle.visible = false;

		_uiActivityMenuBtn.visible = false;
		_uiActivityList.visible = false;
		showSubZone(0);
		_uiSubZone.showActivity();

		if (!TableManager.dictZone2SubZone.ContainsKey(zoneID))
		{
			_uiActivityLevel.visible = false;
		}
		else
		{
			List<int> subZoneIDList = TableManager.dictZone2SubZone[zoneID];
			if (subZoneIDList.Count <= 0)
			{
				_uiActivityLevel.visible = false;
			}
			else
			{
				PlayerData.instance.activityMgr.currActivity = activityID;
				if (subZoneIDList.Count == 1)
				{
					onSelectSubZoneItem(subZoneIDList[0], true, save: false);
				}
				else
				{
					_uiActivityLevel.visible = true;
					// List.Sort sorts in place, so the list stored in
					// TableManager.dictZone2SubZone stays sorted after this call.
					subZoneIDList.Sort();
					_uiActivityLevel.setData(activityID, subZoneIDList);
				}
			}
		}
	}

	/// <summary>
	/// Clearing currActivity to 0 makes later cancels on the info and friend panels take the
	/// non-activity path instead of calling onCancel.
	/// </summary>
	private void showActivityList()
	{
		ScrollController.hideBook(true, false);

		_uiActivityMenuBtn.visible = false;
		_uiZoneTitle.visible = false;
		PlayerData.instance.activityMgr.currActivity = 0;
		_uiSubZone.hideActivity();
		_uiActivityLevel.visible = false;
		_uiActivityList.visible = true;
		_uiActivityList.updateAllItem();
	}

	/// <summary>
	/// Undoes showActivityList and openActivity: the book, menu button and zone title come back,
	/// and the activity windows close.
	/// </summary>
	private void closeActivity()
	{
		ScrollController.showBook();

		_uiActivityMenuBtn.visible = true;
		_uiZoneTitle.visible = true;
		PlayerData.instance.activityMgr.currActivity = 0;
		_uiActivityList.visible = false;
		_uiActivityLevel.visible = false;
		_uiSubZone.hideActivity();
	}

	/// <summary>
	/// Windows can only be added while bEnableAddWnd is true. UIDropItemListScroll reads the info
	/// window's panel depth when creation ends, so the info window has to be added before it, as it
	/// is here. After the scene is idle and one more frame has passed, book selection is hooked up
	/// and switchUI picks the first view.
	/// </summary>
	private IEnumerator Co_Proc_Create()
	{
		MainBaseBehaviour.procMgr.showLoading(true);
		
		Main.sceneMgr.SwitchScene("FlippingBook", false);

		bEnableAddWnd = true;

		_uiSubZone = new UISubZone(this);
		AddWnd(DefWndNameID.UI_SUB_ZONE, _uiSubZone);

		_uiZoneTitle = new UIZoneTitle(this);
		AddWnd(DefWndNameID.UI_ZONETITLE, _uiZoneTitle);

		_uiSubZoneInfo = new UISubZoneInfo(this);
		AddWnd(DefWndNameID.UI_SUB_ZONE_INFO, _uiSubZoneInfo);

		_uiChooseFriend = new UIChooseFriend(this);
		AddWnd(DefWndNameID.UI_CHOOSE_FRIEND, _uiChooseFriend);

		_uiSubZoneFriend = new UISubZoneFriend(this);
		AddWnd(DefWndNameID.UI_SUB_ZONE_FRIEND, _uiSubZoneFriend);

		_uiDropItemInfo = new UIDropItemInfo(this);
		AddWnd(DefWndNameID.UI_DROPITEMINFO, _uiDropItemInfo);

		_uiItemList = new UIDropItemListScroll(this);
		AddWnd(DefWndNameID.UI_DROPITEMLIST, _uiItemList);

		_uiActivityMenuBtn = new UIActivityMenuBtn(this);
		AddWnd(DefWndNameID.UI_ACTIVITY_ZONE, _uiActivityMenuBtn);

		_uiActivityList = new UIActivityList(this);
		AddWnd(DefWndNameID.UI_ACTIVITY_LIST, _uiActivityList);

		_uiActivityLevel = new UIActivityLevel(this);
		AddWnd(DefWndNameID.UI_ACTIVITY_LEVEL, _uiActivityLevel);

		_uiSubZoneSweep = new UISubZoneSweep(this);
		AddWnd(DefWndNameID.UI_SUB_ZONE_SWEEP, _uiSubZoneSweep);

		_uiSweepRewardList = new UISweepRewardList(this);
		AddWnd(DefWndNameID.UI_SWEEP_REWARD_LIST, _uiSweepRewardList);

		_uiDugeonList = new UIDungeonList(this);
		AddWnd(DefWndNameID.UI_DUNGEON_LIST, _uiDugeonList);

		bEnableAddWnd = false;
		while (Main.sceneMgr.busy)
		{
			yield return 0;
		}

		yield return 0;

		if (ScrollController.Instance != null)
		{
			// From here on, picking a book page calls onSelectBook with its index.
			ScrollController.Instance.selectScrollItemEvent += onSelectBook;
		}

		switchUI();

		// When switchUI has started a server request, the waiting indicator is showing, and the
		// loading screen stays up two more seconds before it is hidden.
		if (MainBaseBehaviour.procMgr.IsWaitingUIVisible())
		{
			yield return new WaitForSeconds(2);
		}

		MainBaseBehaviour.procMgr.showLoading(false);
	}

	/// <summary>
	/// Picks the first view from the proc's parameters. No parameters gives the book view. A first
	/// value of 1 gives the activity list: in client testing it opens at once, otherwise through
	/// the server request, whose reply sets LIST mode. A first value of 3 gives the dungeon view.
	/// Any other first value, with a nonzero second value, turns the book to that zone. Any other
	/// list leaves the mode unset.
	/// </summary>
	private void switchUI()
	{
		if (parList != null)
		{
			if ((int)parList[0] == 1)
			{
				if (Main.Instance.IsClientTesting)
				{
					setActivityMode(ACTIVITY_UI_MODE_LIST);
				}
				else
				{
					MainBaseBehaviour.procMgr.showWaiting(true);
					NetRequest.instance.requestCommand((int)Message.UPDATE_DATA.dataType.ACTIVITY);
				}
			}
			else if ((int)parList[0] == 3)
			{
				setActivityMode(DUNGEON_UI_MODE_LIST);
			}
			else if (parList.Count > 1 && (int)parList[1] != 0)
			{
				setActivityMode(ACTIVITY_UI_MODE_NONE, (int)parList[1]);
			}
		}
		else
		{
			setActivityMode(ACTIVITY_UI_MODE_NONE);
		}
	}

	private void playDefaultSound(aNguiEvent e)
	{
		if (e.eventType == NguiEventType.onClick)
			UIAudio.Instance.PlaySound(UISound.OK);
		else if (e.eventType == NguiEventType.onDrag)
			UIAudio.Instance.PlaySound(UISound.FlippingBook);
	}

	/// <summary>
	/// Level picker for an activity zone with more than one sub zone. It has MAX_LEVEL_COUNT slots,
	/// and slot i keeps its sub zone id in _subZoneList, or 0 when empty, with its own lock icon
	/// and energy cost label.
	/// </summary>
	sealed class UIActivityLevel : WndBase
	{
		const int MAX_LEVEL_COUNT = 5;
		private ProcSelectZone _parentProc;
		private GameObject _bgObj;
		private GameObject _cancelObj;
		private List<GameObject> _itemList = new List<GameObject>();
		private List<GameObject> _lockList = new List<GameObject>();
		private List<UILabel> _epLableList = new List<UILabel>();
		private List<int> _subZoneList = new List<int>();

		public UIActivityLevel(ProcBase proc) :
			base(proc)
		{
			_prefabName = "UIActivityLevel";
			_pixelPerfect = false;
			_parentProc = proc as ProcSelectZone;
		}

		/// <summary>
		/// Finds the children Item1 to Item5 and puts a 0 in _subZoneList for each, so setData can
		/// index every slot by position.
		/// </summary>
		protected override void V_Create()
		{
			_bgObj = _panelTransform.Find("BGSprite").gameObject;
			_cancelObj = _panelTransform.Find("main/Button_cancel").gameObject;

			GameObject itemObj = null;
			for (int i = 0; i < MAX_LEVEL_COUNT; ++i)
			{
				itemObj = _panelTransform.Find("main/Child/Item" + (i + 1)).gameObject;
				_itemList.Add(itemObj);
				_lockList.Add(itemObj.transform.Find("lock").gameObject);
				_lockList[i].SetActive(false);
				_epLableList.Add(itemObj.transform.Find("icon/energy/Label").GetComponent<UILabel>());
				_subZoneList.Add(0);
			}
		}

		protected override void V_ProcessLabel()
		{
			SetUILabel("main/title/Label", TableManager.GetString(839));
		}

		/// <summary>
		/// Cancel and a press on the background both go back to the activity list. A click on a
		/// slot whose row has enable of zero or less shows a notice. Otherwise the sub zone is
		/// chosen without messages or saving, and each failure shows its own text. Only the first
		/// prerequisite in preSubZoneID is named, because the loop breaks after one message. On
		/// success the picker hides and the info panel shown by onSelectSubZoneItem stays.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool result = true;

			if (NguiEventType.onClick == e.eventType)
			{
				if (e.fromGameObj.Equals(_cancelObj))
				{
					_parentProc.setActivityMode(ACTIVITY_UI_MODE_LIST);
					return true;
				}
				else
				{
					ZoneDataController.SELECT_ZONE_RESULT ret = ZoneDataController.SELECT_ZONE_RESULT.RESULT_OK;
					for (int i = 0; i < MAX_LEVEL_COUNT; ++i)
					{
						if (e.fromGameObj.Equals(_itemList[i]))
						{
							SubZoneRow passRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)_subZoneList[i]);
							if (passRow.enable <= 0)
							{
								MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "coming soon!");
								break;
							}
							
							ret = _parentProc.onSelectSubZoneItem(_subZoneList[i], false, false);
							if (ret == ZoneDataController.SELECT_ZONE_RESULT.RESULT_FAIL_UNREACH_LEVEL)
							{
								if (passRow != null)
								{
									MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(828), passRow.level));
								}
							}
							else if (ret == ZoneDataController.SELECT_ZONE_RESULT.RESULT_FAIL_PRE_ZONE_NOT_PASS)
							{
								if (passRow != null)
								{
									string[] strs = ToolsHelp.StringToStrArry(passRow.preSubZoneID);
									foreach(string str in strs){
										UInt32 id = Convert.ToUInt32(str);
										MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(843), TableManager.getSubZoneName(id)));
										break;
									}
								}
							}
							else if (ret == ZoneDataController.SELECT_ZONE_RESULT.RESULT_OK)
							{
								visible = false;
							}

							break;
						}
					}
				}
			}
			else if (NguiEventType.onPress == e.eventType && e.fromGameObj.Equals(_bgObj))
			{
				_parentProc.setActivityMode(ACTIVITY_UI_MODE_LIST);
				return true;
			}

			result = false;
			return result;
		}

		/// <summary>
		/// Every slot is reset first, so fewer sub zones than slots leave the rest hidden. Example:
		/// 7 ids fill slots 1 to 5 and drop the last two. A slot is locked when its row is disabled
		/// or when the controller refuses it for level or prerequisite. A slot whose row is missing
		/// stays visible but keeps id 0 and an empty cost.
		/// </summary>
		public void setData(int activityID, List<int> subZoneIDList)
		{
			int i = 0;
			for (i = 0; i < MAX_LEVEL_COUNT; ++i)
			{
				_itemList[i].SetActive(false);
				_epLableList[i].text = string.Empty;
				_subZoneList[i] = 0;
			}

			ActivityRow activityRow = TableManager.GetItem<ActivityTable, ActivityRow>((uint)activityID);
			if (activityRow == null)
			{
				MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "activity is error:" + activityID);
				return;
			}

			ZoneDataController.SELECT_ZONE_RESULT ret = ZoneDataController.SELECT_ZONE_RESULT.RESULT_OK;
			int subZoneID = 0;
			SubZoneRow subZoneRow = null;
			int count = subZoneIDList.Count;
			for (i = 0; i < MAX_LEVEL_COUNT && i < count; ++i)
			{
				_itemList[i].SetActive(true);
				subZoneID = subZoneIDList[i];
				subZoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)subZoneID);
				if (subZoneRow == null)
				{
					MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "subZoneRow is error:" + subZoneID);
					continue;
				}
				if (subZoneRow.enable <= 0)
				{
					_lockList[i].SetActive(true);
				}
				else
				{
					ret = Main.Instance.zoneDataController.onSelectSubZone((uint)subZoneID, false);
					if (ret == ZoneDataController.SELECT_ZONE_RESULT.RESULT_FAIL_UNREACH_LEVEL ||
						ret == ZoneDataController.SELECT_ZONE_RESULT.RESULT_FAIL_PRE_ZONE_NOT_PASS)
					{
						_lockList[i].SetActive(true);
					}
					else
					{
						_lockList[i].SetActive(false);
					}
				}
				
				_epLableList[i].text = subZoneRow.cost_AP.ToString();
				_subZoneList[i] = subZoneID;
			}
		}
	}

	/// <summary>
	/// Scrolling list of the player's activities, keyed by activity id. The time updater is
	/// registered on create and removed on destroy, so the end-time labels refresh while the window
	/// exists.
	/// </summary>
	sealed class UIActivityList : WndBase
	{
		private ScrollUI _activityScroll;
		private string _timeStr = string.Empty;
		private string _remainStr = string.Empty;

		public UIActivityList(ProcBase proc) :
			base(proc)
		{
			_prefabName = "SV_ActivityChoose";
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			_activityScroll = new ScrollUI(_panelGameObj, "Item_ActivityChoose");
			_activityScroll.sorting = UIGrid.Sorting.Alphabetic;

			PlayerData.instance.activityMgr.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_ACTIVITY_TIME, localGameUpdater);
		}

		protected override void V_Destroy()
		{
			PlayerData.instance.activityMgr.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_ACTIVITY_TIME, localGameUpdater);

			_activityScroll.destroy();
		}

		protected override void V_ProcessLabel()
		{
			_timeStr = TableManager.GetString(1004);
			_remainStr = TableManager.GetString(837);
		}

		/// <summary>
		/// A click on an item row opens that activity through SELECT. A click on a row's Rank_btn
		/// child sets the ranking type and requests that activity's ranking, and the reply switches
		/// to the Ranking proc. The loop keeps checking the other rows after a rank click, and
		/// every click is reported as handled.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool result = false;

			if (NguiEventType.onClick == e.eventType)
			{
				GameObject obj = null;
				foreach (int ID in _activityScroll.getAllKey())
				{
					obj = _activityScroll.getItem(ID);
					if (e.fromGameObj.Equals(obj))
					{
						if (_proc is ProcSelectZone)
						{
							ProcSelectZone parent = _proc as ProcSelectZone;
							parent.setActivityMode(ACTIVITY_UI_MODE_SELECT, ID);
						}
						return true;
					}
					else if (e.fromGameObj.name == "Rank_btn" && e.fromGameObj.transform.parent.gameObject.Equals(obj))
					{
						PlayerData.instance.rankingMgr.currType = (int)PlayerRankingManager.TYPE.ACTIVITY;
						MainBaseBehaviour.procMgr.showWaiting(true);
						NetRequest.instance.requestUpdateActivityRanking(ID);
					}
				}
				result = true;
			}
			return result;
		}

		private void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
		{
			switch (eventName)
			{
				case eGameDataUpdate.ON_UPDATE_ACTIVITY_TIME:
					chechAllTime();
					break;
			}
		}

		/// <summary>
		/// Rebuilds the list. Activities without a table row are skipped. So are those with isShow
		/// 0, and DAILY or ZONE activities whose lowest sub zone needs a higher player level.
		/// Example: sub zones [1203, 1201] sort to 1201, and if its level is 20 a level 15 player
		/// does not see the activity.
		/// </summary>
		public void updateAllItem()
		{ 
			_activityScroll.removeAll();
			GameObject itemObj = null;
			ActivityRow activityRow = null;
			List<int> idList = PlayerData.instance.activityMgr.getActivityIDList();
			foreach (int id in idList)
			{
				activityRow = TableManager.GetItem<ActivityTable, ActivityRow>((uint)id);
				if (activityRow == null)
				{
					continue;
				}

				if (activityRow.isShow == 0) //不显示的活动，前端必须添加处理逻辑，否则，不可添加；
				{
					continue;
				}

				if (activityRow.type == (int)ActivityType.DAILY || 
					activityRow.type == (int)ActivityType.ZONE)
				{
					int zoneID = activityRow.param1;
					if (TableManager.dictZone2SubZone.ContainsKey(zoneID))
					{
						List<int> subZoneIDList = TableManager.dictZone2SubZone[zoneID];
						if (subZoneIDList.Count > 0)
						{
							subZoneIDList.Sort();
							SubZoneRow subZoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)subZoneIDList[0]);
							if (PlayerData.instance.level < subZoneRow.level) //玩家等级不够；
							{
								continue;
							}
						}
					}
				}

				itemObj = _activityScroll.addItemWithKey(id);

				setup(id, itemObj);
			}

			_activityScroll.reposition();
		}

		/// <summary>
		/// The rank button appears only when pointBonusID is positive. DAILY rows show the runs
		/// left as param2 - count, for example 3 - 1 = 2.
		/// </summary>
		private void setup(int ID, GameObject obj)
		{
			if (obj == null)
			{
				return;
			}

			ActivityRow row = TableManager.GetItem<ActivityTable, ActivityRow>((uint)ID);
			if (row == null)
			{
				return;
			}

			Activity activityData = PlayerData.instance.activityMgr.getActivity(ID);
			if (activityData == null)
			{
				return;
			}

			Transform tr = obj.transform;

			GameObject rankBtn = tr.Find("Rank_btn").gameObject;
			if (row.pointBonusID > 0)
			{
				rankBtn.SetActive(true);
				rankBtn.transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString(403);
			}
			else
			{
				rankBtn.SetActive(false);
			}

			UILabel titleLabel = tr.Find("Label_title1").GetComponent<UILabel>();
			titleLabel.text = TableManager.getActivityName((uint)ID);

			UILabel ruleLabel = tr.Find("Label_title2").GetComponent<UILabel>();
			ruleLabel.text = TableManager.getActivityDescription((uint)ID);

			UILabel remainLabel = tr.Find("Label_Help").GetComponent<UILabel>();
			if (row.type == (int)ActivityType.DAILY)
			{
				remainLabel.text = string.Format(_remainStr, row.param2 - activityData.count);
			}
			else
			{
				remainLabel.text = string.Empty;
			}

			UITexture texture = tr.Find("Texture").GetComponent<UITexture>();
			IconLoader.Instance.loadIcon(row.icon, texture);

			checkTime(ID, obj);
		}

		/// <summary>
		/// Called on each activity time update to rewrite the end-time label of every row in the
		/// list.
		/// </summary>
		private void chechAllTime()
		{
			Dictionary<int, GameObject>.KeyCollection keys = _activityScroll.getAllKey();
			foreach (int key in keys)
			{
				checkTime(key, _activityScroll.getItem(key));
			}
		}

		/// <summary>
		/// DAILY rows count down to the daily reset time. Others count down to endTime, or show
		/// nothing when endTime is -1.
		/// </summary>
		private void checkTime(int ID, GameObject obj)
		{
			if (obj == null)
			{
				return;
			}

			ActivityRow row = TableManager.GetItem<ActivityTable, ActivityRow>((uint)ID);
			if (row == null)
			{
				return;
			}

			Activity activityData = PlayerData.instance.activityMgr.getActivity(ID);
			if (activityData == null)
			{
				return;
			}

			Transform tr = obj.transform;
			UILabel endTimeLabel = tr.Find("Label_endTime").GetComponent<UILabel>();
			if (row.type == (int)ActivityType.DAILY)
			{
				endTimeLabel.text = _timeStr + ToolsHelp.convertTimeToStr(TimeCounter.getServerTimeLeft(activityData.daily), false, true);
			}
			else if (activityData.endTime != -1)
			{
				endTimeLabel.text = _timeStr + ToolsHelp.convertTimeToStr(TimeCounter.getServerTimeLeft(activityData.endTime), false, true);
			}
			else
			{
				endTimeLabel.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Two buttons over the book. The map menu button needs player level of at least FormulaTable
	/// row 407's param4, and then opens the activity list directly in client testing or requests
	/// activity data online. The dungeon button switches to the dungeon view.
	/// </summary>
	sealed class UIActivityMenuBtn : WndBase
	{
		private GameObject _menuBtn;
		private GameObject _dungeonBtn;

		public UIActivityMenuBtn(ProcBase proc) :
			base(proc)
		{
			_prefabName = "UI_Btn_MapMenu";
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			_menuBtn = _panelTransform.Find("MapMenuBtn").gameObject;
			_dungeonBtn = _panelTransform.Find("DungeonMenuBtn").gameObject;
			checkDungeonBtnVisible();
		}

		protected override void V_ProcessLabel()
		{
			SetUILabel("MapMenuBtn/Label", TableManager.GetString(801));
			SetUILabel("DungeonMenuBtn/Label", TableManager.GetString(861));
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool result = false;

			if (NguiEventType.onClick == e.eventType)
			{
				if (e.fromGameObj == null)
				{
				}
				else if (e.fromGameObj.Equals(_menuBtn))
				{
					if (_proc is ProcSelectZone)
					{
						// Below the level gate the click shows the required level and returns
						// false without opening anything.
						if (PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param4)
						{

							MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(471), TableManager.GetItem<FormulaTable, FormulaRow>(407).param4.ToString()));
							return false;
						}
						if (Main.Instance.IsClientTesting)
						{
							ProcSelectZone parent = _proc as ProcSelectZone;
							parent.setActivityMode(ACTIVITY_UI_MODE_LIST);
						}
						else
						{
							MainBaseBehaviour.procMgr.showWaiting(true);
							NetRequest.instance.requestCommand((int)Message.UPDATE_DATA.dataType.ACTIVITY);
						}
					}
				}
				else if (e.fromGameObj.Equals(_dungeonBtn))
				{
					if (_proc is ProcSelectZone)
					{
						ProcSelectZone parent = _proc as ProcSelectZone;
						parent.setActivityMode(DUNGEON_UI_MODE_LIST);
					}
				}
				else
				{
					return result;
				}

				result = true;
			}

			return result;
		}

		/// <summary>
		/// The dungeon button is shown only when player level reaches FormulaTable row 407's
		/// param3. The check is skipped unless the current proc is Zone, and it runs on create and
		/// on each info update reply.
		/// </summary>
		public void checkDungeonBtnVisible()
		{
			if (MainBaseBehaviour.procMgr.curProcID != eProcID.Zone)
			{
				return;
			}

			_dungeonBtn.SetActive(PlayerData.instance.level >= TableManager.GetItem<FormulaTable, FormulaRow>(407).param3);
		}
	}

	/// <summary>
	/// Dungeon list paged by zone. _zoneList holds every zone in dictZone2Dungeon in ascending
	/// order, curZoneID is the page shown, and _idList holds the dungeon ids on that page in table
	/// order.
	/// </summary>
	sealed class UIDungeonList : WndBase
	{
		ProcSelectZone _parentProc;
		GameObject _bgObj;
		GameObject _closeWnd;
		UjScrollView _dungeonScroll;
		UILabel _title;

		GameObject _previousPage;
		GameObject _nextPage;

		UISprite zoneID;
		UISprite subzoneID;
		UISprite property;
		UILabel propertyStr;
		UILabel subzoneName;
		UILabel times;
		GameObject enter;
		GameObject _lock;
		List<uint> _idList = new List<uint>();


		int curZoneID = 0;
		/// <summary>
		/// Maps a dungeon's first force weight to the string id of its property label. InitItem
		/// indexes this directly, so every force value used by dungeon rows needs an entry.
		/// </summary>
		Dictionary<int, int> _propertyDic = new Dictionary<int, int>
		{
			{(int)SUB_ZONE.force.ALL, 502}, {(int)SUB_ZONE.force.STR, 175}, {(int)SUB_ZONE.force.DEX, 176}, {(int)SUB_ZONE.force.MAN, 177}
		};
		/// <summary>
		/// Read once when the window is constructed, and used for every counter afterwards.
		/// </summary>
		int maxTimes = PlayerData.instance.dungeonMgr.maxTimesPerDay;
		List<int> _zoneList = new List<int>();
		public UIDungeonList(ProcBase proc)
			: base(proc)
		{
			_prefabName = "UIDungeon";
			_parentProc = _proc as ProcSelectZone;
			_pixelPerfect = false;
		}
		protected override void V_Create()
		{
			_bgObj = _panelTransform.Find("Main/BGSprite").gameObject;
			_closeWnd = _panelGameObj.transform.Find("Main/Button_cancel").gameObject;
			_title = _panelGameObj.transform.Find("Main/title/Label").GetComponent<UILabel>();
			_previousPage = _panelGameObj.transform.Find("Main/Sprite_left").gameObject;
			_nextPage = _panelGameObj.transform.Find("Main/Sprite_right").gameObject;

			_dungeonScroll = _panelGameObj.transform.Find("SV").GetComponent<UjScrollView>();
			_dungeonScroll.InitLink(_panelGameObj.transform.Find("SV").gameObject, "Item_Dungeon");
			_dungeonScroll.Reposition();

		}
		protected override void V_Destroy()
		{
		}
		protected override void V_ProcessLabel()
		{

			SetUILabel("Main/Sprite_left/Label_left", TableManager.GetString(873));
			SetUILabel("Main/Sprite_right/Label_right", TableManager.GetString(874));

		}
		protected override void V_postVisible(bool isVisible)
		{
		}
		/// <summary>
		/// Close and a background press hide the list and hand back to the parent's onReturn, which
		/// in dungeon mode returns to the book. Next page needs every dungeon on this page passed
		/// at least once, and names the first that is not. It then moves only if the controller
		/// accepts the next zone's first dungeon, showing its message otherwise.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool result = false;
			if (NguiEventType.onClick == e.eventType)
			{
				if (e.fromGameObj.Equals(_closeWnd))
				{
					visible = false;
					_parentProc.onReturn(_proc.procID);
				}
				else if (e.fromGameObj.Equals(_previousPage))
				{
					if (_zoneList.IndexOf(curZoneID) > 0)
					{
						showDungeonList(_zoneList[_zoneList.IndexOf(curZoneID) - 1], false);
					}
				}
				else if (e.fromGameObj.Equals(_nextPage))
				{
					if (_zoneList.IndexOf(curZoneID) >= _zoneList.Count - 1)
					{
						return true;
					}
					bool cancShow = true;
					foreach (uint id in _idList)
					{
						if (PlayerData.instance.dungeonMgr.GetPassCount((int)id) <= 0)
						{
							MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(843), TableManager.getSubZoneName(id))); //需要通关2-1
							cancShow = false;
							break;
						}
					}
					if (cancShow)
					{
						int dungeonID = TableManager.dictZone2Dungeon[_zoneList[_zoneList.IndexOf(curZoneID) + 1]][0];
						if (Main.Instance.zoneDataController.onSelectSubZone((uint)dungeonID, true) == ZoneDataController.SELECT_ZONE_RESULT.RESULT_OK)
						{
							showDungeonList(_zoneList[_zoneList.IndexOf(curZoneID) + 1], false);
						}
					}
				}
				else if (e.fromGameObj.transform.parent.GetComponent<KeyDataScript>() != null)
				{
					foreach (uint id in _idList)
					{
						if (e.fromGameObj.transform.parent.GetComponent<KeyDataScript>().key == (int)id)
						{
							ZoneDataController.SELECT_ZONE_RESULT ret = _parentProc.onSelectSubZoneItem((int)id, true, false);
							if (ret == ZoneDataController.SELECT_ZONE_RESULT.RESULT_OK)
							{
								visible = false;
								Main.Instance.zoneDataController.saveSelectDungeon((int)id);
							}
							else if (ret == ZoneDataController.SELECT_ZONE_RESULT.RESULT_FAIL_PRE_ZONE_NOT_PASS)
							{
								SubZoneRow passRow = TableManager.GetItem<SubZoneTable, SubZoneRow>(id);
								string[] strs = ToolsHelp.StringToStrArry(passRow.preSubZoneID);
								foreach (string str in strs)
								{
									UInt32 itemid = Convert.ToUInt32(str);

									MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(843), TableManager.getSubZoneName(itemid))); //需要通关2-1
									break;
								}
							
							}

							return true;
						}
					}

				}
				result = true;
			}
			else if (NguiEventType.onPress == e.eventType && e.fromGameObj.Equals(_bgObj))
			{
				visible = false;
				_parentProc.onReturn(_proc.procID);
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Copies the zone's dungeon ids, then lets the scroll view lay out that many rows, calling
		/// dynamicUpdateItem for each.
		/// </summary>
		private void setDungeonData(int curZone)
		{
			_idList.Clear();
			for (int i = 0, count = TableManager.dictZone2Dungeon[curZone].Count; i < count; ++i)
			{
				_idList.Add((uint)TableManager.dictZone2Dungeon[curZone][i]);
			}
			if (_dungeonScroll != null && _idList != null)
			{
				_dungeonScroll.SetContent(_idList.Count, dynamicUpdateItem);
			}
		}


		/// <summary>
		/// Reopens the remembered page. Before any page has been shown, the zone comes from the row
		/// of currCompleteDungeon, and if that row is missing 0 is passed on, which shows the first
		/// zone.
		/// </summary>
		public void showDungeonList()
		{
			if (curZoneID <= 0)
			{
				SubZoneRow row = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)(PlayerData.instance.dungeonMgr.currCompleteDungeon));
				if (row != null)
				{
					curZoneID = row.zoneID;
				}

				else
				{
					Debug.LogWarning("PlayerData.instance.dungeonMgr.currCompleteDungeon = " + PlayerData.instance.dungeonMgr.currCompleteDungeon + " curZoneID = " + curZoneID);
				}
			}
			showDungeonList(curZoneID, false);
		}
		/// <summary>
		/// The zone list is built on first use. A zone of 0 or below, or one with no dungeons,
		/// falls back to the first zone. With autoChange, a page that is not the last advances when
		/// every dungeon on it has been passed and the next zone's first dungeon can be chosen.
		/// Example: zones [1, 2, 3] and zone 2 fully passed open zone 3. The arrows are then shown
		/// only where a neighbouring page exists.
		/// </summary>
		public void showDungeonList(int curZone, bool autoChange)
		{
			if (_zoneList.Count <= 0)
			{
				foreach (int zoneID in TableManager.dictZone2Dungeon.Keys)
				{
					_zoneList.Add(zoneID);
				}
				_zoneList.Sort();
			}

			if (curZone <= 0)
			{
				curZone = _zoneList[0];
			}

			if (!TableManager.dictZone2Dungeon.ContainsKey(curZone))
			{
				Debug.LogWarning("kai: zoneID = " + curZone + " has no match dungeon!");
				curZone = _zoneList[0];
			}

			if (autoChange && _zoneList.IndexOf(curZone) < _zoneList.Count - 1)
			{
				bool cancChange = true;
				foreach (int dungeonID in TableManager.dictZone2Dungeon[curZone])
				{
					if (PlayerData.instance.dungeonMgr.GetPassCount((int)dungeonID) <= 0)
					{
						cancChange = false;
						break;
					}
				}
				if (cancChange)
				{
					int firstDungeonID = TableManager.dictZone2Dungeon[_zoneList[_zoneList.IndexOf(curZone) + 1]][0];
					if (Main.Instance.zoneDataController.onSelectSubZone((uint)firstDungeonID, false) == ZoneDataController.SELECT_ZONE_RESULT.RESULT_OK)
					{
						curZone = _zoneList[_zoneList.IndexOf(curZone) + 1];
					}
				}
			}

			setDungeonData(curZone);
			curZoneID = curZone;
			visible = true;

			_previousPage.SetActive(curZoneID > _zoneList[0]);
			_nextPage.SetActive(curZoneID < _zoneList[_zoneList.Count - 1]);

			ZoneRow zone = TableManager.GetItem<ZoneTable, ZoneRow>((uint)curZoneID);
			StringByZoneRow stringrow = TableManager.GetItem<StringByZoneTable, StringByZoneRow>((uint)zone.nameStrID);
			_title.text = stringrow.str;
		}
		/// <summary>
		/// Rows are reused by the scroll view. Indexes past the list are hidden, and each shown row
		/// stores its dungeon id for the click handler and resetTimes.
		/// </summary>
		private void dynamicUpdateItem(Transform obj, int index)
		{
			GameObject itemObj = obj.gameObject;
			if (index >= _idList.Count)
			{
				itemObj.SetActive(false);
				return;
			}

			itemObj.SetActive(true);

			KeyDataScript mono = obj.GetComponent<KeyDataScript>();
			if (mono == null)
			{
				mono = itemObj.AddComponent<KeyDataScript>();
			}

			uint id = _idList[index];
			mono.key = (int)id;

			InitItem(id, itemObj);
		}
		/// <summary>
		/// The fields set here are overwritten for each row. The chapter sprite uses zoneID % 100
		/// (203 gives "3") and the order sprite uses orderID. Counters show runs left: with a
		/// maximum of 3 and 1 used, the label reads 2/3 in white with the button enabled, and with
		/// 3 used it reads 0/3 in red with the button disabled. The lock shows whenever the
		/// controller refuses the dungeon.
		/// </summary>
		private void InitItem(uint UID, GameObject itemObj)
		{
			Transform tr = itemObj.transform;
			zoneID = tr.Find("Chapter_Num/Sprite1").GetComponent<UISprite>();
			subzoneID = tr.Find("Chapter_Num/Sprite2").GetComponent<UISprite>();
			property = tr.Find("Property/Sprite_property").GetComponent<UISprite>();

			propertyStr = tr.Find("Property/Label").GetComponent<UILabel>();
			subzoneName = tr.Find("Label_ChapterTitle").GetComponent<UILabel>();
			times = tr.Find("Label_Counter").GetComponent<UILabel>();
			enter = tr.Find("Button_Enter").gameObject;
			enter.transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString(862);
			_lock = tr.Find("lock").gameObject;
			SubZoneRow row = TableManager.GetItem<SubZoneTable, SubZoneRow>(UID);
			zoneID.spriteName = string.Format("{0}", row.zoneID % 100);
			subzoneID.spriteName = string.Format("{0}", row.orderID);
			int p = row.forceWeightedList.Count <= 0 ? 0 : row.forceWeightedList[0];
			property.spriteName = string.Format("Property_{0}", p);
			propertyStr.text = TableManager.GetString((uint)_propertyDic[p]);
			subzoneName.text = row.name;
			int t = PlayerData.instance.dungeonMgr.GetPlayerTimesToday((int)UID);
			times.text = string.Format(TableManager.GetString(837), string.Format("{0}/{1}", maxTimes-t, maxTimes));
			times.color = t < maxTimes ? Color.white : Color.red;
			enter.GetComponent<UIButton>().isEnabled = maxTimes > t;
			_lock.SetActive(!(Main.Instance.zoneDataController.onSelectSubZone((uint)UID, false) == ZoneDataController.SELECT_ZONE_RESULT.RESULT_OK));
		}
		/// <summary>
		/// Rewrites the counter, its colour and the enter button for every row currently in the
		/// scroll view, using the dungeon id stored on each row.
		/// </summary>
		public void resetTimes()
		{
			if (!visible)
			{
				return;
			}
			GameObject obj = null;
			int t = 0;
			foreach (int key in _dungeonScroll.GetAllKey<int>())
			{
				obj = _dungeonScroll.GetItem(key);
				t = PlayerData.instance.dungeonMgr.GetPlayerTimesToday(obj.GetComponent<KeyDataScript>().key);
				Transform tr = obj.transform;
				tr.Find("Label_Counter").GetComponent<UILabel>().text = string.Format(TableManager.GetString(837), string.Format("{0}/{1}", maxTimes - t, maxTimes));
				tr.Find("Label_Counter").GetComponent<UILabel>().color = t < maxTimes ? Color.white : Color.red;
				tr.Find("Button_Enter").GetComponent<UIButton>().isEnabled = maxTimes > t;
			}
		}
	}
	/// <summary>
	/// Map of one zone's sub zones. Nodes cloned from the LevelNode template are kept in
	/// _uiSubZoneItemList, keyed by sub-zone id with the node's Level child as the value, and
	/// reused when a zone is shown again. _listunlockfx holds unlock effects keyed "pre,id",
	/// waiting to play when the window is shown.
	/// </summary>
	sealed class UISubZone : WndBase
	{
		private ProcSelectZone _parentProc;
		private Dictionary<int, GameObject> _uiSubZoneItemList = new Dictionary<int, GameObject>();
		private GameObject _levelNode;
		private Dictionary<string, GameObject> _listunlockfx = new Dictionary<string, GameObject>();
		private GameObject _activityObj;
		private TweenPosition _tweenpos;
		private Vector3 _arrowfrompos = Vector3.zero;
		private Vector3 _arrowtopos = Vector3.zero;

		public UISubZone(ProcBase proc)
			: base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_prefabName = "UISubZonePanel";
			_parentProc = _proc as ProcSelectZone;
			_pixelPerfect = false;
		}

		/// <summary>
		/// On show, each pending effect whose node is active is turned on with a 0.5 delay and
		/// destroyed after its duration, the delay and 0.5 more. The prerequisite id is removed
		/// from newcompleteSubZones so it does not play again. Example: key "1201,1202" removes
		/// 1201. Once destroyed, the Unity null check skips the entry on later shows.
		/// </summary>
		protected override void V_postVisible(bool isVisible)
		{
			if (isVisible)
			{//解锁特效播放
				_listunlockfx.ForEach(fx =>
				{
					if (fx.Value != null && fx.Value.transform.parent.gameObject.activeSelf)
					{
						fx.Value.SetActive(true);
						fx.Value.particleSystem.startDelay = 0.5f;
						GameObject.Destroy(fx.Value, fx.Value.particleSystem.duration + fx.Value.particleSystem.startDelay + 0.5f);
						var key = fx.Key;
						var isLast = key.LastIndexOf(',');
						if (isLast == key.Length - 1)
							key = key.Remove(isLast, 1);
						if (!string.IsNullOrEmpty(key))
							PlayerData.instance.subZoneMgr.newcompleteSubZones.Remove(Convert.ToInt32(key.Split(',')[0]));
					}
				});
			}
		}

		/// <summary>
		/// When the zone table is absent the window keeps no references at all. Otherwise the
		/// template node and activity texture start hidden, and the arrow tween's end points are
		/// kept as base offsets for SetArrow.
		/// </summary>
		protected override void V_Create()
		{
			var tableNode = TableManager.GetTable<ZoneTable>();
			if (tableNode == null)
				return;
			_levelNode = _panelTransform.Find("LevelNode").gameObject;
			_levelNode.SetActive(false);
			_activityObj = _panelTransform.Find("Texture_Activity").gameObject;
			_activityObj.SetActive(false);

			_tweenpos = _panelTransform.Find("Sprite_arrow").GetComponent<TweenPosition>();
			_arrowfrompos = _tweenpos.from;
			_arrowtopos = _tweenpos.to;
		}

		protected override void V_Destroy()
		{
			_listunlockfx.Clear();
		}

		/// <summary>
		/// Every node built so far is hidden first, so switching zones leaves only the new zone's
		/// nodes visible.
		/// </summary>
		public void setSubZoneData(int zoneID)
		{
			foreach (var item in _uiSubZoneItemList)
			{
				item.Value.transform.parent.gameObject.SetActive(false);
			}

			ZoneRow zoneRow = TableManager.GetItem<ZoneTable, ZoneRow>((uint)zoneID);
			if (zoneRow == null)
			{
				return;
			}

			setupSubZones(zoneID);
		}

		/// <summary>
		/// Hides the arrow sprite; hideActivity below shows it again.
		/// </summary>
		public void showActivity()
		{
			_panelTransform.Find("Sprite_arrow").gameObject.SetActive(false);
		}

		public void hideActivity()
		{
			_panelTransform.Find("Sprite_arrow").gameObject.SetActive(true);
		}

		public bool isActivityShow()
		{
			return _activityObj.activeSelf;
		}


		/// <summary>
		/// A click on a sub-zone node chooses it with messages and saving. On success the arrow
		/// moves to the node. Only clicks on a node report true.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool result = true;
			if (e.eventType == NguiEventType.onClick)
			{
				bool isMatch = false;
				foreach (var item in _uiSubZoneItemList)
				{
					if (e.fromGameObj.Equals(item.Value))
					{
						var ret = _parentProc.onSelectSubZoneItem(item.Key, true);
						if (ret == ZoneDataController.SELECT_ZONE_RESULT.RESULT_OK)
						{
							SetArrow(e.fromGameObj.transform.localPosition);
						}
						isMatch = true;
						break;
					}
				}
				if (isMatch)
				{
					return result;
				}
			}

			result = false;

			return result;
		}

		/// <summary>
		/// For each sub zone of the zone, an existing node is shown again, its tween replayed and
		/// its lock refreshed, while a new node is cloned and set up. listBranchNames is shared
		/// across the loop so setupContent can letter branches when the next main sub zone arrives.
		/// </summary>
		private void setupSubZones(int zoneID)
		{
			SubZoneTable subZoneTable = TableManager.GetTable<SubZoneTable>();
			if (subZoneTable == null)
				return;

			_tweenpos.gameObject.SetActive(false);

			List<int> subZoneIDList = null;
			if (TableManager.dictZone2SubZone.ContainsKey(zoneID))
			{
				subZoneIDList = TableManager.dictZone2SubZone[zoneID];
			}
			if (subZoneIDList == null || subZoneIDList.Count <= 0)
				return;

			GameObject subzoneObj = null;
			SubZoneRow subzoneRow = null;
			List<UILabel> listBranchNames = new List<UILabel>();
			int subzoneIdx = 0;
			foreach (var zoneItem in subZoneIDList)
			{
				subzoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)zoneItem);

				if (subzoneRow == null)
					continue;
				if (_uiSubZoneItemList.ContainsKey(subzoneRow.id))
				{
					subzoneObj = _uiSubZoneItemList[subzoneRow.id];
					var transform = subzoneObj.transform.parent;
					transform.gameObject.SetActive(true);
					var tween = transform.GetComponent<UITweener>();
					if (tween != null)
					{
						tween.ResetToBeginning();
						tween.PlayForward();
					}
					setLock(transform.gameObject, subzoneRow);
				}
				else
				{
					subzoneObj = UnityEngine.Object.Instantiate(_levelNode) as GameObject;
					if (subzoneObj == null)
					{
						continue;
					}
					subzoneObj.SetActive(true);
					setupContent(subzoneObj, subzoneRow, listBranchNames);
				}

				#region 箭头定位
				// The arrow marks bookSubZone. If the controller refuses it (with a message), the
				// arrow goes to its preSubZoneID row instead, which needs that field to be a
				// single id. That row's id is stored back into bookSubZone after the loop. The
				// arrow is placed only if the chosen row belongs to this zone.
				var okzone = Convert.ToInt32(PlayerData.instance.subZoneMgr.bookSubZone);
				if (okzone == subzoneRow.id)
				{
					if (Main.Instance.zoneDataController.onSelectSubZone((uint)okzone, true) != ZoneDataController.SELECT_ZONE_RESULT.RESULT_OK)
					{//选中不可见老区域的同step下一新区域
						subzoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>(Convert.ToUInt32(subzoneRow.preSubZoneID));
						subzoneIdx = subzoneRow.id;
					}
					if (subZoneIDList.Contains(subzoneRow.id))
					{
						var vect2 = new Vector3((float)subzoneRow.posX, (float)subzoneRow.posY, 0);
						SetArrow(vect2);
					}
				}
				#endregion
			}
			if (subzoneIdx > 0)
				PlayerData.instance.subZoneMgr.bookSubZone = subzoneIdx;

		}

		/// <summary>
		/// The arrow's tween end points are the stored base offsets plus the target. Example: a
		/// base from of (0, 20) and a target of (100, 50) give (100, 70).
		/// </summary>
		private void SetArrow(Vector3 pos)
		{
			_tweenpos.gameObject.SetActive(true);
			_tweenpos.from = _arrowfrompos + pos;
			_tweenpos.to = _arrowtopos + pos;
		}

		/// <summary>
		/// 锁定关卡界面, 加载对应关卡图片并显示, 根据通关情况决定明暗
		/// 路线也需要同样的处理
		/// </summary>
		private void setLock(GameObject subZoneObj, SubZoneRow subZoneData, GameObject levelObj = null, GameObject roadObj = null)
		{
			// Locked means the controller refuses the sub zone. The level node is found by its
			// name, the order id with three digits (7 gives "007"), as set by setupContent. An
			// unlocked node shows its name, and its NEW mark when the controller reports it as
			// new.
			if (levelObj == null)
			{
				levelObj = subZoneObj.transform.Find("" + string.Format("{0:000}", subZoneData.orderID)).gameObject;
			}

			var isLock = Main.Instance.zoneDataController.onSelectSubZone((uint)subZoneData.id, false) != ZoneDataController.SELECT_ZONE_RESULT.RESULT_OK;

			if (levelObj != null)
			{
				GameObject obj = null;
				var _t = levelObj.transform;
				obj = _t.Find("Label_stageName_main").gameObject;
				obj.SetActive(!isLock ? true : false);
				obj = _t.Find("Sprite_NEW").gameObject;
				obj.SetActive(!isLock ? Main.Instance.zoneDataController.CheckSubZoneIsNew(Convert.ToUInt32(subZoneData.id)): false);
			}
			int idx = -1;
			UISprite spriteCmp = levelObj.transform.Find("Sprite_main").gameObject.GetComponent<UISprite>();
			// The lock art comes from the first 8 sprites of the atlas. A locked icon's index goes
			// up by 2 until it is at least 4. Example: an icon at index 1 uses index 5, and one at
			// index 4 keeps 4.
			List<UISpriteData> listS = spriteCmp.atlas.spriteList.GetRange(0, 8);
			if (spriteCmp != null)
			{
				if (isLock)
				{
					idx = listS.IndexOf(spriteCmp.atlas.GetSprite(subZoneData.icon));
					for (; idx < 4; idx += 2) ;
					spriteCmp.spriteName = listS[idx].name;
				}
				else
				{
					spriteCmp.spriteName = subZoneData.icon;
					// When the prerequisite was just completed, an unlock effect is placed on the
					// node, left inactive and queued under "pre,id" for V_postVisible. A duplicate
					// key keeps the first effect queued.
					if(!string.IsNullOrEmpty(subZoneData.preSubZoneID) && PlayerData.instance.subZoneMgr.newcompleteSubZones.Contains(Convert.ToInt32(subZoneData.preSubZoneID)))
					{
						var nowunlockfx = (GameObject)GameObject.Instantiate(Resources.Load("FX/UIEffect/UnlockParticle"));
						nowunlockfx.SetActive(false);
						var nowtrans = nowunlockfx.transform;
						nowtrans.parent = subZoneObj.transform;
						nowtrans.localScale = Vector3.one;
						nowtrans.localPosition = new UnityEngine.Vector3((float)subZoneData.posX, (float)subZoneData.posY, 0);
						var key = string.Format("{0},{1}",subZoneData.preSubZoneID, subZoneData.id);
						if (!_listunlockfx.ContainsKey(key))
						{
							_listunlockfx.Add(key, nowunlockfx);
						}
					}
				}
			}

			// Each road is named after its target sub zone. Its active sprites use the last of the
			// 8 sprites when the target is locked, and change from the last to the second last
			// once the target unlocks.
			if (!string.IsNullOrEmpty(subZoneData.unlockSubZoneID))
			{
				string[] idArr = ToolsHelp.StringToStrArry(subZoneData.unlockSubZoneID);
				var t = subZoneObj.transform;
				foreach (var item in idArr)
				{
					roadObj = t.Find("" + string.Format("{0:000}", int.Parse(item))).gameObject;
					isLock = Main.Instance.zoneDataController.onSelectSubZone(uint.Parse(item), false) != ZoneDataController.SELECT_ZONE_RESULT.RESULT_OK;
					GameObject child = null;
					var roadTrans = roadObj.transform;
					for (int i = 0; i < roadTrans.childCount; i++)
					{
						child = roadTrans.GetChild(i).gameObject;
						if (!child.activeSelf)
							continue;
						spriteCmp = child.GetComponent<UISprite>();

						if (spriteCmp != null)
						{
							idx = listS.IndexOf(spriteCmp.GetAtlasSprite());
							if (isLock)
							{
								if (idx != listS.Count - 1)
								{
									spriteCmp.spriteName = listS[listS.Count - 1].name;
								}
							}
							else
							{
								if (idx == listS.Count - 1)
								{
									spriteCmp.spriteName = listS[listS.Count - 2].name;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Registers the node, places it under the template's parent and positions it from posX and
		/// posY. Branch sub zones are scaled 0.9 and their labels queued at the front. The next
		/// main sub zone names the queued labels "zone - A", "zone - B" in list order, which is the
		/// reverse of arrival. Example: branches b1 then b2 in zone 3 give b2 "3 - A" and b1 "3 -
		/// B".
		/// </summary>
		private void setupContent(GameObject subZoneObj, SubZoneRow subZoneData, List<UILabel> listBranchNames)
		{
			if (subZoneObj == null || subZoneData == null)
			{
				return;
			}
			var _t = subZoneObj.transform;
			_uiSubZoneItemList.Add(subZoneData.id, _t.Find("Level").gameObject);

			var temp = _levelNode.transform;
			_t.parent = temp.parent;
			_t.localScale = temp.localScale;
			_t.localPosition = temp.localPosition;

			GameObject agentObj = _t.Find("Level").gameObject;
			GameObject agentRoadObj = _t.Find("Road").gameObject;


			var _actrans = agentObj.transform;
			agentObj.name = "" + string.Format("{0:000}", subZoneData.orderID);
			_actrans.localPosition = new UnityEngine.Vector3((float)subZoneData.posX, (float)subZoneData.posY, 0);

			UILabel branchLabel = _actrans.Find("Label_stageName_main").GetComponent<UILabel>();
			if (subZoneData.type == (int)SUB_ZONE.type.BRANCH) //分支
			{
				_actrans.localScale = new Vector3(0.9f, 0.9f, 0.9f);
				listBranchNames.Insert(0, branchLabel);
			}
			else //主线
			{
				if (listBranchNames.Count > 0)
				{
					char alphabet = 'A';
					for (int i = 0; i < listBranchNames.Count; i++)
					{
						listBranchNames[i].text = string.Format("{0} - {1}", subZoneData.zoneID, (char)(alphabet + i));
					}
					listBranchNames.Clear();
				}
				_actrans.localScale = new Vector3(1.1f, 1.1f, 1.1f);
				if (branchLabel != null)
				{
					branchLabel.text = string.Format("{0} - {1}", subZoneData.zoneID, subZoneData.orderID);
				}
			}
			// The road template is hidden, so each clone starts hidden. A road is shown, with its
			// dots, only when its target node was already built and is active.
			agentRoadObj.SetActive(false);
			if (!string.IsNullOrEmpty(subZoneData.unlockSubZoneID))
			{
				string[] arr = ToolsHelp.StringToStrArry(subZoneData.unlockSubZoneID);
				foreach (var item in arr)
				{
					var objChild = (GameObject)UnityEngine.Object.Instantiate(agentRoadObj) as GameObject;
					var _rt = objChild.transform;
					var _tempTrans = agentRoadObj.transform;
					_rt.parent = _tempTrans.parent;
					_rt.localScale = _tempTrans.localScale;
					_rt.localPosition = _tempTrans.localPosition;
					objChild.name = "" + string.Format("{0:000}", int.Parse(item));
					if (_uiSubZoneItemList.ContainsKey(int.Parse(item)))
					{
						var ret = _uiSubZoneItemList[int.Parse(item)];
						var point = _rt.Find("Sprite_point").gameObject;
						if (ret.transform.parent.gameObject.activeSelf)
						{
							objChild.SetActive(true);
							PathPoint(_actrans.localPosition, ret.transform.localPosition, point);
						}
						point.SetActive(false);
					}
				}
			}
			setLock(subZoneObj, subZoneData, agentObj);
		}

		/// <summary>
		/// One dot every 25 units, not counting the start point. Example: a distance of 110 gives 4
		/// dots at 25, 50, 75 and 100.
		/// </summary>
		private void PathPoint(Vector3 vecFrom, Vector3 vecTo, GameObject pointObj)
		{
			float dis = Vector3.Distance(vecFrom, vecTo);
			int pointcount = (int)(dis / 25);
			for (int i = 1; i <= pointcount; i++)
			{
				var point = UnityEngine.Object.Instantiate(pointObj) as GameObject;
				var _t = point.transform;
				var temp = pointObj.transform;
				_t.parent = temp.parent;
				_t.localScale = temp.localScale;
				_t.localPosition = Vector3.Lerp(vecFrom, vecTo, i * (25f / dis));
			}
		}
	}
	/// <summary>
	/// Confirmation panel shown before entering a sub zone. It keeps the chosen sub-zone id, and
	/// showing it hides the info panel, hides the zone title and opens the support friend list with
	/// it.
	/// </summary>
	sealed class UISubZoneFriend : WndBase
	{
		GameObject _bgObj;
		GameObject _cancelObj;
		GameObject _startObj;
		int _subZoneID;

		public UISubZoneFriend(ProcBase proc) :
			base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_prefabName = "UISubZoneFriend";
			_pixelPerfect = false;
		}

		protected override void V_postVisible(bool isVisible)
		{
			if (isVisible)
			{
				_proc.GetWnd(DefWndNameID.UI_SUB_ZONE_INFO).visible = false;
			}
			_proc.GetWnd(DefWndNameID.UI_ZONETITLE).visible = !isVisible;
			_proc.GetWnd(DefWndNameID.UI_CHOOSE_FRIEND).visible = isVisible;
		}

		protected override void V_Create()
		{
			_bgObj = _panelTransform.Find("BGSprite").gameObject;
			_cancelObj = _panelTransform.Find("Button_cancel").gameObject;
			_startObj = _panelTransform.Find("Button_yes").gameObject;
			SetUILabel("title/Label", TableManager.GetString(807));
		}

		protected override void V_ProcessLabel()
		{
			_cancelObj.transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetSysString(1027);
			_startObj.transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString(808);
		}

		/// <summary>
		/// During the ChooseZone tutorial, start finishes that section and triggers the first
		/// explore tutorial instead of entering. When some team member's force is not among the sub
		/// zone's force weights, a confirm box asks first, with GO and Cancel as its answers.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool result = true;
			if (NguiEventType.onClick == e.eventType)
			{
				if (e.fromGameObj.Equals(_startObj))
				{
					if(UITutorialMgr.CurTutorialSection == TutorialSection.ChooseZone)
					{
						UIAudio.Instance.StopMusic();
						UIAudio.Instance.PlaySound(UISound.Go);

						TutorialSectionRecorder.SetSectionFinished(TutorialSection.ChooseZone);
						UITutorialMgr.Instance.TriggerFirstExploreTutorial();
					}
					else if (!_proc.GetWndClass<UISubZoneInfo>(DefWndNameID.UI_SUB_ZONE_INFO).AllSameForce)
					{
						MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, TableManager.GetString(842), GO, Cancel);
					}
					else
					{
						GO();
					}
					
				}
				else if (e.fromGameObj.Equals(_cancelObj))
				{
					Cancel();
				}
				
			}
			else if (NguiEventType.onPress == e.eventType && e.fromGameObj.Equals(_bgObj))
			{
				Cancel();
			}
			else
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Plays the cancel sound only for clicks on the cancel button; every event reports true.
		/// </summary>
		protected override bool V_OnPlaySound(aNguiEvent e)
		{
			if (e.eventType != NguiEventType.onClick)
				return true;

			if (e.fromGameObj.Equals(_cancelObj))
			{
				UIAudio.Instance.PlaySound(UISound.Cancel);
				return true;
			}
				
			return true;
		}

		public void showSelectFriend(int subZoneID)
		{
			visible = true;
			_subZoneID = subZoneID;
		}

		/// <summary>
		/// Refuses when energy is below the sub zone's cost. Otherwise the chosen support is sent
		/// (only when one is selected) and the sub zone is entered; the enter reply then starts
		/// exploring.
		/// </summary>
		private void GO(ArrayList args = null)
		{
			SubZoneRow subZoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)_subZoneID);
			if (subZoneRow == null)
			{
				return;
			}
			if (PlayerData.instance.ep < subZoneRow.cost_AP)
			{
				MainBaseBehaviour.procMgr.showErrorMsgBox((int)Result.AP_NOT_ENOUGH);
				return;
			}

			UIAudio.Instance.StopMusic();
			UIAudio.Instance.PlaySound(UISound.Go);

			(_proc as ProcSelectZone).GetWndClass<UIChooseFriend>(DefWndNameID.UI_CHOOSE_FRIEND).SetSupport();
			Main.Instance.zoneDataController.enterSubZone(_subZoneID);
		}

		/// <summary>
		/// An activity sub zone returns through the parent's onCancel. A dungeon reopens the
		/// remembered dungeon page, and anything else just closes this panel.
		/// </summary>
		private void Cancel(ArrayList args = null)
		{
			if (PlayerData.instance.activityMgr.currActivity != 0)
			{
				visible = false;
				(_proc as ProcSelectZone).onCancel();
			}
			else
			{
				SubZoneRow subZoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)_subZoneID);
				if (subZoneRow.type == (int)SUB_ZONE.type.DUNGEON)
				{
					visible = false;
					if (_proc is ProcSelectZone)
					{
						ProcSelectZone parent = _proc as ProcSelectZone;
						parent.showDungeonListWithOriginalPage();
					}
				}
				else
				{
					visible = false;
				}
			}

		}

	}

	/// <summary>
	/// Support friend list. _strId is the pid of the selected support, empty when none, and it is
	/// cleared each time the list hides.
	/// </summary>
	sealed class UIChooseFriend : WndBase
	{
		UjScrollView _chooseSView;
		string _strId = string.Empty;

		public UIChooseFriend(ProcBase proc) :
			base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_prefabName = "SV_ChooseFriend";
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			_chooseSView = _panelTransform.GetComponent<UjScrollView>();
			_chooseSView.InitLink(_panelGameObj, "Item_ChooseFriend");
			_chooseSView.Reposition();
		}

		/// <summary>
		/// The tutorial replaces all supports with a single tutorial friend, otherwise the real
		/// list is sorted and shown. Then the first support, after sorting, is preselected whenever
		/// the list has rows.
		/// </summary>
		protected override void V_postVisible(bool isVisible)
		{
			if (isVisible)
			{
				if(UITutorialMgr.CurTutorialSection == TutorialSection.ChooseZone)
				{
					SetTutorialSupportFriend();
				}
				else
				{
					UpdateListAll();
				}
				
				if (_chooseSView.GetAllKey<string>().Count > 0)
				{
					SetSupport(PlayerData.instance.supportMgr.GetSupportByIndex(0).pid);
				}
			}
			else
			{
				_strId = string.Empty;
			}
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool result = false;
			if (NguiEventType.onClick == e.eventType)
			{ 
				foreach (string key in _chooseSView.GetAllKey<string>())
				{
					if (e.fromGameObj.Equals(_chooseSView.GetItem(key)))
					{
						OnSelectItem(key, e.fromGameObj);
						result = true;
						break;
					}
				}

			}

			return result;
		}

		/// <summary>
		/// An id with no support does nothing. Otherwise every row's check is cleared and set again
		/// only on the row whose stored key matches, so one row at most ends up checked, and the id
		/// is kept for the request.
		/// </summary>
		public void SetSupport(string strId, GameObject supObj = null)
		{
			Support supData = PlayerData.instance.supportMgr.GetSupport(strId);
			if (supData == null)
			{
				return;
			}

			if (supObj != null)
			{
				supObj.transform.Find("Sprite_Check").GetComponent<UISprite>().enabled = true;
			}

			Transform child = null;
			GameObject obj = null;

			foreach (string key in _chooseSView.GetAllKey<string>())
			{
				obj = _chooseSView.GetItem(key);
				if (obj == null)
				{
					continue;
				}

				child = obj.transform;
				child.Find("Sprite_Check").GetComponent<UISprite>().enabled = false;

				if (strId.Equals(child.GetComponent<KeyDataScript>().stringKey))
				{
					child.Find("Sprite_Check").GetComponent<UISprite>().enabled = true;
				}
			}
			_strId = strId;
		}

		/// <summary>
		/// Sends the selection to the server; the reply marks the server's support through
		/// ON_UPDATE_SUPPORT_REPLY.
		/// </summary>
		public void SetSupport()
		{
			if (!_strId.Equals(string.Empty))
			{
				NetRequest.instance.requestSupport(_strId);
			}
		}

		/// <summary>
		/// Friends come before non-friends. Then supports whose card row is missing go last, and
		/// higher star counts come first. Example: a 3-star friend sorts before a 5-star
		/// non-friend.
		/// </summary>
		public int SortFriend(Support former, Support latter)
		{
			if (former.isFriend && !latter.isFriend)
				return -1;
			if (!former.isFriend && latter.isFriend)
				return 1;

			GoodGuyRow goodGuy1 = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)former.cardID);
			GoodGuyRow goodGuy2 = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)latter.cardID);
			if (goodGuy1 == null)
				return 1;
			if (goodGuy2 == null)
				return -1;
			if (goodGuy1.starNumber > goodGuy2.starNumber)
				return -1;
			else if (goodGuy1.starNumber < goodGuy2.starNumber)
				return 1;
			return 0;
		}

		/// <summary>
		/// Rows are reused by the scroll view. Indexes past the support count are hidden, and shown
		/// rows store the support pid for selection.
		/// </summary>
		private void UpdateSupport(Transform obj, int index)
		{
			if (index >= PlayerData.instance.supportMgr.GetSupportCount())
			{
				obj.gameObject.SetActive(false);
				return;
			}
			else
			{
				obj.gameObject.SetActive(true);
			}

			KeyDataScript mono = obj.GetComponent<KeyDataScript>();
			if (mono == null)
			{
				mono = obj.gameObject.AddComponent<KeyDataScript>();
			}
			string ID = PlayerData.instance.supportMgr.GetSupportByIndex(index).pid;
			mono.stringKey = ID;

			SetItemData(ID, obj.gameObject);
		}

		private void SetItemData(string key, GameObject item)
		{
			Support sup = PlayerData.instance.supportMgr.GetSupport(key);
			setupSupport(sup, item);
		}

		private void OnSelectItem(string key, GameObject item)
		{
			SetSupport(key, item);
		}

		public void UpdateListAll()
		{
			PlayerData.instance.supportMgr.Sort(SortFriend);

			_chooseSView.SetContent(PlayerData.instance.supportMgr.GetSupportCount(), UpdateSupport);
		}

		private void SetTutorialSupportFriend()
		{
			PlayerData.instance.supportMgr.ClearAllSupport();
			PlayerData.instance.supportMgr.AddSupport(UITutorialMgr.CreateTutorialSupportFriendData());

			_chooseSView.SetContent(PlayerData.instance.supportMgr.GetSupportCount(), UpdateSupport);
		}

		private void setupSupport(Support supFriend, GameObject supportObj)
		{
			supportObj.transform.Find("Sprite_Check").gameObject.GetComponent<UISprite>().enabled = false;
			if (supFriend == null)
			{
				return;
			}

			Transform indexTrans = supportObj.transform;
			supportObj.GetComponent<KeyDataScript>().stringKey = supFriend.pid;
			if (_strId.Equals(supFriend.pid))
			{
				supportObj.transform.Find("Sprite_Check").gameObject.GetComponent<UISprite>().enabled = true;
			}

			indexTrans.Find("playerPic/Label_UID").GetComponent<UILabel>().text = gDefines.GameMode == gDefines.eGameMode.Develop ? supFriend.pid : string.Empty;
			indexTrans.Find("playerPic/01_Icon_Property").GetComponent<UISprite>().spriteName = "Property_" + supFriend.cardForce;

			GoodGuyRow goodCard = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)supFriend.cardID);
			indexTrans.Find("playerPic/01_Icon_Job").GetComponent<UISprite>().spriteName = "profession_" + (goodCard == null ? 0 : goodCard.classID);
			indexTrans.Find("playerPic/01_Label_Star/BackGround").GetComponent<UISprite>().spriteName = "star" + (goodCard == null ? 0 : goodCard.starNumber);

			indexTrans.Find("playerPic/01_Icon").GetComponent<UITexture>().enabled = true;
			var texFriend = indexTrans.Find("playerPic/01_Icon").GetComponent<UITexture>();

			IconLoader.Instance.loadIcon(TableManager.getCardIcon((uint)supFriend.cardID), texFriend);
			indexTrans.Find("Label_playerName").GetComponent<UILabel>().text = supFriend.nickname;

			RankRow rankRow = TableManager.GetItem<RankTable, RankRow>((uint)supFriend.rank);
			if (rankRow != null)
			{
				indexTrans.Find("Label_playerTitle").GetComponent<UILabel>().text = TableManager.getRankName((uint)rankRow.id);
				UISprite cmp = indexTrans.Find("Sprite_titleicon").gameObject.GetComponent<UISprite>();
				if (cmp != null)
				{
					cmp.spriteName = rankRow.iconID;
				}
			}
			else
			{
				indexTrans.Find("Label_playerTitle").GetComponent<UILabel>().text = string.Empty;
				UISprite cmp = indexTrans.Find("Sprite_titleicon").gameObject.GetComponent<UISprite>();
				if (cmp != null)
				{
					cmp.spriteName = string.Empty;
				}
			}

			indexTrans.Find("Label_PlayerLevel").GetComponent<UILabel>().text = string.Format(TableManager.GetString((uint)(1002)), supFriend.level);
			indexTrans.Find("playerPic/01_Label_Level/Text").GetComponent<UILabel>().text = supFriend.cardLevel.ToString();

			indexTrans.Find("Sprite_friendSign").gameObject.SetActive(supFriend.isFriend);

			// The absolute value is taken, so a past login time shows as a positive duration.
			int time = TimeCounter.getServerTimeLeft(supFriend.lastTime) < 0 ? -TimeCounter.getServerTimeLeft(supFriend.lastTime) : TimeCounter.getServerTimeLeft(supFriend.lastTime);
			indexTrans.Find("Label_loginTime").GetComponent<UILabel>().text = string.Format(TableManager.GetString(823), ToolsHelp.convertTimeToStr(time, false, true));
		}
	}

	/// <summary>
	/// Info panel for one sub zone, with info and quest tabs, a team selector, buff and drop
	/// displays, and sweep. _AllSameForce is true only when each team slot is empty, locked or
	/// matches a force weight, and the friend panel reads it before entering.
	/// </summary>
	sealed class UISubZoneInfo : WndBase
	{
		GameObject _titleObj;
		GameObject _questObj;
		GameObject _itemObj;
		GameObject _infoObj;
		UILabel _labelEP;
		GameObject _texBuff;
		GameObject _helpObj;
		GameObject _sweepObj;
		GameObject _doSweep;
		UILabel _itemCount;

		GameObject _btnquestObj;
		GameObject _startObj;
		GameObject _bgObj;
		GameObject _cancelObj;

		GameObject _preTeamObj;
		GameObject _nexTeamObj;
		GameObject _teamNameObj;
		GameObject _specialDropObj;
		int _subZoneID;
		/// <summary>
		/// Replaced when V_Create calls SetTeam(0).
		/// </summary>
		int _iTeamIdx = PlayerData.instance.deckLimit;
		List<GameObject> _listHero = new List<GameObject>();
		bool _AllSameForce = true;
		public UISubZoneInfo(ProcBase proc) :
			base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_prefabName = "UISubZoneInfo";
			_pixelPerfect = false;
		}
		public bool AllSameForce
		{
			get { return _AllSameForce; }
		}
		/// <summary>
		/// The drop list window follows this panel's visibility. On hide the panel goes back to the
		/// info tab and the default cancel label, and the event handler calls this directly to
		/// leave the quest tab without hiding.
		/// </summary>
		protected override void V_postVisible(bool isVisible)
		{
			_proc.GetWnd(DefWndNameID.UI_DROPITEMLIST).forceVisible = isVisible;

			if (isVisible)
			{
			}
			else
			{
				_infoObj.SetActive(true);
				_questObj.SetActive(false);
				_itemObj.SetActive(false);

				_cancelObj.transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetSysString(1027);
			}

		}

		protected override void V_Create()
		{
			_titleObj = _panelTransform.Find("Map_title").gameObject;
			_questObj = _panelTransform.Find("Quest").gameObject;
			_itemObj = _panelTransform.Find("Item").gameObject;
			_infoObj = _panelTransform.Find("Info").gameObject;

			Transform infoTrans = _infoObj.transform;
			_sweepObj = infoTrans.Find("sweep").gameObject;
			_doSweep = infoTrans.Find("sweep/Button_sweep").gameObject;
			_itemCount = infoTrans.Find("sweep/LabelHave").GetComponent<UILabel>();
			_labelEP = infoTrans.Find("Ep/LabelValue").GetComponent<UILabel>();
			_texBuff = infoTrans.Find("Buff").gameObject;
			_helpObj = infoTrans.Find("Map_help").gameObject;
			_btnquestObj = infoTrans.Find("Button_quest").gameObject;

			_preTeamObj = infoTrans.Find("Team/Sprite_left").gameObject;
			_nexTeamObj = infoTrans.Find("Team/Sprite_right").gameObject;
			_teamNameObj = infoTrans.Find("Team/Label_Team").gameObject;
			_specialDropObj = infoTrans.Find("Dropitems/SpecialDrop").gameObject;
			_listHero.Add(infoTrans.Find("Team/Hero1").gameObject);
			_listHero.Add(infoTrans.Find("Team/Hero2").gameObject);
			_listHero.Add(infoTrans.Find("Team/Hero3").gameObject);
			_listHero.Add(infoTrans.Find("Team/Hero4").gameObject);

			_startObj = _panelTransform.Find("2btn/Button_yes").gameObject;
			_bgObj = _panelTransform.Find("BGSprite").gameObject;
			_cancelObj = _panelTransform.Find("2btn/Button_cancel").gameObject;

			SetTeam(0);

			_questObj.SetActive(false);
			_itemObj.SetActive(false);
		}

		protected override void V_ProcessLabel()
		{
			_cancelObj.transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetSysString(1027);
			_startObj.transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString(806);
			_btnquestObj.transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString(803);
			_labelEP.transform.parent.Find("Label").GetComponent<UILabel>().text = TableManager.GetString(804);
			_texBuff.transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString(805);
			_doSweep.transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString(847);

			SetUILabel("Info/Map_help/Label_title", TableManager.GetString(859));
			SetUILabel("Info/Dropitems/Label_title", TableManager.GetString(860));
		}

		/// <summary>
		/// Cancel and a background press share one rule. An activity sub zone goes to onCancel, and
		/// a dungeon reopens its list page. On the info tab the panel closes and the zone title
		/// returns, while on the quest tab it only switches back to info. The team arrows step the
		/// deck index, and SetTeam falls back to deck 0 when the index has no valid deck.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool result = true;
			if (NguiEventType.onClick == e.eventType)
			{
				if (e.fromGameObj.Equals(_cancelObj))
				{
					if (PlayerData.instance.activityMgr.currActivity != 0)
					{
						visible = false;
						(_proc as ProcSelectZone).onCancel();
					}
					else
					{
						SubZoneRow subZoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)_subZoneID);
						if (subZoneRow.type == (int)SUB_ZONE.type.DUNGEON)
						{
							visible = false;
							if (_proc is ProcSelectZone)
							{
								ProcSelectZone parent = _proc as ProcSelectZone;
								parent.showDungeonListWithOriginalPage();
							}
						}
						else if (_infoObj.activeSelf)
						{
							visible = false;
							_proc.GetWnd(DefWndNameID.UI_ZONETITLE).visible = true;
						}
						else
						{
							V_postVisible(false);
						}
					}
				}
				else if (e.fromGameObj.Equals(_startObj))
				{
					UISubZoneFriend friendWnd = _proc.GetWndClass<UISubZoneFriend>(DefWndNameID.UI_SUB_ZONE_FRIEND);
					friendWnd.showSelectFriend(_subZoneID);
				}
				else if (e.fromGameObj.Equals(_btnquestObj))
				{
					_infoObj.SetActive(false);
					_questObj.SetActive(true);
					_cancelObj.transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString(1055);
				}
				else if (e.fromGameObj.Equals(_preTeamObj))
				{
					SetTeam(_iTeamIdx - 1);
				}
				else if (e.fromGameObj.Equals(_nexTeamObj))
				{
					SetTeam(_iTeamIdx + 1);
				}
				else if(e.fromGameObj.Equals(_doSweep))
				{
					doSweepAction(_subZoneID);
				}
			}
			else if (NguiEventType.onPress == e.eventType && e.fromGameObj.Equals(_bgObj))
			{
				if (PlayerData.instance.activityMgr.currActivity != 0)
				{
					visible = false;
					(_proc as ProcSelectZone).onCancel();
				}
				else
				{
					SubZoneRow subZoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)_subZoneID);
					if (subZoneRow.type == (int)SUB_ZONE.type.DUNGEON)
					{
						visible = false;
						if (_proc is ProcSelectZone)
						{
							ProcSelectZone parent = _proc as ProcSelectZone;
							parent.showDungeonListWithOriginalPage();
						}
					}
					else if (_infoObj.activeSelf)
					{
						visible = false;
						_proc.GetWnd(DefWndNameID.UI_ZONETITLE).visible = true;
					}
					else
					{
						V_postVisible(false);
					}
				}

			}
			else
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Shows the panel before filling it, and hides it again if the row is missing. _subZoneID
		/// is stored before SetTeam because SetTeam reads it for the force hints. Special, training
		/// and dungeon sub zones pick deck 2, 3 or 4 for a first force weight of STR, DEX or MAN,
		/// and everything else uses deck 0.
		/// </summary>
		public void showInfo(int subZoneID)
		{
			visible = true;
			SubZoneRow subZoneData = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)subZoneID);
			if (subZoneData == null)
			{
				visible = false;
				return;
			}
			SetZoneTitle(subZoneData);
			SetZoneInfo(subZoneData);
			SetZoneQuest(subZoneData);
			SetItemList(subZoneData);
			SetZoneComplete(subZoneData);

			_proc.GetWnd(DefWndNameID.UI_ZONETITLE).visible = false;
			_subZoneID = subZoneID;

			if (subZoneData.type == (int)SUB_ZONE.type.SPECIAL || subZoneData.type == (int)SUB_ZONE.type.TRAINING ||
				subZoneData.type == (int)SUB_ZONE.type.DUNGEON)
			{
				if (subZoneData.forceWeightedList.Count > 0)
				{
					if (subZoneData.forceWeightedList[0] == (int)PC.FORCE.STR)
					{
						SetTeam(2);
					}
					else if (subZoneData.forceWeightedList[0] == (int)PC.FORCE.DEX)
					{
						SetTeam(3);
					}
					else if (subZoneData.forceWeightedList[0] == (int)PC.FORCE.MAN)
					{
						SetTeam(4);
					}
					else
					{
						SetTeam(0);
					}
				}
				else
				{
					SetTeam(0);
				}
			}
			else
			{
				SetTeam(0);
			}
		}

		/// <summary>
		/// For non-dungeon rows, order ids above the zone's count of NORMAL sub zones become
		/// letters. Example: 4 normal sub zones and orderID 6 give 'A' + 1, so "3-B Name", while
		/// orderID 2 gives "3-2 Name".
		/// </summary>
		private void SetZoneTitle(SubZoneRow subZoneData)
		{
			if (subZoneData == null)
			{
				return;
			}
			string nameStr;
			if (subZoneData.type != (int)SUB_ZONE.type.DUNGEON)
			{
				List<int> list = TableManager.dictZone2SubZone[subZoneData.zoneID];
				int useless = 0;
				foreach (int item in list)
				{
					if (TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)item).type == (int)SUB_ZONE.type.NORMAL)
					{
						useless += 1;
					}
				}
				nameStr = string.Format("{0}-{1} {2}", subZoneData.zoneID, subZoneData.orderID > useless ? Convert.ToChar('A' + (subZoneData.orderID - useless - 1)).ToString() : subZoneData.orderID.ToString(), subZoneData.name);
			}
			else
			{
				nameStr = subZoneData.name;
			}


			if (_titleObj != null)
			{
				_titleObj.transform.Find("Label").GetComponent<UILabel>().text = nameStr;
			}
		}

		private void SetZoneInfo(SubZoneRow subZoneData)
		{
			if (_helpObj != null)
			{
				// Table text stores line breaks as a backslash and n; these are turned into real
				// newlines.
				_helpObj.transform.Find("Label").GetComponent<UILabel>().text = subZoneData.description.Replace(@"\n", "\n");
			}

			_labelEP.text = subZoneData.cost_AP.ToString();

			// The buff sprite name without its last character is the base for up to two force
			// icons. Example: a current name "abc1" and force 2 give "abc2".
			string spriteName = _texBuff.transform.Find("Sprite_1").GetComponent<UISprite>().spriteName;
			spriteName = spriteName.Substring(0, spriteName.Length - 1);

			int count = subZoneData.forceWeightedList.Count;
			if(count <=0)
			{
				_texBuff.SetActive(false);
			}
			else
			{
				_texBuff.SetActive(true);

				for (int i = 0; i < 2; ++i)
				{
					_texBuff.transform.Find("Sprite_" + (i + 1)).gameObject.SetActive(i < count);
					if (i < count)
					{
						_texBuff.transform.Find("Sprite_" + (i + 1)).GetComponent<UISprite>().spriteName = spriteName + subZoneData.forceWeightedList[i];
					}
				}
			}

			// The special drop mark shows when any activity returned for type 3 lists this sub
			// zone's id in its strParam1 arguments.
			bool isSpecialDrop = false;
			List<Activity> activityList = new List<Activity>();

			ActivityTable activityTable = TableManager.GetTable<ActivityTable>();
			List<Activity> activityData = PlayerData.instance.activityMgr.getActivityListByType(3);

			for (int index = 0; index < activityData.Count; index++)
			{
				ActivityRow activityRow = activityTable.GetItem((uint)activityData[index].ID);
				ArgumentDataGroup itemarguDataGroup = new ArgumentDataGroup();
				itemarguDataGroup.SplitArgumentData(activityRow.strParam1);
				if (itemarguDataGroup.Count != 0)
				{
					for (int i = 0; i < itemarguDataGroup.Count; i++)
					{
						if (subZoneData.id == itemarguDataGroup.GetArgumentData(i + 1).ID)
						{
							isSpecialDrop = true;
							break;
						}
					}
				}

			}
			_specialDropObj.SetActive(isSpecialDrop);

			checkShowSweep(subZoneData);
		}

		/// <summary>
		/// Shows how many sweep items the player holds, and enables the sweep button only when
		/// there is at least one.
		/// </summary>
		public bool setSweepItemCount()
		{
			int count = PlayerData.instance.itemMgr.GetItemNum((int)Message.DEFINE.SWEEP_ITEM_ID);
			_itemCount.text = string.Format("x{0}",count);
			_doSweep.GetComponent<UIButton>().isEnabled = count > 0;

			return count > 0;
		}

		/// <summary>
		/// Sweep is offered only for NORMAL, BRANCH and DUNGEON sub zones.
		/// </summary>
		private void checkShowSweep(SubZoneRow subZoneData)
		{
			if (subZoneData.type == (int)SUB_ZONE.type.NORMAL || 
				subZoneData.type == (int)SUB_ZONE.type.BRANCH ||
				subZoneData.type == (int)SUB_ZONE.type.DUNGEON)
			{
				_sweepObj.SetActive(true);
				setSweepItemCount();
			}
			else
			{
				_sweepObj.SetActive(false);
			}
		}


		/// <summary>
		/// Runs after a dungeon completion and when the sweep result closes. Once today's runs
		/// reach the daily maximum, the panel closes and the dungeon list reopens on its remembered
		/// page.
		/// </summary>
		public void checkNowDungeonTimes()
		{
			SubZoneRow row = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)_subZoneID);
			if (row != null && row.type == (int)SUB_ZONE.type.DUNGEON)
			{
				if (PlayerData.instance.dungeonMgr.GetPlayerTimesToday(_subZoneID) >= PlayerData.instance.dungeonMgr.maxTimesPerDay)
				{
					visible = false;
					if (_proc is ProcSelectZone)
					{
						ProcSelectZone parent = _proc as ProcSelectZone;
						parent.showDungeonListWithOriginalPage();
					}
				}
			}
		}
		/// <summary>
		/// One icon per event in hideEvents, resolved through event, drop row and item. Children
		/// without a valid event stay hidden. The grid is disabled so it does not reposition the
		/// icons placed below.
		/// </summary>
		private void SetZoneQuest(SubZoneRow subZoneData)
		{
			GameObject grid = _questObj.transform.Find("grid").gameObject;
			grid.GetComponent<UIGrid>().enabled = false;
			if (string.IsNullOrEmpty(subZoneData.hideEvents))
			{
				grid.SetActive(false);
			}
			else
			{
				grid.SetActive(true);
				//根据关卡信息显示隐藏地图

				string[] strEvents = ToolsHelp.StringToStrArry(subZoneData.hideEvents);
				EventRow eventRow = null;
				DropItemRow dropItenRow = null;
				ItemRow itemRow = null;
				int cellWidth = (int)grid.GetComponent<UIGrid>().cellWidth;
				Queue<Transform> visibleItems = new Queue<Transform>();
				for (int i = 0; i < grid.transform.childCount; i++)
				{
					Transform trans = grid.transform.GetChild(i);
					trans.gameObject.SetActive(false);

					if (i < strEvents.Length)
					{
						eventRow = TableManager.GetItem<EventTable, EventRow>(Convert.ToUInt32(strEvents[i]));
						if (eventRow == null)
						{
							continue;
						}
						dropItenRow = TableManager.GetItem<DropItemTable, DropItemRow>((uint)eventRow.param1);
						if (dropItenRow == null)
						{
							continue;
						}
						itemRow = TableManager.GetItem<ItemTable, ItemRow>((uint)dropItenRow.item1ID);
						if (itemRow == null)
						{
							continue;
						}
						trans.gameObject.SetActive(true);
						visibleItems.Enqueue(trans);
						IconLoader.Instance.loadIcon(itemRow.iconID, trans.Find("icon/Texture_icon").GetComponent<UITexture>());
					}
				}

				// Visible icons are centred. x = cellWidth * (4 - l) / 2 + cellWidth * (remaining
				// - 1), with the first dequeued icon placed furthest right. Example: cellWidth 100
				// and 2 icons give 200 for the first and 100 for the second.
				int l = visibleItems.Count;
				while (visibleItems.Count > 0)
				{
					Vector3 vec3 = new Vector3(cellWidth * (4 - l) * 1f / 2f + cellWidth * (visibleItems.Count - 1), 0);
					visibleItems.Dequeue().localPosition = vec3;
				}
			}
		}

		private void SetItemList(SubZoneRow subZoneData)
		{
			_proc.GetWndClass<UIDropItemListScroll>(DefWndNameID.UI_DROPITEMLIST).UpdateListAll(subZoneData);
		}

		private void SetZoneComplete(SubZoneRow subZoneData)
		{

		}

		/// <summary>
		/// Falls back to deck 0 when the index has no valid deck, makes the deck current and keeps
		/// its ID. Decks from ID 2 use string 855 + (ID - 2), lower IDs use 444, and the label is
		/// formatted with ID + 1. Example: ID 3 uses string 856 with 4. Start is enabled only when
		/// the deck has a member, and the checkmark under TeamN shows for N = ID + 1.
		/// </summary>
		private void SetTeam(int iTeamIdx)
		{
			Deck tDeck = PlayerData.instance.deckMgr.GetValidDeck(iTeamIdx, 1);
			if(tDeck == null)
			{
				tDeck = PlayerData.instance.deckMgr.GetValidDeck(0, 1);
			}
			PlayerData.instance.deckMgr.SetCurrDeckID(tDeck.ID, 1);
			_iTeamIdx = tDeck.ID;

			_teamNameObj.GetComponent<UILabel>().text = string.Format(TableManager.GetString((uint)(tDeck.ID >= 2 ? (855 + (tDeck.ID - 2)) : 444)), tDeck.ID + 1);
			_AllSameForce = true;
			SubZoneRow t = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)_subZoneID);
			for (int i = 0; i < _listHero.Count; i++)
			{
				_AllSameForce &= setupCard(tDeck.GetMember(i), _listHero[i], t == null ? null : t.forceWeightedList);
			}
			_startObj.GetComponent<UIButton>().SetButton(tDeck.GetExistMemberCount() > 0);
			var _points = _teamNameObj.transform.parent.Find("TeamPoint");
			for (int i = 0; i < _points.childCount; i++)
			{
				_points.Find(string.Format("Team{0}/Checkmark", i+1)).gameObject.SetActive((i == tDeck.ID));
			}
		}

		/// <summary>
		/// Every field is reset first because the slot objects are reused. An id of -1 shows a
		/// locked slot, and an id with no PC shows an empty slot. Both return true so they do not
		/// clear AllSameForce. A real card returns whether its force is in the list, or true with
		/// no hint when the list is empty.
		/// </summary>
		private bool setupCard(int UID, GameObject cardObj, List<int> forceList)
		{
			Transform cardTrans = cardObj.transform;

			UITexture _texCard = cardTrans.Find("01_Icon").GetComponent<UITexture>();
			_texCard.gameObject.SetActive(true);
			cardTrans.Find("Label_none").GetComponent<UILabel>().text = TableManager.GetString(829);

			UISprite _spriteForce = cardObj.transform.Find("01_Icon_Property").GetComponent<UISprite>();
			_spriteForce.spriteName = string.Empty;
			UISprite _spriteStar = cardTrans.Find("01_Label_Star/BackGround").GetComponent<UISprite>();
			_spriteStar.spriteName = string.Empty;
			UISprite _spriteClass = cardTrans.Find("01_Icon_Job").GetComponent<UISprite>();
			_spriteClass.spriteName = string.Empty;
			UILabel _labelUID = cardTrans.Find("Label_UID").GetComponent<UILabel>();
			_labelUID.text = string.Empty;
			UILabel labelLv = cardTrans.Find("01_Label_Level/Text").GetComponent<UILabel>();
			labelLv.text = string.Empty;
			labelLv.transform.parent.gameObject.SetActive(false);

			cardTrans.Find("01_Label_Level/title").GetComponent<UILabel>().text = TableManager.GetString(462);
			cardTrans.Find("Sprite_hint").gameObject.SetActive(false);

			if (UID == -1)
			{
				cardTrans.Find("Label_none").gameObject.SetActive(false);
				cardTrans.Find("Sprite_lock").gameObject.SetActive(true);
				_texCard.gameObject.SetActive(false);
				return true;
			}
			PC pc = PlayerData.instance.pcMgr.GetPC((uint)UID);
			if (pc == null)
			{
				cardTrans.Find("Label_none").gameObject.SetActive(true);
				cardTrans.Find("Sprite_lock").gameObject.SetActive(false);
				_texCard.gameObject.SetActive(false);
				return true;
			}

			cardTrans.Find("Label_none").gameObject.SetActive(false);
			cardTrans.Find("Sprite_lock").gameObject.SetActive(false);
			IconLoader.Instance.loadIcon(pc.faceIcon, _texCard);

			_spriteForce.spriteName = string.Format("Property_{0}", pc.force);

			_spriteStar.spriteName = string.Format("star{0}", pc.chaData.starNumber);
			_spriteClass.spriteName = string.Format("profession_{0}", pc.chaData.classID);

			_labelUID.text = gDefines.GameMode == gDefines.eGameMode.Develop ? "NO." + UID.ToString() + "-" + pc.chaData.id : string.Empty;

			labelLv.transform.parent.gameObject.SetActive(true);
			labelLv.text = pc.level.ToString();
			labelLv.color = ToolsHelp.setLevelColor(pc);

			bool isHint = false;
			if (forceList != null && forceList.Count > 0)
			{
				foreach (int ForceId in forceList)
				{
					isHint |= (ForceId == (int)pc.force);
				}
				cardTrans.Find("Sprite_hint").gameObject.SetActive(isHint);
			}
			else
			{
				isHint = true;
				cardTrans.Find("Sprite_hint").gameObject.SetActive(false);
			}
			return isHint;
		}



		/// <summary>
		/// Sweeping needs at least one pass recorded by the dungeon or sub-zone manager, matching
		/// the row's type, and enough energy. The waiting indicator is shown before the request,
		/// and its reply opens the sweep result. In client testing no request is sent.
		/// </summary>
		private void doSweepAction(int subZoneID)
		{
			SubZoneRow row = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)subZoneID);

			bool huaZhiCount = true;
			if (row != null)
			{
				if (row.type == (int)SUB_ZONE.type.DUNGEON)
				{
					var dungeonMgr = PlayerData.instance.dungeonMgr;
					var subzone = dungeonMgr.GetSubZone(row.id);
					if (subzone == null || subzone.passCount <= 0)
						huaZhiCount = false;
				}
				else
				{
					var subZoneMgr = PlayerData.instance.subZoneMgr;
					SubZone subZone = subZoneMgr.GetSubZone(row.id);
					if (subZone == null || subZone.passCount <= 0)
					{
						huaZhiCount = false;
					}
				}
				
			}
			else
			{
				huaZhiCount = false;
			}

			if (!huaZhiCount)
			{
				MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(863));
				return;
			}

			if (PlayerData.instance.ep < row.cost_AP)
			{
				MainBaseBehaviour.procMgr.showErrorMsgBox((int)Result.AP_NOT_ENOUGH);
				return;
			}

			MainBaseBehaviour.procMgr.showWaiting(true);
			if (!Main.Instance.IsClientTesting)
			{
				if (row.type == (int)SUB_ZONE.type.DUNGEON)
				{
					NetRequest.instance.requestSweepDungeon(subZoneID);
				}
				else
				{
					NetRequest.instance.requestSweepSubZone(subZoneID);
				}
			}
		}
	}

	/// <summary>
	/// Drop list beside the info panel. _itemList maps a display index to a pair of item id and a
	/// count of 1.
	/// </summary>
	sealed class UIDropItemListScroll : WndBase
	{
		private UjScrollView _bagSView;
		private Dictionary<int, KeyValuePair<int, int>> _itemList = new Dictionary<int, KeyValuePair<int, int>>();

		public UIDropItemListScroll(ProcBase proc) :
			base(proc)
		{
			_prefabName = "SV_DropitemList";
			_bUIRoot = false;
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			_bagSView = _panelTransform.GetComponent<UjScrollView>();
			_bagSView.InitLink(_panelGameObj, "Item_BagView_drop");
			_bagSView.Reposition();
		}

		/// <summary>
		/// Draws one panel depth above the info panel, so the info window has to exist by this
		/// point.
		/// </summary>
		protected override void V_Create_End()
		{
			_panelGameObj.GetComponent<UIPanel>().depth = _proc.GetWnd(DefWndNameID.UI_SUB_ZONE_INFO).GetPanelGameObj().GetComponent<UIPanel>().depth + 1;
		}

		private void UpdateItem(Transform obj, int index)
		{
			if (index >= _itemList.Count)
			{
				obj.gameObject.SetActive(false);
				return;
			}
			else
			{
				obj.gameObject.SetActive(true);
			}

			KeyDataScript mono = obj.GetComponent<KeyDataScript>();
			if (mono == null)
			{
				mono = obj.gameObject.AddComponent<KeyDataScript>();
			}
			mono.key = index;

			SetItemData(index, obj.gameObject);
		}

		public void SetItemData(int nItemIndex, GameObject item)
		{
			if (nItemIndex < _itemList.Count)
			{
				KeyValuePair<int, int> pair = _itemList[nItemIndex];
				ItemRow row = TableManager.GetItem<ItemTable, ItemRow>((uint)(pair.Key));
				setupItem(row, _itemList[nItemIndex].Value, item);
			}
			
		}

		public void OnSelectItem(int nItemIndex, GameObject item)
		{
			_proc.GetWndClass<UIDropItemInfo>(DefWndNameID.UI_DROPITEMINFO).SetInfo(_itemList[nItemIndex].Key);
		}

		/// <summary>
		/// A click on a row opens its item info. A matched click reports false and any other event
		/// reports true.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool result = true;
			if (NguiEventType.onClick == e.eventType)
			{
				foreach (int key in _bagSView.GetAllKey<int>())
				{
					if (e.fromGameObj.Equals(_bagSView.GetItem(key)))
					{
						OnSelectItem(key, e.fromGameObj);
						result = false;
						break;
					}

				}
			}
			return result;
		}

		/// <summary>
		/// With no treasure group, the list comes from treasure_items. Otherwise a type 3 activity
		/// listing this sub zone replaces the group with its drop row from Params[1], and a later
		/// matching activity overrides an earlier one. All 30 item slots of the drop row are read,
		/// slots without an item row are skipped, and repeats are dropped. Example: slots 5, 5, 7
		/// give index 0 to item 5 and index 1 to item 7.
		/// </summary>
		public void UpdateListAll(SubZoneRow subZoneData)
		{
			_itemList.Clear();
			ItemRow item = null;
			if (subZoneData.treasure_group_ID == 0)
			{
				ArgumentData agrData = null;
				ArgumentDataGroup itemarguDataGroup = new ArgumentDataGroup();
				itemarguDataGroup.SplitArgumentData(subZoneData.treasure_items);

				for (int i = 1; i <= itemarguDataGroup.Count; i++)
				{
					agrData = itemarguDataGroup.GetArgumentData(i);
					item = TableManager.GetItem<ItemTable, ItemRow>((uint)agrData.ID);
					if (item == null)
					{
						continue; //不应该在循环里发生，提取出来避免重复过滤；
					}
					_itemList.Add(_itemList.Count, new KeyValuePair<int, int>(agrData.ID, (int)1));

				}
			}
			else
			{
				bool isSpecialDrop = false;
				int specialDropID = 0;
				List<Activity> activityList = new List<Activity>();

				ActivityTable activityTable = TableManager.GetTable<ActivityTable>();
				activityList = PlayerData.instance.activityMgr.getActivityListByType(3);
				for (int index = 0; index < activityList.Count; index++)
				{
					ActivityRow activityRow = activityTable.GetItem((uint)activityList[index].ID);
					ArgumentDataGroup argumentDatas = new ArgumentDataGroup();
					argumentDatas.SplitArgumentData(activityRow.strParam1);
					if (argumentDatas.Count != 0)
					{
						for (int i = 0; i < argumentDatas.Count; i++)
						{
							if (subZoneData.id == argumentDatas.GetArgumentData(i + 1).ID)
							{
								isSpecialDrop = true;
								specialDropID = (int)argumentDatas.GetArgumentData(i + 1).Params[1];
								break;
							}
						}
					}

				}

				DropItemRow drops = !isSpecialDrop ? TableManager.GetItem<DropItemTable, DropItemRow>((uint)subZoneData.treasure_group_ID) : TableManager.GetItem<DropItemTable, DropItemRow>((uint)specialDropID);
				if (drops == null)
				{
					return; //不应该在循环里发生，提取出来避免重复过滤；
				}

				for (int i = 0; i < 30; ++i)
				{
					item = TableManager.GetItem<ItemTable, ItemRow>((uint)drops.itemIDs(i));
					if (item == null)
					{
						continue; //不应该在循环里发生，提取出来避免重复过滤；
					}
					KeyValuePair<int, int> kv = new KeyValuePair<int, int>(drops.itemIDs(i), 1);
					if(!_itemList.ContainsValue(kv))
						_itemList.Add(_itemList.Count, kv);

				}
			}
			_bagSView.Reposition();
			_bagSView.SetContent(_itemList.Count, UpdateItem);
		}

		/// <summary>
		/// Frame and puzzle overlay take the item's equipment colour, the overlay shows only for
		/// chips, and Develop mode shows the item id.
		/// </summary>
		private void setupItem(ItemRow item, int icount, GameObject itemObj = null)
		{
			if (item == null)
			{
				return;
			}

			Transform tr = itemObj.transform;

			UITexture itemIconTexture = tr.Find("Icon").GetComponent<UITexture>();
			itemIconTexture.enabled = true;
			IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)item.id), itemIconTexture);

			tr.Find("Label_UID").GetComponent<UILabel>().text = gDefines.GameMode == gDefines.eGameMode.Develop ? item.id.ToString() : string.Empty;
			Color colorData = (Color)PlayerData.instance.equipMgr.getEquipColorByItemID(item.id);
			tr.Find("frame").GetComponent<UISprite>().color = colorData;
			bool isPuzzle = item.IsChip();
			Transform puzzleFrame = tr.Find("Puzzle");
			if (puzzleFrame != null)
			{
				puzzleFrame.gameObject.SetActive(isPuzzle);
				if (isPuzzle)
				{
					puzzleFrame.Find("Sprite (puzzle)").GetComponent<UISprite>().color = colorData;
				}
			}

			tr.Find("Sprite_star").GetComponent<UISprite>().spriteName = string.Format("star{0}", item.iStarNumber.ToString());
		}

	}

	/// <summary>
	/// Pop-up with an item's name and help text. It is closed by its button or a background press,
	/// and its tween replays on each show.
	/// </summary>
	sealed class UIDropItemInfo : WndBase
	{
		private UILabel _nameLabel;
		private UILabel _descripLabel;
		private GameObject _bgObj;
		private GameObject _confirmBtn;

		public UIDropItemInfo(ProcBase proc) :
			base(proc)
		{
			_prefabName = "UIBagItemInfo";
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			_nameLabel = _panelTransform.Find("Main/Label_title").GetComponent<UILabel>();
			_descripLabel = _panelTransform.Find("Main/Label_content").GetComponent<UILabel>();
			_bgObj = _panelTransform.Find("BGSprite").gameObject;
			_confirmBtn = _panelTransform.Find("Main/Button_yes").gameObject;
		}

		protected override void V_ProcessLabel()
		{
			SetUILabel("Main/Button_yes/Label", TableManager.GetString(1018));
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool ret = true;

			if (NguiEventType.onClick == e.eventType)
			{
				if (e.fromGameObj.Equals(_confirmBtn))
				{
					visible = false;
					ret = true;
				}
				else
				{
					return ret;
				}
			}
			else if (NguiEventType.onPress == e.eventType && e.fromGameObj.Equals(_bgObj))
			{
				visible = false;
				ret = true;
			}

			return ret;
		}

		protected override void V_postVisible(bool isVisible)
		{
			if (isVisible)
			{
				UITweener ts = _panelTransform.GetComponent<UITweener>();
				if (ts != null)
				{
					ts.ResetToBeginning();
					ts.PlayForward();
				}
			}
		}

		/// <summary>
		/// The description is replaced only when the item has a help string, so otherwise it keeps
		/// the last item's text. When the name row is missing, both labels are cleared.
		/// </summary>
		public void SetInfo(int itemID)
		{
			ItemRow itemInfo = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
			if (itemInfo == null)
			{
				return;
			}

			StringByItemRow str = TableManager.GetItem<StringByItemTable, StringByItemRow>((uint)itemInfo.nameStrID);
			if (str != null)
			{
				_nameLabel.text = str.str;

				if (itemInfo.helpStrID != 0)
					_descripLabel.text = TableManager.getItemHelp((uint)itemInfo.id).Replace(@"\n", "\n");

			}
			else
			{
				_nameLabel.text = string.Empty;
				_descripLabel.text = string.Empty;
			}

			visible = true;
		}
	}

	/// <summary>
	/// Sweep result panel. Closing it also hides the reward list and lets the info panel check
	/// whether today's dungeon runs are used up.
	/// </summary>
	sealed class UISubZoneSweep : WndBase
	{
		private GameObject _closeWnd;

		private UILabel _getExp;
		private UILabel _nowExp;
		private UILabel _nextExp;

		private UILabel _getEp;
		private UILabel _getMoney;

		public UISubZoneSweep(ProcBase proc) :
			base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_prefabName = "UISubZoneSweep";
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			_closeWnd = _panelTransform.Find("Button_cancel").gameObject;

			_getExp = _panelTransform.Find("GetPlayerExp/Label_addexp").GetComponent<UILabel>();
			_nowExp = _panelTransform.Find("GetPlayerExp/abel_playerexp1").GetComponent<UILabel>();
			_nextExp = _panelTransform.Find("GetPlayerExp/abel_playerenextxp").GetComponent<UILabel>();

			_getEp = _panelTransform.Find("getEP/Label_ep").GetComponent<UILabel>();
			_getMoney = _panelTransform.Find("getMoney/Label_money").GetComponent<UILabel>();
		}

		protected override void V_ProcessLabel()
		{
			_panelTransform.Find("title/Label").GetComponent<UILabel>().text = TableManager.GetString(809);
			_panelTransform.Find("GetPlayerExp/Label_title1").GetComponent<UILabel>().text = TableManager.GetString(834);
			_panelTransform.Find("GetPlayerExp/Label_title2").GetComponent<UILabel>().text = TableManager.GetString(65);
		}

		protected override void V_postVisible(bool isVisible)
		{
			
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if (NguiEventType.onClick == e.eventType)
			{
				if (e.fromGameObj.Equals(_closeWnd))
				{
					visible = false;
					MainBaseBehaviour.procMgr.curProc.GetWnd(DefWndNameID.UI_SWEEP_REWARD_LIST).visible = false;
					(_proc as ProcSelectZone)._uiSubZoneInfo.checkNowDungeonTimes();
				}
			}
			return true;
		}

		/// <summary>
		/// A level above originalLv also opens the level-up screen. Progress is counted within the
		/// new level: with a threshold of 1000 at lv, 1500 at lv + 1 and 1200 exp, it shows 200 of
		/// 500. With no next level row, both show 0.
		/// </summary>
		public void showWndBySweep(int originalLv, int lv, int nowExp, int getExp, int getEp, int getMoney)
		{
			visible = true;
			if (lv > originalLv)//等级提升
			{
				MainBaseBehaviour.procMgr.showLevelUpUI(originalLv, lv);
			}
			_getExp.text = getExp.ToString();
			_getMoney.text = getMoney.ToString();
			_getEp.text = getEp.ToString();

			LevelRow nextLv = TableManager.GetItem<LevelTable, LevelRow>((uint)(lv + 1));
			if (nextLv == null)
			{
				_nowExp.text = "0";
				_nextExp.text = "0";
			}
			else
			{
				LevelRow lastLv = TableManager.GetItem<LevelTable, LevelRow>((uint)lv);
				if (lastLv != null)
				{
					_nowExp.text = (PlayerData.instance.exp - lastLv.playerExp).ToString();
					_nextExp.text = (nextLv.playerExp - lastLv.playerExp).ToString();
				}
			}
		}
	}

	/// <summary>
	/// Sweep reward list. _scrollData maps a row index to an item id and _itemData maps an item id
	/// to its count, both filled from the reply's reward object.
	/// </summary>
	sealed class UISweepRewardList : WndBase
	{
		private UjScrollView _ujScrollUI;

		private UILabel _UID;
		private UITexture _itemIcon;
		private UILabel _itemCount;
		private UISprite _starIcon;
		private GameObject _puzzleIcon;
		private UISprite _frame;
		private UISprite _puzzleFrame;

		private Dictionary<int, int> _scrollData = new Dictionary<int, int>();
		private Dictionary<int, int> _itemData = new Dictionary<int, int>();
		private List<UInt32> _idList = new List<UInt32>();

		public UISweepRewardList(ProcBase proc) :
			base(proc)
		{
			_prefabName = "SV_SweepRewardList";
			_bUIRoot = false;
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			_ujScrollUI = _panelGameObj.GetComponent<UjScrollView>();
			_ujScrollUI.InitLink(_panelGameObj, "Item_SweepRewardList");
			_ujScrollUI.Reposition();
		}

		protected override void V_postVisible(bool isVisible)
		{

		}

		protected override void V_ProcessLabel()
		{

		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			return true;
		}

		/// <summary>
		/// Each key of the reward object is an item id and its value a count. Example: {"301": "2"}
		/// gives row 0 for item 301 with count 2.
		/// </summary>
		public void showReward(JsonData json)
		{
			_scrollData.Clear();
			_itemData.Clear();

			int idx = 0;
			foreach (string key in json.Keys)
			{
				_scrollData.Add(idx, Convert.ToInt32(key));
				_itemData.Add(Convert.ToInt32(key), Convert.ToInt32(json[key].ToString()));
				idx++;
			}

			visible = true;
			setScrollView();
		}
		public void setScrollView()
		{
			_idList.Clear();
			for (int i = 0, count = _itemData.Count; i < count; ++i)
			{
				_idList.Add((UInt32)i);
			}
			if (_ujScrollUI != null && _idList != null)
			{
				_ujScrollUI.SetContent(_idList.Count, dynamicUpdateItem);
			}
		}
		private void dynamicUpdateItem(Transform obj, int index)
		{
			GameObject itemObj = obj.gameObject;
			if (index >= _idList.Count)
			{
				itemObj.SetActive(false);
				return;
			}

			itemObj.SetActive(true);

			KeyDataScript mono = obj.GetComponent<KeyDataScript>();
			if (mono == null)
			{
				mono = itemObj.AddComponent<KeyDataScript>();
			}

			UInt32 UID = _idList[index];
			mono.key = (int)UID;

			InitItem(UID, itemObj);
		}
		/// <summary>
		/// The fields set here are overwritten for each row. Stars show for card and coupon items.
		/// A coupon first resolves its exchange row's reward item, whose param1 then gives the card
		/// row for the star count.
		/// </summary>
		private void InitItem(UInt32 UID, GameObject itemObj)
		{
			Transform tr = itemObj.transform;
			_UID = tr.Find("Label_UID").GetComponent<UILabel>();
			_itemIcon = tr.Find("Icon").GetComponent<UITexture>();
			_itemCount = tr.Find("Label_Num").GetComponent<UILabel>();
			_starIcon = tr.Find("Sprite_star").GetComponent<UISprite>();
			_puzzleIcon = tr.Find("Puzzle").gameObject;
			_frame = tr.Find("frame").GetComponent<UISprite>();
			_puzzleFrame = tr.Find("Puzzle/Sprite (puzzle)").GetComponent<UISprite>();

			_itemIcon.CalculateBounds();
			_UID.text = gDefines.GameMode == gDefines.eGameMode.Develop ? UID.ToString() : string.Empty;
			int id = _scrollData[(int)UID];
			IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)id), _itemIcon);
			_itemCount.text = string.Format("{0}", _itemData[id]);
			ItemRow item = TableManager.GetItem<ItemTable, ItemRow>((uint)id);
			bool isPuzzle = item.IsChip();
			_puzzleIcon.SetActive(isPuzzle);
			if (item.type1 == (int)ITEM.type1.PC_CARD || item.type1 == (int)ITEM.type1.ST_COUP)
			{
				_starIcon.gameObject.SetActive(true);
				if (item.type1 == (int)ITEM.type1.ST_COUP)
				{
					ExchangeRow eItem = TableManager.GetItem<ExchangeTable, ExchangeRow>((uint)item.param1);
					item = TableManager.GetItem<ItemTable, ItemRow>((uint)eItem.rewardID);
				}
				GoodGuyRow gCard = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)item.param1);
				_starIcon.spriteName = string.Format("star{0}", gCard.starNumber);
			}
			else
			{
				_starIcon.gameObject.SetActive(false);
			}
			Vector4 colorData = PlayerData.instance.equipMgr.getEquipColorByItemID(id);
			_frame.color = colorData;
			if (isPuzzle)
			{
				_puzzleFrame.color = colorData;
			}
		}
	}

	/// <summary>
	/// Chapter title shown over the book while browsing zones.
	/// </summary>
	sealed class UIZoneTitle : WndBase
	{
		private GameObject _zoneTitleObj;
		private UILabel _labTitle;
		private int _iZoneID = 0;

		public UIZoneTitle(ProcBase proc) :
			base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_prefabName = "UISubZonechapter";
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			_zoneTitleObj = _panelTransform.Find("Map_title/Label").gameObject;
			_labTitle = _zoneTitleObj.GetComponent<UILabel>();
		}

		protected override void V_Create_End()
		{
			SetZoneTitle(0);
		}

		/// <summary>
		/// A zone the controller refuses keeps the default title string. A change of zone plays the
		/// proc's default handler for a drag event, so turning pages is heard once per new zone.
		/// </summary>
		public void SetZoneTitle(int iZoneID)
		{
			string titlename = TableManager.GetString((uint)824);

			if (Main.Instance.zoneDataController.onSelectZone((uint)iZoneID, false) == ZoneDataController.SELECT_ZONE_RESULT.RESULT_OK)
            {
                titlename = TableManager.getZoneName((uint)iZoneID);
			}

			if (_iZoneID != iZoneID)
			{
				_proc.playDefaultSoundHandler(new aNguiEvent(null, NguiEventType.onDrag));
			}

			_iZoneID = iZoneID;
			_labTitle.text = titlename;
		}
	}
}
