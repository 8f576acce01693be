/*
 * NPC sell dialog. SetPara fills the speaker icon and story text, and, when a BuyItemPara is
 * given, the item icon, name and both prices. The Yes and No buttons report the choice through
 * GameFacade.notifyBuyItem and close the window.
 */
using UnityEngine;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class UIBuyItem : WndBase
	{
		//============================================================================
		//public member
		//============================================================================
		public UIBuyItem(ProcBase proc) : base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_pixelPerfect = false;
			_prefabName = "UINpcSell";
		}
		
		protected override void V_Create()
		{
			noBuyBtnObj = _panelTransform.Find("NoBtn").gameObject;
			yesBuyBtnObj = _panelTransform.Find("YesBtn").gameObject;

			Transform t = null;
			
			t = _panelTransform.Find("HeadIcon");
			headIcon = t.GetComponent<UITexture>();
			
			t = _panelTransform.Find("ItemIcon");
			itemIcon = t.GetComponent<UITexture>();
			
			t = _panelTransform.Find("NpcDialog2/Label_itemPrice1");
			fakePriceLabel = t.GetComponent<UILabel>();
			
			t = _panelTransform.Find("NpcDialog2/Label_itemPrice2");
			truePriceLable = t.GetComponent<UILabel>();
			
			t = _panelTransform.Find("NpcDialog2/Label_itemName");
			itemNameLabel = t.GetComponent<UILabel>();
			
			t = _panelTransform.Find("NpcDialog1/Text");
			discriptionLable = t.GetComponent<UILabel>();
		}
		
		protected override void V_ProcessLabel()
		{
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			// Every click returns true, even one on neither button; other event types return
			// false.
			bool ret = true;
			
			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj.Equals(noBuyBtnObj))
				{
					GameFacade.Instance.notifyBuyItem(false);
					visible = false;
				}
				else if(e.fromGameObj.Equals(yesBuyBtnObj))
				{
					GameFacade.Instance.notifyBuyItem(true);
					visible = false;
				}

				return ret;
			}
			
			ret = false;
			return ret;
		}

		protected override bool V_OnPlaySound(aNguiEvent e)
		{
			// Only the No button plays the cancel sound and reports the sound as handled.
			if(e.eventType == NguiEventType.onClick
			   && e.fromGameObj.Equals(noBuyBtnObj))
			{
				UIAudio.Instance.PlaySound(UISound.Cancel);
				return true;
			}

			return false;
		}

		public void SetPara(string headIconName, int discriptionID, BuyItemPara para)
		{
			IconLoader.Instance.loadIcon(headIconName, headIcon);
			discriptionLable.text = TableManager.GetStoryString((uint)discriptionID);

			if(para != null)
			{
				// itemID is resolved through the item table for the icon and the localized name.
				ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>((uint)para.itemID);
				
				IconLoader.Instance.loadIcon(itemData.iconID, itemIcon);
				
				itemNameLabel.text = TableManager.getItemName((uint)itemData.id);
				// Each price line is a table string, " : " and the cost, for example "<label> :
				// 120".
				fakePriceLabel.text = TableManager.GetString(2) + " : " + para.fakeCost;
				truePriceLable.text = TableManager.GetString(3) + " : " + para.trueCost;
			}
		}

		//============================================================================
		//private memeber
		//============================================================================
		private GameObject noBuyBtnObj;
		private GameObject yesBuyBtnObj;
		
		private UITexture headIcon;
		private UITexture itemIcon;
		
		private UILabel discriptionLable;
		private UILabel itemNameLabel;
		private UILabel fakePriceLabel;
		private UILabel truePriceLable;
	}
}
