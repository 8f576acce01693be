/*
 * Reads a friend-invite event reply from JSON into partner ID, nickname and card ID. When the card
 * resolves to a model row, it queues that model's face icon for loading. It then adds itself to
 * the event manager.
 */
using UnityEngine;
using LitJson;

public class InviteFriendPara : EventParaBase
{
    public string pid;                 //夥伴PID   
    public int cardID;                //卡牌ID
    public string nickname;                 //昵稱

    public InviteFriendPara()
    { }

    public override void ProcessNetReply(GameEventType eventType, JsonData obj)
    {
        eventID = (int)obj["0"];
        pid = (string)obj["1"];

        // An empty partner ID means the nested partner data is not read, and nickname becomes
        // empty and card ID 0.
        if (pid != string.Empty)
        {
            nickname = NetDataFunc.getString(obj["2"], 0);
            cardID = NetDataFunc.getInt(obj["2"], 3);
        }
        else
        {
            nickname = string.Empty;
            cardID = 0;
        }

        GoodGuyRow goodGuyRow = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)cardID);

        if(goodGuyRow != null)
        {
            ModelRow modelData = TableManager.GetItem<ModelTable, ModelRow>((uint)goodGuyRow.modelID);
            if(modelData != null)
            {
                IconLoader.Instance.register(modelData.faceIcon);
                IconLoader.Instance.startLoad();
            }
        }

        EventParaMgr.Instance.AddEventPara(this);
    }
}
