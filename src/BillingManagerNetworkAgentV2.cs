/*
 * Runs the same client-side billing flow against the V2 billing command and
 * EldaTor.BillingManagerV2. The request methods write their fields into a BatchCmdDeliver. After a
 * goods-list reply, the handler loads the product IDs and asks the manager to query inventory. For
 * billing-action replies, the reply's action field picks the next step. A failed status and every
 * non-purchase action clear IsInPurchaseProcessing, while a purchase action hands the order to the
 * platform.
 */
using UnityEngine;
using System.Collections;
using Mars;
using LitJson;

/*
* Billing Network Agent
* 	魔物金流
* 	手機平台支付問題
* */
public class BillingManagerNetworkAgentV2 : NetObserverLinker, IBillingManagerNetworkAgent
{
    /// <summary>
    /// Listens for goods-list replies and V2 billing-action replies. Unlike
    /// BillingManagerNetworkAgent, it does not attach BillingAction_reply.
    /// </summary>
    public BillingManagerNetworkAgentV2()
    {
        attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd_Shared.GetGoodsList_reply).observer);
        attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd_Shared.BillingActionV2_reply).observer);
    }

    protected override void onNetReplySubjectNotify( Subject suject ,eSubjectKind notifyKind , ArrayList args )
    {
        if (notifyKind == eSubjectKind.NETWORK_REPLY_CATCH_REPLY) {  //接收到宣告,並且處理完成
            if( eNetCmd_Shared.GetGoodsList_reply ==(eNetCmd)suject.subject_kind) {
                JsonData reply= (JsonData)args[0];
                int status = (int)(reply["status"]);
                // Only the loaded flag depends on the status, and the goods list below is read in
                // either case.
                if ( status == (int)eServerStatus.NO_ERROR ) {
                    EldaTor.BillingManagerV2.IsGetGoodsInfoFromServer = true;
                }

                JsonData goods = reply["goods"] as JsonData;
                JsonData goodInfo=null;
                string product_id =null;
                string[] idArray=new string[goods.Count];
                // goods is keyed by the decimal strings "0" to Count-1, and each productId lands
                // at the same index in idArray.
                for (int index=0; index <goods.Count; index++) {
                    goodInfo = goods[index.ToString()];
                    product_id =(string) goodInfo ["productId"];
                    idArray [index] = product_id;
                }
                
                // 更新補單清單 初始化商城
                EldaTor.BillingManagerV2.ProductIds = idArray;
                // Inventory is requested only after ProductIds has been replaced.
                EldaTor.BillingManagerV2.RequestQueryInventory ();
            } else if( eNetCmd_Shared.BillingActionV2_reply ==(eNetCmd)suject.subject_kind) {
                JsonData reply= (JsonData)args[0];
                BillingActionV2Reply.BillingActionV2ReplyEnum action_status = (BillingActionV2Reply.BillingActionV2ReplyEnum)(int)(reply["status"]);

                // On NO_ERROR the reply's action field picks the step. A purchase keeps
                // IsInPurchaseProcessing set, while receipt and update replies end the purchase.
                if ( action_status == BillingActionV2Reply.BillingActionV2ReplyEnum.NO_ERROR) {
                    
                    int action = (int)(reply["action"]);
                    if( action ==1)// 購買
                    {
                        // The server's productId and ujOrderId are passed on to start the platform
                        // purchase.
                        EldaTor.BillingManagerV2.PurchaseProduct2Platform(reply["productId"].ToString(),reply["ujOrderId"].ToString());
                    }
                    else if( action ==2) // 發收據
                    {
                        EldaTor.BillingManagerV2.IsInPurchaseProcessing  = false;
                    }
                    else //3更新訂單 ;也可能是退訂單(暫不支援)
                    {
                        EldaTor.BillingManagerV2.IsInPurchaseProcessing  = false;
                    }
                
                }else {
                    // Any status other than NO_ERROR ends the purchase and logs the status name
                    // with its number.
                    EldaTor.BillingManagerV2.IsInPurchaseProcessing  = false;
                    string error_msg = string.Format ("{0} ( Error Code : {1} )", action_status, (int)(reply ["status"]));
                    Debug.LogError (error_msg);
                    return;
                }
            }else{
                // A catch-reply for any subject other than the two attached ones is only logged.
                Debug.LogError("unknown reply");
                return;
            }
            
        }
    }

    #region 金流各項request

    public void RequestGetStoreGoodsList( int platform )
    {
        using ( BatchCmdDeliver action =new BatchCmdDeliver( eNetCmd_Shared.GetGoodsList ,true ,false )) {

            action.JsonSet["platform"] = platform;
        }
    }
    public void RequestPurchaseProduct(int itemId)	// 購買道具，取得交易ID
    {
        using ( BatchCmdDeliver action =new BatchCmdDeliver( eNetCmd_Shared.BillingActionV2 ,true ,false )) {
            // platform comes from the OS code and operatorId from the package config, instead of
            // the fixed value used by BillingManagerNetworkAgent.
            action.JsonSet["action"] = (int)BillingActionV2Request.BillingActionV2Type.BILLING_ACTION_V2_CREATE_ORDER;
            action.JsonSet["itemId"] = itemId;
            action.JsonSet["platform"] = LoginManagerNetworkAgent.getOsCode();
			action.JsonSet["operatorId"] = PackageConfig.operatorID;
        }
    }
    public void RequestVerifyPurchaseReceipt(GooglePurchase purchase)	// Google收據驗證
    {
        using ( BatchCmdDeliver action =new BatchCmdDeliver( eNetCmd_Shared.BillingActionV2 ,true ,false )) {
            // Receipt check with the signature and original JSON. Its NO_ERROR reply clears
            // IsInPurchaseProcessing, and nothing is consumed here.
            action.JsonSet["action"] = (int)BillingActionV2Request.BillingActionV2Type.BILLING_ACTION_V2_VERIFY_ORDER;
            action.JsonSet["signature"] = purchase.signature;
            action.JsonSet["originalJson"] = purchase.originalJson;
        }
    }
    public void RequestUpdatePurchaseOrder(string statusMsg ,string ujOrderId)	//更新訂單狀態
    {
        using ( BatchCmdDeliver action =new BatchCmdDeliver( eNetCmd_Shared.BillingActionV2 ,true ,false )) {
            // Reports a status message for the server order ujOrderId.
            action.JsonSet["action"] = (int)BillingActionV2Request.BillingActionV2Type.BILLING_ACTION_V2_UPDATE_ORDER;
            action.JsonSet["statusMsg"] = statusMsg;
            action.JsonSet["ujOrderId"] = ujOrderId;
        }
    }
    #endregion
}
