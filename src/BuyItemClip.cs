/*
 * Runs a purchase prompt as an event step. ProcessEventPara stores the BuyItemPara and passes it,
 * with the head icon and description ID, to the UI. startClip subscribes BuyItemEvent to the
 * facade's buy event, and updateClip switches the UI to buy mode and disables itself so the clip
 * waits. The player's answer arrives through BuyItemEvent, which may send a mall purchase request
 * and then ends the clip.
 */
using UnityEngine;

public class BuyItemClip : GameEventClip {
    public int discriptionID;
    private BuyItemPara buyItemPara;

    public string headIconName = string.Empty;

    public BuyItemClip() {
	}

    public override void releaseResource() {

        base.releaseResource();

        GameFacade.Instance.ReleaseBuyItemEvent();
    }

    public override void registResource(GameEventResource _resource) {
        base.registResource(_resource);
        // Registers the head icon with the loader before the clip starts, so it can be loaded with
        // the other clip resources.
        IconLoader.Instance.register(headIconName);
    }

    public override void ProcessEventPara(EventParaBase eventPara) {
        if (eventPara == null) {
            Debug.LogWarning("eventPara == null");
        }

        buyItemPara = eventPara as BuyItemPara;
        UIFacade.InGameUI.SetBuyItemPara(headIconName, discriptionID, buyItemPara);
    }

    protected override void SetEnableSkip() {
        enableSkip = false;
    }

    public override void startClip() {
        GameFacade.Instance.buyItemEvent += BuyItemEvent;
        base.startClip();
    }

    protected override void updateClip() {
        UIFacade.InGameUI.SwitchInGameUIMode(ProcInGame.InGameUIMode.BuyItem);
        // With the clip disabled, updateClip no longer runs; the clip stays open until
        // BuyItemEvent or a skip.
        enabled = false;
    }

    public override bool skipClip() {
        GameFacade.Instance.ReleaseBuyItemEvent();
        return enableSkip;
    }

    protected override void SetClipEnded() {
        GameFacade.Instance.ReleaseBuyItemEvent();
        this.buyItemPara = null;
        base.SetClipEnded();
    }

    public void BuyItemEvent(bool enableBuy) {
        // In client testing no request is sent; in every case the clip ends after the answer.
        if (!Main.Instance.IsClientTesting) {
            if (enableBuy) {
                // A confirmed purchase with no parameter only logs a warning, and the clip still
                // ends below.
                if (buyItemPara != null) {
                    NetRequest.instance.requestBuyMallItem(buyItemPara.mallID, true);
                }
                else {
                    Debug.LogWarning("BuyItemClip::buyItem eventPara == null");
                }
            }
        }

        SetClipEnded();
    }
}
