/*
 * Network requests for billing: fetch a platform's goods list, buy an item, verify a Google
 * purchase receipt, and update an order's status.
 */
using UnityEngine;

public interface IBillingManagerNetworkAgent
{
    void RequestGetStoreGoodsList(int platform);

    void RequestPurchaseProduct(int item_id);

    void RequestVerifyPurchaseReceipt(GooglePurchase purchase);

    void RequestUpdatePurchaseOrder(string status_code, string _uj_tradeID);
}
