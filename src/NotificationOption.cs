/**
 * 통지 옵션입니다.
 */
public class NotificationOption {
	
	public const uint NONE = 0;           // アラートなし
	public const uint EP_FULL = 1 << 0;    // スタミナ上限に達した際のアラート
	public const uint BP_FULL = 1 << 1;   // イベントポイント上限に達した際のアラート
	public const uint DAILY_EP = 1 << 2;   // デイリースタミナ獲得可能時間になった際のアラート
	public const uint FREE_LOTTERY = 1 << 3;   // 無料募集可能時間になった際のアラート
	public const uint CALL_BOSS = 1 << 4;   // 大型ボス挑戦可能時間になった際のアラート
	public const uint ONE_DAY = 1 << 5;   // ローカル通知（１日毎）
	public const uint IP_FULL = 1 << 6;   // 才能ポイント上限に達した際のアラート
	public enum NotificationType : uint { EP = EP_FULL, BP = BP_FULL, ADDEP = DAILY_EP, FREEDOORCARD = FREE_LOTTERY, CALLBOSS = CALL_BOSS, DAILYSIGN = ONE_DAY, UPGRADEPOINT = IP_FULL };
	
	/// <summary>
	/// Only DAILY_EP is on at start; the other alerts stay off until enableOption sets them.
	/// </summary>
	public static uint currOption = DAILY_EP;

	public static bool checkOption(uint option){
		// Returns true when any bit of option is set. With only DAILY_EP on, checkOption(EP_FULL |
		// DAILY_EP) is true and checkOption(EP_FULL) is false.
		return (currOption & option) > 0;
	}

	public static void enableOption(uint option) {
		currOption |= option;
	}
	
	public static void disableOption(uint option) {
		// Clears just the given bits and leaves the rest.
		currOption &= ~option;
	}
}
