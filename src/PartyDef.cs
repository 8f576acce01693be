/**
 * partyで共通して使用するメソッド群
 */
class PartyDef
{
	/**
	 * パーティトラックID
	 */
	public static int	partyID = 0;

	/**
	 * パーティトラックKEY
	 */
	public static string	partyKey = string.Empty;

	/**
	 * イベント設定のリスト
	 */
	public static System.Collections.Generic.Dictionary<PartyEvent, int> eventColl = new System.Collections.Generic.Dictionary<PartyEvent, int>();

	/*
	 * 起動時処理
	 */
	public static void start()
	{
		// A partyID of 0 means tracking is off; each method returns early until a nonzero ID is
		// set.
		if(partyID == 0){
			return;
		}
		Partytrack.start (partyID, partyKey);					// パーティトラック開始
		Partytrack.disableAdvertisementOptimize ();	// 広告効果計測無効化
		Partytrack.openDebugInfo ();								// 計測経過情報出力の有効化
	}

	/**
	 * イベント送信用メソッド
	 */
	public static void sendEvent( PartyEvent eventType )
	{
		if(partyID == 0){
			return;
		}

		// An event with no configured ID in eventColl is skipped silently.
		if(eventColl != null && eventColl.ContainsKey(eventType)){
			Partytrack.sendEvent (eventColl[eventType]);
		}
	}

	public static void sendPayment( string item_name, double item_price )
	{
		if(partyID == 0){
			return;
		}

		if(item_name == string.Empty){
			return;
		}

		// Each payment is reported as quantity 1, priced in USD.
		Partytrack.sendPayment (item_name, 1, "USD", item_price);
	}

	public enum PartyEvent
	{
		role,
	}
}
