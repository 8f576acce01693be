// Stand-in for Prime31's Google in-app billing plugin. Billing answers "unpaid": the store is there, knows the
// products it is asked about (without a price) and owns nothing, and a purchase fails, unless a test's own call
// sets testPaid. Its events come on the next frame, as the plugin's do.
using System;
using System.Collections.Generic;
using UniRx;

public class GoogleIAB
{
    // Set only by a test's own call: the next purchases complete.
    public static bool testPaid;

    public static void init()
    {
        MainThreadDispatcher.Post(() => {
            if (GoogleIABManager.billingSupportedEvent != null)
                GoogleIABManager.billingSupportedEvent();
        });
    }

    public static void queryInventory(string[] skus)
    {
        List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
        if (skus != null)
        {
            foreach (string sku in skus)
                skuInfos.Add(new GoogleSkuInfo { productId = sku, price = string.Empty });
        }
        MainThreadDispatcher.Post(() => {
            if (GoogleIABManager.queryInventorySucceededEvent != null)
                GoogleIABManager.queryInventorySucceededEvent(new List<GooglePurchase>(), skuInfos);
        });
    }

    public static void purchaseProduct(string sku, string developerPayload)
    {
        MainThreadDispatcher.Post(() => {
            if (!testPaid)
            {
                if (GoogleIABManager.purchaseFailedEvent != null)
                    GoogleIABManager.purchaseFailedEvent("unpaid");
                return;
            }
            GooglePurchase purchase = new GooglePurchase {
                originalJson = Prime31.Json.encode(new Dictionary<string, object> { { "productId", sku }, { "developerPayload", developerPayload } }),
                signature = string.Empty,
            };
            if (GoogleIABManager.purchaseSucceededEvent != null)
                GoogleIABManager.purchaseSucceededEvent(purchase);
        });
    }

    public static void consumeProduct(string sku)
    {
    }
}

public class GoogleIABManager
{
    public static Action billingSupportedEvent;
    public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static Action<GooglePurchase> purchaseSucceededEvent;
    public static Action<string> purchaseFailedEvent;
}

public class GooglePurchase
{
    public string originalJson;
    public string signature;
}

public class GoogleSkuInfo
{
    public string productId;
    public string price;
}
