/*
 * Shows a reward popup listing item icons, counts and names, with an optional title and a full
 * marker. Each show method stores the items, title, full flag and, in some overloads, a close
 * callback on the proc, then refreshes the nested window, plays a sound and makes the window
 * visible. The window reads that shared state, so the fields must be set before updateAnnounceData
 * runs. Overloads that take a title string ID look it up and fall back to the default title. The
 * cancel button clears the state, hides the window, which destroys the clones, and runs the
 * callback once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mars;
using EldaTor;
using UnityEngine;

public class ProcReward : ProcBase
{
    private ProcReward.UIReward _uiReward;

    /// <summary>
    /// null selects the default table title in updateAnnounceData.
    /// </summary>
    private string _titleString;
    /// <summary>
    /// Parallel to _annouceItemCount: entry i pairs ID [i] with count [i]. The ID array's length
    /// sets how many rows are cloned.
    /// </summary>
    private int[] _annouceItemID;
    private int[] _annouceItemCount;
    private bool _annouceFull;

    public delegate void CloseUIDelegate();
    /// <summary>
    /// Only showRewardWnd3 and showRewardWnd4 set this; the other show methods leave any earlier
    /// callback in place. It is public, so callers may also set it directly.
    /// </summary>
    public CloseUIDelegate _closeUIEvent;

    protected override void V_Proc_Create()
    {
        bEnableAddWnd = true;

        this._uiReward = new UIReward(this);
        base.AddWnd(DefWndNameID.UI_ACHIEVEMENT_REWARD, this._uiReward);

        bEnableAddWnd = false;
    }

    protected override void V_Create_End()
    {
        this._uiReward.visible = false;
        // The observer attached here is released by ObserverLinker_Destroy in V_Proc_Destroy.
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ITEM_LIST_REPLY).observer);
    }

    protected override void V_Proc_Destroy()
    {
        ObserverLinker_Destroy();
        _uiReward = null;
    }

    protected override void V_onNetReplySubjectNotify(Mars.Subject suject, eSubjectKind notifyKind, System.Collections.ArrayList args)
    {
    }

    /// <summary>
    /// The caller's arrays are kept by reference and read at once by updateAnnounceData; a cancel
    /// later only nulls these fields.
    /// </summary>
    public void showRewardWnd2(int[] itemID, int[] itemCount, bool isFull, string titleString = null)
    {
        _titleString = titleString;
        _annouceItemID = itemID;
        _annouceItemCount = itemCount;
        _annouceFull = isFull;
        _uiReward.updateAnnounceData();
        // The clip is loaded by path on every show.
        AudioClip c = Resources.Load("Audio/UI/a2d_UIse013") as AudioClip;
        GameAudioMgr.Instance.PlaySound(c);
        _uiReward.visible = true;
    }

    /// <summary>
    /// A title ID of 0 or below uses the default title. A positive ID uses its table string, unless
    /// the lookup returns an empty string, which also falls back to the default.
    /// </summary>
    public void showRewardWnd(int[] itemID, int[] itemCount, bool isFull, int titleStringID = 0)
    {
        if (titleStringID <= 0)
        {
            showRewardWnd2(itemID, itemCount, isFull);

        }
        else
        {
            string tmpString = TableManager.GetString((uint)titleStringID);

            if (tmpString != string.Empty)
            {
                showRewardWnd2(itemID, itemCount, isFull, tmpString);
            }
            else
            {
                showRewardWnd2(itemID, itemCount, isFull);
            }
        }
    }

    /// <summary>
    /// The single-item form wraps the ID and count into one-element arrays, so the window handles
    /// both forms the same way.
    /// </summary>
    public void showRewardWnd2(int itemID, int itemCount, bool isFull, string titleString = null)
    {
        _titleString = titleString;
        _annouceItemID = new int[] { itemID };
        _annouceItemCount = new int[] { itemCount };
        _annouceFull = isFull;
        _uiReward.updateAnnounceData();
        AudioClip c = Resources.Load("Audio/UI/a2d_UIse013") as AudioClip;
        GameAudioMgr.Instance.PlaySound(c);
        _uiReward.visible = true;
    }

    public void showRewardWnd(int itemID, int itemCount, bool isFull, int titleStringID = 0)
    {
        if (titleStringID <= 0)
        {
            showRewardWnd2(itemID, itemCount, isFull);

        }
        else
        {
            string tmpString = TableManager.GetString((uint)titleStringID);

            if (tmpString != string.Empty)
            {
                showRewardWnd2(itemID, itemCount, isFull, tmpString);
            }
            else
            {
                showRewardWnd2(itemID, itemCount, isFull);
            }
        }
    }

    /// <summary>
    /// Like the single-item showRewardWnd2, but it also stores the close callback before the window
    /// is refreshed.
    /// </summary>
    public void showRewardWnd4(int itemID, int itemCount, bool isFull, CloseUIDelegate closeUIEvent, string titleString = null)
    {
        _titleString = titleString;
        _annouceItemID = new int[] { itemID };
        _annouceItemCount = new int[] { itemCount };
        _annouceFull = isFull;
        _closeUIEvent = closeUIEvent;
        _uiReward.updateAnnounceData();
        AudioClip c = Resources.Load("Audio/UI/a2d_UIse013") as AudioClip;
        GameAudioMgr.Instance.PlaySound(c);
        _uiReward.visible = true;
    }

    public void showRewardWnd3(int itemID, int itemCount, bool isFull, CloseUIDelegate closeUIEvent, int titleStringID = 0)
    {
        // The callback is stored before branching, so it is kept even when the titled path calls
        // showRewardWnd2, which takes no callback.
        _closeUIEvent = closeUIEvent;
        if (titleStringID <= 0)
        {
            showRewardWnd4(itemID, itemCount, isFull, closeUIEvent);
        }
        else
        {
            string tmpString = TableManager.GetString((uint)titleStringID);

            if (tmpString != string.Empty)
            {
                showRewardWnd2(itemID, itemCount, isFull, tmpString);
            }
            else
            {
                showRewardWnd4(itemID, itemCount, isFull, closeUIEvent);
            }
        }
    }
    

    public class UIReward : WndBase
    {
        private ProcReward _procReward;
        private UILabel _titleLabel;
        private GameObject _rewardFullObj;
        private GameObject _cancelBtn;

        private GameObject _itemgb;
        private ItemTable itemTable;

        /// <summary>
        /// Clones made for the current showing; they are destroyed on hide and before each refresh.
        /// </summary>
        private List<GameObject> _listItem = new List<GameObject>();

        public UIReward(
                ProcBase proc)
            : base(proc)
        {
            this._prefabName = "UIAchievementReward_1";
            this._pixelPerfect = false;
        }

        protected override void V_Create()
        {
            _titleLabel = _panelTransform.Find("Main/Label_title").GetComponent<UILabel>();
            _rewardFullObj = _panelTransform.Find("Main/Label_full").gameObject;
            _cancelBtn = _panelTransform.Find("Main/btn/Button_no").gameObject;

            _itemgb = _panelTransform.Find("Main/rewardItem").gameObject;
            _itemgb.SetActive(false);
            _procReward = proc as ProcReward;

            // The item table is fetched once, when the window is built.
            itemTable = TableManager.GetTable<ItemTable>();
        }

        protected override void V_postVisible(bool isVisible)
        {
            // Hiding destroys the clones, so the next show starts from an empty list.
            if (!isVisible)
            {
                DestroyItems();
            }
        }

        void DestroyItems()
        {
            for (int i = 0; i < _listItem.Count; i++)
            {
                UnityEngine.Object.Destroy(_listItem[i]);
            }
            _listItem.Clear();
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool result = true;

            // Because result starts true and is never changed, every event is reported as handled,
            // not only the cancel click.
            if (e.eventType == NguiEventType.onClick && e.fromGameObj.Equals(_cancelBtn))
            {
                // The data is cleared before the callback, so the callback cannot read the shown
                // items. _closeUIEvent is cleared before it runs, so it runs once per showing.
                _procReward._annouceItemID = null;
                _procReward._annouceItemCount = null;
                _procReward._annouceFull = false;
                visible = false;
                if (_procReward._closeUIEvent != null)
                {
                    CloseUIDelegate closeEvent = _procReward._closeUIEvent;
                    _procReward._closeUIEvent = null;
                    closeEvent();
                }
            }

            return result;
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/btn/Button_no/Label", TableManager.GetString(1018));
            SetUILabel("Main/Label_help", TableManager.GetString(838));
            SetUILabel("Main/Label_full", TableManager.GetString(354));
        }

        #region announce event

        /// <summary>
        /// Clones the hidden template once per item; the template is shown only while cloning, then
        /// hidden again. Items left over from an earlier call without a hide are destroyed first.
        /// </summary>
        public void updateAnnounceData()
        {
            _itemgb.SetActive(true);

            DestroyItems();

            // One clone per item ID. _annouceItemCount must have at least as many entries, because
            // the loop indexes it with the same i.
            _listItem.AddRange(ToolsHelp.CloneGameObject(_itemgb, _procReward._annouceItemID.Length));

            ItemRow row;

            for (int i = 0; i < _listItem.Count; i++)
            {
                row = itemTable.GetItem((uint)_procReward._annouceItemID[i]);

                Transform g = _listItem[i].transform;
                IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)_procReward._annouceItemID[i]), g.Find("TextureIcon").GetComponent<UITexture>());

                // Chip items show the puzzle overlay. Both the icon frame and the puzzle sprite
                // are tinted with the equipment colour looked up for the item ID.
                bool isChip = row.IsChip(ItemTable.eBagMainKind.EQUIP);
                g.Find("Puzzle").gameObject.SetActive(isChip);

                g.Find("Label_Number").GetComponent<UILabel>().text = "x" + _procReward._annouceItemCount[i];
                g.Find("Label_title").GetComponent<UILabel>().text = TableManager.getItemName((uint)row.id);

				Vector4 colorLv = PlayerData.instance.equipMgr.getEquipColorByItemID(row.id);
				g.Find("TextureIcon/Sprite (props_frame)").GetComponent<UISprite>().color = colorLv;
				g.Find("Puzzle/Sprite (puzzle)").GetComponent<UISprite>().color = colorLv;
            }

            // A null title selects the default table string, while an empty but non-null title is
            // shown as it is. The ID-based show methods pass null when they fall back.
            if (_procReward._titleString != null)
            {
                _titleLabel.text = _procReward._titleString;
            }
            else
            {
                _titleLabel.text = TableManager.GetString(333);
            }

            // The full marker follows the isFull flag of the last show call.
            _rewardFullObj.SetActive(_procReward._annouceFull);
            _itemgb.SetActive(false);
        }

        #endregion
    }
}
