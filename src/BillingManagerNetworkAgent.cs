/*
 * Connects the game's billing server with EldaTor.BillingManager. The request methods send
 * goods-list and billing-action commands, and onNetReplySubjectNotify reacts to the matching
 * replies. A goods-list reply fills ProductIDs, can start Google in-app billing and marks the
 * goods info as loaded. Billing-action replies move one purchase forward: a created order goes to
 * the platform purchase, and a verified order is consumed on Google. A verified order and any
 * failure status both clear IsInPurchaseProcessing.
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
public class BillingManagerNetworkAgent: NetObserverLinker, IBillingManagerNetworkAgent
{
    /// <summary>
    /// Subscribes to the goods-list and billing-action reply subjects, so replies for these two
    /// commands are delivered to onNetReplySubjectNotify.
    /// </summary>
    public BillingManagerNetworkAgent()
    {
        attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd_Shared.GetGoodsList_reply).observer);
        attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd_Shared.BillingAction_reply).observer);
    }

    /// <summary>
    /// Only the catch-reply notification is handled, and args[0] is taken as the reply's JsonData.
    /// Other notify kinds and other subjects pass through with no effect.
    /// </summary>
    protected override void onNetReplySubjectNotify( Subject suject ,eSubjectKind notifyKind , ArrayList args )
    {
        if (notifyKind == eSubjectKind.NETWORK_REPLY_CATCH_REPLY) {  //接收到宣告,並且處理完成

            if( eNetCmd_Shared.GetGoodsList_reply ==(eNetCmd)suject.subject_kind)
            {
            
                JsonData reply= (JsonData)args[0];
                int status=(int)(reply["status"]);
                // Any status other than NO_ERROR logs the code and returns early, so ProductIDs
                // stays unchanged and IsGetGoodsInfoFromServer is not set.
                if(status!=(int)eServerStatus.NO_ERROR)
                {
                    string msg=string.Format("Error Code:{0}",status);
                    Debug.LogError(msg);
                    return;
                }

                JsonData goods = reply["goods"] as JsonData;
                JsonData goodInfo=null;
                string product_id =null;
                // goods is read as an object keyed by the decimal strings "0" to Count-1, so three
                // goods need the keys "0", "1" and "2". Each productId fills idArray in that
                // order.
                string[] idArray=new string[goods.Count];
                for (int index=0; index <goods.Count; index++) {
                    
                    goodInfo = goods[index.ToString()];
                    product_id =(string) goodInfo ["productId"];

                    idArray [index] = product_id;
                }
                
                // Initialize the store
                EldaTor.BillingManager.ProductIDs = idArray;

                // The store gets its product IDs first. Google billing then starts only when
                // AutoAskPlatform is set, and the loaded flag is raised last.
                if ( EldaTor.BillingManager.AutoAskPlatform ) {
                    EldaTor.BillingManager.InitGoogleIAB ();
                }
                EldaTor.BillingManager.IsGetGoodsInfoFromServer = true;
                
            }
            else if( eNetCmd_Shared.BillingAction_reply ==(eNetCmd)suject.subject_kind)
            {
                Debug.Log("BillingManagerNetworkAgent BillingActionReply~~~~~");
                JsonData reply= (JsonData)args[0];
                BillingActionReply.BillingActionReplyEnum action_status = (BillingActionReply.BillingActionReplyEnum)(int)(reply["status"]);


            
                // The three success codes fall through to the branches below. Every other code
                // ends the purchase attempt by clearing IsInPurchaseProcessing, logs the code name
                // with its number, and returns.
                switch (action_status) {
                case BillingActionReply.BillingActionReplyEnum.BILLING_ACTION_REPLY_SUCCESS_CREATE_ORDER:
                case BillingActionReply.BillingActionReplyEnum.BILLING_ACTION_REPLY_SUCCESS_VERIFY_ORDER:
                case BillingActionReply.BillingActionReplyEnum.BILLING_ACTION_REPLY_SUCCESS_UPDATE_ORDER:
                    break;
                default:

                    string error_msg = string.Format ("{0} ( Error Code : {1} )", action_status, (int)(reply ["status"]));
                    EldaTor.BillingManager.IsInPurchaseProcessing  = false;
                    Debug.LogError (error_msg);	
                
                    return;
                }


                // A created order keeps IsInPurchaseProcessing set and passes the server's
                // productID and tradeID on to PurchaseProduct2Platform.
                if (action_status == BillingActionReply.BillingActionReplyEnum.BILLING_ACTION_REPLY_SUCCESS_CREATE_ORDER) {
                    Debug.Log ( "~~~~~~~~~~ Success to create the order !!!" );
                    string str = string.Format("productID:{0},tradeID:{1}", reply["productID"].ToString(), reply["tradeID"].ToString());
                    Debug.Log(str + "~~~~~~~~~~");
                    EldaTor.BillingManager.PurchaseProduct2Platform(reply["productID"].ToString(),reply["tradeID"].ToString());
                }
                else if(action_status == BillingActionReply.BillingActionReplyEnum.BILLING_ACTION_REPLY_SUCCESS_VERIFY_ORDER) { 
                    // Verification ends the purchase: the flag is cleared and the product is
                    // consumed on Google by its productID, so the same product can be bought
                    // again.
                    EldaTor.BillingManager.IsInPurchaseProcessing = false;
                    Debug.Log (" ~~~~~~~~~~ Verify success and already gived the product to player ");
                    Debug.Log ("BillingSystem:Transcation Successed!");
                    string str = string.Format("productID:{0}", reply["productID"].ToString());
                    Debug.Log (str + "~~~~~~~~~~");
                    GoogleIAB.consumeProduct(reply["productID"].ToString());
                }
                else{
                    // Only the update-order success code reaches here, and it also ends the
                    // purchase by clearing the flag.
                    EldaTor.BillingManager.IsInPurchaseProcessing  = false;
                    string error_msg = string.Format (" Error Code : {0} ", (int)(reply ["status"]));
                    Debug.LogError (error_msg);
                }
            
                
            }
            
        }
    }

    #region 金流各項request

    public void RequestGetStoreGoodsList( int platform )
    {
        // The request is built entirely inside the using block: the platform code is written to
        // JsonSet before the deliverer is disposed.
        using ( BatchCmdDeliver action =new BatchCmdDeliver( eNetCmd_Shared.GetGoodsList ,true ,false )) {

            action.JsonSet["platform"] = platform;
        }
    }
    public void RequestPurchaseProduct(int item_id)	// 購買道具，取得交易ID
    {
        using ( BatchCmdDeliver action =new BatchCmdDeliver( eNetCmd_Shared.BillingAction ,true ,false )) {
            Debug.Log("net comm RequestPurchaseProduct<<<<<<<<<");
            string str=null;
            
            // Creates an order for item_id. The platform field is the fixed value 1 here rather
            // than a parameter.
            action.JsonSet["proto_action"] = (int)BillingActionRequest.BillingActionType.BILLING_ACTION_CREATE_ORDER;
            action.JsonSet["item_id"] = item_id;
            action.JsonSet["platform"] = 1; 
            
            str=string.Format("requestPurchaseProduct=> proto_action:{0},item_id:{1},platform:{2} <<<<<<<<<",(int)BillingActionRequest.BillingActionType.BILLING_ACTION_CREATE_ORDER,item_id,1);
            Debug.Log(str);
            
        }
    }
    public void RequestVerifyPurchaseReceipt(GooglePurchase purchase)	// Google收據驗證
    {
        using ( BatchCmdDeliver action =new BatchCmdDeliver( eNetCmd_Shared.BillingAction ,true ,false )) {
            Debug.Log("net comm RequestVerifyPurchaseReceipt<<<<<<<<<");
            // Sends the Google purchase's signature and original JSON for checking. A success
            // reply reaches the verify branch above, which consumes the product.
            action.JsonSet["proto_action"] = (int)BillingActionRequest.BillingActionType.BILLING_ACTION_VERIFY_ORDER;
            action.JsonSet["signature"] = purchase.signature;
            action.JsonSet["originalJson"] = purchase.originalJson;
            
            string str = string.Empty;
            str=string.Format("requestVerifyPurchaseReceipt=> proto_action:{0},purchaseSignature:{1},purchaseOriginalJson:{2} <<<<<<<<<",(int)BillingActionRequest.BillingActionType.BILLING_ACTION_VERIFY_ORDER,purchase.signature,purchase.originalJson);
            Debug.Log(str);
        }
    }
    public void RequestUpdatePurchaseOrder(string status_code ,string _uj_tradeID)	//更新訂單狀態
    {
        using ( BatchCmdDeliver action =new BatchCmdDeliver( eNetCmd_Shared.BillingAction ,true ,false )) {
            Debug.Log("net comm RequestUpdatePurchaseOrder<<<<<<<<<");
            // Sends a status code string with the trade ID. Its success reply only clears
            // IsInPurchaseProcessing in the handler above.
            action.JsonSet["proto_action"] = (int)BillingActionRequest.BillingActionType.BILLING_ACTION_UPDATE_ORDER;
            action.JsonSet["status_code"] = status_code;
            action.JsonSet["uj_tradeID"] = _uj_tradeID;
            string str = string.Empty;
            str=string.Format("requestUpdatePurchaseOrder=> proto_action:{0},status_code:{1},uj_tradeID:{2} <<<<<<<<<",(int)BillingActionRequest.BillingActionType.BILLING_ACTION_UPDATE_ORDER,status_code,_uj_tradeID);
            Debug.Log(str);
        }
    }


    #endregion
}
