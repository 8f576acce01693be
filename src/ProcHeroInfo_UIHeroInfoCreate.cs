/*
 * Builds the hero-info window from its prefab hierarchy and prepares it for display. V_Create
 * resolves every widget it needs by path under _panelTransform and stores it in a field, then
 * loads the formula table and calls initFormula and initInfo once all those fields are set.
 * V_Create_End either clears the screen or turns on the shared player-info bar, the return control
 * and the four panel slide tweens. V_ProcessLabel fills static captions with strings looked up by
 * numeric id in TableManager. Each path must exist in the prefab: a missing child makes Find
 * return null, and the following .gameObject or GetComponent call then throws.
 */
using System.Text;
using UnityEngine;
using EldaTor;

public partial class ProcHeroInfo : ProcBase
{
	private sealed partial class UIHeroInfo : WndBase
	{
		/// <summary>
		/// Binds each widget once, when the window is created. Paths are relative to
		/// _panelTransform, and the first segment names the screen region (Up, Left, Right, Down,
		/// Hero_interview). The five stat rows under Left/HeroInfo share one layout of Number,
		/// Button, Money, Money/Text, Sprite_slider and BackGround, so a change to that layout must
		/// update all five rows together.
		/// </summary>
		protected override void V_Create()
		{
			_cardItem = _panelTransform.Find("Up/Item_HeroView").GetComponent<HeroListItem>();
			_heroName = _panelTransform.Find("Up/Heroname/Label_Name").GetComponent<UILabel>();
			_expSlider = _panelTransform.Find("Up/Heroname/Exp_Slider").GetComponent<UISlider>();
			_expSliderValue = _panelTransform.Find("Up/Heroname/Exp_Slider/Label_Exp").GetComponent<UILabel>();
			_totalHP = _panelTransform.Find("Left/HeroInfo/TotalHP/Number").GetComponent<UILabel>();
			_totalAtk = _panelTransform.Find("Left/HeroInfo/TotalAtt/Number").GetComponent<UILabel>();
			_totalRecover = _panelTransform.Find("Left/HeroInfo/TotalRecover/Number").GetComponent<UILabel>();
			_totalDef = _panelTransform.Find("Left/HeroInfo/TotalDef/Number").GetComponent<UILabel>();
			_totalCrit = _panelTransform.Find("Left/HeroInfo/TotalCritical/Number").GetComponent<UILabel>();
			_hpInlayBtn = _panelTransform.Find("Left/HeroInfo/TotalHP/Button").gameObject;
			_atkInlayBtn = _panelTransform.Find("Left/HeroInfo/TotalAtt/Button").gameObject;
			_defInlayBtn = _panelTransform.Find("Left/HeroInfo/TotalDef/Button").gameObject;
			_recoverInlayBtn = _panelTransform.Find("Left/HeroInfo/TotalRecover/Button").gameObject;
			_critInlayBtn = _panelTransform.Find("Left/HeroInfo/TotalCritical/Button").gameObject;
			_hpInlayCostObj = _panelTransform.Find("Left/HeroInfo/TotalHP/Money").gameObject;
			_atkInlayCostObj = _panelTransform.Find("Left/HeroInfo/TotalAtt/Money").gameObject;
			_defInlayCostObj = _panelTransform.Find("Left/HeroInfo/TotalDef/Money").gameObject;
			_recoverInlayCostObj = _panelTransform.Find("Left/HeroInfo/TotalRecover/Money").gameObject;
			_critInlayCostObj = _panelTransform.Find("Left/HeroInfo/TotalCritical/Money").gameObject;
			_hpInlayCost = _panelTransform.Find("Left/HeroInfo/TotalHP/Money/Text").GetComponent<UILabel>();
			_atkInlayCost = _panelTransform.Find("Left/HeroInfo/TotalAtt/Money/Text").GetComponent<UILabel>();
			_defInlayCost = _panelTransform.Find("Left/HeroInfo/TotalDef/Money/Text").GetComponent<UILabel>();
			_recoverInlayCost = _panelTransform.Find("Left/HeroInfo/TotalRecover/Money/Text").GetComponent<UILabel>();
			_critInlayCost = _panelTransform.Find("Left/HeroInfo/TotalCritical/Money/Text").GetComponent<UILabel>();
			_inlayTip = _panelTransform.Find("Left/HeroInfo/Tooltip/Label").GetComponent<UILabel>();
			_hpInlaySlider = _panelTransform.Find("Left/HeroInfo/TotalHP/Sprite_slider").GetComponent<UISlider>();
			_atkInlaySlider = _panelTransform.Find("Left/HeroInfo/TotalAtt/Sprite_slider").GetComponent<UISlider>();
			_defInlaySlider = _panelTransform.Find("Left/HeroInfo/TotalDef/Sprite_slider").GetComponent<UISlider>();
			_recoverInlaySlider = _panelTransform.Find("Left/HeroInfo/TotalRecover/Sprite_slider").GetComponent<UISlider>();
			_critInlaySlider = _panelTransform.Find("Left/HeroInfo/TotalCritical/Sprite_slider").GetComponent<UISlider>();
			_hpInlayLogo = _panelTransform.Find("Left/HeroInfo/TotalHP/BackGround").gameObject;
			_atkInlayLogo = _panelTransform.Find("Left/HeroInfo/TotalAtt/BackGround").gameObject;
			_defInlayLogo = _panelTransform.Find("Left/HeroInfo/TotalDef/BackGround").gameObject;
			_recoverInlayLogo = _panelTransform.Find("Left/HeroInfo/TotalRecover/BackGround").gameObject;
			_critInlayLogo = _panelTransform.Find("Left/HeroInfo/TotalCritical/BackGround").gameObject;
			_ipAddBtn = _panelTransform.Find("Left/HeroInfo/PointShow/AddBtn").gameObject;
			_ipShowLabel = _panelTransform.Find("Left/HeroInfo/PointShow/Point").GetComponent<UILabel>();
			_ipCountLabel = _panelTransform.Find("Left/HeroInfo/PointShow/Nopoint").GetComponent<UILabel>();
			_leftTween = _panelTransform.Find("Left").GetComponent<TweenPosition>();
			_rightTween = _panelTransform.Find("Right").GetComponent<TweenPosition>();
			_upTween = _panelTransform.Find("Up").GetComponent<TweenPosition>();
			_downTween = _panelTransform.Find("Down").GetComponent<TweenPosition>();
			_modelCollider = _panelTransform.Find("Char_Collider").gameObject;
			_dropIconObj = _panelTransform.Find("skillicon").gameObject;
			_dropIconTexture = _panelTransform.Find("skillicon/SkillIcon").GetComponent<UITexture>();
			_counterLabel = _panelTransform.Find("Up/Label_DamageAdvantage").GetComponent<UILabel>();
			_descriptionShowBtn = _panelTransform.Find("Up/Button_herointerview").gameObject;
			_descriptionCtrl = _panelTransform.Find("Hero_interview").gameObject;
			_descriptionCancelBtn = _panelTransform.Find("Hero_interview/Main/Button_cancel").gameObject;
			_heroDescription = _panelTransform.Find("Hero_interview/Main/Text").GetComponent<UILabel>();
			_helpLabel = _panelTransform.Find("Hero_interview/Main/evo/Label_MAX").GetComponent<UILabel>();
			_equipmentCtrl = _panelTransform.Find("Hero_interview/Equip_Now").gameObject;
			_gotoEquipmentBtn = _panelTransform.Find("Hero_interview/Equip_Now/Button_GO").gameObject;
			_fbWallObj = _panelTransform.Find("Up/Share").gameObject;
			// Decides Share visibility only here, at creation: it is hidden when SocialPlatform
			// equals 14 and shown for any other value. A platform change after the window is built
			// is not picked up.
			if (UjApplicationSetting.SocialPlatform == 14)
			{
				_fbWallObj.SetActive(value: false);
			}
			else
			{
				_fbWallObj.SetActive(value: true);
			}
			// Binds three evolution-item slots whose node names start at 1. For example, i = 0
			// gives "Hero_interview/Main/evo/Item_1", and i = 2 gives ".../Item_3/Label_Num". Each
			// of the five arrays must already hold at least three entries, or the indexing throws.
			for (int i = 0; i < 3; i++)
			{
				_itemObj[i] = _panelTransform.Find("Hero_interview/Main/evo/Item_" + (i + 1)).gameObject;
				_itemCountLabel[i] = _panelTransform.Find("Hero_interview/Main/evo/Item_" + (i + 1) + "/Label_Num").GetComponent<UILabel>();
				_itemUIDLabel[i] = _panelTransform.Find("Hero_interview/Main/evo/Item_" + (i + 1) + "/Label_UID").GetComponent<UILabel>();
				_itemIcon[i] = _panelTransform.Find("Hero_interview/Main/evo/Item_" + (i + 1) + "/Icon").GetComponent<UITexture>();
				_itemCheckSprite[i] = _panelTransform.Find("Hero_interview/Main/evo/Item_" + (i + 1) + "/Show/Sprite").GetComponent<UISprite>();
			}
			// The prefix is rebuilt on every pass, so its starting value is never used as a path.
			string empty = string.Empty;
			// Binds six equipment slots under Equip_Now. For example, j = 2 builds
			// "Hero_interview/Equip_Now/Item_3/", and the four lookups add "Label_UID", "frame",
			// "Icon" and "Sprite_Mask" to it. The four equipment arrays need at least six entries
			// each.
			for (int j = 0; j < 6; j++)
			{
				empty = $"Hero_interview/Equip_Now/Item_{j + 1}/";
				_equipmentUID[j] = _panelTransform.Find(empty + "Label_UID").GetComponent<UILabel>();
				_equipmentBg[j] = _panelTransform.Find(empty + "frame").GetComponent<UISprite>();
				_equipmentIcon[j] = _panelTransform.Find(empty + "Icon").GetComponent<UITexture>();
				_equipmentMask[j] = _panelTransform.Find(empty + "Sprite_Mask").GetComponent<UISprite>();
			}
			_propertySprite = _panelTransform.Find("Hero_interview/Main/Info/property/Sprite").GetComponent<UISprite>();
			_jobSprite = _panelTransform.Find("Hero_interview/Main/Info/job/Sprite").GetComponent<UISprite>();
			_propertyLabel = _panelTransform.Find("Hero_interview/Main/Info/property/Label_desc").GetComponent<UILabel>();
			_jobLabel = _panelTransform.Find("Hero_interview/Main/Info/job/Label_desc").GetComponent<UILabel>();
			_addExpBtn = _panelTransform.Find("Down/Button_Lvup").gameObject;
			_upgradeBtn = _panelTransform.Find("Right/Evo").gameObject;
			_addExpLabel = _panelTransform.Find("Down/Button_Lvup/Label").GetComponent<UILabel>();
			// FindChild takes the same kind of slash-separated relative path as the Find calls
			// above.
			_shareFacebook = _panelTransform.FindChild("Up/Share/Button_1").gameObject;
			_lockOnBtn = _panelTransform.FindChild("Up/Lock/Button_Lock").gameObject;
			_lockOffBtn = _panelTransform.FindChild("Up/Lock/Button_UnLock").gameObject;
			// Points at the same "skillicon" node and texture as _dropIconObj and
			// _dropIconTexture, so showing or hiding one field changes the other as well.
			_skillAddExpObj = _panelTransform.Find("skillicon").gameObject;
			_skillAddExpIcon = _panelTransform.Find("skillicon/SkillIcon").GetComponent<UITexture>();
			_upgradeNumSprite1 = _panelTransform.Find("Right/Evo/Number/02_Sprite_1").GetComponent<UISprite>();
			_upgradeNumSprite2 = _panelTransform.Find("Right/Evo/Number/03_Sprite_2").GetComponent<UISprite>();
			// Binds ten evolution fuel sprites, Sprite_Evo_1 through Sprite_Evo_10, where k = 9
			// maps to "Sprite_Evo_10". _fuelSprite must hold at least ten entries.
			for (int k = 0; k < 10; k++)
			{
				_fuelSprite[k] = _panelTransform.Find("Right/Evo/CenterGrid/Sprite_Evo_" + (k + 1)).GetComponent<UISprite>();
			}
			_successShowObj = _panelTransform.Find("SuccessShow").gameObject;
			// The GetExp node is looked up once and shared. _addExpShowObj and _resultObj hold the
			// same GameObject, and _resultSlider is the ExpResultStep component on that same node.
			Transform transform = _panelTransform.Find("GetExp");
			_addExpShowObj = transform.gameObject;
			_resultObj = transform.gameObject;
			_resultSlider = transform.GetComponent<ExpResultStep>();
			// Binds three active-skill slots. The "SkillIcon_0" + (l + 1) pattern yields
			// SkillIcon_01 to SkillIcon_03 and depends on the count staying a single digit, since
			// a tenth slot would become "SkillIcon_010".
			for (int l = 0; l < 3; l++)
			{
				_activeSkillObj[l] = _panelTransform.Find("Right/Skill/Active/Skill/SkillIcon_0" + (l + 1) + "/SkillIcon").gameObject;
				_activeBgObj[l] = _panelTransform.Find("Right/Skill/Active/Skill/SkillIcon_0" + (l + 1) + "/Sprite_bg").gameObject;
				_activeSkillIcon[l] = _panelTransform.Find("Right/Skill/Active/Skill/SkillIcon_0" + (l + 1) + "/SkillIcon").GetComponent<UITexture>();
				_activeSkillLvLabel[l] = _panelTransform.Find("Right/Skill/Active/Skill/SkillIcon_0" + (l + 1) + "/Text").GetComponent<UILabel>();
				_activeEmptyLabel[l] = _panelTransform.Find("Right/Skill/Active/Skill/SkillIcon_0" + (l + 1) + "/Text_help").GetComponent<UILabel>();
				_activeStarGrid[l] = _panelTransform.Find("Right/Skill/Active/Skill/SkillIcon_0" + (l + 1) + "/CenterGrid").GetComponent<UIHorizontalCenterGrid>();
				// The empty-slot hint text is set here at creation, not in V_ProcessLabel, and all
				// three slots get the same string 150.
				_activeEmptyLabel[l].text = TableManager.GetString(150u);
				_activeLockSprite[l] = _panelTransform.Find("Right/Skill/Active/Skill/SkillIcon_0" + (l + 1) + "/Sprite_lock").GetComponent<UISprite>();
				// Fills one row of a 3 by 6 grid of colour sprites. For example, l = 1 and
				// colorIndex = 4 format to
				// "Right/Skill/Active/Skill/SkillIcon_02/CenterGrid/Sprite_color_5".
				// _activeColorSprite must be at least [3, 6].
				for (int colorIndex = 0; colorIndex < 6; colorIndex++)
				{
					_activeColorSprite[l, colorIndex] = _panelTransform.Find(string.Format("Right/Skill/Active/Skill/SkillIcon_0{0}/CenterGrid/Sprite_color_{1}", l + 1, colorIndex + 1)).GetComponent<UISprite>();
				}
			}
			// Only the first active slot has an Awake child, so these two fields refer to
			// SkillIcon_01 alone. The no-skill sprite is taken only from the third slot.
			_revolutionActiveObj = _panelTransform.Find("Right/Skill/Active/Skill/SkillIcon_01/Awake").gameObject;
			_revolutionActiveLabel = _panelTransform.Find("Right/Skill/Active/Skill/SkillIcon_01/Awake/Text").GetComponent<UILabel>();
			_activeNoSkill = _panelTransform.Find("Right/Skill/Active/Skill/SkillIcon_03/Sprite_noskill").GetComponent<UISprite>();
			// Mirrors the active-skill loop under Right/Skill/Passive, with the same three-slot
			// and 3 by 6 colour-grid size requirements and the same empty-hint string 150.
			for (int n = 0; n < 3; n++)
			{
				_passiveSkillObj[n] = _panelTransform.Find("Right/Skill/Passive/Skill/SkillIcon_0" + (n + 1) + "/SkillIcon").gameObject;
				_passiveBgObj[n] = _panelTransform.Find("Right/Skill/Passive/Skill/SkillIcon_0" + (n + 1) + "/Sprite_bg").gameObject;
				_passiveSkillIcon[n] = _panelTransform.Find("Right/Skill/Passive/Skill/SkillIcon_0" + (n + 1) + "/SkillIcon").GetComponent<UITexture>();
				_passiveSkillLvLabel[n] = _panelTransform.Find("Right/Skill/Passive/Skill/SkillIcon_0" + (n + 1) + "/Text").GetComponent<UILabel>();
				_passiveEmptyLabel[n] = _panelTransform.Find("Right/Skill/Passive/Skill/SkillIcon_0" + (n + 1) + "/Text_help").GetComponent<UILabel>();
				_passiveStarGrid[n] = _panelTransform.Find("Right/Skill/Passive/Skill/SkillIcon_0" + (n + 1) + "/CenterGrid").GetComponent<UIHorizontalCenterGrid>();
				_passiveEmptyLabel[n].text = TableManager.GetString(150u);
				_passiveLockSprite[n] = _panelTransform.Find("Right/Skill/Passive/Skill/SkillIcon_0" + (n + 1) + "/Sprite_lock").GetComponent<UISprite>();
				for (int colorIndex = 0; colorIndex < 6; colorIndex++)
				{
					_passiveColorSprite[n, colorIndex] = _panelTransform.Find(string.Format("Right/Skill/Passive/Skill/SkillIcon_0{0}/CenterGrid/Sprite_color_{1}", n + 1, colorIndex + 1)).GetComponent<UISprite>();
				}
			}
			// As with the active skills, only the first passive slot has an Awake child.
			_revolutionPassiveObj = _panelTransform.Find("Right/Skill/Passive/Skill/SkillIcon_01/Awake").gameObject;
			_revolutionPassiveLabel = _panelTransform.Find("Right/Skill/Passive/Skill/SkillIcon_01/Awake/Text").GetComponent<UILabel>();
			// The formula table is fetched before initFormula runs, and initInfo runs last. Every
			// field above is therefore bound before either method can read it, so new bindings
			// must be added above these calls.
			formulaTable = TableManager.GetTable<FormulaTable>();
			// Starts the shared skillicon node hidden, which also hides the object held in
			// _dropIconObj.
			_skillAddExpObj.SetActive(value: false);
			initFormula();
			initInfo();
		}

		/// <summary>
		/// Runs after creation. If PlayerData.instance.tweenResetState is set, it calls clearScreen
		/// and returns early. In that case the player-info bar and return control are not touched,
		/// and none of the four slide tweens are enabled.
		/// </summary>
		protected override void V_Create_End()
		{
			if (PlayerData.instance.tweenResetState)
			{
				clearScreen();
				return;
			}
			// Shows the shared player-info bar, starts its tween and shows the return control
			// through the process manager. These calls are made only on the path where the panel
			// tweens also run.
			EldaTor.MainBaseBehaviour.procMgr.SetPlayerInfoVisible(visible: true);
			EldaTor.MainBaseBehaviour.procMgr.SetPlayerInfoTweenPlay(true);
			EldaTor.MainBaseBehaviour.procMgr.showReturn(true);
			// Enabling each TweenPosition lets it play, so the Up, Down, Left and Right regions
			// slide in together.
			_upTween.enabled = true;
			_downTween.enabled = true;
			_leftTween.enabled = true;
			_rightTween.enabled = true;
		}

		/// <summary>
		/// Writes localized captions onto static labels. Each call pairs a path under the panel
		/// with a string id from TableManager. The changing values, such as stats, costs and names,
		/// are held in the fields bound in V_Create rather than set here.
		/// </summary>
		protected override void V_ProcessLabel()
		{
			SetUILabel("Up/Button_herointerview/Label", TableManager.GetString(134u));
			SetUILabel("Up/Lock/Button_Lock/Label", TableManager.GetString(370u));
			SetUILabel("Up/Lock/Button_UnLock/Label", TableManager.GetString(371u));
			SetUILabel("Up/Share/Label", TableManager.GetString(324u));
			SetUILabel("Right/Evo/Label_Title", TableManager.GetString(105u));
			SetUILabel("Right/Skill/Active/Label_help", TableManager.GetString(106u));
			SetUILabel("Right/Skill/Passive/Label_help", TableManager.GetString(107u));
			SetUILabel("Right/Evo/Tooltip/Label", TableManager.GetString(152u));
			SetUILabel("Left/HeroInfo/TotalHP/Text", TableManager.GetString(108u));
			SetUILabel("Left/HeroInfo/TotalAtt/Text", TableManager.GetString(109u));
			SetUILabel("Left/HeroInfo/TotalDef/Text", TableManager.GetString(110u));
			SetUILabel("Left/HeroInfo/TotalRecover/Text", TableManager.GetString(111u));
			SetUILabel("Left/HeroInfo/TotalCritical/Text", TableManager.GetString(112u));
			SetUILabel("Hero_interview/Main/evo/Label_MAX", TableManager.GetString(144u));
			SetUILabel("Hero_interview/Main/evo/Label_title", TableManager.GetString(180u));
			SetUILabel("Hero_interview/Main/Info/property/Label_title", TableManager.GetString(178u));
			SetUILabel("Hero_interview/Main/Info/job/Label_title", TableManager.GetString(179u));
			// The three SuccessShow panels each get their own title string: ids 196, 197 and 198
			// in order.
			SetUILabel("SuccessShow/Success_1/Label_Title", TableManager.GetString(196u));
			SetUILabel("SuccessShow/Success_2/Label_Title", TableManager.GetString(197u));
			SetUILabel("SuccessShow/Success_3/Label_Title", TableManager.GetString(198u));
			// The equipment button label and the equipment title use ids 2283 and 2282
			// respectively.
			SetUILabel("Hero_interview/Equip_Now/Button_GO/Label", TableManager.GetString(2283u));
			SetUILabel("Hero_interview/Equip_Now/Label_title", TableManager.GetString(2282u));
		}
	}
}
