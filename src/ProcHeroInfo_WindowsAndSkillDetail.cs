/*
 * Defines three windows of the hero info process and a set of static helpers that turn a hero's
 * skill into NGUI-coloured detail text comparing the current level with a predicted level.
 * UIHeroInfoBG and UIHeroInfoCollider are small WndBase subclasses that set their prefab names.
 * The collider window swallows input, and a click on its collider child ends the main window's
 * effect through the owning ProcHeroInfo. UIHeroInfo holds the main window's widget references,
 * slot arrays and state. getDetail writes an active or passive skill text and hands a passive's
 * triggered active skill to getTriggerDetail. Every stat line in these texts ends with
 * getAddValue, which colours the predicted value only when it differs from the current one.
 */
using UnityEngine;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using EldaTor;
using DataTable;

public partial class ProcHeroInfo : ProcBase
{
	/// <summary>
	/// Background window that only names its prefab and turns off pixel-perfect sizing. Its
	/// V_Create is empty, so creating it wires up no widgets and keeps no state.
	/// </summary>
	private sealed class UIHeroInfoBG : WndBase
	{
		public UIHeroInfoBG(ProcBase proc) : base(proc)
		{
			_prefabName = "UIHeroInfoBG";
			_pixelPerfect = false;
		}
		
        protected override void V_Create()
        {
		}
	}
	
	/// <summary>
	/// Blocking window built from the "UI_YouCannotPass" prefab. It handles input ahead of the main
	/// hero info window, and a click on its child named "Collider" stops that window's running
	/// effect.
	/// </summary>
	private sealed class UIHeroInfoCollider : WndBase
	{
		private ProcHeroInfo _procHeroInfo;
		private GameObject _endCollider;
		
		public UIHeroInfoCollider(ProcBase proc) : base(proc)
		{
			_prefabName = "UI_YouCannotPass";
			_pixelPerfect = false;
		}
		
        protected override void V_Create()
        {
			// Transform.Find searches only direct children and returns null when no child is
			// called "Collider", so reading .gameObject would throw here. The prefab must keep a
			// child with exactly that name.
			_endCollider = _panelTransform.Find("Collider").gameObject;
			
			// The as-cast gives null when the owning proc is not a ProcHeroInfo. The click handler
			// uses this field without a check, so this window must belong to a ProcHeroInfo.
			_procHeroInfo = proc as ProcHeroInfo;
		}
		
        /// <summary>
        /// The return value tells whether the event keeps travelling along the chain. It is true
        /// only for a click whose sender is null. Every other event, including clicks on other
        /// parts of this window and all non-click events, returns false and stops here.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
			bool needChain = true;
				
			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj == null)
					return needChain;
				
				// Equals on a GameObject compares Unity object identity, so only the exact child
				// found in V_Create triggers the end. A click on any other object still falls
				// through to the false return below.
				if( e.fromGameObj.Equals(_endCollider) )
				{
					// Reaches into the proc's main window to stop its effect. _uiHeroInfo must
					// already exist when the collider receives this click.
					_procHeroInfo._uiHeroInfo.endEffect();
				}
			}
			// Reached by every event except a click with a null sender, which marks the event as
			// handled.
			needChain = false;
			
			return needChain;
		}
	}
	
	private sealed partial class UIHeroInfo : WndBase
	{
		/// <summary>
		/// Set once in the constructor from the owning proc by an as-cast, so it is null if that
		/// proc is not a ProcHeroInfo.
		/// </summary>
		private ProcHeroInfo _procHeroInfo;
		
		/// <summary>
		/// Same PC type that the static getDetail reads its active and passive skill info from. The
		/// constructor does not assign it, so it is null until set.
		/// </summary>
		private PC pc;
		private HeroListItem _cardItem;
		private UILabel _heroName;
		private UISprite _upgradeNumSprite1;
		private UISprite _upgradeNumSprite2;
		
		private UILabel _totalHP;
		private UILabel _totalAtk;
		private UILabel _totalDef;
		private UILabel _totalRecover;
		private UILabel _totalCrit;
		
		private GameObject _hpInlayBtn;
		private GameObject _atkInlayBtn;
		private GameObject _recoverInlayBtn;
		private GameObject _defInlayBtn;
		private GameObject _critInlayBtn;
		
		private GameObject _hpInlayCostObj;
		private GameObject _atkInlayCostObj;
		private GameObject _recoverInlayCostObj;
		private GameObject _defInlayCostObj;
		private GameObject _critInlayCostObj;
		private UILabel _hpInlayCost;
		private UILabel _atkInlayCost;
		private UILabel _defInlayCost;
		private UILabel _recoverInlayCost;
		private UILabel _critInlayCost;
		
		private UILabel _inlayTip;
		private UISlider _hpInlaySlider;
		private UISlider _atkInlaySlider;
		private UISlider _defInlaySlider;
		private UISlider _recoverInlaySlider;
		private UISlider _critInlaySlider;
		
		private GameObject _hpInlayLogo;
		private GameObject _atkInlayLogo;
		private GameObject _defInlayLogo;
		private GameObject _recoverInlayLogo;
		private GameObject _critInlayLogo;
		
		private GameObject _ipAddBtn;
		private UILabel _ipShowLabel;
		private UILabel _ipCountLabel;
		public int _ipTime;
		
		private UISlider _expSlider;//경험치바
		public GameObject _skillAddExpObj;
		public UITexture _skillAddExpIcon;
		private UILabel _expSliderValue;
		
		private GameObject _revolutionActiveObj;
		private UILabel _revolutionActiveLabel;
		private UISprite _activeNoSkill;
		private GameObject _revolutionPassiveObj;
		private UILabel _revolutionPassiveLabel;
		
		private TweenPosition _leftTween;
		private TweenPosition _rightTween;
		private TweenPosition _upTween;
		private TweenPosition _downTween;
		
		private GameObject _descriptionShowBtn;
		private GameObject _descriptionCtrl;
		private GameObject _descriptionCancelBtn;
		private UILabel _heroDescription;
		
		private GameObject _equipmentCtrl;
		private GameObject _gotoEquipmentBtn;
		private GameObject _fbWallObj;
		
		private UILabel _helpLabel;
		private UISprite _propertySprite;
		private UISprite _jobSprite;
		private UILabel _propertyLabel;
		private UILabel _jobLabel;
		
		private GameObject _addExpBtn;
		private GameObject _upgradeBtn;
		private UILabel _addExpLabel;
		
		private GameObject _shareFacebook;
		
		private GameObject _lockOnBtn;
		private GameObject _lockOffBtn;
		
		/// <summary>
		/// Ten sprite slots. The array itself is allocated here, but each element stays null until
		/// assigned.
		/// </summary>
		private UISprite[] _fuelSprite = new UISprite[10];
		
		/// <summary>
		/// Active skill widgets are kept in parallel arrays of three, one index per slot.
		/// _activeColorSprite adds a second dimension with six sprites per slot, and actSkillID
		/// keeps one int per slot at the same index, so every array must keep the same slot count.
		/// </summary>
		private GameObject[] _activeSkillObj = new GameObject[3];
		private GameObject[] _activeBgObj = new GameObject[3];
		private UITexture[] _activeSkillIcon = new UITexture[3];
		private UIHorizontalCenterGrid[] _activeStarGrid = new UIHorizontalCenterGrid[3];
		private UISprite[,] _activeColorSprite = new UISprite[3,6];
		private int[] actSkillID = new int[3];
		private UILabel[] _activeSkillLvLabel = new UILabel[3];
		private UILabel[] _activeEmptyLabel = new UILabel[3];
		private UISprite[] _activeLockSprite = new UISprite[3];
		
		/// <summary>
		/// Passive skill widgets follow the same layout as the active ones: three slots, six
		/// sprites per slot in _passiveColorSprite, and one id per slot in passSkillID.
		/// </summary>
		private GameObject[] _passiveSkillObj = new GameObject[3];
		private GameObject[] _passiveBgObj = new GameObject[3];
		private UITexture[] _passiveSkillIcon = new UITexture[3];
		private UIHorizontalCenterGrid[] _passiveStarGrid = new UIHorizontalCenterGrid[3];
		private UISprite[,] _passiveColorSprite = new UISprite[3,6];
		private int[] passSkillID = new int[3];
		private UILabel[] _passiveSkillLvLabel = new UILabel[3];
		private UILabel[] _passiveEmptyLabel = new UILabel[3];
		private UISprite[] _passiveLockSprite = new UISprite[3];
		
		/// <summary>
		/// Three item slots, followed by six equipment slots. Each group is described by
		/// index-aligned arrays, so adding a slot means resizing every array in that group.
		/// </summary>
		private GameObject[] _itemObj = new GameObject[3];
		private UILabel[] _itemCountLabel = new UILabel[3];
		private UILabel[] _itemUIDLabel = new UILabel[3];
		private UITexture[] _itemIcon = new UITexture[3];
		private UISprite[] _itemCheckSprite = new UISprite[3];
		
		private UILabel[] _equipmentUID = new UILabel[6];
		private UITexture[] _equipmentIcon = new UITexture[6];
		private UISprite[] _equipmentBg = new UISprite[6];
		private UISprite[] _equipmentMask = new UISprite[6];
		
		private UILabel _counterLabel;
		private GameObject _addExpShowObj;
		private GameObject _successShowObj;
		
		private GameObject _resultObj;
		private ExpResultStep _resultSlider;
		
		private GameObject _modelCollider;
		private GameObject _dropIconObj;
		private UITexture _dropIconTexture;
		
		/// <summary>
		/// Each of these three arrays has five outer rows whose inner arrays start as null.
		/// _delList holds CustomDel delegates, which V_Destroy releases through ReleaseDelList.
		/// </summary>
		private string[][] _effectNameList = new string[5][];
		private CustomDel[][] _delList = new CustomDel[5][];
		private string[][] _audioNameList = new string[5][];
		
		private FormulaTable formulaTable;
		private FormulaRow formulaData;
		
		public bool isActive_effect = true;
		private int effectIndex;
		private int maxEffectState;
		
		/// <summary>
		/// Five float tables of 6 by 10, one for each stat suffix. All values are zero at
		/// construction.
		/// </summary>
		private float[,] inlayLimit_HP = new float[6,10];
		private float[,] inlayLimit_ATK = new float[6,10];
		private float[,] inlayLimit_DEF = new float[6,10];
		private float[,] inlayLimit_CRIT = new float[6,10];
		private float[,] inlayLimit_REG = new float[6,10];
		
		/// <summary>
		/// Matching 6 by 3 float tables for the same five suffixes, also zero-filled at
		/// construction.
		/// </summary>
		private float[,] inlayAmount_HP = new float[6,3];
		private float[,] inlayAmount_ATK = new float[6,3];
		private float[,] inlayAmount_DEF = new float[6,3];
		private float[,] inlayAmount_CRIT = new float[6,3];
		private float[,] inlayAmount_REG = new float[6,3];
		
		private int[] _curInlayValue = new int[5];
		private int[] _maxInlayValue = new int[5];
		
		public int oldLevel;
		public int oldExp;
		
		public int successType;
		public int addAmount;
		public int skillID;
		public int inlayType;
		
		public int skillIndex_effect;
		
		/// <summary>
		/// Starts as an empty list rather than null, so code can iterate or clear it before any
		/// object has been added.
		/// </summary>
		private List<GameObject> curEffectObj = new List<GameObject>();
		
		/// <summary>
		/// Loads the "UIHeroInfo" prefab with pixel-perfect off. The owning proc is cast to
		/// ProcHeroInfo once here and kept for later use.
		/// </summary>
		public UIHeroInfo(ProcBase proc) : base(proc)
		{
			_prefabName = "UIHeroInfo";
			_pixelPerfect = false;
			
			_procHeroInfo = proc as ProcHeroInfo;
		}
		
        /// <summary>
        /// On teardown the window releases its delegate lists through ReleaseDelList. No other
        /// cleanup runs here, and the base V_Destroy is not called.
        /// </summary>
        protected override void V_Destroy()
        {
			ReleaseDelList();
		}
	}
	
	/// <summary>
	/// Builds the detail text for skill slot skillIndex of pc: an active skill when skillType is
	/// true, otherwise a passive one. A stat adds a line (label, current value, value at the
	/// predicted level) only when its current value is non-zero, or differs from 1 for the
	/// multiplier stats. A stat the skill gains only at the next level is therefore left out, with
	/// passive attack range as the one exception.
	/// </summary>
	public static string getDetail(PC pc, bool skillType, int skillIndex, int curLv, int predictLv)
	{
		string _detailStr = string.Empty;
		
		// Raises predictLv by one, capped at 10: 3 becomes 4, 9 becomes 10, and 10 stays 10.
		// Callers pass the level before the preview step, and at the cap the predicted column
		// shows level 10 again.
		if(predictLv +1 <= 10)
		{
			predictLv ++;
		}
		
		if(skillType)
		{
        	ActiveSkillInfo curActiveSkillInfo = pc.GetActiveSkillInfo(skillIndex);
			// The predicted info reuses the current skill's SkillData with only the level changed,
			// so both objects describe the same skill and differ only by level.
			ActiveSkillInfo predictActiveSkillInfo = new ActiveSkillInfo(curActiveSkillInfo.SkillData, predictLv);
			
			// TypeID picks the heading string. Values 0 to 3 have their own entries, and any other
			// value, negative ones included, falls back to the default heading.
			switch(curActiveSkillInfo.TypeID)
			{
			case 0:
				_detailStr = TableManager.GetString(978) + "\n\n";
				break;
			case 1:
				_detailStr = TableManager.GetString(980) + "\n\n";
				break;
			case 2:
				_detailStr = TableManager.GetString(981) + "\n\n";
				break;
			case 3:
				_detailStr = TableManager.GetString(979) + "\n\n";
				break;
			default:
				_detailStr = TableManager.GetString(977) + "\n\n";
				break;
			}
			
			_detailStr += TableManager.getASkillDescription((uint)curActiveSkillInfo.ID);
			_detailStr += "\n--------------------------------------------------\n";
			
			// Level line: string 1002 is used as a format filled with curLv, then an arrow and the
			// same format filled with predictLv. The predicted part sits inside NGUI colour markup
			// that [-] closes.
			_detailStr += string.Format(TableManager.GetString(1002), curLv.ToString()) + " -> [36B8D2]" + string.Format(TableManager.GetString(1002), predictLv.ToString()) + " " + TableManager.GetString(983) + "[-]\n\n";
			
			// Reload time is passed to getAddValue with a change of 0, so its predicted column
			// simply repeats the current value without colour.
			if(curActiveSkillInfo.ReloadTime != 0)
			{
				_detailStr += TableManager.GetString(957) + " ";
				_detailStr += curActiveSkillInfo.ReloadTime.ToString("F2");
				_detailStr += TableManager.GetString(973) + getAddValue(0, curActiveSkillInfo.ReloadTime, false, "F2");
				_detailStr += " " + TableManager.GetString(973) + "\n";
			}
			if(curActiveSkillInfo.AddPower != 0)
			{
				_detailStr += TableManager.GetString(958) + " ";
				_detailStr += (int)curActiveSkillInfo.AddPower;
				// Each _addValue is current minus predicted. Only whether it is non-zero matters,
				// because getAddValue uses that test to choose whether to colour the predicted
				// value. Example: AddPower 120 now and 150 predicted gives -30, so the line reads
				// "120 -> [36B8D2]150[-]". The (int) casts select the whole-number overload of
				// getAddValue.
				float _addValue = curActiveSkillInfo.AddPower - predictActiveSkillInfo.AddPower;
				_detailStr += getAddValue(_addValue, (int)predictActiveSkillInfo.AddPower, false);
				_detailStr += "\n";
			}
			if(curActiveSkillInfo.BuffTimeSpan != 0)
			{
				_detailStr += TableManager.GetString(959) + " ";
				_detailStr += curActiveSkillInfo.BuffTimeSpan.ToString("F2");
				float _addValue = curActiveSkillInfo.BuffTimeSpan - predictActiveSkillInfo.BuffTimeSpan;
				_detailStr += TableManager.GetString(973) + getAddValue(_addValue, predictActiveSkillInfo.BuffTimeSpan, false, "F2");
				_detailStr += " " + TableManager.GetString(973) + "\n";
			}
			if(curActiveSkillInfo.BuffDmgReducePCT != 0)
			{
				_detailStr += TableManager.GetString(960) + " ";
				// A plus sign is added only for positive values, since negative values already
				// carry a minus from ToString. The fraction is shown times 100 with one decimal,
				// so 0.125 appears as "+12.5".
				if(curActiveSkillInfo.BuffDmgReducePCT > 0)
				{
					_detailStr += "+";
				}
				_detailStr += (curActiveSkillInfo.BuffDmgReducePCT*100).ToString("F1");
				float _addValue = (curActiveSkillInfo.BuffDmgReducePCT - predictActiveSkillInfo.BuffDmgReducePCT);
				_detailStr += TableManager.GetString(974) + getAddValue(_addValue, predictActiveSkillInfo.BuffDmgReducePCT*100, true, "F1");
				_detailStr += " " + TableManager.GetString(974) + "\n";
			}
			if(curActiveSkillInfo.BuffAtk != 0)
			{
				_detailStr += TableManager.GetString(961) + " ";
				_detailStr += (int)curActiveSkillInfo.BuffAtk;
				float _addValue = curActiveSkillInfo.BuffAtk - predictActiveSkillInfo.BuffAtk;
				_detailStr += getAddValue(_addValue, (int)predictActiveSkillInfo.BuffAtk, false);
				_detailStr += "\n";
			}
			if(curActiveSkillInfo.BuffDef != 0)
			{
				_detailStr += TableManager.GetString(962) + " ";
				_detailStr += (int)curActiveSkillInfo.BuffDef;
				float _addValue = curActiveSkillInfo.BuffDef - predictActiveSkillInfo.BuffDef;
				_detailStr += getAddValue(_addValue, (int)predictActiveSkillInfo.BuffDef, false);
				_detailStr += "\n";
			}
			// Move speed is stored as a multiplier, so 1 means no change and is skipped. 1.2 is
			// shown as "+20" and 0.9 as "-10", and the predicted value uses the same percent form.
			if(curActiveSkillInfo.BuffMovePCT != 1)
			{
				_detailStr += TableManager.GetString(963) + " ";
				if(curActiveSkillInfo.BuffMovePCT*100 - 100 > 0)
				{
					_detailStr += "+";
				}
				_detailStr += (curActiveSkillInfo.BuffMovePCT*100 - 100).ToString("F0");
				float _addValue = (curActiveSkillInfo.BuffMovePCT - predictActiveSkillInfo.BuffMovePCT);
				_detailStr += TableManager.GetString(974) + getAddValue(_addValue, predictActiveSkillInfo.BuffMovePCT*100 - 100, true, "F0");
				_detailStr += " " + TableManager.GetString(974) + "\n";
			}
			if(curActiveSkillInfo.BuffCrit != 0)
			{
				_detailStr += TableManager.GetString(964) + " ";
				if(curActiveSkillInfo.BuffCrit > 0)
				{
					_detailStr += "+";
				}
				_detailStr += (curActiveSkillInfo.BuffCrit*100).ToString("F1");
				float _addValue = (curActiveSkillInfo.BuffCrit - predictActiveSkillInfo.BuffCrit);
				_detailStr += TableManager.GetString(974) + getAddValue(_addValue, predictActiveSkillInfo.BuffCrit*100, true, "F0");
				_detailStr += " " + TableManager.GetString(974) + "\n";
			}
			if(curActiveSkillInfo.BuffCritDmg != 0)
			{
				_detailStr += TableManager.GetString(965) + " ";
				_detailStr += (int)curActiveSkillInfo.BuffCritDmg;
				float _addValue = curActiveSkillInfo.BuffCritDmg - predictActiveSkillInfo.BuffCritDmg;
				_detailStr += getAddValue(_addValue, (int)predictActiveSkillInfo.BuffCritDmg, false);
				_detailStr += "\n";
			}
			if(curActiveSkillInfo.BuffAtkSpdPCT != 1)
			{
				_detailStr += TableManager.GetString(966) + " ";
				// Attack speed is shown as 100 divided by the stored value, minus 1, with an x in
				// front when the result is positive. A stored 50 shows as x1.0 and a stored 20 as
				// x4.0. The predicted value goes through the same formula.
				if(100/curActiveSkillInfo.BuffAtkSpdPCT - 1 > 0)
				{
					_detailStr += "x";
				}
				float _baseValue = 100/curActiveSkillInfo.BuffAtkSpdPCT - 1;
				_detailStr += _baseValue.ToString("F1");
				float _addValue = (curActiveSkillInfo.BuffAtkSpdPCT - predictActiveSkillInfo.BuffAtkSpdPCT);
				_detailStr += TableManager.GetString(974) + getAddValue(_addValue, 100/predictActiveSkillInfo.BuffAtkSpdPCT - 1, false, "F1");
				_detailStr += " " + TableManager.GetString(974) + "\n";
			}
			// The range multiplier also skips the neutral value 1. It prints with two decimals and
			// uses its own unit string on both the current and the predicted side.
			if(curActiveSkillInfo.BuffAtkRangePCT != 1)
			{
				_detailStr += TableManager.GetString(967) + " ";
				_detailStr += curActiveSkillInfo.BuffAtkRangePCT.ToString("F2");
				float _addValue = curActiveSkillInfo.BuffAtkRangePCT - predictActiveSkillInfo.BuffAtkRangePCT;
				_detailStr += TableManager.GetString(976) + getAddValue(_addValue, predictActiveSkillInfo.BuffAtkRangePCT, false, "F2");
				_detailStr += " " + TableManager.GetString(976) + "\n";
			}
			if(curActiveSkillInfo.BuffHpRcv != 0)
			{
				_detailStr += TableManager.GetString(968) + " ";
				_detailStr += (int)curActiveSkillInfo.BuffHpRcv;
				float _addValue = curActiveSkillInfo.BuffHpRcv - predictActiveSkillInfo.BuffHpRcv;
				_detailStr += getAddValue(_addValue, (int)predictActiveSkillInfo.BuffHpRcv, false);
				_detailStr += "\n";
			}
			if(curActiveSkillInfo.BuffStealHPPCT != 0)
			{
				_detailStr += TableManager.GetString(969) + " ";
				if(curActiveSkillInfo.BuffStealHPPCT > 0)
				{
					_detailStr += "+";
				}
				_detailStr += (curActiveSkillInfo.BuffStealHPPCT*100).ToString("F1");
				float _addValue = (curActiveSkillInfo.BuffStealHPPCT - predictActiveSkillInfo.BuffStealHPPCT);
				_detailStr += TableManager.GetString(974) + getAddValue(_addValue, predictActiveSkillInfo.BuffStealHPPCT*100, true, "F1");
				_detailStr += " " + TableManager.GetString(974) + "\n";
			}
		}
		else 
		{
			// Passive branch: one fixed heading string, then the description, the separator and
			// the same level line as the active branch.
			PassiveSkillInfo curPassiveSkillInfo = pc.GetPassiveSkillInfo(skillIndex);
			PassiveSkillInfo predictPassiveSkillInfo = new PassiveSkillInfo(curPassiveSkillInfo.SkillData, predictLv);
			
			_detailStr = TableManager.GetString(982) + "\n\n";
			
			_detailStr += TableManager.getPSkillDescription((uint)curPassiveSkillInfo.ID);
			_detailStr += "\n--------------------------------------------------\n";
			
			_detailStr += string.Format(TableManager.GetString(1002), curLv.ToString()) + " -> [36B8D2]" + string.Format(TableManager.GetString(1002), predictLv.ToString()) + " " + TableManager.GetString(983) + "[-]\n\n";
			
			if(curPassiveSkillInfo.AddMaxHp != 0)
			{
				_detailStr += TableManager.GetString(970) + " ";
				_detailStr += curPassiveSkillInfo.AddMaxHp;
				// The difference is cast to float. The three-argument getAddValue call compiles
				// only against the int overload, so the predicted values in these passive lines
				// must convert to int implicitly.
				float _addValue = (float)(curPassiveSkillInfo.AddMaxHp - predictPassiveSkillInfo.AddMaxHp);
				_detailStr += getAddValue(_addValue, predictPassiveSkillInfo.AddMaxHp, false);
				_detailStr += "\n";
			}
			if(curPassiveSkillInfo.AddAtk != 0)
			{
				_detailStr += TableManager.GetString(961) + " ";
				_detailStr += curPassiveSkillInfo.AddAtk;
				float _addValue = (float)(curPassiveSkillInfo.AddAtk - predictPassiveSkillInfo.AddAtk);
				_detailStr += getAddValue(_addValue, predictPassiveSkillInfo.AddAtk, false);
				_detailStr += "\n";
			}
			if(curPassiveSkillInfo.AddDef != 0)
			{
				_detailStr += TableManager.GetString(962) + " ";
				_detailStr += curPassiveSkillInfo.AddDef;
				float _addValue = (float)(curPassiveSkillInfo.AddDef - predictPassiveSkillInfo.AddDef);
				_detailStr += getAddValue(_addValue, predictPassiveSkillInfo.AddDef, false);
				_detailStr += "\n";
			}
			if(curPassiveSkillInfo.AddAtkTimeInterval != 0)
			{
				_detailStr += TableManager.GetString(971) + " ";
				_detailStr += curPassiveSkillInfo.AddAtkTimeInterval.ToString("F2");
				float _addValue = curPassiveSkillInfo.AddAtkTimeInterval - predictPassiveSkillInfo.AddAtkTimeInterval;
				_detailStr += TableManager.GetString(973) + getAddValue(_addValue, predictPassiveSkillInfo.AddAtkTimeInterval, false, "F2");
				_detailStr += " " + TableManager.GetString(973) + "\n";
			}
			if(curPassiveSkillInfo.AddMov != 0)
			{
				_detailStr += TableManager.GetString(963) + " ";
				_detailStr += (int)curPassiveSkillInfo.AddMov;
				float _addValue = (curPassiveSkillInfo.AddMov - predictPassiveSkillInfo.AddMov);
				_detailStr += TableManager.GetString(975) + getAddValue(_addValue, (int)predictPassiveSkillInfo.AddMov, false);
				_detailStr += " " + TableManager.GetString(975) + "\n";
			}
			if(curPassiveSkillInfo.AddCrit != 0)
			{
				_detailStr += TableManager.GetString(964) + " ";
				if(curPassiveSkillInfo.AddCrit > 0)
				{
					_detailStr += "+";
				}
				_detailStr += (curPassiveSkillInfo.AddCrit*100).ToString("F1");
				float _addValue = (curPassiveSkillInfo.AddCrit - predictPassiveSkillInfo.AddCrit);
				_detailStr += TableManager.GetString(974) + getAddValue(_addValue, predictPassiveSkillInfo.AddCrit*100, true, "F1");
				_detailStr += " " + TableManager.GetString(974) + "\n";
			}
			if(curPassiveSkillInfo.AddCritD != 0)
			{
				_detailStr += TableManager.GetString(965) + " ";
				_detailStr += (int)curPassiveSkillInfo.AddCritD;
				float _addValue = (float)(curPassiveSkillInfo.AddCritD - predictPassiveSkillInfo.AddCritD);
				_detailStr += getAddValue(_addValue, (int)predictPassiveSkillInfo.AddCritD, false);
				_detailStr += "\n";
			}
			if(curPassiveSkillInfo.AddReg != 0)
			{
				_detailStr += TableManager.GetString(968) + " ";
				_detailStr += (int)curPassiveSkillInfo.AddReg;
				float _addValue = (float)(curPassiveSkillInfo.AddReg - predictPassiveSkillInfo.AddReg);
				_detailStr += getAddValue(_addValue, (int)predictPassiveSkillInfo.AddReg, false);
				_detailStr += "\n";
			}
			// Unlike the other stats, range is listed when either level has it. A range first
			// gained at the predicted level therefore still shows, with a current value of 0. The
			// fraction is shown times 100 and truncated, so 0.155 displays as 15.
			if(predictPassiveSkillInfo.AtkRange != 0 || curPassiveSkillInfo.AtkRange != 0)
			{
				_detailStr += TableManager.GetString(967) + " ";
				_detailStr += (int)(curPassiveSkillInfo.AtkRange*100);
				float _addValue = (float)(curPassiveSkillInfo.AtkRange - predictPassiveSkillInfo.AtkRange);
				_detailStr += TableManager.GetString(975) + getAddValue(_addValue, (int)(predictPassiveSkillInfo.AtkRange*100), false);
				_detailStr += " " + TableManager.GetString(975) + "\n";
			}
			if(curPassiveSkillInfo.AddStealHPPCT != 0)
			{
				_detailStr += TableManager.GetString(969) + " ";
				if(curPassiveSkillInfo.AddStealHPPCT > 0)
				{
					_detailStr += "+";
				}
				_detailStr += (curPassiveSkillInfo.AddStealHPPCT*100).ToString("F1");
				float _addValue = (curPassiveSkillInfo.AddStealHPPCT - predictPassiveSkillInfo.AddStealHPPCT);
				_detailStr += TableManager.GetString(974) + getAddValue(_addValue, predictPassiveSkillInfo.AddStealHPPCT*100, true, "F1");
				_detailStr += " " + TableManager.GetString(974) + "\n";
			}
			if(curPassiveSkillInfo.CoolDownTime != 0)
			{
				_detailStr += TableManager.GetString(972) + " ";
				// Cooldown is shown negated with one decimal, so a stored 2.5 appears as "-2.5".
				// The predicted value is negated the same way before formatting.
				_detailStr += (curPassiveSkillInfo.CoolDownTime*-1).ToString("F1");
				float _addValue = (curPassiveSkillInfo.CoolDownTime - predictPassiveSkillInfo.CoolDownTime);
				_detailStr += TableManager.GetString(973) + getAddValue(_addValue, predictPassiveSkillInfo.CoolDownTime*-1, false, "F1");
				_detailStr += " " + TableManager.GetString(973) + "\n";
			}
			// A passive that triggers an active skill appends that skill's detail after a
			// separator. The uint overload is called with the already adjusted predictLv, and it
			// does not raise the level again, so both texts show the same pair of levels.
			if(curPassiveSkillInfo.TriggerActiveSkillID != 0)
			{
				_detailStr += "\n=========================\n\n";
				_detailStr += getTriggerDetail((uint)curPassiveSkillInfo.TriggerActiveSkillID, curLv, predictLv);
			}
		}
				
		return _detailStr;
	}
	
	/// <summary>
	/// Builds the detail of an active skill looked up by table id rather than taken from a hero's
	/// slot. It writes a bracketed name heading, the description, the level line and the stat
	/// lines. predictLv is used exactly as given, with no increment and no cap at 10.
	/// </summary>
	public static string getTriggerDetail(uint skillID, int curLv, int predictLv)
	{
		string _detailStr = string.Empty;
		
		// Both infos are built from the row fetched from ActiveSkillTable, so the output depends
		// on GetItem finding skillID. The predicted info reuses that same row at predictLv.
		ActiveSkillRow _row = TableManager.GetItem<ActiveSkillTable, ActiveSkillRow>(skillID);
        ActiveSkillInfo curActiveSkillInfo = new ActiveSkillInfo(_row, curLv);
		ActiveSkillInfo predictActiveSkillInfo = new ActiveSkillInfo(curActiveSkillInfo.SkillData, predictLv);
			
		_detailStr = "【" + TableManager.getActiveSkillName(skillID) + "】\n";
		_detailStr += TableManager.getASkillDescription((uint)curActiveSkillInfo.ID);
		_detailStr += "\n--------------------------------------------------\n";
				
		_detailStr += string.Format(TableManager.GetString(1002), curLv.ToString()) + " -> [36B8D2]" + string.Format(TableManager.GetString(1002), predictLv.ToString()) + " " + TableManager.GetString(983) + "[-]\n\n";
		// The stat blocks from here on match the active branch of getDetail line for line. A
		// change to one stat's format must be made in both places to keep hero skill and triggered
		// skill texts alike.
		if(curActiveSkillInfo.ReloadTime != 0)
		{
				_detailStr += TableManager.GetString(957) + " ";
				_detailStr += curActiveSkillInfo.ReloadTime.ToString("F2");
				_detailStr += TableManager.GetString(973) + getAddValue(0, curActiveSkillInfo.ReloadTime, false, "F2");
				_detailStr += " " + TableManager.GetString(973) + "\n";
		}
		if(curActiveSkillInfo.AddPower != 0)
		{
			_detailStr += TableManager.GetString(958) + " ";
			_detailStr += (int)curActiveSkillInfo.AddPower;
			float _addValue = curActiveSkillInfo.AddPower - predictActiveSkillInfo.AddPower;
			_detailStr += getAddValue(_addValue, (int)predictActiveSkillInfo.AddPower, false);
			_detailStr += "\n";
		}
		if(curActiveSkillInfo.BuffTimeSpan != 0)
		{
			_detailStr += TableManager.GetString(959) + " ";
			_detailStr += curActiveSkillInfo.BuffTimeSpan.ToString("F2");
			float _addValue = curActiveSkillInfo.BuffTimeSpan - predictActiveSkillInfo.BuffTimeSpan;
			_detailStr += TableManager.GetString(973) + getAddValue(_addValue, predictActiveSkillInfo.BuffTimeSpan, false, "F2");
			_detailStr += " " + TableManager.GetString(973) + "\n";
		}
		if(curActiveSkillInfo.BuffDmgReducePCT != 0)
		{
			_detailStr += TableManager.GetString(960) + " ";
			if(curActiveSkillInfo.BuffDmgReducePCT > 0)
			{
				_detailStr += "+";
			}
			_detailStr += (curActiveSkillInfo.BuffDmgReducePCT*100).ToString("F1");
			float _addValue = (curActiveSkillInfo.BuffDmgReducePCT - predictActiveSkillInfo.BuffDmgReducePCT);
			_detailStr += TableManager.GetString(974) + getAddValue(_addValue, predictActiveSkillInfo.BuffDmgReducePCT*100, true, "F1");
			_detailStr += " " + TableManager.GetString(974) + "\n";
		}
		if(curActiveSkillInfo.BuffAtk != 0)
		{
			_detailStr += TableManager.GetString(961) + " ";
			_detailStr += (int)curActiveSkillInfo.BuffAtk;
			float _addValue = curActiveSkillInfo.BuffAtk - predictActiveSkillInfo.BuffAtk;
			_detailStr += getAddValue(_addValue, (int)predictActiveSkillInfo.BuffAtk, false);
			_detailStr += "\n";
		}
		if(curActiveSkillInfo.BuffDef != 0)
		{
			_detailStr += TableManager.GetString(962) + " ";
			_detailStr += (int)curActiveSkillInfo.BuffDef;
			float _addValue = curActiveSkillInfo.BuffDef - predictActiveSkillInfo.BuffDef;
			_detailStr += getAddValue(_addValue, (int)predictActiveSkillInfo.BuffDef, false);
			_detailStr += "\n";
		}
		if(curActiveSkillInfo.BuffMovePCT != 1)
		{
			_detailStr += TableManager.GetString(963) + " ";
			if(curActiveSkillInfo.BuffMovePCT*100 - 100 > 0)
			{
				_detailStr += "+";
			}
			_detailStr += (curActiveSkillInfo.BuffMovePCT*100 - 100).ToString("F0");
			float _addValue = (curActiveSkillInfo.BuffMovePCT - predictActiveSkillInfo.BuffMovePCT);
			_detailStr += TableManager.GetString(974) + getAddValue(_addValue, predictActiveSkillInfo.BuffMovePCT*100 - 100, true, "F0");
			_detailStr += " " + TableManager.GetString(974) + "\n";
		}
		if(curActiveSkillInfo.BuffCrit != 0)
		{
			_detailStr += TableManager.GetString(964) + " ";
			if(curActiveSkillInfo.BuffCrit > 0)
			{
				_detailStr += "+";
			}
			_detailStr += (curActiveSkillInfo.BuffCrit*100).ToString("F1");
			float _addValue = (curActiveSkillInfo.BuffCrit - predictActiveSkillInfo.BuffCrit);
			_detailStr += TableManager.GetString(974) + getAddValue(_addValue, predictActiveSkillInfo.BuffCrit*100, true, "F0");
			_detailStr += " " + TableManager.GetString(974) + "\n";
		}
		if(curActiveSkillInfo.BuffCritDmg != 0)
		{
			_detailStr += TableManager.GetString(965) + " ";
			_detailStr += (int)curActiveSkillInfo.BuffCritDmg;
			float _addValue = curActiveSkillInfo.BuffCritDmg - predictActiveSkillInfo.BuffCritDmg;
			_detailStr += getAddValue(_addValue, (int)predictActiveSkillInfo.BuffCritDmg, false);
			_detailStr += "\n";
		}
		if(curActiveSkillInfo.BuffAtkSpdPCT != 1)
		{
			_detailStr += TableManager.GetString(966) + " ";
			if(100/curActiveSkillInfo.BuffAtkSpdPCT - 1 > 0)
			{
				_detailStr += "x";
			}
			float _baseValue = 100/curActiveSkillInfo.BuffAtkSpdPCT - 1;
			_detailStr += _baseValue.ToString("F1");
			float _addValue = (curActiveSkillInfo.BuffAtkSpdPCT - predictActiveSkillInfo.BuffAtkSpdPCT);
			_detailStr += TableManager.GetString(974) + getAddValue(_addValue, 100/predictActiveSkillInfo.BuffAtkSpdPCT - 1, false, "F1");
			_detailStr += " " + TableManager.GetString(974) + "\n";
		}
		if(curActiveSkillInfo.BuffAtkRangePCT != 1)
		{
			_detailStr += TableManager.GetString(967) + " ";
			_detailStr += curActiveSkillInfo.BuffAtkRangePCT.ToString("F2");
			float _addValue = curActiveSkillInfo.BuffAtkRangePCT - predictActiveSkillInfo.BuffAtkRangePCT;
			_detailStr += TableManager.GetString(976) + getAddValue(_addValue, predictActiveSkillInfo.BuffAtkRangePCT, false, "F2");
			_detailStr += " " + TableManager.GetString(976) + "\n";
		}
		if(curActiveSkillInfo.BuffHpRcv != 0)
		{
			_detailStr += TableManager.GetString(968) + " ";
			_detailStr += (int)curActiveSkillInfo.BuffHpRcv;
			float _addValue = curActiveSkillInfo.BuffHpRcv - predictActiveSkillInfo.BuffHpRcv;
			_detailStr += getAddValue(_addValue, (int)predictActiveSkillInfo.BuffHpRcv, false);
			_detailStr += "\n";
		}
		if(curActiveSkillInfo.BuffStealHPPCT != 0)
		{
			_detailStr += TableManager.GetString(969) + " ";
			if(curActiveSkillInfo.BuffStealHPPCT > 0)
			{
				_detailStr += "+";
			}
			_detailStr += (curActiveSkillInfo.BuffStealHPPCT*100).ToString("F1");
			float _addValue = (curActiveSkillInfo.BuffStealHPPCT - predictActiveSkillInfo.BuffStealHPPCT);
			_detailStr += TableManager.GetString(974) + getAddValue(_addValue, predictActiveSkillInfo.BuffStealHPPCT*100, true, "F1");
			_detailStr += " " + TableManager.GetString(974) + "\n";
		}
		return _detailStr;
	}
	
	/// <summary>
	/// Shows only the current level: there is no prediction and no level line, and each stat gets a
	/// + when positive, or an x for the two multiplier stats. With an int skillID, a third int
	/// argument binds to this overload, where it sets the separator length and is not a predicted
	/// level.
	/// </summary>
	public static string getTriggerDetail(int skillID, int curLv, int iLength = 50)
	{
		string _detailStr = string.Empty;
		
		ActiveSkillRow _row = TableManager.GetItem<ActiveSkillTable, ActiveSkillRow>((uint)skillID);
        ActiveSkillInfo curActiveSkillInfo = new ActiveSkillInfo(_row, curLv);
			
		_detailStr = "【" + TableManager.getActiveSkillName((uint)skillID) + "】\n";
		_detailStr += TableManager.getASkillDescription((uint)curActiveSkillInfo.ID);
		// new string('-', iLength) gives 50 dashes by default. An iLength of 0 leaves only the
		// newlines, and a negative value throws ArgumentOutOfRangeException.
		_detailStr += "\n" + new string('-', iLength) + "\n\n";
		
		if(curActiveSkillInfo.ReloadTime != 0)
		{
				_detailStr += TableManager.GetString(957) + " ";
				if(curActiveSkillInfo.ReloadTime > 0)
					_detailStr += "+";

				_detailStr += curActiveSkillInfo.ReloadTime.ToString("F2");
				_detailStr += " " + TableManager.GetString(973) + "\n";
		}
		if(curActiveSkillInfo.AddPower != 0)
		{
			_detailStr += TableManager.GetString(958) + " ";
			if(curActiveSkillInfo.AddPower > 0)
				_detailStr += "+";

			_detailStr += (int)curActiveSkillInfo.AddPower;
			_detailStr += "\n";
		}
		if(curActiveSkillInfo.BuffTimeSpan != 0)
		{
			_detailStr += TableManager.GetString(959) + " ";
			if(curActiveSkillInfo.BuffTimeSpan > 0)
				_detailStr += "+";

			_detailStr += curActiveSkillInfo.BuffTimeSpan.ToString("F2");
			_detailStr += " " + TableManager.GetString(973) + "\n";
		}
		if(curActiveSkillInfo.BuffDmgReducePCT != 0)
		{
			_detailStr += TableManager.GetString(960) + " ";
			if(curActiveSkillInfo.BuffDmgReducePCT > 0)
				_detailStr += "+";

			_detailStr += (curActiveSkillInfo.BuffDmgReducePCT*100).ToString("F1");
			_detailStr += " " + TableManager.GetString(974) + "\n";
		}
		if(curActiveSkillInfo.BuffAtk != 0)
		{
			_detailStr += TableManager.GetString(961) + " ";
			if(curActiveSkillInfo.BuffAtk > 0)
				_detailStr += "+";

			_detailStr += (int)curActiveSkillInfo.BuffAtk;
			_detailStr += "\n";
		}
		if(curActiveSkillInfo.BuffDef != 0)
		{
			_detailStr += TableManager.GetString(962) + " ";
			if(curActiveSkillInfo.BuffDef > 0)
				_detailStr += "+";

			_detailStr += (int)curActiveSkillInfo.BuffDef;
			_detailStr += "\n";
		}
		if(curActiveSkillInfo.BuffMovePCT != 1)
		{
			_detailStr += TableManager.GetString(963) + " ";
			if(curActiveSkillInfo.BuffMovePCT*100 - 100 > 0)
			{
				_detailStr += "+";
			}
			_detailStr += (curActiveSkillInfo.BuffMovePCT*100 - 100).ToString("F0");
			_detailStr += " " + TableManager.GetString(974) + "\n";
		}
		if(curActiveSkillInfo.BuffCrit != 0)
		{
			_detailStr += TableManager.GetString(964) + " ";
			if(curActiveSkillInfo.BuffCrit > 0)
			{
				_detailStr += "+";
			}
			_detailStr += (curActiveSkillInfo.BuffCrit*100).ToString("F1");
			_detailStr += " " + TableManager.GetString(974) + "\n";
		}
		if(curActiveSkillInfo.BuffCritDmg != 0)
		{
			_detailStr += TableManager.GetString(965) + " ";
			if(curActiveSkillInfo.BuffCritDmg > 0)
				_detailStr += "+";

			_detailStr += (int)curActiveSkillInfo.BuffCritDmg;
			_detailStr += "\n";
		}
		if(curActiveSkillInfo.BuffAtkSpdPCT != 1)
		{
			_detailStr += TableManager.GetString(966) + " ";
			if(100/curActiveSkillInfo.BuffAtkSpdPCT - 1 > 0)
			{
				_detailStr += "x";
			}
			float _baseValue = 100/curActiveSkillInfo.BuffAtkSpdPCT - 1;
			_detailStr += _baseValue.ToString("F1");
			_detailStr += " " + TableManager.GetString(974) + "\n";
		}
		if(curActiveSkillInfo.BuffAtkRangePCT != 1)
		{
			_detailStr += TableManager.GetString(967) + " ";
			// Any positive range multiplier gets an x, so 1.25 prints as "x1.25". Zero and
			// negative values print without a prefix.
			if(curActiveSkillInfo.BuffAtkRangePCT > 0)
				_detailStr += "x";

			_detailStr += curActiveSkillInfo.BuffAtkRangePCT.ToString("F2");
			_detailStr += " " + TableManager.GetString(976) + "\n";
		}
		if(curActiveSkillInfo.BuffHpRcv != 0)
		{
			_detailStr += TableManager.GetString(968) + " ";
			if(curActiveSkillInfo.BuffHpRcv > 0)
				_detailStr += "+";

			_detailStr += (int)curActiveSkillInfo.BuffHpRcv;
			_detailStr += "\n";
		}
		if(curActiveSkillInfo.BuffStealHPPCT != 0)
		{
			_detailStr += TableManager.GetString(969) + " ";
			if(curActiveSkillInfo.BuffStealHPPCT > 0)
				_detailStr += "+";

			_detailStr += (curActiveSkillInfo.BuffStealHPPCT*100).ToString("F1");
			_detailStr += " " + TableManager.GetString(974) + "\n";
		}
		
		return _detailStr;
	}
	
	/// <summary>
	/// Builds the " -&gt; predicted" tail for whole-number stats. A non-zero addValue wraps value
	/// in NGUI colour markup closed by [-], and zero gives a plain arrow and value. With addSign, a
	/// + goes before positive values. Example: (-30, 150, false) gives " -&gt; [36B8D2]150[-]", and
	/// (0, 150, true) gives " -&gt; +150".
	/// </summary>
	private static string getAddValue(float addValue, int value, bool addSign)
	{
		string _valueStr = string.Empty;
		
		if(addValue != 0)
			_valueStr += " -> [36B8D2]";
		else
			_valueStr += " -> ";
		
		if(value > 0 && addSign)
			_valueStr += "+";
		
		if(addValue != 0)
			_valueStr += value + "[-]";
		else
			_valueStr += value;
		
		return _valueStr;
	}
	
	/// <summary>
	/// Same tail for fractional stats, with value formatted by the numeric format string in type,
	/// such as "F2". Example: (0.5f, 3.25f, false, "F2") gives " -&gt; [36B8D2]3.25[-]". The colour
	/// depends only on addValue being non-zero, so even a very small float difference colours the
	/// value.
	/// </summary>
	private static string getAddValue(float addValue, float value, bool addSign, string type)
	{
		string _valueStr = string.Empty;
		
		if(addValue != 0)
			_valueStr += " -> [36B8D2]";
		else
			_valueStr += " -> ";
		
		if(value > 0 && addSign)
			_valueStr += "+";
		
		if(addValue != 0)
			_valueStr += value.ToString(type) + "[-]";
		else
			_valueStr += value.ToString(type);
		
		return _valueStr;
	}
}
