/*
 * Shows the selected message list in a recycled scroll view and turns clicks on a row's hero icon
 * into the sender info popup. UpdatePage stores the list passed in by ProcChatRoom and asks the
 * scroll view for one item per entry. UpdateMessage fills each item in reverse order and writes
 * the list index into its KeyDataScript. The click handler reads that index back to find the
 * message.
 */
using UnityEngine;
using EldaTor;
using System.Collections.Generic;

public partial class ProcChatRoom : ProcBase {
	private sealed class UIChatList : WndBase {
		/// <summary>
		/// Holds the same list object as the proc's tab list, not a copy, so the indexes stored in
		/// items refer to it.
		/// </summary>
		private List<ChatMsgData> currentDic = new List<ChatMsgData>();
		//---
		private ProcChatRoom _procChatRoom;
		private GameObject _background;
		private UjScrollView _scrollUI;
		//---


		public UIChatList(ProcBase proc) : base(proc) {
			_prefabName = "UIChatRoomList";
			_procChatRoom = proc as ProcChatRoom;
			_pixelPerfect = false;
		}

		protected override void V_Create() {
			_background = _panelGameObj.transform.FindChild("_background").gameObject;
			_scrollUI = _panelGameObj.GetComponent<UjScrollView>();

			_scrollUI.InitLink(_panelGameObj, "Item_ChatRoomList");
			_scrollUI.Reposition(null);
			visible = true;
		}


		// release resources
		protected override void V_Destroy() { 
		}

		// Process the text about this Window
		protected override void V_ProcessLabel() { 
		}

		/// <summary>
		/// A click on HeroView is resolved through the KeyDataScript on its parent item. Clicking
		/// one's own message shows a notice instead of the info popup.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e) {
			//---
			bool bResult = true;
			if (e.eventType == NguiEventType.onClick){
				if(e.fromGameObj.name.Equals("HeroView")){
					var itemObj = e.fromGameObj.transform.parent.gameObject;
					var keydata = itemObj.GetComponent<KeyDataScript>();
					if(keydata != null) {
						var index = keydata.key;
						var data = currentDic[index];
						if(data.PID.Equals(PlayerData.instance.pid)){
							MainBaseBehaviour.procMgr.showMsgBox(string.Empty, Main.GetDefString(9407));
						}else{
							_procChatRoom.ShowInfoWnd(true, data);
						}
						return true;
					}
				}
			}

			return bResult;
		}

		//! Just for implement must turn this function
		protected override void V_postVisible(bool isVisible) {
		}

		/// <summary>
		/// _background is hidden as soon as any page is set, even an empty one.
		/// </summary>
		public void UpdatePage(List<ChatMsgData> nowDic){
			currentDic = nowDic;
			_scrollUI.SetContent( currentDic.Count , new UjScrollView.OnItemUpdate(UpdateMessage), false);
			_background.SetActive(false);
		}

		/// <summary>
		/// Index 0 is drawn from the end of the list. Example: with 50 entries, index 0 shows entry
		/// 49 and index 49 shows entry 0. Indexes past the end hide the item.
		/// </summary>
		private void UpdateMessage(Transform obj, int index){
			if(index >= currentDic.Count){
				obj.gameObject.SetActive(false);
				return;
			}else obj.gameObject.SetActive(true);
			var keyData = obj.GetComponent<KeyDataScript>();
			if(keyData == null){
				keyData = obj.gameObject.AddComponent<KeyDataScript>();
			}
			var dataIndex = currentDic.Count - index - 1;
			keyData.key = dataIndex;
			keyData.stringKey = currentDic[dataIndex].PID;
			setupSupport(currentDic[dataIndex], obj.gameObject);
		}

		private void setupSupport(ChatMsgData msgData, GameObject messageObj){
			if(msgData == null) return;
			var messageObjTrans		= messageObj.transform;
			var heroItemObj = messageObjTrans.FindChild("HeroView").GetComponent<HeroListItem>();
			// The player id is shown only in Develop game mode.
			heroItemObj.uIDLabel.text = gDefines.GameMode == gDefines.eGameMode.Develop? msgData.PID : string.Empty;

			heroItemObj.iconProperty.spriteName = string.Format("Property_{0}", msgData.Property);

			// LeaderID must parse as an unsigned number. When no row matches, the class and star
			// sprites fall back to 0.
			var leaderJobObj = TableManager.GetItem<GoodGuyTable, GoodGuyRow>(uint.Parse(msgData.LeaderID));
			heroItemObj.jobSprite.spriteName = string.Format("profession_{0}", leaderJobObj == null ? 0 : leaderJobObj.classID);
			heroItemObj.starBG.spriteName = string.Format("star{0}", leaderJobObj == null ? 0 : leaderJobObj.starNumber);
			heroItemObj.icon.enabled = true;
			IconLoader.Instance.loadIcon( TableManager.getCardIcon(uint.Parse(msgData.LeaderID)) , heroItemObj.icon );
			heroItemObj.mask.gameObject.SetActive(false);

			heroItemObj.levelLabel.text = msgData.LeaderLV;
			
			messageObjTrans.FindChild("Label_TeamName").GetComponent<UILabel>().text = msgData.Team;
			
			var field1by1	= messageObjTrans.FindChild("1by1").gameObject;
			// The whisper line is shown only for rows where SettingPrivateData filled it.
			if(string.IsNullOrEmpty(msgData.Whisper)) {
				field1by1.SetActive(false);
			}else{
				field1by1.SetActive(true);
				field1by1.transform.FindChild("Label_Chat").GetComponent<UILabel>().text = msgData.Whisper;
			}
			
			messageObjTrans.FindChild("Label_PlayerLv").GetComponent<UILabel>().text = string.Format(TableManager.GetString(1002), msgData.TeamLV);
			
			heroItemObj.upgradeLabel.gameObject.SetActive(false);

			messageObjTrans.FindChild("Label_Chat").GetComponent<UILabel>().text = msgData.Message;

			// MsgTime is divided by 10 and offset by 1400000000 seconds from the Unix epoch in
			// UTC, then shown in local time. Example: "20" gives 1400000002 seconds after the
			// epoch.
			System.DateTime time = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
			time = time.AddSeconds((System.Int64.Parse(msgData.MsgTime) / 10) + 1400000000);
			messageObjTrans.Find("Label_Time").GetComponent<UILabel>().text = time.ToLocalTime().ToString(); 
		}
	}
}
