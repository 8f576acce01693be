namespace EldaTor
{
	using UnityEngine;

	/// <summary>
	/// The first store, driven by BillingManagerNetworkAgent: it hands the server's orders to the platform's
	/// billing (Google IAB).
	/// </summary>
	public static class BillingManager
	{
		/// <summary>
		/// When set, the platform's billing is started as soon as the goods list has arrived.
		/// </summary>
		public static bool AutoAskPlatform = true;
		public static bool IsGetGoodsInfoFromServer = false;
		public static bool IsInPurchaseProcessing = false;
		public static string[] ProductIDs = new string[0];

		static bool _iabInitialized = false;

		public static void InitGoogleIAB()
		{
			if (!_iabInitialized)
			{
				_iabInitialized = true;
				GoogleIABManager.purchaseFailedEvent += onPurchaseFailed;
			}
			GoogleIAB.init();
		}

		public static void PurchaseProduct2Platform(string productId, string tradeId)
		{
			GoogleIAB.purchaseProduct(productId, tradeId);
		}

		static void onPurchaseFailed(string error)
		{
			IsInPurchaseProcessing = false;
			Debug.LogWarning("BillingManager purchase failed: " + error);
		}
	}
}
