/*
 * Runs the character naming screen, a procedure that owns one window where the player types a name
 * or generates one at random. The name is checked for length and must differ from the placeholder
 * before a rename request goes to the server. A waiting indicator shows while the request is
 * pending, and the update-name reply hides it and switches to the Home procedure. showRename
 * decides whether the window offers a cancel button.
 */
using Mars;
using System.Collections;
using EldaTor;
using UnityEngine;

public class ProcName : ProcBase
{
    /// <summary>
    /// The window's prefab provides a title, an input field, a random-name button and two button
    /// layouts: a lone OK button, or an OK/cancel pair under main/2btn.
    /// </summary>
    private class UIName : WndBase
    {
        private GameObject _2BtnObj;

        private GameObject _2OkBtnObj;

        private GameObject _2CanaelBtnObj;

        private GameObject _okBtnObj;

        private GameObject _randBtnObj;

        private UILabel _titleLabel;

        private UIInput _input;

        private string _defInputStr = string.Empty;

        public UIName(ProcBase proc)
            : base(proc)
        {
            _prefabName = "UIName";
            _anchor = UIAnchor.Side.Center;
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            _2BtnObj = _panelTransform.Find("main/2btn").gameObject;
            _2OkBtnObj = _panelTransform.Find("main/2btn/Button_ok").gameObject;
            _2CanaelBtnObj = _panelTransform.Find("main/2btn/Button_cancel").gameObject;
            _okBtnObj = _panelTransform.Find("main/Button_ok").gameObject;
            _randBtnObj = _panelTransform.Find("main/Button_Random").gameObject;
            _titleLabel = _panelTransform.Find("main/Label").GetComponent<UILabel>();
            _input = _panelTransform.Find("main/Input_search").GetComponent<UIInput>();
            // The lone OK layout is the default until showRename chooses otherwise.
            _okBtnObj.SetActive(true);
            _2BtnObj.SetActive(false);
        }

        protected override void V_Destroy()
        {
        }

        protected override void V_ProcessLabel()
        {
            _titleLabel.text = TableManager.GetString(20u);
            // The placeholder text is kept so that an OK click can reject a name that is still
            // equal to it.
            _defInputStr = TableManager.GetString(21u);
            _input.defaultText = _defInputStr;
            // The field starts filled with a generated name rather than left empty.
            _input.value = randomStr();
            SetUILabel("Button_Random/Label", TableManager.GetString(22u));
            SetUILabel("main/Button_ok/Label", TableManager.GetString(1018u));
            SetUILabel("main/2btn/Button_ok/Label", TableManager.GetString(1018u));
            SetUILabel("main/2btn/Button_cancel/Label", TableManager.GetSysString(1027));
        }

        /// <summary>
        /// Returns true for OK clicks and random-name clicks.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_okBtnObj) || e.fromGameObj.Equals(_2OkBtnObj))
                {
                    int byteCount = 0;
                    // nameLength weighs each char by its UTF-8 size: a one-byte char counts 1 and
                    // any wider char counts 2. For example, "Ab" scores 2 and two CJK characters
                    // score 4, so the limit of 14 allows 14 ASCII chars or 7 wide ones.
                    int nameLength = 0;
                    string value = _input.value;
                    char[] chars = value.ToCharArray();
                    for (int i = 0; i < chars.Length; i++)
                    {
                        char c = chars[i];
                        byteCount = System.Text.Encoding.UTF8.GetByteCount(c.ToString());
                        if (byteCount > 1)
                        {
                            nameLength += 2;
                        }
                        else
                        {
                            nameLength += byteCount;
                        }
                    }


                    // An empty name scores 0 and gets the same message as an over-long one.
                    if (nameLength > 14 || nameLength <= 0)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1067u));
                        return true;

                    }
                    if (_defInputStr == _input.value)
                    { 
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1068u));
                        return true;

                    }
                    // No reply is awaited here; the result arrives through
                    // V_onNetReplySubjectNotify, which hides this waiting indicator.
                    MainBaseBehaviour.procMgr.showWaiting(true);
                    NetRequest.instance.requestRename(_input.value);
                    return true;
                }

                if (e.fromGameObj.Equals(_2CanaelBtnObj))
                {
                    // Cancel only hides the window, and the procedure stays active.
                    visible = false;
                }
                else if (e.fromGameObj.Equals(_randBtnObj))
                {
                    _input.value = randomStr();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a name from three lookup tables: one random entry from AutoName1, one from
        /// AutoName2 and, with even odds, one from AutoName3, joined in that order. An empty table
        /// or a missing row contributes an empty string, so the result may be shorter than usual or
        /// empty.
        /// </summary>
        private string randomStr()
        {
            string firstPart = string.Empty;
            string secondPart = string.Empty;
            string thirdPart = string.Empty;
            int index = -1;
            System.Random random = new System.Random();
            AutoName1Table table = TableManager.GetTable<AutoName1Table>();
            var allIds1 = table.GetAllID();
            // The IDs are copied into a list so that a random position can be indexed.
            System.Collections.Generic.List<uint> list = new System.Collections.Generic.List<uint>(allIds1);
            int count = list.Count;
            if (count > 0)
            {
                index = random.Next(count);
                AutoName1Row item = table.GetItem(list[index]);
                if (item != null)
                {
                    firstPart = item.str;
                }
            }
            AutoName2Table table2 = TableManager.GetTable<AutoName2Table>();
            var allIds2 = table2.GetAllID();
            list = new System.Collections.Generic.List<uint>(allIds2);
            count = list.Count;
            if (count > 0)
            {
                index = random.Next(count);
                AutoName2Row item2 = table2.GetItem(list[index]);
                if (item2 != null)
                {
                    secondPart = item2.str;
                }
            }
            if (UnityEngine.Random.value >= 0.5)
            {
                AutoName3Table table3 = TableManager.GetTable<AutoName3Table>();
                var allIds3 = table3.GetAllID();
                list = new System.Collections.Generic.List<uint>(allIds3);
                count = list.Count;
                if (count > 0)
                {
                    index = random.Next(count);
                    AutoName3Row item3 = table3.GetItem(list[index]);
                    if (item3 != null)
                    {
                        thirdPart = item3.str;
                    }
                }
            }
            return firstPart + secondPart + thirdPart;
        }

        /// <summary>
        /// When canCancel is true the OK/cancel pair is shown; when it is false only the lone OK
        /// button is shown, and its action is to submit the name.
        /// </summary>
        public void showRename(bool canCancel = true)
        {
            if (canCancel)
            {
                _okBtnObj.SetActive(false);
                _2BtnObj.SetActive(true);
            }
            else
            {
                _okBtnObj.SetActive(true);
                _2BtnObj.SetActive(false);
            }
            visible = true;
        }
    }

    private UIName _uiName;

    protected override void V_Proc_Create()
    {
        // The flag is raised only while this window is registered through AddWnd.
        bEnableAddWnd = true;
        _uiName = new UIName(this);
        AddWnd(DefWndNameID.UI_NAME, _uiName);
        bEnableAddWnd = false;
    }

    protected override void V_Create_End()
    {
        // Subscribes to the update-data reply subject, whose notifications reach
        // V_onNetReplySubjectNotify.
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_REPLY).observer);
    }

    protected override void V_Proc_Destroy()
    {
        _uiName = null;
        ObserverLinker_Destroy();
    }

    protected override void V_OnNguiEvent(aNguiEvent e)
    {
    }

    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        switch (notifyKind)
        {
            // A finished rename hides the waiting indicator shown by the OK click and moves
            // control to Home; other notification kinds are ignored.
            case eSubjectKind.ON_UPDATE_NAME_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                MainBaseBehaviour.procMgr.switchToProc(eProcID.Home);
                break;
        }
    }
}
