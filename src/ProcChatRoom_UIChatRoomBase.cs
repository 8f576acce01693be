/*
 * Drives the chat room panel: three tab toggles, one input per tab, a sender info popup and a
 * channel picker. V_Create binds every widget by path, so the prefab layout must match those
 * paths. V_OnNguiWndEvent routes clicks to ProcChatRoom as tab changes, queued sends and channel
 * reloads. Every handled click except a channel choice ends in CheckUpdateAlive, which keeps
 * polling alive. whisperData remembers the sender picked in the info popup and feeds the whisper
 * target label and the Whisper and Invite buttons.
 */
using UnityEngine;
using EldaTor;

public partial class ProcChatRoom : ProcBase {
	public class UIChatRoomBase : WndBase {

		//--- Widget
		private GameObject _worldToggleBtn	= null;
		private GameObject _guildToggleBtn = null;
		private GameObject _whisperToggleBtn = null;
		private GameObject _sendMessageBtn = null;
		private GameObject _closeWndBtn = null;
		private GameObject _channelBtn = null;
		private GameObject _guildTipShow = null;
		private GameObject _whisperTipShow = null;
		private UIToggle _guildToggle = null;
		private UIToggle _whisperToggle = null;

		private GameObject _chatInputWorld = null;
		private GameObject _chatInputGuild = null;
		private GameObject _chatInput1By1 = null;
		private UIInput _inputWorld = null;
		private UIInput _inputGuild = null;
		private UIInput _input1By1 = null;
		private UILabel _chatTarget = null;
		private UILabel _txtCurrenChannel = null;

		/// <summary>
		/// Sender chosen from the list or set by setPrivateMsgInfo; null when no one is selected.
		/// </summary>
		private ChatMsgData whisperData = null;
		private GameObject _wndCRInfo = null;
		private GameObject _wndCRInfo_Close = null;
		private GameObject _wndCRInfo_Whisper = null;
		private GameObject _wndCRInfo_Shit = null;
		private GameObject _wndCRInfo_Invite = null;
		private UILabel _wndCRInfo_TeamNameTXT = null;
		private UILabel _wndCRInfo_PlayerLVTXT = null;
		private UILabel _wndCRInfo_GuildNameTXT = null;

		private GameObject _wndChannelShow = null;
		private GameObject _wndChannel_Close = null;

		//---
		private ProcChatRoom _procChatRoom;

		public UIChatRoomBase(ProcBase proc) : base(proc) {
			_prefabName		= "UIChatRoom";
			_pixelPerfect	= false;
		}

		/// <summary>
		/// Every method below dereferences these fields, including _procChatRoom, which is assigned
		/// here rather than in the constructor.
		/// </summary>
		protected override void V_Create() {
			_worldToggleBtn	= _panelTransform.FindChild("Main/Toggle_World").gameObject;
			_guildToggleBtn	= _panelTransform.FindChild("Main/Toggle_Guild").gameObject;
			_whisperToggleBtn = _panelTransform.FindChild("Main/Toggle_PrivateChat").gameObject;
			_sendMessageBtn	= _panelTransform.FindChild("Main/Btn_Sent").gameObject;
			_closeWndBtn	= _panelTransform.FindChild("Main/Button_cancel").gameObject;
			_channelBtn		= _panelTransform.FindChild("Main/Btn_Channel").gameObject;
			
			_guildTipShow	= _guildToggleBtn.transform.Find("Show").gameObject;
			_whisperTipShow	= _whisperToggleBtn.transform.FindChild("Show").gameObject;

			_guildToggle	= _guildToggleBtn.GetComponent<UIToggle>();
			_whisperToggle	= _whisperToggleBtn.GetComponent<UIToggle>();

			_chatInputWorld	= _panelTransform.FindChild("Main/ChatInput").gameObject; 
			_chatInputGuild	= _panelTransform.FindChild("Main/ChatInput_Guild").gameObject; 
			_chatInput1By1	= _panelTransform.FindChild("Main/ChatInput_1by1").gameObject; 
			_inputWorld		= _chatInputWorld.GetComponent<UIInput>(); 
			_inputGuild		= _chatInputGuild.GetComponent<UIInput>(); 
			_input1By1		= _chatInput1By1.GetComponent<UIInput>(); 
			_chatTarget		= _panelTransform.FindChild("Main/ChatInput_1by1/Label_PlayerName").GetComponent<UILabel>();
			_txtCurrenChannel = _channelBtn.transform.FindChild("Label").GetComponent<UILabel>();
			_wndCRInfo		= _panelTransform.FindChild("ChatRoomInfo").gameObject;
			_wndCRInfo_Close = _wndCRInfo.transform.FindChild("Button_cancel").gameObject;
			_wndCRInfo_Whisper = _wndCRInfo.transform.FindChild("Btn_SentPrivateChat").gameObject;
			_wndCRInfo_Shit = _wndCRInfo.transform.FindChild("Btn_SendBlackList").gameObject;
			_wndCRInfo_Invite = _wndCRInfo.transform.FindChild("Btn_invite").gameObject;
			_wndCRInfo_TeamNameTXT = _wndCRInfo.transform.FindChild("Info/Label_TeamName").GetComponent<UILabel>();
			_wndCRInfo_PlayerLVTXT = _wndCRInfo.transform.FindChild("Info/Label_PlayerLevel").GetComponent<UILabel>();
			_wndCRInfo_GuildNameTXT = _wndCRInfo.transform.FindChild("Info/Label_PlayeGuild").GetComponent<UILabel>();

			_wndChannelShow	= _panelTransform.FindChild("ChatChannelList").gameObject;
			_wndChannel_Close = _wndChannelShow.transform.FindChild("Button_cancel").gameObject;
			_procChatRoom = proc as ProcChatRoom;
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e) {
			// Stays false for non-click events and unknown clicks; unknown clicks return early
			// without calling CheckUpdateAlive.
			bool bResult = false;
			if (e.eventType == NguiEventType.onClick) {
				if(e.fromGameObj.Equals(_worldToggleBtn)){
					_procChatRoom.ChangePage(ProcChatRoom.TAB_TYPE_WORLD);
				}else if(e.fromGameObj.Equals(_guildToggleBtn)){
					// Without a guild the click is refused, and SetGuildToggle puts the toggles
					// back to the current page.
					if(PlayerData.instance.guildMgr.guildID == string.Empty){
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, Main.GetDefString(9405));
						SetGuildToggle();
					}else{
						_guildTipShow.SetActive(false);
						_procChatRoom.ChangePage(ProcChatRoom.TAB_TYPE_GUILD);
					}
				}else if(e.fromGameObj.Equals(_whisperToggleBtn)){
					_whisperTipShow.SetActive(false);
					_procChatRoom.ChangePage(ProcChatRoom.TAB_TYPE_WHISPER);
				}else if(e.fromGameObj.Equals(_sendMessageBtn)){
					// Each tab sends its own input. Empty or filtered text is dropped without
					// clearing the box. _currentPage doubles as the channel type.
					switch(_procChatRoom._currentPage){
						case ProcChatRoom.TAB_TYPE_WORLD:
							var worldText = _inputWorld.value;
							if (string.IsNullOrEmpty(worldText)) {
								break;
							}
							if(_procChatRoom.CheckBadWords(worldText)) break;
							_procChatRoom.IntergrateSendMessage(_procChatRoom._currentPage, _procChatRoom._currentChannel, string.Empty, string.Empty, _inputWorld.value);
							_inputWorld.value = string.Empty;
							break;
						case ProcChatRoom.TAB_TYPE_GUILD:
							var guildText = _inputGuild.value;
							if (string.IsNullOrEmpty(guildText)) {
								break;
							}
							if(_procChatRoom.CheckBadWords(guildText)) break;
							_procChatRoom.IntergrateSendMessage(_procChatRoom._currentPage, _procChatRoom._currentChannel, string.Empty, PlayerData.instance.guildMgr.guildID, _inputGuild.value);
							_inputGuild.value = string.Empty;
							break;
						case ProcChatRoom.TAB_TYPE_WHISPER:
							var whisperText = _input1By1.value;
							if (string.IsNullOrEmpty(whisperText)) {
								break;
							}
							if(_procChatRoom.CheckBadWords(whisperText)) break;
							// Needs a target chosen through the info popup or setPrivateMsgInfo;
							// the public id argument is fixed to "1".
							if(_procChatRoom._privatePID == null || _procChatRoom._privatePID.Length <= 0) break;
							_procChatRoom.IntergrateSendMessage(_procChatRoom._currentPage, "1", _procChatRoom._privatePID, string.Empty, _input1By1.value);
							_input1By1.value = string.Empty;
							break;
					}
				}else if(e.fromGameObj.Equals(_closeWndBtn)){
					_procChatRoom.CloseChatRoom();
				}else if(e.fromGameObj.Equals(_wndCRInfo_Close)){
					// Only closing, blacklisting and inviting clear the selected sender; Whisper
					// keeps it so ShowChatWhisper can show the name.
					whisperData = null;
					ShowInfoWnd(false, null);
				}else if(e.fromGameObj.Equals(_wndCRInfo_Whisper)){
					ShowInfoWnd(false, null);
					_whisperToggle.value = true;
					// Copies the selected sender into the proc before ChangePage, so the whisper
					// tab targets that sender.
					_procChatRoom._privatePID = whisperData.PID;
					_procChatRoom._privateName = whisperData.Team;
					_procChatRoom.ChangePage(ProcChatRoom.TAB_TYPE_WHISPER);
					_chatTarget.text = whisperData.Team;
				}else if(e.fromGameObj.Equals(_wndCRInfo_Shit)){
					whisperData = null;
					ShowInfoWnd(false, null);
				}else if(e.fromGameObj.Equals(_wndCRInfo_Invite)){
					// Sends an invite to the selected sender, then clears the selection.
					NetRequest.instance.requestInviteFriend(whisperData.PID);
					MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(762));
					whisperData = null;
					ShowInfoWnd(false, null);
				}else if(e.fromGameObj.Equals(_channelBtn)){
					_wndChannelShow.SetActive(true);
				}else if(e.fromGameObj.name.Contains("Btn_Channel_")){
					var channel = e.fromGameObj.GetComponent<KeyDataScript>();
					if(channel != null) {
						var usedTag = uint.Parse(channel.key.ToString());
						_txtCurrenChannel.text = TableManager.GetString(9411 + usedTag);
						_wndChannelShow.SetActive(false);
						_procChatRoom._currentChannel = usedTag.ToString();
						_procChatRoom.GetChannelMessage();
						return true;
					}
				}else if(e.fromGameObj.Equals(_wndChannel_Close)){
					_wndChannelShow.SetActive(false);
				}else return bResult;
				bResult = true;
			}
			
			if(bResult) _procChatRoom.CheckUpdateAlive();
			return bResult;
		}

		protected override void V_ProcessLabel() {
			SetUILabel("Main/Toggle_World/Label", TableManager.GetString(9401));
			SetUILabel("Main/Toggle_Guild/Label", TableManager.GetString(9402));
			SetUILabel("Main/Toggle_PrivateChat/Label", TableManager.GetString(9403));
			SetUILabel("Main/Btn_Sent/Label", TableManager.GetString(9404));
			SetUILabel("Main/ChatInput_1by1/Label", TableManager.GetString(9411));
			SetUILabel("Main/ChatInput_Guild/Label", TableManager.GetString(9411));
			SetUILabel("Main/ChatInput/Label", TableManager.GetString(9411));
			// _currentChannel must parse as an unsigned number here.
			SetUILabel("Main/Btn_Channel/Label", TableManager.GetString(9411 + uint.Parse(_procChatRoom._currentChannel)));
			// Labels five channel entries, Btn_Channel_1 to Btn_Channel_5, with strings 9412 to
			// 9416.
			for(uint i=0;i<5;i++){
				SetUILabel("ChatChannelList/Grid/Btn_Channel_" + (i + 1) + "/Label", TableManager.GetString(9412 + i));
			}
			SetUILabel("ChatRoomInfo/Btn_SentPrivateChat/Label", TableManager.GetString(9403));
			SetUILabel("ChatRoomInfo/Btn_invite/Label", TableManager.GetString(9418));
		}

		/// <summary>
		/// On show, this closes the popup, hides the tips and syncs the toggles when opened from
		/// the Guild proc. It then requests data, which RequestChatRoomData may skip under its
		/// 5-second throttle.
		/// </summary>
		protected override void V_postVisible(bool isVisible){
			if(isVisible) {
				_panelGameObj.SetActive(true);
				ShowInfoWnd(false, null);
				ShowWhisperToggleTip(false);
				ShowGuildToggleTip(false);
				if (MainBaseBehaviour.procMgr.curProcID == eProcID.Guild) SetGuildToggle();
				_procChatRoom.RequestChatRoomData();
			}
		}

		/// <summary>
		/// Does nothing when the popup is already in the requested state, so another row clicked
		/// while it is open does not replace whisperData. Opening requires non-null data, and the
		/// guild name line is always hidden.
		/// </summary>
		public void ShowInfoWnd(bool bVisible, ChatMsgData data){
			if(_wndCRInfo.activeSelf == bVisible) return;
			_wndCRInfo.SetActive(bVisible);
			if(bVisible){
				whisperData = data;
				_wndCRInfo_TeamNameTXT.text = "Name: " + data.Team;
				_wndCRInfo_PlayerLVTXT.text = "Level: " + data.TeamLV;
				_wndCRInfo_GuildNameTXT.gameObject.SetActive(false);
			}	
		} 
		/// <summary>
		/// A tip is never shown on the toggle that is already selected.
		/// </summary>
		public void ShowWhisperToggleTip(bool bVisible){
			if(_whisperToggle.value) _whisperTipShow.SetActive(false);
			else _whisperTipShow.SetActive(bVisible);
		}
		public void ShowGuildToggleTip(bool bVisible){
			if(_guildToggle.value) _guildTipShow.SetActive(false);
			else _guildTipShow.SetActive(bVisible);
		}
		public void ShowChatWorld() {
			_chatInputWorld.SetActive(true);
			_channelBtn.SetActive(true);
			_chatInputGuild.SetActive(false);
			_chatInput1By1.SetActive(false);
		}

		public void ShowChatGuild() {
			_chatInputWorld.SetActive(false);
			_channelBtn.SetActive(false);
			_chatInputGuild.SetActive(true);
			_chatInput1By1.SetActive(false);
		}

		/// <summary>
		/// The target label falls back to string 9417 when no sender is selected.
		/// </summary>
		public void ShowChatWhisper() {
			_chatInput1By1.SetActive(true);
			if (whisperData != null) { 
				_chatTarget.text = whisperData.Team; 
			} else { 
				_chatTarget.text = TableManager.GetString(9417); 
			}
			_chatInputGuild.SetActive(false);
			_chatInputWorld.SetActive(false);
			_channelBtn.SetActive(false); 
		}

		/// <summary>
		/// Makes the toggles match _currentPage; any page other than guild or whisper selects
		/// world.
		/// </summary>
		public void SetGuildToggle(){
			if(_procChatRoom._currentPage == ProcChatRoom.TAB_TYPE_GUILD){
				_worldToggleBtn.GetComponent<UIToggle>().value = false;
				_guildToggleBtn.GetComponent<UIToggle>().value = true;
				_whisperToggleBtn.GetComponent<UIToggle>().value = false;
			}else if(_procChatRoom._currentPage == ProcChatRoom.TAB_TYPE_WHISPER){
				_worldToggleBtn.GetComponent<UIToggle>().value = false;
				_guildToggleBtn.GetComponent<UIToggle>().value = false;
				_whisperToggleBtn.GetComponent<UIToggle>().value = true;
			}else{
				_worldToggleBtn.GetComponent<UIToggle>().value = true;
				_guildToggleBtn.GetComponent<UIToggle>().value = false;
				_whisperToggleBtn.GetComponent<UIToggle>().value = false;
			}
		}

		/// <summary>
		/// Presets a whisper target from outside the list, using only PID and Team; it does not
		/// switch tabs.
		/// </summary>
		public void setPrivateMsgInfo(string pid, string name){
			var chatMsgData = new ChatMsgData();
			chatMsgData.PID = pid;
			chatMsgData.Team = name;
			whisperData = chatMsgData;
			_procChatRoom._privatePID = pid;
			_procChatRoom._privateName = name;
			_chatTarget.text = name;
		}
	}
}
