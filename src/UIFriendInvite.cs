/*
 * Friend-invite prompt. SetPara fills the friend's name and face icon, and Yes, No or the back
 * button report the answer through GameFacade.notifyInviteFriend and close the window.
 */
using UnityEngine;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class UIFriendInvite : WndBase
	{
		//============================================================================
		//public member
		//============================================================================
		public UIFriendInvite(ProcBase proc) : base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_pixelPerfect = false;
			_prefabName = "UIFriendInvite";
		}
		
		protected override void V_Create()
		{
			// Children are found by absolute scene path, so the panel must be instantiated as
			// UIFriendInvite(Clone) under this exact root hierarchy.
			string rootPath = "_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Center/UIFriendInvite(Clone)/";
			noBtnObj = GameObject.Find(rootPath + "NoBtn");
			yesBtnObj = GameObject.Find(rootPath + "YesBtn");
			
			GameObject labelObj = GameObject.Find(rootPath + "NpcDialog1/Text");
			friendNameLabel = labelObj.GetComponent<UILabel>();
			
			GameObject iconObj = GameObject.Find(rootPath + "HeadIcon");
			friendIcon = iconObj.GetComponent<UITexture>();
		}
		
		protected override void V_ProcessLabel()
		{
			SetUILabel("NpcDialog2/Text", TableManager.GetString(836));
			SetUILabel("YesBtn/Label", TableManager.GetString(841));
		}
		
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool ret = true;
			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj.Equals(noBtnObj))
				{
					GameFacade.Instance.notifyInviteFriend(false);
					visible = false;
				}
				else if(e.fromGameObj.Equals(yesBtnObj))
				{
					GameFacade.Instance.notifyInviteFriend(true);
					visible = false;
				}
				
				return ret;
			}
			
			ret = false;
			return ret;
		}

		/// <summary>
		/// Back counts as declining.
		/// </summary>
		public void HandleRetureInput()
		{
			GameFacade.Instance.notifyInviteFriend(false);
			visible = false;
		}
		
		/// <summary>
		/// Returns without change for a null para or an empty pid. The face icon comes from the
		/// card's GoodGuy row through its model row; a missing row logs and leaves the window
		/// unchanged.
		/// </summary>
		public void SetPara(InviteFriendPara para)
		{
			if(para == null)
			{
				return;
			}
			
			if(string.IsNullOrEmpty(para.pid))
			{
				return;
			}
			
			GoodGuyRow cardData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)para.cardID);
			if(cardData == null)
			{
				Debug.LogWarning("cardData == null in UIFriendInvite " + para.cardID);
				return;
			}
			
			ModelRow modelData = TableManager.GetItem<ModelTable, ModelRow>((uint)cardData.modelID);
			if(modelData == null)
			{
				Debug.LogWarning("modelData == null in UIFriendInvite " + cardData.modelID);
				return;
			}
			
			SetPara(para.nickname, modelData.faceIcon);
		}
		
		public void SetPara(string nickname, string iconName)
		{
			friendNameLabel.text = nickname;
			IconLoader.Instance.loadIcon(iconName, friendIcon);
		}
		
		//============================================================================
		//private memeber
		//============================================================================
		private UILabel friendNameLabel;
		private UITexture friendIcon;
		
		private GameObject noBtnObj;
		private GameObject yesBtnObj;
	}
}
