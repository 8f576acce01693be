namespace EldaTor
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// The store (V2): goods list from the game server, products and purchases on the platform's billing
	/// (Google IAB), orders and receipts checked by the server through BillingManagerNetworkAgentV2.
	/// </summary>
	public static class BillingManagerV2
	{
		public static bool IsGetGoodsInfoFromServer = false;
		public static bool IsInPurchaseProcessing = false;
		public static bool IsPlatformBillingSupport = false;
		public static string[] ProductIds = new string[0];

		static BillingManagerNetworkAgentV2 _networkAgent;
		static Action _initCb;
		static Action<List<GoogleSkuInfo>> _goodsInfoCb;
		static string _ujOrderId = string.Empty;

		/// <summary>
		/// cb runs once the platform has answered that billing is supported.
		/// </summary>
		public static void Init(Action cb)
		{
			_initCb = cb;
			// The agent and the platform handlers are made once, however many times the shop is built.
			if (_networkAgent == null)
			{
				_networkAgent = new BillingManagerNetworkAgentV2();
				GoogleIABManager.billingSupportedEvent += onBillingSupported;
				GoogleIABManager.queryInventorySucceededEvent += onQueryInventorySucceeded;
				GoogleIABManager.purchaseSucceededEvent += onPurchaseSucceeded;
				GoogleIABManager.purchaseFailedEvent += onPurchaseFailed;
			}
			GoogleIAB.init();
		}

		/// <summary>
		/// Asks the server for the goods list; the agent then sets ProductIds and queries the platform, whose
		/// SKUs reach cb.
		/// </summary>
		public static void RequestGetStoreGoodsListFromServer(Action<List<GoogleSkuInfo>> cb)
		{
			_goodsInfoCb = cb;
			_networkAgent.RequestGetStoreGoodsList(Mars.LoginManagerNetworkAgent.getOsCode());
		}

		public static void RequestQueryInventory()
		{
			GoogleIAB.queryInventory(ProductIds);
		}

		/// <summary>
		/// Asks the server for an order; its reply brings the order id to PurchaseProduct2Platform.
		/// </summary>
		public static void RequestPurchaseProduct(int itemId)
		{
			IsInPurchaseProcessing = true;
			_networkAgent.RequestPurchaseProduct(itemId);
		}

		public static void PurchaseProduct2Platform(string productId, string ujOrderId)
		{
			_ujOrderId = ujOrderId;
			GoogleIAB.purchaseProduct(productId, ujOrderId);
		}

		static void onBillingSupported()
		{
			IsPlatformBillingSupport = true;
			if (_initCb != null)
			{
				_initCb();
			}
		}

		static void onQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			// Purchases the platform still holds were paid but not delivered: their receipts go to the server again.
			foreach (GooglePurchase purchase in purchases)
			{
				_networkAgent.RequestVerifyPurchaseReceipt(purchase);
			}
			if (_goodsInfoCb != null)
			{
				_goodsInfoCb(skus);
			}
		}

		static void onPurchaseSucceeded(GooglePurchase purchase)
		{
			_networkAgent.RequestVerifyPurchaseReceipt(purchase);
		}

		static void onPurchaseFailed(string error)
		{
			Debug.LogWarning("BillingManagerV2 purchase failed: " + error);
			_networkAgent.RequestUpdatePurchaseOrder(error, _ujOrderId);
		}
	}
}
