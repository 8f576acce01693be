/*
 * Fills the upgrade window shown inside ProcHeroInfo and sends the upgrade. Each time the window
 * becomes visible, initInfo redraws three cards: the hero picked by PlayerData.passID, the row it
 * changes into, and the material hero in PlayerData.upgradeMatUID, plus the cost. That state lives
 * in PlayerData, so the half list can set the material and reopen this window. Clicks go to
 * V_OnNguiWndEvent: yes sends both UIDs and clears the material, no drops the Upgrade flow, and
 * the material slot switches to the half list.
 */
using UnityEngine;
using EldaTor;

public partial class ProcHeroInfo
{
    /// <summary>
    /// The hero's upgrade (into GoodGuyRow.heroChangeID): the hero now and after, the material
    /// hero picked on the half list (PlayerData.upgradeMatUID, FlowType.Upgrade) and the money it
    /// costs; yes sends the upgrade.
    /// </summary>
    private sealed class UIUpgradeInfo : WndBase
    {
        /// <summary>
        /// Reached only for setBtnLock; it is null if the proc passed in is not a ProcHeroInfo.
        /// </summary>
        ProcHeroInfo _procHeroInfo;

        GameObject _yesBtn;
        GameObject _noBtn;
        /// <summary>
        /// The material slot's GameObject is both the click target compared in V_OnNguiWndEvent and
        /// the holder of _matCardItem.
        /// </summary>
        GameObject _matObj;
        HeroListItem _heroCardItem;
        HeroListItem _nextCardItem;
        HeroListItem _matCardItem;
        UILabel _costLabel;

        public UIUpgradeInfo(ProcBase proc)
            : base(proc)
        {
            _prefabName = "UIUpgradeInfo";
            _pixelPerfect = false;
            _procHeroInfo = proc as ProcHeroInfo;
        }

        protected override void V_Create()
        {
            // Transform.Find returns null for a path missing from the prefab, and reading
            // .gameObject or GetComponent on that throws here.
            _yesBtn = _panelTransform.Find("Main/Button_yes").gameObject;
            _noBtn = _panelTransform.Find("Main/Button_no").gameObject;
            _heroCardItem = _panelTransform.Find("Main/Hero/Item_HeroView").GetComponent<HeroListItem>();
            _nextCardItem = _panelTransform.Find("Main/NextHero/Item_HeroView").GetComponent<HeroListItem>();
            _matObj = _panelTransform.Find("Main/EatZone/Card/Item_HeroView").gameObject;
            _matCardItem = _matObj.GetComponent<HeroListItem>();
            _costLabel = _panelTransform.Find("Main/ShowMoney/ShowMoney_label").GetComponent<UILabel>();
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/EatZone/Card/Label", TableManager.GetString(191));
            SetUILabel("Main/Button_no/Label", TableManager.GetSysString(1027));
            SetUILabel("Main/Button_yes/Label", TableManager.GetString(1001));
            SetUILabel("Main/ShowMoney/ShowMoney_title", TableManager.GetString(132));
        }

        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
            {
                // Redrawing on every show picks up a material chosen on the half list while this
                // window was hidden.
                initInfo();
            }
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            // Only clicks are handled; any other event returns false so it is not consumed.
            if (e.eventType != NguiEventType.onClick)
            {
                return false;
            }

            if (e.fromGameObj.Equals(_yesBtn))
            {
                // The request carries the viewed hero's UID and the material UID. The material is
                // cleared right after, so the next opening starts with an empty slot.
                NetRequest.instance.requestUpgradeCard((uint)PlayerData.instance.passID, PlayerData.instance.upgradeMatUID);
                procMgr.showWaiting(true);
                PlayerData.instance.upgradeMatUID = 0;
                visible = false;
            }
            else if (e.fromGameObj.Equals(_noBtn))
            {
                // Cancelling drops the Upgrade flow but leaves upgradeMatUID unchanged.
                PlayerData.instance.flowType = PlayerData.FlowType.None;
                visible = false;
            }
            else if (e.fromGameObj.Equals(_matObj))
            {
                // The material is picked on the half list, which comes back here with it.
                PlayerData.instance.flowType = PlayerData.FlowType.Upgrade;
                procMgr.switchToProc(eProcID.HeroListHalfByUpgrade);
                visible = false;
            }
            return true;
        }

        public void initInfo()
        {
            // With no PC for passID nothing is redrawn, and the yes button keeps its earlier lock.
            PC pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);
            if (pc == null)
            {
                return;
            }
            SetCard(_heroCardItem, pc.chaData, pc.level);
            // The next card uses the current level; if heroChangeID matches no row, SetCard blanks
            // it.
            SetCard(_nextCardItem, TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)pc.chaData.heroChangeID), pc.level);

            PC matPC = PlayerData.instance.pcMgr.GetPC(PlayerData.instance.upgradeMatUID);
            if (matPC == null)
            {
                // With no material, the slot is blank and the cost shows "---" instead of a
                // number.
                SetCard(_matCardItem, null, 0);
                _costLabel.text = "---";
            }
            else
            {
                SetCard(_matCardItem, matPC.chaData, matPC.level);
                _matCardItem.iconProperty.spriteName = "Property_" + matPC.force;
                int cost = PlayerData.instance.pcMgr.getUpgradeCost((uint)PlayerData.instance.passID);
                // The cost is wrapped in NGUI colour markup, with one colour when it exceeds the
                // player's money and another otherwise. Equal counts as affordable: cost 500 with
                // money 500 takes the second colour.
                _costLabel.text = (cost > PlayerData.instance.money) ? "[D23636]" + cost + "[-]" : "[36B8D2]" + cost + "[-]";
            }
            // Yes is locked exactly when no material is picked; lacking money does not lock it
            // here.
            _procHeroInfo.setBtnLock(_yesBtn, matPC == null);
        }

        //! A hero card from its table row; no row leaves the card blank.
        void SetCard(HeroListItem item, GoodGuyRow row, int level)
        {
            bool hasHero = (row != null);
            // Icon, star background and job sprite are shown only for a real row.
            item.icon.enabled = item.starBG.enabled = item.jobSprite.enabled = hasHero;
            item.levelLabel.text = hasHero ? level.ToString() : "---";
            if (!hasHero)
            {
                return;
            }
            item.starBG.spriteName = "star" + row.starNumber;
            item.jobSprite.spriteName = "profession_" + row.classID;
            // upgradeCount 1 or less shows nothing; upgradeCount 3 shows "+2".
            item.upgradeLabel.text = row.upgradeCount <= 1 ? string.Empty : "+" + (row.upgradeCount - 1);
            // If the model row is missing, no face icon is loaded.
            ModelRow model = TableManager.GetItem<ModelTable, ModelRow>((uint)row.modelID);
            if (model != null)
            {
                IconLoader.Instance.loadIcon(model.faceIcon, item.icon);
            }
        }
    }
}
