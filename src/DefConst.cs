// 公共/const定义

using UnityEngine;

/*
 * static属性
 */
public static class DefConst
{
	/// <summary>
	/// Each load-state flag is a distinct power of two, so several can be held in one uint at once
	/// and tested with a bitwise AND.
	/// </summary>
	public const uint LOAD_STATE_NONE = 0;	//未ロード
	public const uint LOAD_STATE_INFO = 1;	//情報ロード済み
	public const uint LOAD_STATE_CARD = 2;	//カードロード済み
	public const uint LOAD_STATE_DECK = 4;	//デッキロード済み
	public const uint LOAD_STATE_ITEM = 8;	//アイテムロード済み
	public const uint LOAD_STATE_SUB_ZONE = 16;	//サブゾーンロード済み
	public const uint LOAD_STATE_DUNGEON = 32;	//ダンジョンロード済み
	/// <summary>
	/// Combines all six flags: 1+2+4+8+16+32 = 63. Because it is a static field rather than a
	/// const, it can be reassigned at runtime. loadState equals it only when every flag is set.
	/// </summary>
	public static uint LOAD_STATE_FINISH = LOAD_STATE_INFO | LOAD_STATE_CARD | LOAD_STATE_DECK | LOAD_STATE_ITEM | LOAD_STATE_SUB_ZONE | LOAD_STATE_DUNGEON;	//所有数据载入完成
	/// <summary>
	/// Starts at 0, meaning nothing loaded. It is shared mutable static state, so every reader sees
	/// the same progress value.
	/// </summary>
	public static uint loadState = LOAD_STATE_NONE;

	public const float charaMovingMaxStuckTime = 0.05f;	//角色移动时卡顿的值 
	public const float charaMovingMinPercent = -0.7f;	//角色移动时卡顿的值 
	public const float autoHelpRange = 5f;	//自动支援的距离 
	public const int tempStopAITime = 1;	//角色暂时性的停止自动行为的时间 
	public const int maxNPCAISkillReadyNum = 5;		//爱好者的必杀技每次几次中使用 
	public const float hpHideOffset = 1000f;	//消失点离摄像机的距离 
	public const float hpLowerOffset = 0.5f;	//血和底之间的距离 
	public const float charaSpeedOffset = 0.0125f;	//角色速度偏移值 
	public const float targetReachRange = 0.001f;	//到达目标的距离 
	public const float minCritAtkOnceTime = 0.35f;	//至少暴击攻击的时间 
	public const float minMoveSpeed = 0.5f;	//最低的移动速度 
	public const int maxHitWallTimes = 25;	//最大的撞墙次数 
	public const float defaultSkillCDTimePercent = 0.2f;	//每一次技能释放至少是为0.2s 
	
	/// <summary>
	/// Vector3.forward is (0,0,1), so this offset is (0,0,-2), two units along negative z. As a
	/// mutable static field, any assignment changes it for all users.
	/// </summary>
	public static Vector3 gatherCenterOffset = Vector3.forward * -2f;	//怪物聚会中心点 
	
	/// <summary>
	/// The money and experience caps of 100000000 still fit in an int, whose maximum is 2147483647.
	/// </summary>
	public const int MAX_PC_NUM = 4;
	public const int MAX_ACTIVE_SKILL_NUM = 3;
	public const int MAX_PASSIVE_SKILL_NUM = 3;
	public const int MAX_RANK_LIST_NUM = 10;
	public const int MAX_LEVEL_NUM = 100;
	public const int MAX_EXP_NUM = 100000000;
	public const int MAX_MONEY_NUM = 100000000;	//!< 금화 최대값
	public const int MAX_CARD_NUM = 300;
	public const int MAX_DECK_NUM = 5;
	public const int MAX_ITEM_NUM = 300;
	public const int MAX_SKILL_NUM = 300;
	public const int MAX_FRIEND_NUM = 100;
	public const int MAX_SUPPORT_NUM = 10;
	public const int MAX_MAIL_NUM = 100;
	public const int MAX_INVITE_NUM = 100;
	public const int MAX_NOTICE_NUM = 100;
	public const int MAX_TEMPORARY_NUM = 100;
	public const int MAX_GIFT_NUM = 100;	// 선물 최대 개수
	public const int MAX_BOSS_NUM = 20;
	/// <summary>
	/// These ID bounds rise in order: 9999, 31000, 33000, then the special range from 35001 to
	/// 50000 given by its MIN and MAX pair.
	/// </summary>
	public const int MAX_SUB_ZONE_ID = 9999;
	public const int MAX_ACTIVITY_ID = 31000;
	public const int MAX_DUNGEON_ID = 33000;
	public const int MIN_SPEC_ACTIVITY = 35001;	//스페셜
	public const int MAX_SPEC_ACTIVITY = 50000;	//스페셜
	public const int PVP_REFRESH_TIME = 30;		//PVP 목록 자동갱신시간(초)
	public const int PVP_ENEMY_CANDICATE_NUM = 5;
	public const int PVP_ENEMY_QUEUE_NUM = 5;
	/// <summary>
	/// Time spans are in seconds: 60 per minute, 3600 per hour, 86400 per day and 604800 per week,
	/// so UPDATE_RECOMMEND_TIME is 3 * 60 = 180 seconds.
	/// </summary>
	public const int ONE_MINUTE = 60;
	public const int ONE_HOUR = 3600;
	public const int ONE_DAY = 86400;
	public const int ONE_WEEK = 604800;
	public const int UPDATE_RECOMMEND_TIME = 3 * ONE_MINUTE;
	public const int UPDATE_RANKING_TIME = 30;		//랭킹 자동갱신시간(초)
	public const int UPDATE_FRIEND_TIME = 30;		//공지 자동갱신시간(초)
	/// <summary>
	/// Refresh intervals are in seconds: 30 for ranking and friend, 3 for boss, so the boss
	/// interval is a tenth of the others.
	/// </summary>
	public const int UPDATE_BOSS_TIME = 3;		//보스정보 자동갱신시간(초)
	
	/// <summary>
	/// Item IDs come in few, more and max tiers per resource, at consecutive values within each
	/// group (522 to 527, then 544 to 549). The mall IDs below are a separate list of small
	/// numbers.
	/// </summary>
	public const int ADD_FEW_EP_ITEM = 522;	// 少量スタミナ+1
	public const int ADD_MORE_EP_ITEM = 523;	// 普通スタミナ+1
	public const int ADD_MAX_EP_ITEM = 524;	// 大量スタミナ+1
	public const int ADD_FEW_BP_ITEM = 525;	// 少量イベントポイント(行動)+1
	public const int ADD_MORE_BP_ITEM = 526;	// 普通イベントポイント+1
	public const int ADD_MAX_BP_ITEM = 527;	// 大量イベントポイント+1
	public const int ADD_FEW_AP_ITEM = 544;	// 少量テールポイント+20
	public const int ADD_MORE_AP_ITEM = 545;	// 普通テールポイント+20
	public const int ADD_MAX_AP_ITEM = 546;	// 大量テールポイント+20
	public const int ADD_FEW_CP_ITEM = 547;	// 低コインチケット+1
	public const int ADD_MORE_CP_ITEM = 548;	// 高コインチケット+1
	public const int ADD_MAX_CP_ITEM = 549;	// 大量コインチケット+1
	public const int ADD_MAX_EP_MALL = 1;		// 大量スタミナ+30
	public const int ADD_MAX_BP_MALL = 3;		// 大量イベントポイント+30
	public const int ADD_MAX_AP_MALL = 22;		// 大量AP+10
	public const int ADD_MAX_CP_MALL = 23;		// 大量CP+1	

	public const float waitForEventParaTime = 5f;	//イベントパラメータ待ちの時間
	public const float waitForBattleUIComeIn = 0.5f;	//バトルUIが入ってくるまでの待ち時間

	public const string heroTableName = "Hero";	// Hero名前空間表
	public const string npcTableName = "NPC";	//NPC名前空間表
	public const string friendIDReplaceStr = "Friend";	//フレンドID置換文字
	public const string bossIDReplaceStr = "Boss";	//BossID置換文字
	public const string pvpIDReplaceStr = "PVP";	//PVID置換文字
	/// <summary>
	/// PVP 900000 and war 900001 are adjacent values and arena is 700000, all far above
	/// MAX_SUB_ZONE_ID 9999.
	/// </summary>
	public const int pvpZoneIndex = 900000;	//PVPZoneID
	public const int arenaZoneIndex = 700000;	//ArenaZoneID
	public const int warZoneIndex = 900001;	//WarZoneID
		
	public const int firendShowingMagicID = 9052;	//フレンド表示をするマジックID
	public const int exclamationMagicID = 9015;		//感嘆符のマジックID
	public const int reliveMagic1ID = 21;			//復活弾ベースマジック
	public const int reliveMagic2ID = 31;			//復活円ベースマジック
	public const int reliveMagic3ID = 170;			//復活(強化)マジック

	public const string firendResourceKey = "Hero_999_Friend";	//フレンド設置のリソースの名前空間
	
	public const float chaStandHeight = 0.05f;	//仮に設置している角色の立っている高さ
	public const float groundHeight = 0f;	//グランドの高さ 
	
	/// <summary>
	/// The three legion values are distinct: enemy 0, player 2, friend 3.
	/// </summary>
	public const int EnemyLegionID = 0;	//敵の陣地の数字 
	public const int PlayerLegionID = 2;	//自分の陣地の数字  
	public const int FriendLegionID = 3;	//フレンドの陣地の数字 
	public const string HumBaseKey = "hum0";	//ハムスターのキー 
	public const float ChaDeadDelayTime = 0.1f;	//角色自動清除のディレイ 
	public const float MonsterBornDelay = 0.5f;		//モンスターが出現するディレイ 
	public const float SprintMaxTime = 5f;		//ダッシュ最大時間 
	public const float InputRaycastLength = 40f;	//設置してる時に出してるレイの長さ 
	public const float sItemTipArrowTime = 0.0f;	//スーパーアイテムのツールチップの矢印点滅する時間 
	public const float sItemAutoOpenTime = 0f;		//スーパーアイテムの自動オープンの時間 既にタップに行うことに変更しました。
	public const float nextDialogAutoTime = 5.0f;	//次の会話へ行く自動ディレイ 
	public const float autoSkipBattleResultTime = 5.0f;		//戦闘結果が自動スキップされたディレイの時間 
	/// <summary>
	/// Being negative, this value cannot collide with any non-negative event ID.
	/// </summary>
	public const int CompleteZoneEventID = -1;		// 모든 장소를 클리어했을 때 넘겨주는 값
	public const int MaxCompleteZoneStarNum = 3;	//모든 장소 클리어 시 달성가능 별 숫자

	/// <summary>
	/// All ten toggle key strings are distinct from one another.
	/// </summary>
	public const string ToggleBGMKey = "toggleBGM";	//BGM on/off NGUIのtoggleString
	public const string ToggleSoundKey = "toggleSound";	//サウンド on/off NGUIのtoggleString
	public const string ToggleEpFullTipKey = "toggleEpFullTip";	//EP満タン on/off NGUIのtoggleString
	public const string ToggleBpFullTipKey = "toggleBpFullTip";	//BP満タン on/off NGUIのtoggleString
	public const string ToggleAddEPTipKey = "toggleAddEPTip";	//EP On off NGUIのtoggleString
	public const string ToggleFreeHerodoorTipKey = "toggleFreeHerodoorTip";	//	フリー募集提示on/off
	public const string ToggleUpgradePointTipKey = "toggleUpgradePointTip";	//	育成ポイント提示on/off
	public const string ToggleCallbossTipKey = "toggleCallbossTip";	//	大ボス挑戦券提示on/off
	public const string ToggleSignTipKey = "toggleSignTip";	//	王女ログボ提示on/off
	public const string ToggleBigheadKey = "toggleBighead";//  ビッグ仕掛け on/off NGUIのtoggleString
	
	/// <summary>
	/// Changing a key's text stops it from matching any value already stored under the old text.
	/// </summary>
	public const string HavePreLoadFinishedKey = "PreLoadFinished";		//プレロードをすでに行って画像が必要な時にすでに行っているかのキー　ゲームを落としたらクリアされる 
	public const string UIHomeDeckIDKey = "HomeDeckID";		//ホームに入って一番最初にどのデッキを表示するかを判断するキー (１回判断したらずっと記憶する) ゲームを落としたらクリアされる
	public const string SelectSubZoneKey = "SelectSubZone";		//ざーくを選択したときにPCに記憶させておく値を呼び出すキー ゲームを落としてもクリアされない
	public const string UseOmniKey = "UseOmni";		//どのデッキでオムニを使ったかを記憶させておく値を呼び出すキー ゲームを落としてもクリアされない
	public const string SelectDungeonKey = "SelectDungeon";	//ダンジョン強化から選択したダンジョン情報ID

	public const float exploreCamOrthoSize = 5f;//探索時のカメラのORTHOGRAPHIC値 

	public const float exploreCamLocalRotateX = 30f; //探索時のカメラの回転度：x
	
	public const int tutorialFirstChpaterExp = 6;	//チュートリアル時最初のチャプター入場経験値
	public const int tutorialFirstExploreExp = 6;	//チュートリアル時最初の探索の経験値


	public const string sItemHugeLuckyOpenAudioClipName = "a2d_others_006";//スーパーアイテムのサウンドをチェックするストリング 
	public const string MonsterBornAudioClipName = "a2d_monster_001";//モンスターの出現サウンド
	public const string ChangeCardAudidClipName = "a2d_wind_002";//カードの変換のサウンド

	public const float BundleDownloadMaxTime = 50f;		//バンドルダウンロード時の最大時間
	
	public const string LanguageKey = "languageKey";		//使っている言語のキー 
}
