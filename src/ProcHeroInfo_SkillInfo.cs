/*
 * Two nested windows of ProcHeroInfo handle one skill of the hero whose id is in
 * PlayerData.instance.passID. UISkillInfo shows the skill's icon, star colours, level, exp percent
 * and extraction cost, and switches among the info, remove and item-remove panels. It hands off to
 * the owning proc for level-up, learning, revolution and the remove effect. UISkillLevelUp lets
 * the player pick counts of six exp items and predicts the resulting level and money cost before
 * sending a request. Each window must be filled (RefreshSkillInfo, initInfo) before its buttons
 * are used, because the click handlers read the skill id, type and slot stored there.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using EldaTor;

public partial class ProcHeroInfo : EldaTor.ProcBase
{
	private sealed partial class UISkillInfo : WndBase
	{
		/// <summary>
		/// Caches every widget once by its path under _panelTransform. Transform.Find returns null
		/// for a missing path, so the chained .gameObject or GetComponent would throw; the prefab
		/// must keep these exact names.
		/// </summary>
		protected override void V_Create()
		{
			// Cast with `as`, so this is null if the owning proc is not a ProcHeroInfo; the click
			// handlers and RefreshSkillInfo call through it.
			_procHeroInfo = proc as ProcHeroInfo;
			_removeCtrlObj = _panelTransform.Find("Main/Remove").gameObject;
			_infoCtrlObj = _panelTransform.Find("Main/Info").gameObject;
			_skillCtrlObj = _panelTransform.Find("Main/Skill").gameObject;
			// These three button groups are mutually exclusive. RefreshSkillInfo shows 2btn for
			// acquired slots, 1btn for inherent slots and 1btn_Assembly for combo skills.
			_acquiredCtrlObj = _panelTransform.Find("Main/Info/2btn").gameObject;
			_inherentCtrlObj = _panelTransform.Find("Main/Info/1btn").gameObject;
			_comboCtrlObj = _panelTransform.Find("Main/Info/1btn_Assembly").gameObject;
			_scrollCtrlObj = _panelTransform.Find("SV_label").gameObject;
			_powerremoveCtrlObj = _panelTransform.Find("Main/RemoveAdvance").gameObject;

			_skillName = _panelTransform.Find("Main/Skill/skillNameLabel").GetComponent<UILabel>();
			_lvInfo = _panelTransform.Find("Main/Skill/Label_Lv").GetComponent<UILabel>();
			_skillIcon = _panelTransform.Find("Main/Skill/skillicon/SkillIcon").GetComponent<UITexture>();
			_cancelBtn = _panelTransform.Find("Main/Info/Button_cancel").gameObject;
			// Pressing any of these four background strips hides the window (see the onPress
			// branch).
			_bgObjU = _panelTransform.Find("Main/BG_up").gameObject;
			_bgObjD = _panelTransform.Find("Main/BG_down").gameObject;
			_bgObjR = _panelTransform.Find("Main/BG_right").gameObject;
			_bgObjL = _panelTransform.Find("Main/BG_left").gameObject;

			_acquiredLvupBtn = _panelTransform.Find("Main/Info/2btn/Button_Lvup").gameObject;
			_removeBtn = _panelTransform.Find("Main/Info/2btn/Button_Remove").gameObject;
			_learnBtn = _panelTransform.Find("Main/Info/2btn/Button_Learn").gameObject;
			_revolutionBtn = _panelTransform.Find("Main/Info/1btn/Button_Awake").gameObject;
			_inherentLvupBtn = _panelTransform.Find("Main/Info/1btn/Button_Lvup").gameObject;
			_comboLvupBtn = _panelTransform.Find("Main/Info/1btn_Assembly/Button_Lvup").gameObject;
			_comboIconBtn = _panelTransform.Find("Main/Info/1btn_Assembly/Item_Herohelper").gameObject;
			_comboUID = _panelTransform.Find("Main/Info/1btn_Assembly/Item_Herohelper/Label_UID").GetComponent<UILabel>();
			_comboIcon = _panelTransform.Find("Main/Info/1btn_Assembly/Item_Herohelper/Icon").GetComponent<UITexture>();
			_comboStar = _panelTransform.Find("Main/Info/1btn_Assembly/Item_Herohelper/Sprite_star").GetComponent<UISprite>();
			_comboHelp = _panelTransform.Find("Tooltip/Label").GetComponent<UILabel>();
			_moneyLabel = _panelTransform.Find("Main/Remove/ShowMoney/ShowMoney_label").GetComponent<UILabel>();

			_yesBtn = _panelTransform.Find("Main/Remove/Button_yes").gameObject;
			_noBtn = _panelTransform.Find("Main/Remove/Button_no").gameObject;
			_powerBtn = _panelTransform.Find("Main/Remove/Button_money").gameObject;
			
			_powerCancel = _panelTransform.Find("Main/RemoveAdvance/Btn_cancel").gameObject;
			_power1Btn = _panelTransform.Find("Main/RemoveAdvance/Item_1/Btn_use").gameObject;
			_power2Btn = _panelTransform.Find("Main/RemoveAdvance/Item_2/Btn_use").gameObject;
			_powerName1 = _panelTransform.Find("Main/RemoveAdvance/Item_1/Label_item").GetComponent<UILabel>();
			_powerName2 = _panelTransform.Find("Main/RemoveAdvance/Item_2/Label_item").GetComponent<UILabel>();
			_powerIcon1 = _panelTransform.Find("Main/RemoveAdvance/Item_1/Texture_item").GetComponent<UITexture>();
			_powerIcon2 = _panelTransform.Find("Main/RemoveAdvance/Item_2/Texture_item").GetComponent<UITexture>();
			_powerCount1 = _panelTransform.Find("Main/RemoveAdvance/Item_1/Label").GetComponent<UILabel>();
			_powerCount2 = _panelTransform.Find("Main/RemoveAdvance/Item_2/Label").GetComponent<UILabel>();
			_inherentSprite = _panelTransform.Find("Main/Skill/skillicon/Sprite_frame2").GetComponent<UISprite>();
			_acquiredSprite = _panelTransform.Find("Main/Skill/skillicon/Sprite_frame1").GetComponent<UISprite>();
			_starGrid = _panelTransform.Find("Main/Skill/skillicon/CenterGrid").GetComponent<UIHorizontalCenterGrid>();

			_helpLabel = _panelTransform.Find("Main/Info/Label_help").GetComponent<UILabel>();
			
			// Six star sprites, Sprite_color_1 to Sprite_color_6, matching the six-step colour
			// loops in RefreshSkillInfo.
			for(int i = 0 ; i < 6 ; i++)
			{
				_starColorSprite[i] = _panelTransform.Find("Main/Skill/skillicon/CenterGrid/Sprite_color_" + (i+1)).GetComponent<UISprite>();
			}
			
			_cardSView = _panelTransform.Find("SV_label").GetComponent<UjScrollView>()as UjScrollView;
			// The scroll view is linked and repositioned empty here. RefreshSkillInfo later gives
			// it its single entry.
			UjScrollViewExt.InitLink(_cardSView, _cardSView.gameObject);
			_cardSView.Reposition(null);

			// Cached for checkResourceOK and RefreshSkillInfo, which read starNum, typeID and
			// coChaID from these tables.
			activeSkillTable = TableManager.GetTable<ActiveSkillTable>();
			passiveSkillTable = TableManager.GetTable<PassiveSkillTable>();
		}

		
		/// <summary>
		/// Dispatches on the sender object. It returns true only on the early returns after a
		/// level-gate message; every other path falls through to false. Each gate compares the
		/// player level with a parameter of formula row 407. When the level is below it, the code
		/// shows string 471 formatted with that level and does nothing else.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool retVal = true;
			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj.Equals(_cancelBtn))
				{
					visible = false;
				}

				else if(e.fromGameObj.Equals(_acquiredLvupBtn))
				{
					// The three level-up buttons share the same gate (param2) and the same call.
					// They differ only in which button group RefreshSkillInfo made visible.
					if(PlayerData.instance.level < TableManager.GetItem<FormulaTable,FormulaRow>(407).param2)
					{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(471),TableManager.GetItem<FormulaTable,FormulaRow>(407).param2));
						return retVal;
					}
					_procHeroInfo.showSkillLevelUp(_skillID,_skillType,_skillIndex);
				}

				else if(e.fromGameObj.Equals(_inherentLvupBtn))
				{
					if(PlayerData.instance.level < TableManager.GetItem<FormulaTable,FormulaRow>(407).param2)
					{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(471),TableManager.GetItem<FormulaTable,FormulaRow>(407).param2));
						return retVal;
					}
					_procHeroInfo.showSkillLevelUp(_skillID,_skillType,_skillIndex);
				}
				
				else if(e.fromGameObj.Equals(_comboLvupBtn))
				{
					if(PlayerData.instance.level < TableManager.GetItem<FormulaTable,FormulaRow>(407).param2)
					{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(471),TableManager.GetItem<FormulaTable,FormulaRow>(407).param2));
						return retVal;
					}
					_procHeroInfo.showSkillLevelUp(_skillID,_skillType,_skillIndex);
				}
				
				else if(e.fromGameObj.Equals(_comboIconBtn))
				{
					// coChaID is split on '_' and its first piece is parsed as a GoodGuyTable id;
					// for example "105_2" gives id 105. The tooltip then shows string 984 with
					// that card's name.
					ActiveSkillRow activeSkillRow = activeSkillTable.GetItem((uint)_skillID);
					string []split = activeSkillRow.coChaID.Split(new char[]{'_'});
					GoodGuyRow goodGuyRow = TableManager.GetItem<GoodGuyTable,GoodGuyRow>((uint)System.Convert.ToInt32(split[0]));
					string cardName = TableManager.getCardName((uint)goodGuyRow.id);
					_comboHelp.text = string.Format(TableManager.GetString(984),cardName);
				}

				else if(e.fromGameObj.Equals(_removeBtn))
				{
					//Check this is in deck
					if(PlayerData.instance.deckMgr.CheckInDeck(PlayerData.instance.passID) == true)
					{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty , TableManager.GetString(187));
					}
					else
					{
						if(PlayerData.instance.level < TableManager.GetItem<FormulaTable,FormulaRow>(407).param7)
						{
							MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(471),TableManager.GetItem<FormulaTable,FormulaRow>(407).param7));
							return retVal;
						}
						_removeCtrlObj.SetActive(true);
						_infoCtrlObj.SetActive(false);
						_skillCtrlObj.SetActive(false);
						_scrollCtrlObj.SetActive(false);
					}
				}

				else if(e.fromGameObj.Equals(_learnBtn))
				{
					// The gate parameter depends on skill kind and slot: active slots 0/1/2 use
					// param6/11/12, and passive slots 0/1/2 use param10/13/14. A slot outside 0 to
					// 2 matches no case, so the click does nothing.
					if(_skillType)
					{
						switch(_skillIndex)
						{
						case 0:
							if(PlayerData.instance.level < TableManager.GetItem<FormulaTable,FormulaRow>(407).param6)
							{
								MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(471),TableManager.GetItem<FormulaTable,FormulaRow>(407).param6));
								return retVal;
							}
							_procHeroInfo.showSkillWnd(0,true,_skillIndex);
							break;

						case 1:
							if(PlayerData.instance.level < TableManager.GetItem<FormulaTable,FormulaRow>(407).param11)
							{
								MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(471),TableManager.GetItem<FormulaTable,FormulaRow>(407).param11));
								return retVal;
							}
							_procHeroInfo.showSkillWnd(0,true,_skillIndex);
							break;

						case 2:
							if(PlayerData.instance.level < TableManager.GetItem<FormulaTable,FormulaRow>(407).param12)
							{
								MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(471),TableManager.GetItem<FormulaTable,FormulaRow>(407).param12));
								return retVal;
							}
							_procHeroInfo.showSkillWnd(0,true,_skillIndex);
							break;
						}
					}
					else
					{
						switch(_skillIndex)
						{
						case 0:
							if(PlayerData.instance.level < TableManager.GetItem<FormulaTable,FormulaRow>(407).param10)
							{
								MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(471),TableManager.GetItem<FormulaTable,FormulaRow>(407).param10));
								return retVal;
							}
							_procHeroInfo.showSkillWnd(0,true,_skillIndex);
							break;

						case 1:
							if(PlayerData.instance.level < TableManager.GetItem<FormulaTable,FormulaRow>(407).param13)
							{
								MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(471),TableManager.GetItem<FormulaTable,FormulaRow>(407).param13));
								return retVal;
							}
							_procHeroInfo.showSkillWnd(0,true,_skillIndex);
							break;

						case 2:
							if(PlayerData.instance.level < TableManager.GetItem<FormulaTable,FormulaRow>(407).param14)
							{
								MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(471),TableManager.GetItem<FormulaTable,FormulaRow>(407).param14));
								return retVal;
							}
							_procHeroInfo.showSkillWnd(0,true,_skillIndex);
							break;
						}
					}
				}
					
				else if(e.fromGameObj.Equals(_yesBtn))
				{
					// Plain removal. extractType 0 is stored on the owning proc before msgCallback
					// runs. Confirmation 117 appears only when upgradeCount > 1 or starNumber >=
					// 3. For example, upgradeCount 1 with 2 stars goes straight to msgCallback
					// with an empty list.
					PC pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);
					
					(_proc as ProcHeroInfo).extractType = 0;
					
					if(pc.chaData.upgradeCount > 1 || pc.chaData.starNumber >= 3)
					{
						MainBaseBehaviour.procMgr.showMsgBox3 (string.Empty , TableManager.GetString (117), msgCallback);
					}
					else
					{
						msgCallback (new ArrayList ());
					}
				}

				else if(e.fromGameObj.Equals(_noBtn))
				{
					// Undoes the remove branch by restoring the info, skill and scroll views.
					_removeCtrlObj.SetActive(false);
					_infoCtrlObj.SetActive(true);
					_skillCtrlObj.SetActive(true);
					_scrollCtrlObj.SetActive(true);
				}
				

				else if(e.fromGameObj.Equals(_powerBtn))
				{
					// The money-remove button and its cancel toggle only these two panels. The
					// info views stay hidden, as the remove branch left them.
					_removeCtrlObj.SetActive(false);
					_powerremoveCtrlObj.SetActive(true);
				}

				else if(e.fromGameObj.Equals(_powerCancel))
				{
					_powerremoveCtrlObj.SetActive(false);
					_removeCtrlObj.SetActive(true);
				}

				else if(e.fromGameObj.Equals(_power1Btn) || e.fromGameObj.Equals(_power2Btn) )
				{
					// Button 1 means cost type 1 and button 2 means cost type 2. checkResourceOK
					// shows its own failure message, so there is no else branch below.
					int costType = 0;
					if(e.fromGameObj.Equals(_power1Btn))
					{
						costType = 1;
					}
					else
					{
						costType = 2;
					}
					
					if(checkResourceOK(costType))
					{
						PC pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);
						
						(_proc as ProcHeroInfo).extractType = costType;
				        
				        // Same confirmation rule as the plain remove, but extractType now carries
				        // the chosen cost type.
				        if(pc.chaData.upgradeCount > 1 || pc.chaData.starNumber >= 3)
				        {
				            MainBaseBehaviour.procMgr.showMsgBox3 (string.Empty , TableManager.GetString (117), msgCallback);
				        }
				        else
				        {
				            msgCallback (new ArrayList ());
				        }
					}
				}
				
				else if(e.fromGameObj.Equals(_revolutionBtn))
				{
					// The flow type is set before the revolution window is filled and shown; this
					// window then hides itself.
					PlayerData.instance.flowType = PlayerData.FlowType.Revolution;
					
					_procHeroInfo._uiRevolutionInfo.initInfo(_skillID,_skillType);
					_procHeroInfo._uiRevolutionInfo.visible = true;
					
					visible = false;
				}
				
			}
			else if(e.eventType == NguiEventType.onPress)
			{
				// Pressing any background strip closes the window, even when a remove panel is
				// showing.
				if(e.fromGameObj.Equals(_bgObjU) || e.fromGameObj.Equals(_bgObjD) || e.fromGameObj.Equals(_bgObjR) || e.fromGameObj.Equals(_bgObjL))
				{
					visible = false;
				}
			}
			
			retVal = false;
			return retVal;
		}
		
		/// <summary>
		/// Reads formula row 187. Type 1 needs at least param4 × star of item param3, and type 2
		/// needs at least param2 × star of item param1. For example, param4 = 5 and a 3-star skill
		/// needs 15 of item param3. It returns false silently when row 187 is missing or the star
		/// count is below 1, which includes a missing skill row. Otherwise a failed check shows
		/// message 212.
		/// </summary>
		private bool checkResourceOK(int type)
		{
			bool result = false;
			FormulaRow dRow = TableManager.GetItem<FormulaTable , FormulaRow>(187);
			if(dRow != null)
			{
				int skillStar = 0;
				if(_skillType)
				{
					ActiveSkillRow adr = activeSkillTable.GetItem((uint)_skillID);
					skillStar = adr == null ? 0 : adr.starNum;
				}
				else
				{
					PassiveSkillRow pdr = passiveSkillTable.GetItem((uint)_skillID);
					skillStar = pdr == null ? 0 : pdr.starNum;
				}

				if(skillStar >= 1)
				{
					if(type == 1 && PlayerData.instance.itemMgr.GetItemNum((int)dRow.param3) >= ((int)dRow.param4 * skillStar))
					{
						result = true;
					}
					else if(type == 2 && PlayerData.instance.itemMgr.GetItemNum((int)dRow.param1) >= ((int)dRow.param2 * skillStar))
					{
						result = true;
					}
					else
					{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty , TableManager.GetString(212));
					}
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// On every show the window resets to the info view, so a window closed mid-remove reopens
		/// on the info panel.
		/// </summary>
		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
				_removeCtrlObj.SetActive(false);
				_powerremoveCtrlObj.SetActive(false);
				_infoCtrlObj.SetActive(true);
				_skillCtrlObj.SetActive(true);
				_scrollCtrlObj.SetActive(true);
			}
		}


		/// <summary>
		/// Static texts only. The label of Item_2's use button is not set here because
		/// RefreshSkillInfo writes its cost there.
		/// </summary>
		protected override void V_ProcessLabel()
		{
			SetUILabel("Main/Remove/Button_no/Label" , TableManager.GetSysString(1027));
			SetUILabel("Main/Remove/Button_yes/Label" , TableManager.GetSysString(1001));
			SetUILabel("Main/Remove/ShowMoney/ShowMoney_title" , TableManager.GetString(172));
			SetUILabel("Main/Remove/Labelhelp" , TableManager.GetString(171));	
			
			SetUILabel("Main/Info/1btn/Button_Lvup/Label" , TableManager.GetString(125));
			SetUILabel("Main/Info/2btn/Button_Lvup/Label" , TableManager.GetString(125));
			SetUILabel("Main/Info/2btn/Button_Remove/Label" , TableManager.GetString(123));
			SetUILabel("Main/Info/1btn/Button_Awake/Label" , TableManager.GetString(189));
			SetUILabel("Main/Info/Label_help" , TableManager.GetString(135));
			
			SetUILabel("Main/Info/2btn/Button_Learn/Label" , TableManager.GetString(124));
			SetUILabel("Main/Remove/Button_money/Label" , TableManager.GetString(209));
			SetUILabel("Main/RemoveAdvance/Label_title" , TableManager.GetString(209));	
			SetUILabel("Main/RemoveAdvance/Label_time" , TableManager.GetString(210));
			SetUILabel("Main/RemoveAdvance/Item_1/Btn_use/Label" , TableManager.GetString(211));
		}
		
		/// <summary>
		/// Runs either directly or as the showMsgBox3 callback; args is not read. Removal goes
		/// ahead only while the skill item count is below skillLimit. For example, with a limit of
		/// 50 and 50 items held, message 170 appears and the remove panel stays open. On success
		/// the panels are restored before hiding, and then the proc's remove effect plays.
		/// </summary>
		void msgCallback (ArrayList args)
		{			
			if (PlayerData.instance.skillItemMgr.GetSkillItemCount() < PlayerData.instance.skillLimit)
			{
				_removeCtrlObj.SetActive(false);
				_infoCtrlObj.SetActive(true);
				_skillCtrlObj.SetActive(true);
				_scrollCtrlObj.SetActive(true);
				
				visible = false;
				
				_procHeroInfo.playRemoveEffect();
			}
			else
			{
				MainBaseBehaviour.procMgr.showMsgBox(string.Empty , TableManager.GetString(170));
			}
		}

		/// <summary>
		/// Stores the skill id, kind (true is active) and slot that every click handler reads, then
		/// refills all panels from the current hero. It must run before the window is used.
		/// </summary>
		public void RefreshSkillInfo(int skillID, bool skillType, int skillIndex)
		{
			bool isReleasedRevolutionBtn = true;
			_skillID = skillID;
			_skillType = skillType;
			_skillIndex = skillIndex;
			// Stays 0 when the skill row is missing, since only the found-row branches compute it.
			float extractCost = 0.0f;
			
			PC pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);

			// One scroll entry, built by SetItemData. That callback reads _skillType and
			// _skillIndex, so those must be assigned above first.
			_cardSView.SetContent(1,SetItemData);
			_cardSView.ResetPosition();

			// Remove is locked for slots where skillIndex % 3 == 0 (0, 3, 6…), the same test that
			// picks the inherent group below.
			_procHeroInfo.setBtnLock(_removeBtn, skillIndex%3 == 0);
			RevolutionTable revolutionTable = TableManager.GetTable<RevolutionTable>() as RevolutionTable;
			// Shown only when RevolutionTable has pc.ID / 100 (integer division, so ID 10203 gives
			// 102), the slot is 0, and the server flag equals true.
			_revolutionBtn.SetActive(revolutionTable.IsExistId((uint)(pc.ID/100)) && skillIndex == 0 && guiControlbyServer.revolutionBtn == isReleasedRevolutionBtn);
			

			// Slots divisible by 3 get the inherent group and frame2 with the help label. Active
			// slot 2 gets the combo group when coChaID is non-empty and the inherent group
			// otherwise. Every other slot, passive slot 2 included, gets the acquired group and
			// frame1.
			if(skillIndex % 3 == 0)
			{
				_inherentCtrlObj.SetActive(true);
				_acquiredCtrlObj.SetActive(false);
				_comboCtrlObj.SetActive(false);
				_inherentSprite.enabled = true;
				_acquiredSprite.enabled = false;
				_helpLabel.enabled = true;
			}
			else if(skillIndex == 2 && skillType != false)
			{
				ActiveSkillRow activeSkill = activeSkillTable.GetItem((uint)skillID);
				if (activeSkill.coChaID.Length > 0)
				{
					_inherentCtrlObj.SetActive(false);
					_comboCtrlObj.SetActive(true);
				}
				else
				{
					_inherentCtrlObj.SetActive(true);
					_comboCtrlObj.SetActive(false);
				}
				
				_acquiredCtrlObj.SetActive(false);
				_inherentSprite.enabled = true;
				_acquiredSprite.enabled = false;
				_helpLabel.enabled = false;
			}
			else
			{
				_inherentCtrlObj.SetActive(false);
				_acquiredCtrlObj.SetActive(true);
				_comboCtrlObj.SetActive(false);
				_inherentSprite.enabled = false;
				_acquiredSprite.enabled = true;
				_helpLabel.enabled = false;
			}
			//****Skill Name****
			if(skillType)
			{
				ActiveSkillRow row = activeSkillTable.GetItem((uint)skillID) as ActiveSkillRow;
				if(row == null)
				{
					_skillName.text = "None.";
				}
				else
				{
					_skillIcon.enabled = true;
					IconLoader.Instance.loadIcon (row.iconIDStr, _skillIcon);
					_starGrid.Reposition(row.starNum);
					//skill star color modify
					for(int i = 0 ; i < 6 ; i++)
					{
						switch(row.typeID)
						{
							case 0:
								_starColorSprite[i].color = new Color(213.0f/255.0f,107.0f/255.0f,255.0f/255.0f,255.0f/255.0f);
								break;
							case 1:
								_starColorSprite[i].color = new Color(254.0f/255.0f,81.0f/255.0f,33.0f/255.0f,255.0f/255.0f);
								break;
							case 2:
								_starColorSprite[i].color = new Color(41.0f/255.0f,164.0f/255.0f,255.0f/255.0f,255.0f/255.0f);
								break;
							case 3:
								_starColorSprite[i].color = new Color(44.0f/255.0f,219.0f/255.0f,98.0f/255.0f,255.0f/255.0f);
								break;
							case 4:
							default:
								_starColorSprite[i].color = Color.white;
								break;
						}
					}

					int lv = pc.GetActiveSkillLevel(skillIndex);
					float percent =  PlayerData.instance.pcMgr.getSkillExpPercentage(true, PlayerData.instance.passID, skillID, skillIndex);
					// One decimal via "F1", e.g. "Lv.3(42.5%)".
					_lvInfo.text = "Lv." + lv + "(" + percent.ToString("F1") + "%)";

					// A nameID of 0 or less skips the name lookup and shows the number itself,
					// e.g. "0".
					if(row.nameID > 0)
					{
						_skillName.text = TableManager.getActiveSkillName((uint)skillID);
					}
					else
					{
						_skillName.text = row.nameID.ToString();
					}

					extractCost = PlayerData.instance.pcMgr.getRemoveSkillCost(true, PlayerData.instance.passID , skillID , skillIndex);

					// Only active slot 2 with a combo partner fills the header. It uses the same
					// '_' split as the combo click, shows the UID only in Develop mode, and builds
					// a sprite name like "star4".
					if(skillIndex == 2 && row.coChaID.Length > 0)
					{
						string []split = row.coChaID.Split(new char[]{'_'});
						GoodGuyRow goodGuyRow = TableManager.GetItem<GoodGuyTable,GoodGuyRow>((uint)System.Convert.ToInt32(split[0]));
						if(goodGuyRow != null)
						{
							_comboUID.text = gDefines.GameMode == gDefines.eGameMode.Develop ?  goodGuyRow.id.ToString() : string.Empty;
							IconLoader.Instance.loadIcon (TableManager.getCardIcon((uint)goodGuyRow.id), _comboIcon);
							_comboStar.spriteName = "star" + goodGuyRow.starNumber;
						}
					}
				}
			}
			else
			{
				PassiveSkillRow row = passiveSkillTable.GetItem((uint)skillID) as PassiveSkillRow;
				if(row == null)
				{
					_skillName.text = "None.";
				}
				else
				{
					_skillIcon.enabled = true;
					IconLoader.Instance.loadIcon (row.iconIDStr, _skillIcon);
					_starGrid.Reposition(row.starNum);
					// Passive skills have no type colouring; every star is white.
					for(int i = 0 ; i < 6 ; i++)
					{
						_starColorSprite[i].color = Color.white;
					}
					int lv = pc.GetPassiveSkillLevel(skillIndex);
					float percent =  PlayerData.instance.pcMgr.getSkillExpPercentage(false, PlayerData.instance.passID, skillID, skillIndex);
					_lvInfo.text = "Lv." + lv + "(" + percent.ToString("F1") + "%)";

					if(row.nameID > 0)
					{
						_skillName.text = TableManager.getPassiveSkillName((uint)skillID);
					}
					else
					{
						_skillName.text = row.nameID.ToString();
					}

					extractCost = PlayerData.instance.pcMgr.getRemoveSkillCost(false, PlayerData.instance.passID , skillID , skillIndex);
				}
			}
			
			// The float cost is truncated toward zero, so 1234.9 becomes 1234. It turns red
			// ([D23636]) when it is at least the player's money and blue otherwise; [-] closes the
			// colour tag.
			this.extractCost = (int)extractCost;
			_moneyLabel.text = this.extractCost >= PlayerData.instance.money ? "[D23636]" + this.extractCost + "[-]" :  "[36B8D2]" + this.extractCost + "[-]";
			
			// Row 187 again, with the same pairs as checkResourceOK: item 1 is param3/param4 and
			// item 2 is param1/param2. When the row is missing, the item-remove panel keeps its
			// old texts.
			FormulaRow pRow = TableManager.GetItem<FormulaTable , FormulaRow>(187);
			if(pRow != null)
			{
				_powerName1.text = TableManager.getItemName((uint)pRow.param3);
				_powerName2.text = TableManager.getItemName((uint)pRow.param1);
				IconLoader.Instance.loadIcon (TableManager.getItemIcon((uint)pRow.param3), _powerIcon1);
				IconLoader.Instance.loadIcon (TableManager.getItemIcon((uint)pRow.param1), _powerIcon2);
				
				
				// Item_2's button shows param2 × star, the amount the type 2 check requires.
				UILabel powerCost1 = _powerremoveCtrlObj.transform.Find("Item_2/Btn_use/Label").GetComponent<UILabel>();
				
				int skillStar = 0;
				
				if(skillType)
				{
					ActiveSkillRow adr = activeSkillTable.GetItem((uint)skillID);
					skillStar = adr == null ? 0 : adr.starNum;
				}
				else
				{
					PassiveSkillRow pdr = passiveSkillTable.GetItem((uint)skillID);
					skillStar = pdr == null ? 0 : pdr.starNum;
				}
				
				int tmpInt = (int)pRow.param2 * skillStar;
				powerCost1.text = string.Format("x{0}",tmpInt);
				
				// Counts read "held/needed", e.g. "7/15" for 7 held with param4 = 5 and 3 stars.
				_powerCount1.text = string.Format("{0}/{1}", PlayerData.instance.itemMgr.GetItemNum((int)pRow.param3), (int)pRow.param4 * skillStar);
				_powerCount2.text = string.Format("{0}/{1}", PlayerData.instance.itemMgr.GetItemNum((int)pRow.param1), (int)pRow.param2 * skillStar);
			}
		}

		/// <summary>
		/// Scroll view callback. It reuses the item's KeyDataScript or adds one, stores the index
		/// as the key, and writes getDetail's text for the current hero and skill. The item must
		/// carry a UILabel.
		/// </summary>
		private void SetItemData(Transform item, int nItemIndex)
		{
			item.gameObject.SetActive(true);

			KeyDataScript keyScript = item.GetComponent<KeyDataScript>();
			if( keyScript == null ) keyScript = item.gameObject.AddComponent<KeyDataScript>();
			keyScript.key = nItemIndex;
			PC pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);
			item.GetComponent<UILabel>().text = ProcHeroInfo.getDetail(pc , _skillType , _skillIndex);
		}
	}
	
	private sealed partial class UISkillLevelUp : WndBase
	{
		private ProcHeroInfo		_procHeroInfo;

		private UILabel				_titleLabel;
		private GameObject			_bgObj;
		private GameObject			_cancelBtn;
		private GameObject			_confirmBtn;
		/// <summary>
		/// Per-slot widgets for the six exp items, index-aligned with _itemList and _itemCount.
		/// </summary>
		private GameObject[]		_delBtn = new GameObject[6];
		private GameObject[]		_addBtn = new GameObject[6];
		private UILabel[]			_itemUIDLabel = new UILabel[6];
		private UITexture			_skillIcon;
		private UISprite			_skillFrame1;
		private UISprite			_skillFrame2;
		private UISprite[]			_starColorSprite = new UISprite[6];
		private UIHorizontalCenterGrid _starGrid;
		private UISlider			_expSlider;
		private UILabel				_expPercentage;
		private TweenColor			_sliderTweenColor;
		private UILabel				_originalLvLabel;
		private UILabel				_predictLvLabel;
		private UILabel				_maxLvLabel;
		private UILabel				_costLabel;
		private UITexture[]			_itemIcon = new UITexture[6];
		private UILabel[]			_itemCountLabel = new UILabel[6];
		private GameObject			_helpObj;

		public int					_targetSkill;
		public int					_targetSkillIndex;
		public bool					_targetSkillType = true;

		/// <summary>
		/// _curSkillLevel is read from the hero in initInfo. _predictSkillLevel is recomputed by
		/// every updatePredict.
		/// </summary>
		public int					_curSkillLevel;
		public int					_predictSkillLevel;

		/// <summary>
		/// _itemList holds the item ids from formula row 110, and _itemCount the counts chosen per
		/// slot; both are zeroed by initInfo.
		/// </summary>
		int[] _itemList = new int[6];
		int[] _itemCount = new int[6];

		/// <summary>
		/// Set by updatePredict once the predicted level reaches MAX_SKILL_LEVEL; while true, add
		/// clicks stop raising counts.
		/// </summary>
		bool overFeed = false;

		UjScrollView _cardSView;

		/// <summary>
		/// Fetched in initInfo and may be null; getItemExp and getCost then return 0.
		/// </summary>
		FormulaRow itemDefData;
		FormulaRow costFormula;
		
		ActiveSkillTable activeSkillTable;
		PassiveSkillTable passiveSkillTable;
		ItemTable itemTable;
		LevelTable levelTable;

		public UISkillLevelUp(ProcBase proc) : base(proc) 
		{
			_prefabName = "UISkillLevelUp";
			_pixelPerfect = false;
			_procHeroInfo = proc as ProcHeroInfo;
		}

		//! Skill levels run 1..10, as the skill cost rows 112/113 count them.
		const int MAX_SKILL_LEVEL = 10;
		//! Formula rows read by nothing else: 110 the six skill-exp items (param1..6) and the exp
		//! each gives (param7..12), 111 the money per exp point (param1).
		const uint ITEM_DEF_FORMULA_ID = 110;
		const uint COST_FORMULA_ID = 111;

		/// <summary>
		/// Slot roots are named Item_01 to Item_06 by concatenating "Item_0" with i + 1. Each holds
		/// add and delete buttons, a UID label, an icon and a count label.
		/// </summary>
		protected override void V_Create()
		{
			_titleLabel = _panelTransform.Find("Main/Label_title").GetComponent<UILabel>();
			_bgObj = _panelTransform.Find("Main/Sprite_bg_black").gameObject;
			_cancelBtn = _panelTransform.Find("Main/Button_no").gameObject;
			_confirmBtn = _panelTransform.Find("Main/Button_yes").gameObject;
			_skillIcon = _panelTransform.Find("Main/Skill/SkillIcon").GetComponent<UITexture>();
			_skillFrame1 = _panelTransform.Find("Main/Skill/Sprite_frame1").GetComponent<UISprite>();
			_skillFrame2 = _panelTransform.Find("Main/Skill/Sprite_frame2").GetComponent<UISprite>();
			_starGrid = _panelTransform.Find("Main/Skill/CenterGrid").GetComponent<UIHorizontalCenterGrid>();
			for (int i = 0; i < 6; i++)
			{
				_starColorSprite[i] = _panelTransform.Find("Main/Skill/CenterGrid/Sprite_color_" + (i + 1)).GetComponent<UISprite>();

				Transform item = _panelTransform.Find("Main/Item/Item_0" + (i + 1));
				_addBtn[i] = item.Find("Button_add").gameObject;
				_delBtn[i] = item.Find("Button_del").gameObject;
				_itemUIDLabel[i] = item.Find("Label_UID").GetComponent<UILabel>();
				_itemIcon[i] = item.Find("Head").GetComponent<UITexture>();
				_itemCountLabel[i] = item.Find("Label_Count/Text").GetComponent<UILabel>();
			}
			_expSlider = _panelTransform.Find("Main/Exp/Progress Bar").GetComponent<UISlider>();
			_expPercentage = _panelTransform.Find("Main/Exp/Label_percent").GetComponent<UILabel>();
			_sliderTweenColor = _panelTransform.Find("Main/Exp/Progress Bar").GetComponent<TweenColor>();
			_originalLvLabel = _panelTransform.Find("Main/Exp/Label_Lv").GetComponent<UILabel>();
			_predictLvLabel = _panelTransform.Find("Main/Exp/Label_LvNext").GetComponent<UILabel>();
			_maxLvLabel = _panelTransform.Find("Main/Exp/Label_LvMax").GetComponent<UILabel>();
			_costLabel = _panelTransform.Find("Main/ShowMoney/ShowMoney_label").GetComponent<UILabel>();
			_helpObj = _panelTransform.Find("Main/Label_help").gameObject;

			activeSkillTable = TableManager.GetTable<ActiveSkillTable>();
			passiveSkillTable = TableManager.GetTable<PassiveSkillTable>();
			itemTable = TableManager.GetTable<ItemTable>();
			levelTable = TableManager.GetTable<LevelTable>();
		}

		protected override void V_ProcessLabel()
		{
			SetUILabel("Main/Button_no/Label", TableManager.GetSysString(1027));
			SetUILabel("Main/Button_yes/Label", TableManager.GetString(1001));
			SetUILabel("Main/ShowMoney/ShowMoney_title", TableManager.GetString(132));
		}

		/// <summary>
		/// A press on the black background closes the window and returns true. Any other non-click
		/// event returns false, and every click returns true.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if (e.eventType == NguiEventType.onPress && e.fromGameObj.Equals(_bgObj))
			{
				visible = false;
				return true;
			}
			if (e.eventType != NguiEventType.onClick)
			{
				return false;
			}

			if (e.fromGameObj.Equals(_cancelBtn))
			{
				visible = false;
			}
			else if (e.fromGameObj.Equals(_confirmBtn))
			{
				confirm();
			}
			else
			{
				for (int i = 0; i < 6; i++)
				{
					if (e.fromGameObj.Equals(_addBtn[i]))
					{
						// No more items once the predicted level is the last.
						if (!overFeed && _itemList[i] > 0 && _itemCount[i] < PlayerData.instance.itemMgr.GetItemNum(_itemList[i]))
						{
							_itemCount[i]++;
						}
						updatePredict();
					}
					else if (e.fromGameObj.Equals(_delBtn[i]))
					{
						// Counts never go below 0; the delete button is hidden at 0 anyway.
						if (_itemCount[i] > 0)
						{
							_itemCount[i]--;
						}
						updatePredict();
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Fills the window for a skill of the hero in passID: skillType true is an active skill,
		/// skillIndex its slot. The item counts start at 0.
		/// </summary>
		public void initInfo(int skillID, bool skillType, int skillIndex)
		{
			_targetSkill = skillID;
			_targetSkillType = skillType;
			_targetSkillIndex = skillIndex;

			PC pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);
			// The starting level comes from the hero, not from the skill table; the prediction
			// climbs from here.
			_curSkillLevel = skillType ? pc.GetActiveSkillLevel(skillIndex) : pc.GetPassiveSkillLevel(skillIndex);

			string iconID;
			int starNum;
			if (skillType)
			{
				ActiveSkillRow row = activeSkillTable.GetItem((uint)skillID);
				iconID = row.iconIDStr;
				starNum = row.starNum;
			}
			else
			{
				PassiveSkillRow row = passiveSkillTable.GetItem((uint)skillID);
				iconID = row.iconIDStr;
				starNum = row.starNum;
			}
			IconLoader.Instance.loadIcon(iconID, _skillIcon);
			// Frame1 marks an active skill and frame2 a passive one.
			_skillFrame1.enabled = skillType;
			_skillFrame2.enabled = !skillType;
			_starGrid.Reposition(starNum);
			_titleLabel.text = skillType ? TableManager.getActiveSkillName((uint)skillID) : TableManager.getPassiveSkillName((uint)skillID);

			itemDefData = TableManager.GetItem<FormulaTable, FormulaRow>(ITEM_DEF_FORMULA_ID);
			costFormula = TableManager.GetItem<FormulaTable, FormulaRow>(COST_FORMULA_ID);
			// With row 110 missing, every id is 0. Each slot is then shown only if ItemTable has a
			// row for its id.
			float[] itemIDs = (itemDefData == null) ? new float[6] : new float[] { itemDefData.param1, itemDefData.param2, itemDefData.param3, itemDefData.param4, itemDefData.param5, itemDefData.param6 };
			for (int i = 0; i < 6; i++)
			{
				_itemList[i] = (int)itemIDs[i];
				_itemCount[i] = 0;
				ItemRow itemRow = itemTable.GetItem((uint)_itemList[i]);
				// The add button's parent is the whole slot object, so a slot with no item row is
				// hidden entirely.
				_addBtn[i].transform.parent.gameObject.SetActive(itemRow != null);
				if (itemRow != null)
				{
					IconLoader.Instance.loadIcon(itemRow.iconID, _itemIcon[i]);
					_itemUIDLabel[i].text = (gDefines.GameMode == gDefines.eGameMode.Develop) ? itemRow.id.ToString() : string.Empty;
				}
			}
			_maxLvLabel.text = "Lv." + MAX_SKILL_LEVEL;
			_originalLvLabel.text = "Lv." + _curSkillLevel;
			// Runs last, so the labels and lock reflect the zeroed counts.
			updatePredict();
		}

		/// <summary>
		/// Slot 0 to 5 maps to param7 to param12, truncated to int. For example, param9 = 50 means
		/// each item in slot 2 adds 50 exp.
		/// </summary>
		int getItemExp(int slot)
		{
			if (itemDefData == null)
			{
				return 0;
			}
			float[] exps = { itemDefData.param7, itemDefData.param8, itemDefData.param9, itemDefData.param10, itemDefData.param11, itemDefData.param12 };
			return (int)exps[slot];
		}

		/// <summary>
		/// Sums exp × count over all six slots. For example, counts {2,0,1,0,0,0} with exps
		/// {10,20,50,…} give 2×10 + 1×50 = 70.
		/// </summary>
		int getAddExp()
		{
			int exp = 0;
			for (int i = 0; i < 6; i++)
			{
				exp += getItemExp(i) * _itemCount[i];
			}
			return exp;
		}

		/// <summary>
		/// Money is the added exp times param1 of row 111, truncated. For example, 70 × 1.5 = 105.
		/// </summary>
		int getCost()
		{
			return (costFormula == null) ? 0 : (int)(getAddExp() * costFormula.param1);
		}

		//! The exp a skill needs to have reached level; 0 when the level table has no such row.
		int getLevelExp(int level)
		{
			LevelRow row = levelTable.GetItem((uint)level);
			if (row == null)
			{
				return 0;
			}
			// expType chooses which LevelRow column to read: 2 to 5 choose their own column, and
			// any other value uses skillExp1.
			int expType = _targetSkillType ? activeSkillTable.GetItem((uint)_targetSkill).expType : passiveSkillTable.GetItem((uint)_targetSkill).expType;
			switch (expType)
			{
				case 2: return row.skillExp2;
				case 3: return row.skillExp3;
				case 4: return row.skillExp4;
				case 5: return row.skillExp5;
				default: return row.skillExp1;
			}
		}

		/// <summary>
		/// The level the chosen items bring the skill to, its progress, the item counts and the
		/// money; overFeed once the last level is reached.
		/// </summary>
		void updatePredict()
		{
			PC pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);
			int exp = (_targetSkillType ? pc.GetActiveSkillExp(_targetSkillIndex) : pc.GetPassiveSkillExp(_targetSkillIndex)) + getAddExp();

			_predictSkillLevel = _curSkillLevel;
			while (_predictSkillLevel < MAX_SKILL_LEVEL && getLevelExp(_predictSkillLevel + 1) > 0 && exp >= getLevelExp(_predictSkillLevel + 1))
			{
				_predictSkillLevel++;
			}
			overFeed = (_predictSkillLevel >= MAX_SKILL_LEVEL);

			int thisLevelExp = getLevelExp(_predictSkillLevel);
			int nextLevelExp = getLevelExp(_predictSkillLevel + 1);
			// Shows 100% at the cap, or when the next threshold is missing (0) or not above the
			// current one; this also keeps the division from dividing by zero.
			float percent = (overFeed || nextLevelExp <= thisLevelExp) ? 100f : (exp - thisLevelExp) * 100f / (nextLevelExp - thisLevelExp);
			_expSlider.value = percent / 100f;
			_expPercentage.text = percent.ToString("F1") + "%";
			// The slider tween runs only at the cap.
			_sliderTweenColor.enabled = overFeed;
			_predictLvLabel.text = "Lv." + _predictSkillLevel;

			for (int i = 0; i < 6; i++)
			{
				_itemCountLabel[i].text = _itemCount[i] + "/" + PlayerData.instance.itemMgr.GetItemNum(_itemList[i]);
				_delBtn[i].SetActive(_itemCount[i] > 0);
			}

			int cost = getCost();
			_costLabel.text = (cost > PlayerData.instance.money) ? "[D23636]" + cost + "[-]" : "[36B8D2]" + cost + "[-]";
			_helpObj.SetActive(getAddExp() == 0);
			// Confirm is locked when no exp is added or the skill is already at the cap. The cost
			// turns red here only when strictly above the player's money.
			_procHeroInfo.setBtnLock(_confirmBtn, getAddExp() == 0 || _curSkillLevel >= MAX_SKILL_LEVEL);
		}

		/// <summary>
		/// Checks money again at send time. The arrays are cloned so later count edits in this
		/// window cannot change what was passed. Counts are not reset here; the next initInfo
		/// zeroes them.
		/// </summary>
		void confirm()
		{
			if (getCost() > PlayerData.instance.money)
			{
				MainBaseBehaviour.procMgr.showErrorMsgBox((int)NetEroStr.CODE.NET_ERO_MONEY_MIN);
				return;
			}
			NetRequest.instance.requestAddCardSkillExp(PlayerData.instance.passID, _targetSkillType, _targetSkillIndex, _curSkillLevel, (int[])_itemList.Clone(), (int[])_itemCount.Clone());
			MainBaseBehaviour.procMgr.showWaiting(true);
			visible = false;
		}
	}
}
