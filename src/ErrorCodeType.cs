/*
 * ECode
 */
public class ErrorCodeType
{
	/// <summary>
	/// Error codes are negative ints starting at -2, and each constant has its own value. ErrorCode
	/// maps most of them to a message string ID and some to a button callback.
	/// </summary>
	public const int EC_EP_NOT_ENOUGH = -2;				// EP不足
	public const int EC_MALLITEM_OUTOFDATE = -3;		// ショップアイテム販売期限終了
	/// <summary>
	/// The values skip -4, going from -3 straight to -5.
	/// </summary>
	public const int EC_MALLITEM_HITLIMIT = -5;		// 購入制限数超過
	public const int EC_BP_NOT_ENOUGH = -6;				// BP不足
	public const int EC_MONEY_NOT_ENOUGH = -7;			// 金貨不足
	public const int EC_GOLD_NOT_ENOUGH = -8;			// ジェム不足
	public const int EC_BOSS_RUN_AWAY = -9;				// ボス逃走
	public const int EC_BOSS_ALREADY_DEAD = -10;		// 既に討伐したボス
	public const int EC_REWARD_OUT_OF_DATE = -11;				// 報酬獲得期間終了
	public const int EC_DAILY_EP_GOT = -12;				// デイリーボーナスEP獲得済み
	public const int EC_DAILY_EP_TIME_ERROR = -13;		// デイリーボーナスEP獲得時間異常
	public const int EC_CHIP_NOT_ENOUGH = -14;			// チップ不足
	public const int EC_MY_FRIEND_IS_MAX = -15;			// 自部隊フレンド枠已經満員
	public const int EC_FRIEND_IS_MAX = -16;			// 相手方部隊フレンド枠已經満員
	/// <summary>
	/// EC_BOSS_ALREADY_CREATE has no entry in ErrorCode's message table, so ErrorCode.getMsg
	/// returns an empty string for it.
	/// </summary>
	public const int EC_BOSS_ALREADY_CREATE = -17;		// 既に生成したボス
	public const int EC_PRESENTEE_IS_MAX = -18;			// 招待された数 上限越え(10名)
	public const int EC_RECOMMENDER_IS_PRESENTEE = -19;	// 自分が既に招待したフレンド
	public const int EC_TEMPORARY_IS_MAX = -20;			// 申請数 上限越え(100件)
	public const int EC_EXIST_FRIEND = -21;				// 既に登録されたフレンド
	public const int EC_SECRETSHOP_TIMEEXPIRED = -22;	// 一定時間が経過したシークレットオファー
	public const int EC_SHOP_ITEM_BOUGHT = -23;			// 既に購入したショップアイテム
	/// <summary>
	/// The three overtime codes (-24, -25 and -31) share one message string ID in ErrorCode, but
	/// each has its own callback.
	/// </summary>
	public const int EC_TEMPORARY_OVERTIME = -24;		// 期限満了になる申請
	public const int EC_NOTICE_OVERTIME = -25;			// 期限満了になる通知
	public const int EC_AP_NOT_ENOUGH = -26; 			// AP不足
	public const int EC_HONOR_NOT_ENOUGH = -27;			// 名誉不足
	public const int EC_NEED_VIP = -28;					//需要VIP
	public const int EC_CP_NOT_ENOUGH = -29; 			// CP不足
	public const int EC_NOT_HAVE_ACTIVITY = -30;			// 存在しないイベント
	public const int EC_GIFT_OVERTIME = -31;	// 期限満了になる贈り物
	public const int EC_GUILDCOIN_NOT_ENOUGH = -32;		//ギルドコイン不足
	public const int EC_ALREADYAPPLYGUILD = -33;		//既にギルドリクエスト
	public const int EC_ALREADYGUILDMEMBER = -34;		//既にギルドメンバー
	public const int EC_INVALIDGUILD = -35;				//ギルド解体されたもの
	public const int EC_NOAUTORITY = -36;				//ギルドを実行する権限がない
	public const int EC_GUILD_DISMISS = -37;			//ギルド解体
	public const int EC_GUILD_MAXLIMIT_HIT = -38;		//ギルドメンバー超過
	public const int EC_GUILD_LOWLEVEL = -39;			//ギルド加入レベルより低い
	/// <summary>
	/// EC_GUILD_TIMELIMIT, like EC_GUILD_TIMELIMIT_CREATE below, has no message entry in ErrorCode,
	/// so getMsg yields an empty string for it.
	/// </summary>
	public const int EC_GUILD_TIMELIMIT = -40;			//ギルド加入時間より低い
	public const int EC_GUILD_CHAIRMANNOLEAVE = -41;	//ギルド会長はギルドを脱退できない
	public const int EC_NOTGUILDMEMBER = -42;			//ギルドメンバーではない
	public const int EC_GUILDVICEFULL = -43;			//ギルド場は既に満席だ
	public const int EC_GUILD_TIMELIMIT_CREATE = -44;	//ギルド結成時間制限
	public const int EC_GUILDCONTRIBUTION_NOT_ENOUGH = -45;	//ギルド活動度不足
	public const int EC_GUILD_MAXSETLIMIT_HIT = -46;		//ギルドメンバー最大値制限
	public const int EC_GUILD_WHENDISMISS_MEMBERTOOMANY = -47;	//ギルド解体時メンバー過多
	public const int EC_ALREADYOTHERGUILDMEMBER = -48; //既に他のギルドメンバー
	public const int EC_GUILD_NOTEXIST = -49; //ギルド存在しない
	public const int EC_GUILD_LOWACCESSLEVEL = -50; //アクセス可能レベルより低い
	public const int EC_GUILDDETAIL_UPDATED_SUCCESS = -51; //設定修正
	public const int EC_GUILDDETAIL_MAXMEMCOUNT_UPDATED = -52; //最大メンバー数超過
	/// <summary>
	/// Declaration order departs from numeric order here: -55 to -62 come first, and -53 and -54
	/// follow them. EC_GUILDCLIENT_DISMISS uses the same message string ID as EC_GUILD_DISMISS.
	/// </summary>
	public const int EC_GUILDCLIENT_DISMISS = -55;		//ギルド解体されてギルドへの適用取り消し
	/// <summary>
	/// EC_GUILDCLIENT_KICKED also has no message entry in ErrorCode.
	/// </summary>
	public const int EC_GUILDCLIENT_KICKED = -56;		//ギルドから追放
	public const int EC_GUILDCLIENT_DENIED = -57;		//ギルド加入不許可
	public const int EC_GUILDCLIENT_APPROVALED = -58;	//ギルド加入許可
	public const int EC_GUILDCLIENT_PROMOTED_CHAIRMAN = -59;	//回長に昇進
	public const int EC_GUILDCLIENT_PROMOTED_VICE = -60;	//任命で副回長
	public const int EC_GUILDCLIENT_DEMOTED = -61;		//ギルドメンバー脱退
	public const int EC_GUILDCLIENT_AUTODISMISS = -62;	//キルドの会の成功期間が終わり、ギルドが解散
	public const int EC_ALREADYAPPLYGUILDNOCREATE = -53;		// 既にギルドリクエスト（キルド作成情報無し）
	public const int EC_GUILD_MAXLIMIT_HIT_APPLY = -54;	//ギルド応募者数の超過
	/// <summary>
	/// The last three codes continue the sequence at -63, -64 and -65, each with its own message
	/// string ID.
	/// </summary>
	public const int EC_PVP_TIME_OUT = -63; 			// PVP期間終了 <-> PVP時間過ぎた
	public const int EC_BOSS_TIME_OUT = -64; 			// ボス時間終了 <-> ボス時間過ぎた
	public const int EC_ARENA_TIME_OUT = -65; 			// アリーナシーズン終了 <-> アリーナシーズンオフ
}
