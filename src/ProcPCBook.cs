/*
 * Shows a browsable catalogue of characters: a filterable icon grid, a detail panel with stats,
 * skills, rank steps and a rotatable 3D model, a skill-description popup and a background window.
 * Creation waits for the "Game" scene switch, registers the five windows, instantiates the shared
 * model prefab and then, in V_Create_End, subscribes to catalogue replies and requests the list.
 * List replies make the list window re-apply its stored filter mask, which refills the grid and
 * the count label. Selecting a grid item fills the detail panel, whose model coroutine waits for
 * the prefab before using it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EldaTor;
using Mars;

public class ProcPCBook : ProcBase {
    private GameObject objModel;

    /// <summary>
    /// Creation runs as a coroutine on Main.Instance because it has to wait for the scene manager
    /// to finish switching scenes before any window is built.
    /// </summary>
    protected override void V_Proc_Create()
    {
        Main.Instance.StartCoroutine(Co_Proc_Create());
    }

    /// <summary>
    /// Windows are added only between the bEnableAddWnd toggles, and the model prefab is
    /// instantiated after them. UIPCBOOKViewInfo.LoadModel polls objModel, so a selection made
    /// before this point just waits.
    /// </summary>
    private IEnumerator Co_Proc_Create()
    {
        Main.sceneMgr.SwitchScene("Game");
        while (Main.sceneMgr.busy)
        {
            yield return 0;
        }

        bEnableAddWnd = true;
        UIPCBOOK _uiPCBOOKScroll = new UIPCBOOK(this);
        AddWnd(DefWndNameID.UI_PCBOOK, _uiPCBOOKScroll);
        UIPCBOOKList _uiPCBOOKList = new UIPCBOOKList(this);
        AddWnd(DefWndNameID.UI_PCBOOKLIST, _uiPCBOOKList);
        UIPCBOOKBG _uiPCBOOKBG = new UIPCBOOKBG(this);
        AddWnd(DefWndNameID.UI_PCBOOKBG, _uiPCBOOKBG);
        UIPCBOOKViewInfo _uiViewInfo = new UIPCBOOKViewInfo(this);
        AddWnd(DefWndNameID.UI_PCBOOKVIEWINFO, _uiViewInfo);
        UISKillInfo _uiSkillInfo = new UISKillInfo(this);
        AddWnd(DefWndNameID.UI_PCBOOK_SKILLINFO, _uiSkillInfo);
        bEnableAddWnd = false;

        // The instantiated prefab is the one model host shared by the detail panel, which finds
        // its UIModelSetter through objModel; the component is added here if the prefab lacks it.
        Object objTmp = Resources.Load("gui_prefabs/UIPCBOOKModelSetting");
        objModel = UnityEngine.Object.Instantiate(objTmp, Vector3.zero, Quaternion.identity) as GameObject;
        if (objModel != null && objModel.GetComponent<UIModelSetter>() == null)
        {
            objModel.AddComponent<UIModelSetter>();
        }

        MainBaseBehaviour.procMgr.showLoading(false);
    }

    /// <summary>
    /// The detail panel starts hidden until an item is selected. The list request is sent only
    /// after the reply observers are attached, so its reply is delivered to
    /// V_onNetReplySubjectNotify.
    /// </summary>
    protected override void V_Create_End()
    {
        GetWnd(DefWndNameID.UI_PCBOOKVIEWINFO).forceVisible = false;
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_PCBOOK_LIST_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_PCBOOK_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_SEND_PCBOOK_GOOD_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_SEND_PCBOOK_BAD_REPLY).observer);
        NetRequest.instance.requestPCBookList();
    }

    protected override void V_Proc_Destroy()
    {
        // Stops the model-loading waits before the model object they target is destroyed.
        StopRoutines();
        UnityEngine.Object.Destroy(objModel);
    }

    /// <summary>
    /// Both list-update kinds re-run the list window's FilterCheck with no argument, which keeps
    /// the last chosen class mask. Evaluation replies refresh the vote counts and buttons on the
    /// detail panel. Each window is checked for beDestroyed first, and other kinds are ignored.
    /// </summary>
    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, System.Collections.ArrayList args) {
        switch (notifyKind)
        {
            case eSubjectKind.ON_UPDATE_PCBOOK_LIST_REPLY:
            case eSubjectKind.ON_UPDATE_PCBOOK_REPLY:
                if (!GetWndClass<UIPCBOOKList>(DefWndNameID.UI_PCBOOKLIST).beDestroyed)
                {
                    GetWndClass<UIPCBOOKList>(DefWndNameID.UI_PCBOOKLIST).FilterCheck();
                }
                break;
            case eSubjectKind.ON_SEND_PCBOOK_EVALUATION_REPLY:
                if (!GetWndClass<UIPCBOOKViewInfo>(DefWndNameID.UI_PCBOOKVIEWINFO).beDestroyed)
                {
                    GetWndClass<UIPCBOOKViewInfo>(DefWndNameID.UI_PCBOOKVIEWINFO).SetEva();
                }
                break;
        }
    }

    /// <summary>
    /// Grid window that shows the filtered id list in a scroll view whose item template is
    /// "Item_PCBOOKView". Each visible cell is bound through UpdateItem, and a click is matched
    /// back to an id through the cell's key.
    /// </summary>
    private sealed class UIPCBOOK : WndBase {
        private UjScrollView _ScrollView;

        /// <summary>
        /// Ids that pass the current class filter, in the order FilterByClass fills them; this list
        /// drives both the cell count and the per-cell data.
        /// </summary>
        private List<uint> _pcList;

        public UIPCBOOK(ProcBase proc) : base(proc) {
            _prefabName = "SV_PCBOOK";
            _bUIRoot = false;
            _pixelPerfect = false;
        }

        protected override void V_Create() {
            _ScrollView = _panelTransform.GetComponent<UjScrollView>();
            _ScrollView.InitLink(_ScrollView.gameObject, "Item_PCBOOKView");
            _ScrollView.Reposition();
        }

        protected override void V_Create_End()
        {
            _pcList = new List<uint>();
        }

        /// <summary>
        /// A click is matched by comparing the clicked object with each keyed cell. The key was
        /// stored as an int in UpdateItem and is cast back to uint here; only the first match is
        /// handled.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e) {
            bool bProcessed = false;
            if (e.eventType.Equals(NguiEventType.onClick)) {
                foreach (int key in _ScrollView.GetAllKey<int>()) {
                    if (e.fromGameObj.Equals(_ScrollView.GetItem<int>(key, true))) {
                        OnSelectItem((uint)key, e.fromGameObj);
                        bProcessed = true;
                        break;
                    }
                }
            }
            return bProcessed;
        }

        /// <summary>
        /// Hiding the grid calls SetOldAll, so items flagged as new lose that flag once the
        /// catalogue is closed.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (!isVisible) {
                PlayerData.instance.pcBook.SetOldAll();
            }
        }

        protected override void V_Destroy()
        {
            forceVisible = false;
        }

        /// <summary>
        /// Receives a class bit mask, refills _pcList from the player's catalogue data and updates
        /// the "owned / total" label before refreshing the cells, so the label and grid always come
        /// from the same list.
        /// </summary>
        public void FilterCheck(int type) {
            _pcList.Clear();
            PlayerData.instance.pcBook.FilterByClass(type, ref _pcList);
            _proc.GetWndClass<UIPCBOOKList>(DefWndNameID.UI_PCBOOKLIST).SetItemCount(_pcList);
            UpdateListAll();
        }

        /// <summary>
        /// Cells beyond _pcList.Count are hidden rather than removed. Each shown cell gets a
        /// KeyDataScript keyed with its id, created on first use, and that key is what the click
        /// handler uses to find the id.
        /// </summary>
        private void UpdateItem(Transform obj, int index) {
            GameObject objItem = obj.gameObject;
            if (index >= _pcList.Count) {
                objItem.SetActive(false);
                return;
            }
            objItem.SetActive(true);

            KeyDataScript data = obj.GetComponent<KeyDataScript>();
            if (data == null){
                data = objItem.AddComponent<KeyDataScript>();
            }
            int PCUID = (int)_pcList[index];

            data.key = PCUID;
            SetItemData(index, objItem);
        }

        /// <summary>
        /// Template data comes from GoodGuyTable and ownership data from the player's catalogue. A
        /// missing template row leaves the cell as it was, because setupObj returns early.
        /// </summary>
        private void SetItemData(int nItemIndex, GameObject item) {
            if (nItemIndex >= _pcList.Count) {
                return;
            }

            GoodGuyRow tpc = TableManager.GetItem<GoodGuyTable, GoodGuyRow>(_pcList[nItemIndex]);
            PCBookData tPCData = PlayerData.instance.pcBook.GetPCBookData(_pcList[nItemIndex]);
            setupObj(tpc, tPCData, item);
        }

        /// <summary>
        /// The "Show" marker is hidden at once on selection; the detail panel's SetInfo also marks
        /// the id as old in the player data.
        /// </summary>
        private void OnSelectItem(uint ID, GameObject item) {
            _proc.GetWndClass<UIPCBOOKViewInfo>(DefWndNameID.UI_PCBOOKVIEWINFO).SetInfo(ID);
            item.transform.Find("Show").gameObject.SetActive(false);
        }

        public void UpdateListAll() {
            _ScrollView.SetContent(_pcList.Count, UpdateItem, false);
        }

        /// <summary>
        /// The UID label is filled only in Develop game mode and cleared otherwise. The star sprite
        /// name is built from starNumber, for example 4 gives "star4". The mask is shown when there
        /// is no PCBookData for the id, and the "Show" marker only when data exists and bIsNew is
        /// set.
        /// </summary>
        private void setupObj(GoodGuyRow pctemplate, PCBookData pc, GameObject obj = null) {
            if (pctemplate == null) {
                return;
            }
            Transform thisObj = obj.transform;
            UITexture ICON_tex = thisObj.Find("Icon").GetComponent<UITexture>();
            ICON_tex.enabled = true;
            IconLoader.Instance.loadIcon(TableManager.getCardIcon((uint)pctemplate.id), ICON_tex);

            if (thisObj.Find("Label_UID") != null) {
                thisObj.Find("Label_UID").GetComponent<UILabel>().text = gDefines.GameMode != gDefines.eGameMode.Develop ? string.Empty : pctemplate.id.ToString();
            }
            thisObj.Find("Sprite_star").GetComponent<UISprite>().spriteName = string.Format("star{0}", pctemplate.starNumber);

            thisObj.Find("Sprite_Mask").gameObject.SetActive(pc == null);
            thisObj.Find("Show").gameObject.SetActive(pc != null && pc.bIsNew);
        }
    }

    /// <summary>
    /// Filter window with five class toggles and a count label; it stores the chosen class as a bit
    /// mask and pushes it to the grid window.
    /// </summary>
    private sealed class UIPCBOOKList : WndBase {
        private GameObject[] _btnSort = new GameObject[5];

        private UILabel _countLabel;
        private int _iTotalCount;

        /// <summary>
        /// Starts at -1 and holds a single-bit mask after the first FilterCheck with a type;
        /// V_Create_End applies type 0 when the window is created.
        /// </summary>
        private int _selectedType = -1;

        public UIPCBOOKList(ProcBase proc) : base(proc) {
            _prefabName = "UIPCBOOKList";
            _pixelPerfect = false;
        }

        protected override void V_Create() {
            _countLabel = _panelTransform.Find("CountLabel/Label").GetComponent<UILabel>();
            for (int i = 0; i < _btnSort.Length; i++) {
                _btnSort[i] = _panelTransform.Find("Sort/Toggle_job" + (i + 1).ToString()).gameObject;
            }
        }

        protected override void V_Create_End()
        {
            FilterCheck(0);
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Title/Label_title", TableManager.GetString(305));
            SetUILabel("Sort/Toggle_job1/Checkmark/Label", TableManager.GetString(145));
            SetUILabel("Sort/Toggle_job2/Checkmark/Label", TableManager.GetString(146));
            SetUILabel("Sort/Toggle_job3/Checkmark/Label", TableManager.GetString(147));
            SetUILabel("Sort/Toggle_job4/Checkmark/Label", TableManager.GetString(148));
            SetUILabel("Sort/Toggle_job5/Checkmark/Label", TableManager.GetString(151));
        }

        /// <summary>
        /// The toggles are matched by order: _btnSort[i] was found as "Toggle_job(i+1)" in V_Create
        /// and maps to filter type i.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bProcessed = false;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals( _btnSort[0]))
                {
                    FilterCheck(0);
                    bProcessed = true;
                }
                else if (e.fromGameObj.Equals( _btnSort[1]))
                {
                    FilterCheck(1);
                    bProcessed = true;
                }
                else if (e.fromGameObj.Equals( _btnSort[2]))
                {
                    FilterCheck(2);
                    bProcessed = true;
                }
                else if (e.fromGameObj.Equals( _btnSort[3]))
                {
                    FilterCheck(3);
                    bProcessed = true;
                }
                else if (e.fromGameObj.Equals( _btnSort[4]))
                {
                    FilterCheck(4);
                    bProcessed = true;
                }
            }
            return bProcessed;
        }

        /// <summary>
        /// Type -1 keeps the previous mask, which is how network replies re-run the current filter.
        /// Other types become one bit: type 0 gives 1 and type 3 gives 1 &lt;&lt; 3 = 8. Always
        /// returns true.
        /// </summary>
        public bool FilterCheck(int type = -1) {
            if (type != -1) {
                _selectedType = 1 << type;
            }
            _proc.GetWndClass<UIPCBOOK>(DefWndNameID.UI_PCBOOK).FilterCheck(_selectedType);
            return true;
        }

        /// <summary>
        /// The second number is the filtered list length and the first is GetPCBookDataCount over
        /// the same list; for 12 filtered ids where that count is 3, the label reads "3 / 12".
        /// </summary>
        public void SetItemCount(List<uint> list) {
            _iTotalCount = list.Count;
            _countLabel.text = string.Format("{0} / {1}", PlayerData.instance.pcBook.GetPCBookDataCount(list), _iTotalCount);
        }
    }

    /// <summary>
    /// Detail panel for one character: name, five stats, three active and three passive skill
    /// slots, rank arrows, vote buttons, rank indicator and the shared 3D model, which can be
    /// rotated by dragging.
    /// </summary>
    private sealed class UIPCBOOKViewInfo : WndBase {

        /// <summary>
        /// Wraps one skill icon slot. Child objects are looked up lazily on first access and
        /// cached, except the star sprites, which are fetched again on each access.
        /// </summary>
        private sealed class SkillSlot {

            private Transform _baseTran;
            private GameObject _objIcon;
            private GameObject _objBg;
            private UITexture _texSkill;
            private UILabel _lbSkillLv;
            private UILabel _lbSkillHelp;
            private UISprite _spLock;

            /// <summary>
            /// The help and level labels are set once here; SetInfo then only toggles whether they
            /// are enabled.
            /// </summary>
            public SkillSlot(Transform tran) {
                if (tran == null) {
                    return;
                }
                _baseTran = tran;
                LbSkillHelp.text = TableManager.GetString(150);
                LbSkillLv.text = "Lv. 10";
            }

            private static Color[] _starcolor = new Color[] {
                new Color(213f, 107f, 255f, 255f) / 255f, // violet
                new Color(254f, 81f, 33f, 255f) / 255f, // red
                new Color(41f, 164f, 255f, 255f) / 255f, // blue
                new Color(44f, 219f, 98f, 255f) / 255f, //green
                Color.white // white
            };

            /// <summary>
            /// Holds the skill id shown in the slot, or 0 when no table row was found; the detail
            /// panel opens the skill popup only for non-zero ids.
            /// </summary>
            public uint _uID { get; set; }

            public GameObject ObjIcon {
                get {
                    if (_objIcon == null) {
                        _objIcon = _baseTran.Find("SkillIcon").gameObject;
                    }
                    return _objIcon;
                }
            }

            public GameObject ObjBg {
                get {
                    if (_objBg == null) {
                        _objBg = _baseTran.Find("Sprite_bg").gameObject;
                    }
                    return _objBg;
                }
            }

            public UITexture TexSkill {
                get {
                    if (_texSkill == null) {
                        _texSkill = _baseTran.Find("SkillIcon").GetComponent<UITexture>();
                    }
                    return _texSkill;
                }
            }

            public UILabel LbSkillLv {
                get {
                    if (_lbSkillLv == null) {
                        _lbSkillLv = _baseTran.Find("Text").GetComponent<UILabel>();
                    }
                    return _lbSkillLv;
                }
            }

            public UILabel LbSkillHelp {
                get {
                    if (_lbSkillHelp == null) {
                        _lbSkillHelp = _baseTran.Find("Text_help").GetComponent<UILabel>();
                    }
                    return _lbSkillHelp;
                }
            }

            public UISprite SpLock {
                get {
                    if (_spLock == null) {
                        _spLock = _baseTran.Find("Sprite_lock").GetComponent<UISprite>();
                    }
                    return _spLock;
                }
            }

            public UISprite[] SpStar {
                get {
                    return _baseTran.Find("CenterGrid").GetComponentsInChildren<UISprite>();
                }
            }

            /// <summary>
            /// Every star sprite gets the colour at index star. Any index at or past the array
            /// length uses the last entry, so typeID 7 shows white.
            /// </summary>
            public void SetStarColor(int star) {
                foreach (UISprite sp in SpStar) {
                    sp.color = star >= _starcolor.Length ? _starcolor[_starcolor.Length - 1] : _starcolor[star];
                }
            }

            /// <summary>
            /// Sends the star count to the "CenterGrid" object through SendMessage, so the
            /// component that arranges the stars receives the number to show; 0 is sent when the
            /// skill row is missing.
            /// </summary>
            public void Reposition(int gridNum) {
                _baseTran.Find("CenterGrid").SendMessage("Reposition", gridNum);
            }

            /// <summary>
            /// Each call first disables the lock sprite and both labels. A found row enables the
            /// icon and the level label, sets the star count and stores the id. Star colour is set
            /// only for active skills, from typeID. A missing row hides the icon, shows no stars
            /// and clears the id.
            /// </summary>
            public void SetInfo(int iSkillID, bool bIsActive = false) {
                SpLock.enabled = false;
                LbSkillLv.enabled = false;
                LbSkillHelp.enabled = false;
                if (bIsActive) {

                    ActiveSkillRow srt = TableManager.GetItem<ActiveSkillTable, ActiveSkillRow>((uint)iSkillID);
                    if (srt == null) {
                        TexSkill.enabled = false;
                        Reposition(0);
                        _uID = 0;
                    } else {
                        _uID = (uint)iSkillID;
                        TexSkill.enabled = true;
                        IconLoader.Instance.loadIcon(srt.iconIDStr, TexSkill);
                        LbSkillLv.enabled = true;
                        Reposition(srt.starNum);
                        SetStarColor(srt.typeID);
                    }
                } else {
                    PassiveSkillRow srt = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)iSkillID);
                    if (srt == null) {
                        TexSkill.enabled = false;
                        Reposition(0);
                        _uID = 0;
                    } else {
                        _uID = (uint)iSkillID;
                        TexSkill.enabled = true;
                        IconLoader.Instance.loadIcon(srt.iconIDStr, TexSkill);
                        LbSkillLv.enabled = true;
                        Reposition(srt.starNum);
                    }
                }
            }
        }

        private UILabel _nameLabel;
        private UILabel[] _abilityLabel = new UILabel[5];

        private GameObject _rankbackBtn, _ranknextBtn;

        private GameObject _voteGoodBtn, _voteBadBtn;

        private GameObject _closeBtn;
        private GameObject _bgObj;

        private GameObject _objEvo;

        private SkillSlot[] _objActiveSkill;
        private SkillSlot[] _objPassiveSkill;

        private UIModelSetter uiModelSetter;
        private GameObject _btnRotate;

        private GoodGuyRow _data;

        /// <summary>
        /// Current rank step, numbered from 1, of the shown character. LookAt changes it only after
        /// its range checks pass, and the arrow buttons step from it.
        /// </summary>
        private int _irankNow = 1;

        public UIPCBOOKViewInfo(ProcBase proc) : base(proc) {
            _prefabName = "UIPCBOOKViewInfo";
            _bUIRoot = false;
            _pixelPerfect = false;
        }

        protected override void V_Create() {
            _nameLabel = _panelTransform.Find("Main/Label_title").GetComponent<UILabel>();

            _closeBtn = _panelTransform.Find("Main/Button_Cancel").gameObject;
            _bgObj = _panelTransform.Find("BGSprite").gameObject;

            _rankbackBtn = _panelTransform.Find("Main/Sprite_ArrowBack").gameObject;
            _ranknextBtn = _panelTransform.Find("Main/Sprite_ArrowNext").gameObject;
            _voteGoodBtn = _panelTransform.Find("Main/Rating/Button_Good").gameObject;
            _voteBadBtn = _panelTransform.Find("Main/Rating/Button_Bad").gameObject;
            _btnRotate = _panelTransform.Find("Main/Char_Collider").gameObject;
            _objEvo = _panelTransform.Find("Main/Evo/CenterGrid").gameObject;

            Transform atran = null;
            atran = _panelTransform.Find("Main/ability");
            for (int i = 0; i < _abilityLabel.Length; i++) {
                _abilityLabel[i] = atran.Find("item_" + (i + 1).ToString() + "/Label").GetComponent<UILabel>();
            }

            atran = _panelTransform.Find("Main/Skill/Active");
            if (atran != null) {
                // The array length is taken from the child count of "Active/Skill", where each slot
                // is looked up as "Skill/SkillIcon_0N". A missing path gives a SkillSlot with a
                // null base transform, because its constructor returns early.
                _objActiveSkill = System.Array.CreateInstance(typeof(SkillSlot), atran.Find("Skill").childCount) as SkillSlot[];
                for (int i2 = 0; i2 < _objActiveSkill.Length; i2++) {
                    _objActiveSkill[i2] = new SkillSlot(atran.Find("Skill/SkillIcon_0" + (i2 + 1).ToString()));
                }
            }

            atran = _panelTransform.Find("Main/Skill/Passive");
            if (atran != null) {
                _objPassiveSkill = System.Array.CreateInstance(typeof(SkillSlot), atran.Find("Skill").childCount) as SkillSlot[];
                for (int i2 = 0; i2 < _objPassiveSkill.Length; i2++) {
                    _objPassiveSkill[i2] = new SkillSlot(atran.Find("Skill/SkillIcon_0" + (i2 + 1).ToString()));
                }
            }
        }

        /// <summary>
        /// Every click is reported as processed, even one that matches no control. A skill click
        /// must come from the slot object that is the parent of SkillIcon; the popup gets the
        /// current rotation target so drags inside it still turn the model.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e) {
            bool bProcessed = false;
            if (e.eventType == NguiEventType.onClick) {
                if (e.fromGameObj.Equals(_closeBtn)) {
                    forceVisible = false;
                } else if (e.fromGameObj.Equals(_rankbackBtn)) {
                    LookAt(_irankNow - 1);
                } else if (e.fromGameObj.Equals(_ranknextBtn)) {
                    LookAt(_irankNow + 1);
                } else if (e.fromGameObj.Equals(_voteGoodBtn)) {
                    NetRequest.instance.requestSetPCBookGood((uint)_data.id);
                } else if (e.fromGameObj.Equals(_voteBadBtn)) {
                    NetRequest.instance.requestSetPCBookBad((uint)_data.id);
                } else if (e.fromGameObj.transform.IsChildOf(_panelTransform.Find("Main/Skill/Active/Skill"))) {
                    foreach (SkillSlot ss in _objActiveSkill) {
                        if (e.fromGameObj.Equals(ss.ObjIcon.transform.parent.gameObject)) {
                            if (ss._uID != 0) {
                                _proc.GetWndClass<UISKillInfo>(DefWndNameID.UI_PCBOOK_SKILLINFO).SetInfo(ss._uID, _btnRotate.GetComponent<UjAddon_ForwardEvents>().fromGameObj, true);
                            }
                            break;
                        }
                    }
                } else if (e.fromGameObj.transform.IsChildOf(_panelTransform.Find("Main/Skill/Passive/Skill"))) {
                    foreach (SkillSlot ss in _objPassiveSkill) {
                        if (e.fromGameObj.Equals(ss.ObjIcon.transform.parent.gameObject)) {
                            if (ss._uID != 0) {
                                _proc.GetWndClass<UISKillInfo>(DefWndNameID.UI_PCBOOK_SKILLINFO).SetInfo(ss._uID, _btnRotate.GetComponent<UjAddon_ForwardEvents>().fromGameObj);
                            }
                            break;
                        }
                    }
                }
                bProcessed = true;
            }
            else if(e.eventType == NguiEventType.onDrag)
            {
                // Drags on objects under the model host are forwarded to the dragged object as
                // "OnDrag"; without the receiver option, an object with no handler would log an
                // error.
                if (e.fromGameObj != null && e.fromGameObj.transform.IsChildOf( uiModelSetter.transform)) {
                    e.fromGameObj.SendMessage("OnDrag", e.value, SendMessageOptions.DontRequireReceiver);
                    bProcessed = true;
                }
            }
            else if (e.eventType == NguiEventType.onPress) {
				if(e.fromGameObj.Equals(_bgObj))
                {
                    forceVisible = false;
                    bProcessed = true;
                }
			}
            return bProcessed;
        }

        /// <summary>
        /// Showing replays the panel tween from its start. Hiding clears _data, so SetEva resets
        /// both vote counts to "0" and disables the vote buttons, and it stops the process routines
        /// so a LoadModel coroutine still running does not go on after close.
        /// </summary>
        protected override void V_postVisible(bool isVisible) {
            if (uiModelSetter != null)
            {
                uiModelSetter.gameObject.SetActive(isVisible);
            }
            if (isVisible) {
                UITweener uiPanel = _panelTransform.GetComponentInChildren<UITweener>();
                uiPanel.ResetToBeginning();
                uiPanel.PlayForward();
            } else {
                _data = null;
                SetEva();
                _proc.StopRoutines();
            }
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/Skill/Active/Label_help", TableManager.GetString(106));
            SetUILabel("Main/Skill/Passive/Label_help", TableManager.GetString(107));
        }

        /// <summary>
        /// _data is set before LookAt because LookAt returns at once on null. The first step shown
        /// is the row's rankID, the id is marked old locally, and its vote counts are requested;
        /// the reply calls SetEva. An unknown id still starts LoadModel(null), which only makes the
        /// model host match visibility and clears the rotation target.
        /// </summary>
        public void SetInfo(uint uID) {
            GoodGuyRow _mr = TableManager.GetItem<GoodGuyTable, GoodGuyRow>(uID);
            _data = _mr;
            if (_mr != null) {
                forceVisible = true;
                _proc.StartRoutine(LoadModel(_mr));

                LookAt(_mr.rankID, true);

                PlayerData.instance.pcBook.SetOld(uID);

                NetRequest.instance.requestGetPCBookEva(uID);
            } else {
                _proc.StartRoutine(LoadModel(null));
            }
        }

        /// <summary>
        /// The vote buttons are disabled first and re-enabled only when the player has the
        /// character and its PCBookData says it has not been evaluated yet, so one vote per
        /// character is offered.
        /// </summary>
        public void SetEva() {
            _panelTransform.Find("Main/Rating/Label_Rating_Good").GetComponent<UILabel>().text = _data != null ? PlayerData.instance.pcBook.GetGood((uint)_data.id).ToString() : "0";
            _panelTransform.Find("Main/Rating/Label_Rating_Bad").GetComponent<UILabel>().text = _data != null ? PlayerData.instance.pcBook.GetBad((uint)_data.id).ToString() : "0";
            _voteGoodBtn.GetComponent<UIButton>().SetButton(false);
            _voteBadBtn.GetComponent<UIButton>().SetButton(false);

            bool _have = _data != null ? PlayerData.instance.pcBook.HavePC((uint)_data.id) : false;
            if (!_have) {
                return;
            }
            PCBookData _pcbook = PlayerData.instance.pcBook.GetPCBookData((uint)_data.id);

            _voteGoodBtn.GetComponent<UIButton>().SetButton(_have && !_pcbook.bHasEvaluated);
            _voteBadBtn.GetComponent<UIButton>().SetButton(_have && !_pcbook.bHasEvaluated);
        }

        /// <summary>
        /// Waits for the process to have instantiated the model host, caches its UIModelSetter and
        /// clears the rotation target before loading. Models for steps above the first load only
        /// when the player has the character.
        /// </summary>
        private IEnumerator LoadModel(GoodGuyRow data) {
            while ((_proc as ProcPCBook).objModel == null) {
                yield return 0;
            }
            if (null == uiModelSetter) {
                uiModelSetter = (_proc as ProcPCBook).objModel.GetComponent<UIModelSetter>();
            }
            uiModelSetter.gameObject.SetActive(visible);
            _btnRotate.GetComponent<UjAddon_ForwardEvents>().fromGameObj = null;
            if (data == null) {
                yield break;
            }

            GoodGuyRow tmp = null;
            bool have = PlayerData.instance.pcBook.GetPCBookData((uint)data.id) != null;
            // Step rows are found by replacing the last decimal digit of the id with the step
            // index: id 1230 loads 1231 and 1232 for steps 1 and 2, while step 0 uses data itself.
            // Missing rows are skipped, and any model already in a slot is hidden before its
            // reload starts.
            for (int i = 0; i < data.upgradeLimit; i++) {
                tmp = i != 0 ? TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)((data.id / 10 * 10) + i)) : data;
                if (tmp == null) {
                    continue;
                }
                if ( i > 0 && !have) {
                    continue;
                }
                if (uiModelSetter.GetModelObj(i) != null)
                {
                    uiModelSetter.GetModelObj(i).SetActive(false);
                }
                Main.Instance.StartCoroutine(uiModelSetter.LoadModel((tmp == null ? 0 : tmp.modelID), i));
            }
            // Idle animations are started only after every queued load reports FinishLoad. LookAt
            // is then re-applied at the current step, so the rotation target and SpinWithMouse are
            // attached to a model that now exists.
            while (!uiModelSetter.FinishLoad)
            {
                yield return 0;
            }

            for (int i = 0; i < data.upgradeLimit; i++) {
                if (uiModelSetter.GetModelObj(i) != null) {
                    uiModelSetter.PlayAnim(ModelAnim.idle, i);
                }
            }
            LookAt(_irankNow, true);
        }

        /// <summary>
        /// irank runs from 1 to upgradeLimit, and steps above 1 require ownership. Out-of-range or
        /// missing rows leave the panel unchanged. The row is found with the same rule as
        /// LoadModel: id 1230 at irank 3 gives 1232, and model slot irank - 1 is used.
        /// </summary>
        private void LookAt(int irank, bool bAtOnce = false) {
            if (_data == null) {
                return;
            }
            if (irank > _data.upgradeLimit || irank <= 0) {
                return;
            }
            bool have = PlayerData.instance.pcBook.GetPCBookData((uint)_data.id) != null;
            if (irank > 1 && !have) {
                return;
            }
            GoodGuyRow _mr = irank != 1 ? TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)((_data.id / 10 * 10) + irank - 1)) : _data;
            if (_mr == null) {
                return;
            }
            // With no ownership both arrows are disabled. Otherwise back is enabled above step 1
            // and next below upgradeLimit; with a limit of 5, step 5 enables back only.
            _rankbackBtn.GetComponent<UIButton>().SetButton(have ? irank > 1 : false);
            _ranknextBtn.GetComponent<UIButton>().SetButton(have ? irank < _data.upgradeLimit : false);
            StringByCardRow _str = TableManager.GetItem<StringByCardTable, StringByCardRow>((uint)_mr.nameID);
            _nameLabel.text = _str.str;
            SetUILabel("Main/ability/Label_MaxLavel", string.Format(TableManager.GetString(355), _mr.levelMax));
            _abilityLabel[0].text = _mr.fixedHp.ToString();
            _abilityLabel[1].text = _mr.fixedAtk.ToString();
            _abilityLabel[2].text = _mr.fixedDef.ToString();
            _abilityLabel[3].text = _mr.fixedReg.ToString();
            _abilityLabel[4].text = _mr.fixedcritDmg.ToString();
            // Exactly three active and three passive slots are filled, matching the three skill
            // ids on each row.
            _objActiveSkill[0].SetInfo(_mr.activeSkill1ID, true);
            _objActiveSkill[1].SetInfo(_mr.activeSkill2ID, true);
            _objActiveSkill[2].SetInfo(_mr.activeSkill3ID, true);
            _objPassiveSkill[0].SetInfo(_mr.passiveSkill1ID);
            _objPassiveSkill[1].SetInfo(_mr.passiveSkill2ID);
            _objPassiveSkill[2].SetInfo(_mr.passiveSkill3ID);

            // Dragging over the rotate collider is forwarded to the current step's model, which
            // gets a SpinWithMouse component the first time it is shown.
            _btnRotate.GetComponent<UjAddon_ForwardEvents>().fromGameObj = uiModelSetter.GetModelObj(irank - 1);
            if (uiModelSetter.GetModelObj(irank - 1) != null && uiModelSetter.GetModelObj(irank - 1).GetComponent<SpinWithMouse>() == null) {
                uiModelSetter.GetModelObj(irank - 1).AddComponent<SpinWithMouse>();
            }
            uiModelSetter.LookAt(irank - 1, bAtOnce);


            Transform trans = _objEvo.transform;
            _irankNow = irank;

			// The rank number shows irank - 1 on two sprites: irank 4 shows "3" with an empty
			// second digit, and irank 11 or above shows "1" and "0".
			trans.parent.Find("Number/02_Sprite_1").GetComponent<UISprite>().spriteName = (_irankNow >= 11) ? "1" : (_irankNow-1).ToString();
			trans.parent.Find("Number/03_Sprite_2").GetComponent<UISprite>().spriteName = (_irankNow >= 11) ? "0" : string.Empty;
            // Indicator children up to the current step are tinted from getFuelBarColor by
            // position and the rest stay white; at step 3 with five children, the first three are
            // coloured.
            for (int i = 0; i < trans.childCount; i++) {
                trans.GetChild(i).GetComponent<UISprite>().color = _irankNow < i+1 ? Color.white : ToolsHelp.getFuelBarColor(i+1);
            }
        }
    }

    /// <summary>
    /// Skill description popup opened from the detail panel's skill slots; it keeps the model
    /// rotation target passed in so drags inside the popup still turn the model.
    /// </summary>
    private sealed class UISKillInfo : WndBase {
        private GameObject _objRotate;

        private UILabel _lbSkillName;

        private UjScrollView _scrollView;

        private bool _bIsActive;

        private uint _uID;

        private string _msgSkillInfo = string.Empty;

        public UISKillInfo(ProcBase proc) : base(proc) {
            _prefabName = DefWndNameID.UI_PCBOOK_SKILLINFO;
            _pixelPerfect = false;
        }

        protected override void V_Create() {
            _lbSkillName = _panelTransform.Find("Main/Skill/skillNameLabel").GetComponent<UILabel>();
            _scrollView = _panelTransform.Find("SV_label").GetComponent<UjScrollView>();
            _scrollView.InitLink(_scrollView.gameObject);
            _scrollView.Reposition();
        }

        protected override void V_Create_End() {
            forceVisible = false;
        }

        /// <summary>
        /// The description text is cleared here and rebuilt in SetSkillInfo, so each opening shows
        /// the new skill. The scroll view holds exactly one item, and its position is reset to the
        /// top.
        /// </summary>
        public void SetInfo(uint uID, GameObject objRotate, bool bIsActive = false) {
            forceVisible = true;
            _objRotate = objRotate;
            if (bIsActive) {
                _lbSkillName.text = TableManager.getActiveSkillName(uID);
            } else {
                _lbSkillName.text = TableManager.getPassiveSkillName(uID);
            }
            _uID = uID;
            _bIsActive = bIsActive;
            _msgSkillInfo = string.Empty;
            _scrollView.SetContent(1, SetSkillInfo, false);
            _scrollView.ResetPosition();
        }

        /// <summary>
        /// The detail text is built on the first fill after SetInfo and reused if the item is
        /// filled again; it uses the stored active/passive flag and id, level 10, and a width
        /// derived from cellWidth / 6.
        /// </summary>
        private void SetSkillInfo(Transform item, int nItemIndex) {
            if (_msgSkillInfo.Length == 0) {
                _msgSkillInfo = ProcHeroInfo.getDetail(_bIsActive, _uID, 10, (int)(_scrollView.cellWidth / 6));
            }
            UILabel lb = item.GetComponent<UILabel>();
            lb.text = _msgSkillInfo;
        }

        /// <summary>
        /// Hiding drops the rotation target, so drags after closing are no longer forwarded to a
        /// model.
        /// </summary>
        protected override void V_postVisible(bool isVisible) {
            if (isVisible) {
                SetUILabel("Main/Skill/Label_1", TableManager.GetString(364));
            } else {
                _objRotate = null;
            }
        }

        /// <summary>
        /// Clicks close the popup on the cancel button or on any object whose direct parent is the
        /// panel root, and every click is consumed. Drags are always consumed and reach the model
        /// only while a target is set.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e) {
            bool bProcessed = false;

            if (e.eventType == NguiEventType.onClick) {
                if (e.fromGameObj.Equals(_panelTransform.Find("Main/Info/Button_cancel").gameObject) || e.fromGameObj.transform.parent.Equals(_panelTransform)) {
                    forceVisible = false;
                }
                bProcessed = true;
            }
            else if(e.eventType == NguiEventType.onDrag) {
                if (_objRotate != null) {
                    _objRotate.SendMessage("OnDrag", e.value, SendMessageOptions.DontRequireReceiver);
                }
                bProcessed = true;
            }
            return bProcessed;
        }
    }

    /// <summary>
    /// Static backdrop window; it only loads its prefab and sets one help label from the string
    /// table.
    /// </summary>
    private sealed class UIPCBOOKBG : WndBase
    {
        public UIPCBOOKBG(ProcBase proc) : base(proc)
        {
            _prefabName = "UIPCBOOK_bg";
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {

        }
        protected override void V_ProcessLabel()
        {
            SetUILabel("Label_help/Label", TableManager.GetString(357));
        }
    }
}
