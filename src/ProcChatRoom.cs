/*
 * Runs the chat room. It owns three message lists (world, guild and whisper), each capped at 50
 * entries. It sends the player's messages one at a time from a queue, and it polls the server for
 * new lines while the panel is visible. Every outgoing request shares the _waitResponse gate, and
 * only the ON_CHAT_ROOM_REPLY handler clears it. That handler merges the reply into the lists,
 * trims them, redraws the active tab through UIChatList and then sends the next queued message.
 * Tab and channel changes come in from UIChatRoomBase and send a new request, and the reply to it
 * does the redraw. Automatic polling stops after 180 seconds without user input, and
 * CheckUpdateAlive restarts it.
 */
using UnityEngine;
using EldaTor;
using System.Collections;
using System.Collections.Generic;

public partial class ProcChatRoom : EldaTor.ProcBase {
	/// <summary>
	/// Tab ids double as the channel type stored in MessageData and as the values of _currentPage.
	/// CheckSendMessage switches on these constants, and RefreshCurrentPage switches on the same
	/// numbers written as literals.
	/// </summary>
	private const int TAB_TYPE_WORLD = 0;
	public const int TAB_TYPE_GUILD = 1;
	private const int TAB_TYPE_WHISPER = 2;
	private const int TAB_TYPE_SHITLIST = 3;

	/// <summary>
	/// Upper bound for each message list; RemoveOverflowMsg trims anything above it.
	/// </summary>
	private const int LIMIT_MESSAGE = 50;


	/// <summary>
	/// One queued outgoing message. Which id fields matter depends on channelType, as chosen in
	/// CheckSendMessage.
	/// </summary>
	public struct MessageData{
		public int channelType;
		public string publicID;
		public string targetID;
		public string guildID;
		public string message;

		public void Setting(int channel, string pID, string tID, string gID, string msg){
			channelType = channel;
			publicID = pID;
			targetID = tID;
			guildID = gID;
			message = msg;
		}
	}

	public delegate void OnWndCloseDel();
	public OnWndCloseDel CB_WndClose;
	private UIChatRoomBase _uiChatRoomBase;
	private UIChatList _uiChatListView;
	/// <summary>
	/// True while a request is outstanding. It blocks both CheckSendMessage and UpdateChatRoomOnAir
	/// until the chat reply handler clears it.
	/// </summary>
	private bool _waitResponse = false;
	/// <summary>
	/// Tick count of the last user interaction; UpdateChatRoomOnAir measures idle time from it.
	/// </summary>
	private long _userControlTime = 0;

	/// <summary>
	/// -1 after destroy and 0 after creation; otherwise one of the TAB_TYPE values.
	/// </summary>
	public int _currentPage = -1;
	public string _privatePID = string.Empty;
	public string _privateName = string.Empty;
	/// <summary>
	/// Channel number kept as text. It is sent as the first argument of the poll requests and
	/// parsed back to a number for the channel label.
	/// </summary>
	public string _currentChannel = "1";
	public List<ChatMsgData> _worldMsgList = new List<ChatMsgData>();
	public List<ChatMsgData> _guildMsgList = new List<ChatMsgData>();
	public List<ChatMsgData> _whisperMsgList = new List<ChatMsgData>();
	public System.DateTime _requesttime = System.DateTime.Now; //! To avoid spamming the request

	private Queue<MessageData> _messageQueue = new Queue<MessageData>();
	
	/// <summary>
	/// Set false by GetChannelMessage so the reply to a channel reload does not light the guild and
	/// whisper tips. The reply handler sets it back to true.
	/// </summary>
	private bool trashFlag = true;

	// proc init...
	protected override void V_Proc_Create()
	{
		bEnableAddWnd = true;
		_uiChatRoomBase = new UIChatRoomBase(this);
		AddWnd( DefWndNameID.UI_CHAT_ROOM, _uiChatRoomBase );

		_uiChatListView = new UIChatList(this);
		AddWnd( DefWndNameID.UI_CHAT_VIEW, _uiChatListView );
		bEnableAddWnd = false;
	}
	protected override void V_Create_End(){
		_uiChatRoomBase.visible = false;
		_uiChatListView.visible = false;
		//subscribe chat net repply signal
		attachNetReplyObserver(Mars.NetReplyCollect.GetReplySubject(eNetCmd.NC_CHAT_REPLY).observer);
		//reset timestamp
		Debug.LogWarning("PlayerPrefs.SetString");
		// Resetting the stored timestamp to "0" makes GetLastTimeStamp return 0 for the first
		// requests after creation.
		PlayerPrefs.SetString("ChatTimeStamp", "0");
		_worldMsgList.Clear();
		_guildMsgList.Clear();
		_whisperMsgList.Clear();
		_currentPage = 0;
	}
	protected override void V_Proc_Destroy(){
		ObserverLinker_Destroy();
		_uiChatRoomBase = null;
		_currentPage = -1;
	}

	/// <summary>
	/// Does nothing until the room panel object exists. Showing marks the user as active and
	/// registers the ChatRoomAutoUpdate callback. Hiding unregisters it, but only if it is
	/// registered.
	/// </summary>
	protected override void V_postVisible(bool bVisible){
		if(_uiChatRoomBase.GetPanelGameObj() != null){
			if(bVisible) {
				_userControlTime = System.DateTime.Now.Ticks;
				Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData("ChatRoomAutoUpdate" , 20.0f , UpdateChatRoomOnAir));
			} else if (Main.Instance.IkContain("ChatRoomAutoUpdate")) {
				Main.Instance.IkUnRegInvoke("ChatRoomAutoUpdate");
			}

			_uiChatRoomBase.visible = bVisible;
			_uiChatListView.visible = bVisible;
		}
	}

	protected override void V_onNetReplySubjectNotify(Mars.Subject suject, eSubjectKind notifyKind, ArrayList args){
		// Hides the waiting indicator shown by ChangePage or GetChannelMessage before any reply is
		// handled.
		MainBaseBehaviour.procMgr.showWaiting(false);
		switch (notifyKind){
			case eSubjectKind.ON_CHAT_ROOM_REPLY:
			{
				// Slots 0 to 2 hold world, guild and whisper lines and each may be null when there
				// is nothing new; slot 3 is optional.
				// Clearing this lets CheckSendMessage below send the next queued message.
				_waitResponse = false;
				// Even an empty reply must release the queue.
				if(args == null) { CheckSendMessage(); return; }
				if(args[0] != null) {
					SettingPublicData(ref _worldMsgList, args[0] as ArrayList);
					RemoveOverflowMsg(ref _worldMsgList);
				}
				if(args[1] != null) {
					if(trashFlag)
						_uiChatRoomBase.ShowGuildToggleTip(true);
					SettingGuildData(ref _guildMsgList, args[1] as ArrayList);
					RemoveOverflowMsg(ref _guildMsgList);
				}
				if(args[2] != null) {
					if(trashFlag)
						_uiChatRoomBase.ShowWhisperToggleTip(true);
					SettingPrivateData(ref _whisperMsgList, args[2] as ArrayList);
					RemoveOverflowMsg(ref _whisperMsgList);
				}
				// A fourth slot equal to "kicked" clears the guild id. If the Guild proc is
				// current, the room hides and switches to Home. Otherwise, if the guild tab is
				// open, the page falls back to world and SetGuildToggle reselects the world
				// toggle.
				if(args.Count > 3 && (string)args[3] == "kicked") {
					PlayerData.instance.guildMgr.guildID = string.Empty;
					if(MainBaseBehaviour.procMgr.curProcID == eProcID.Guild){
						this.visible = false;
						MainBaseBehaviour.procMgr.switchToProc(eProcID.Home);
					} else if(_currentPage == TAB_TYPE_GUILD) {
						_currentPage = 0;
						_uiChatRoomBase.SetGuildToggle();
					}
				}

				trashFlag = true;

				// Runs after all lists are merged. CheckSendMessage then sends the next queued
				// message, and its reply redraws again.
				RefreshCurrentPage();
				CheckSendMessage();
				break;
			}
		}
	}

	/// <summary>
	/// Queues rather than sends, so only one chat request is in flight. The message goes out at
	/// once if nothing is pending.
	/// </summary>
	public void IntergrateSendMessage(int channel, string pid, string tid, string gid, string msg){
		var
		data = new MessageData();
		data.Setting(channel, pid, tid, gid, msg);

		_messageQueue.Enqueue(data);

		CheckSendMessage();
	}
	
	/// <summary>
	/// Sends at most one message per call. Example: two messages queued while a reply is pending
	/// stay queued, and each later reply dequeues and sends one more.
	/// </summary>
	public void CheckSendMessage(){
		if(_waitResponse) return;
		if(_messageQueue.Count <= 0) {
			return;
		}

		var data = _messageQueue.Dequeue();
		_waitResponse = true;
		switch(data.channelType){
			case TAB_TYPE_WORLD:
				NetRequest.instance.requestPublicChat(data.publicID, data.message, GetLastTimeStamp("ChatTimeStamp"));
				break;
			case TAB_TYPE_GUILD:
				NetRequest.instance.requestGuildChat(data.publicID, data.guildID, data.message , GetLastTimeStamp("ChatTimeStamp"));
				break;
			case TAB_TYPE_WHISPER:
				NetRequest.instance.requestPrivateChat(data.targetID, data.message, GetLastTimeStamp("ChatTimeStamp"));
				break;
			// For an unknown channel type the gate is reopened, but the rest of the queue waits
			// for the next call.
			default:
				_waitResponse = false;
				Debug.LogError("Losing channel info from: \n" + data.message);
				break;
		}
	}

	/// <summary>
	/// Throttles requests to one per 5 seconds. Example: with the last request at t = 0 s, a call
	/// at t = 3 s gives 3 &lt; 5, so it only hides the waiting indicator.
	/// </summary>
	public void RequestChatRoomData(){
		var lasttime = new System.TimeSpan(this._requesttime.Ticks);
		var curtime  = new System.TimeSpan(System.DateTime.Now.Ticks);
		if( curtime.Subtract(lasttime).TotalSeconds < 5) {
			MainBaseBehaviour.procMgr.showWaiting(false);
			return;
		}

		this._requesttime = System.DateTime.Now;
		NetRequest.instance.requestPublicChat(_currentChannel, string.Empty, GetLastTimeStamp("ChatTimeStamp"));
	}

	/// <summary>
	/// Renders the list for _currentPage; page 3 and unknown values change nothing. UpdatePage
	/// keeps a reference to the list itself, so later merges into it appear on the next refresh.
	/// </summary>
	public void RefreshCurrentPage() {
		switch(_currentPage){
			case 0:
				_uiChatRoomBase.ShowChatWorld();
				_uiChatListView.UpdatePage(_worldMsgList);
				break;
			case 1:
				_uiChatRoomBase.ShowChatGuild();
				_uiChatListView.UpdatePage(_guildMsgList);
				break;
			case 2:
				_uiChatRoomBase.ShowChatWhisper();
				_uiChatListView.UpdatePage(_whisperMsgList);
				break;
			case 3:
				break;		
		}
	}

	/// <summary>
	/// Only records the page and asks for data; the redraw happens in the reply handler through
	/// RefreshCurrentPage. Re-selecting the current tab sends nothing.
	/// </summary>
	public void ChangePage(int page){
		if(_currentPage == page) return;
		_currentPage = page;
		MainBaseBehaviour.procMgr.showWaiting(true);

		NetRequest.instance.requestPublicChat(_currentChannel, string.Empty, GetLastTimeStamp("ChatTimeStamp"));
	}

	/// <summary>
	/// Each entry is one '_'-separated record. Records with fewer than 8 fields are skipped, and
	/// the rest are appended after the existing entries.
	/// </summary>
	public void SettingPublicData(ref List<ChatMsgData> currentDic, ArrayList stream){
		for(int i = 0; i < stream.Count; i++){
			var splitString = stream[i].ToString().Split('_');
			if(splitString.Length < 8) continue;
			var data = new ChatMsgData(splitString);
			currentDic.Add(data);
		}
	}
	
	public void SettingGuildData(ref List<ChatMsgData> currentDic, ArrayList stream){
		for(int i = 0; i < stream.Count; i++){
			var splitString = stream[i].ToString().Split('_');
			if(splitString.Length < 8) continue;
			var data = new ChatMsgData(splitString);
			currentDic.Add(data);
		}
	}

	/// <summary>
	/// Each entry holds a sender record and a receiver record separated by ';', each split on '_'.
	/// If the sender's field 1 equals the player's pid, the sender's field 2 becomes def string
	/// 9410 and the whisper line is formatted from the receiver's field 2. Otherwise the whisper
	/// line is def string 9409. The row is built from the sender record in both cases.
	/// </summary>
	public void SettingPrivateData(ref List<ChatMsgData> currentDic, ArrayList stream){
		for(int i = 0; i < stream.Count; i++){
			var splitSource = stream[i].ToString().Split(';');
			var splitSender = splitSource[0].Split('_');
			var splitReceiver = splitSource[1].Split('_');
			ChatMsgData data;
			if(splitSender[1].Equals(PlayerData.instance.pid)){
				splitSender[2] = Main.GetDefString(9410);
				data = new ChatMsgData(splitSender);
				data.Whisper = string.Format(Main.GetDefString(9408), splitReceiver[2]);
			}else{
				splitReceiver[2] = splitSender[2];
				data = new ChatMsgData(splitSender);
				data.Whisper = Main.GetDefString(9409);
			}
			currentDic.Add(data);
		}
	}

	/// <summary>
	/// Drops the oldest entries from the front. Example: 65 entries gives removeBase 15, leaving
	/// the last 50.
	/// </summary>
	public void RemoveOverflowMsg(ref List<ChatMsgData> currentDic){
		if(currentDic.Count <= LIMIT_MESSAGE) return;
		var removeBase = currentDic.Count - LIMIT_MESSAGE;
		currentDic.RemoveRange(0, removeBase);
	}

	/// <summary>
	/// Returns 0 when the key is missing; otherwise it parses the stored text with int.Parse.
	/// </summary>
	public int GetLastTimeStamp(string tag){
		Debug.LogWarning("GetLastTimeStamp");
		if(!PlayerPrefs.HasKey(tag)) return 0;
		else{
			var time = PlayerPrefs.GetString(tag);
			Debug.Log("GetLastTimeStamp: time = " + time);
			return int.Parse(time);
		}
	}

	public void CloseChatRoom(){
		visible = false;
		_uiChatRoomBase.GetPanelGameObj().SetActive(false);
		_uiChatListView.GetPanelGameObj().SetActive(false);
		if(CB_WndClose != null) CB_WndClose();
	}

	public void ShowInfoWnd(bool bVisible, ChatMsgData data = null) {
		_uiChatRoomBase.ShowInfoWnd(bVisible, data);
	}

	public void UpdateChatRoomOnAir(object arg) {
		if(_waitResponse) return;
		// A tick is 100 ns, so dividing by 10,000,000 gives whole seconds.
		var ellapseSec = (System.DateTime.Now.Ticks - _userControlTime)/10000000; //change to second, minus seconds
		// Polls only if the user acted within the last 180 seconds. After that the callback
		// unregisters itself until CheckUpdateAlive restores it.
		if(ellapseSec < 180){
			_waitResponse = true;
			Debug.LogWarning("UpdateChatRoomOnAir");
			var time = PlayerPrefs.GetString("ChatTimeStamp");
			NetRequest.instance.requestPublicChat(_currentChannel, string.Empty, int.Parse(time));
		}
		else {
			Main.Instance.IkUnRegInvoke("ChatRoomAutoUpdate");
		}
	}

	/// <summary>
	/// Called after handled clicks, and only while the room panel is active. It refreshes the
	/// activity time and re-registers polling if idle time had stopped it.
	/// </summary>
	public void CheckUpdateAlive(){
		if(!_uiChatRoomBase.GetPanelGameObj().activeSelf) return;
		_userControlTime = System.DateTime.Now.Ticks;
		if(!Main.Instance.IkContain("ChatRoomAutoUpdate"))
			Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData("ChatRoomAutoUpdate" , 20.0f , UpdateChatRoomOnAir));
	}

	/// <summary>
	/// Used for a channel switch: clears all three lists and requests with timestamp 0 instead of
	/// the stored one.
	/// </summary>
	public void GetChannelMessage(){
		_worldMsgList.Clear();
		_guildMsgList.Clear();
		_whisperMsgList.Clear();
		trashFlag = false;
		NetRequest.instance.requestPublicChat(_currentChannel, string.Empty, 0);
		MainBaseBehaviour.procMgr.showWaiting(true);
	}

	/// <summary>
	/// Returns true, after showing a message box, when the filter table flags the message. With no
	/// table loaded, nothing is filtered.
	/// </summary>
	public bool CheckBadWords(string message){
		var flag = false;
        BadWordFilterTable badWordTable = TableManager.GetTable<BadWordFilterTable>();
		if (badWordTable != null)
        {
            if (badWordTable.isBadWord(message))
            {
				MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(64));
                flag = true;
            }
        }
		return flag;
	}

	public void setPrivateMsgInfo(string pid, string name){
		_uiChatRoomBase.setPrivateMsgInfo(pid, name);
	}
}
