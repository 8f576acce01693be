/*
 * Builds a developer screen with two windows: a centred control panel whose buttons are cloned
 * from a hidden template button, and a top-right dash panel that hides its two label objects when
 * created. V_Proc_Create builds both windows and registers them under their DefWndNameID keys
 * while bEnableAddWnd is set. Clicks reach aControlPannle.V_OnNguiWndEvent, which looks up the
 * clicked object in the button dictionary. The exit button switches the proc manager to the
 * Startup proc, and the "+1" button only logs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ProcDevGameMain: EldaTor.ProcBase {

    //========= Member variables and nested types
    #region ---------- member variables and nested types
    aControlPannle _controlPannel;
    aDashPannle _dashPannel;


    #region ----------RES and Wnds
    class aControlPannle : EldaTor.WndBase {
        GameObject _bt_base;                //可選擇關卡的button Ref
        /// <summary>
        /// Maps each cloned button object to its label text; because keys are the fresh clones, the
        /// click handler matches only buttons made by _add_one_btn.
        /// </summary>
        Dictionary<GameObject, string> _btDic = new Dictionary<GameObject, string>();
        string _act_add_one = "+1";
        string _act_exist = "離開";


        public aControlPannle(EldaTor.ProcBase proc) : base(proc) {
            _prefabName = "dev_Panel_control";
            _anchor = UIAnchor.Side.Center;
        }
        protected override void V_Create() {
            // The template is hidden right after lookup so that only clones show, but it remains
            // the source of parent, scale and base position for every clone.
            _bt_base = _panelTransform.Find("a_Button").gameObject;
            _bt_base.SetActive(false);

            // Call order sets the layout: the first button added sits at the top, and each later
            // one sits 40 units lower.
            _add_one_btn(_act_add_one);
            _add_one_btn(_act_exist);
        }
        protected override void V_Destroy() {
        }
        protected override void V_postVisible(bool bVisible) {
        }
        protected override bool V_OnNguiWndEvent(aNguiEvent e) {    //回傳true則不在往下扔了
            // Clicks on objects not in _btDic return false so the event passes on; any known
            // button returns true, even one whose action only logs.
            if (e.eventType == NguiEventType.onClick && _btDic.ContainsKey(e.fromGameObj)) {
                var _strName = _btDic[e.fromGameObj];
                Debug.Log(string.Format("do -> {0}", _strName));

                if (_strName == _act_exist) {
                    EldaTor.MainBaseBehaviour.procMgr.switchToProc(eProcID.Startup);
                }
                return true;
            }

            return false;
        }

        void _add_one_btn(string name) {
            Transform _btTF = _bt_base.transform;
            Vector3 _localPos = _btTF.localPosition;

            GameObject _newBtn = UnityEngine.Object.Instantiate(_bt_base) as GameObject;
            _newBtn.transform.parent = _bt_base.transform.parent;
            _newBtn.transform.localScale = _bt_base.transform.localScale;
            _btDic.Add(_newBtn, name);

            // Count already includes the new clone, so the first button lands at template y + 2,
            // the second at y - 38 and a third at y - 78.
            float newPosY = _localPos.y - ((_btDic.Count - 1) * 40) + 2;
            _newBtn.transform.localPosition = new Vector3(_localPos.x, newPosY, _localPos.z);

            _newBtn.SetActive(true);
            _newBtn.name = "btn_" + _btDic.Count;
            //設定顯示的文字
            UILabel _label = _newBtn.GetComponentInChildren<UILabel>();
            _label.text = name;
        }
    }

    class aDashPannle : EldaTor.WndBase {
        GameObject _lb_Item;
        GameObject _lb_Desc;

        public aDashPannle(EldaTor.ProcBase proc) : base(proc) {
            _prefabName = "dev_Panel_dash";
            _anchor = UIAnchor.Side.TopRight;
        }
        protected override void V_Create() {
            _lb_Item = _panelTransform.Find("a_lb_Item").gameObject;
            _lb_Desc = _panelTransform.Find("a_lb_Desc").gameObject;
            // Both labels start hidden, and no member of this class turns them back on.
            _lb_Item.SetActive(false);
            _lb_Desc.SetActive(false);
        }
        protected override void V_Destroy() {
        }
        protected override void V_postVisible(bool bVisible) {
        }
        protected override void V_ProcessLabel() {
        }

    }
    #endregion

    #endregion
    //========= Member Method
    #region ---------- member method
    public ProcDevGameMain() {
    }

    protected override void V_Proc_Create() {
        bEnableAddWnd = true;   //開始創立UI互動

        _controlPannel = new aControlPannle(this);
        AddWnd(DefWndNameID.CONTROL_PANEL, _controlPannel);

        _dashPannel = new aDashPannle(this);
        AddWnd(DefWndNameID.DASH_PANEL, _dashPannel);

        // Closes the window-adding phase once both panels are registered; AddWnd calls belong only
        // between these two assignments.
        bEnableAddWnd = false;
    }
    protected override void V_Create_End() {
    }
    protected override void V_Proc_Destroy() {
        _controlPannel = null;
        _dashPannel = null;
    }

    void _do_exist() {
    }
    #endregion
}
