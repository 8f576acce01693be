/*
 * Shows a gain of an item or resource during a scripted event. ProcessEventPara fills a
 * UIAddWhatInfo from the event parameter. The next updateClip then hands it to the in-game UI,
 * optionally adds a story text, and ends the clip in that same frame. For non-item event types,
 * the shown number is also passed to AddEPBPMoney.
 */
using UnityEngine;

public class AddSomethingClip : GameEventClip {

    public int whatTextID = -1; 
    // 添加当前icon描述
    private UIAddWhatInfo addWhatInfo = new UIAddWhatInfo();

    public AddSomethingClip() {
	}

    public override void ProcessEventPara(EventParaBase eventPara) {
        addWhatInfo.gameEventType = eventType;
        // num starts at 999 so that a null or wrongly typed parameter still leaves a value, which
        // the early return below keeps.
        addWhatInfo.num = 999;
        AddSomethingPara addSomethingPara = eventPara as AddSomethingPara;
        if (addSomethingPara == null) {
            return;
        }
        addWhatInfo.num = addSomethingPara.addNum;
        // Only ADD_ITEM events copy the icon, name, chip flag and star count; other types carry
        // just the event type and the number.
        if (eventType == GameEventType.ADD_ITEM) {
            if (addSomethingPara.itemData != null) {
                addWhatInfo.iconName = addSomethingPara.itemData.iconID;
                addWhatInfo.itemName = TableManager.getItemName((uint)addSomethingPara.itemData.id);
                addWhatInfo.isChip = addSomethingPara.itemData.IsChip();
                addWhatInfo.starNum = ItemResultStep.GetHeroStarNum(addSomethingPara.itemData);
            }
            else {
                Debug.LogWarning("AddSomethingClip addSomethingPara.itemData = null");
            }
        }
    }

    protected override void updateClip() {
        UIFacade.InGameUI.SwitchInGameUIMode(ProcInGame.InGameUIMode.HideAll);
        UIFacade.InGameUI.SetAddWhatInfo(ref addWhatInfo);
        if (eventType != GameEventType.ADD_ITEM) {
            AddEPBPMoney(addWhatInfo.num);
        }
        // -1 means no extra text; any other value is cast to uint and looked up as a story string
        // ID.
        if (whatTextID != -1) {
            string content = TableManager.GetStoryString((uint)whatTextID);
            UIFacade.InGameUI.SetAddSomeThingText(content);
        }
        SetClipEnded();
    }

    protected override void SetEnableSkip() {
        enableSkip = false;
    }

    public override void startClip() {
        enabled = true;
    }

    protected override void SetClipEnded() {
        base.SetClipEnded();
    }
}
