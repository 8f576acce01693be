/// <summary>
/// Values start at 1; the comments give the count each mission needs.
/// </summary>
public enum DailyMissionType
{
    PASS_COUNT = 1 ,  	//王國通關4次 ;
    ACTIVITY_PASS_COUNT ,  	//活動關卡通關2次 ;
    LOTTERY_COUNT ,  		//占卜屋轉盤搖6次 ;
    VIP ,  					//VIP狀態下登入 ;
    DAILY_EP ,  			//每日EP ;
    CARD_LEVEL_UP_COUNT ,  	//卡片升級4次 ;
    CARD_INLAY_COUNT ,  	//卡片鑲嵌3次 ;
    EXCHANGE_COUNT ,  		//兌換1次 ;
    PVP_COUNT ,  			//PVP攻打4次 ;
    PVP_WIN_COUNT ,  		//PVP攻打勝利4次 ;
    BOSS_COUNT ,  			//BOSS戰鬥3次 ;
    BOSS_WIN_COUNT ,  		//BOSS戰鬥勝利3次
    GIFT_COUNT ,  			//領取星運儀式獎勵
    DUNGEON_PASS_COUNT ,    //通過雜物房一次
    BUY_MONEY_COUNT ,       //購買金錢一次
    ARENA_COUNT ,     //派對一次
}
