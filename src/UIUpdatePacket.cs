using LitJson;
using UnityEngine;


#region udt_212:
/// <summary>
/// Field IDs for player data updates from the server; each value must match the server.
/// </summary>
public static class UpdateDataType
{
    public const int MONEY = 1;                     /*<款項 type="INTEGER"> 金錢 (預設:0)*/
    public const int EP = 2;                        /*<款項 type="INTEGER"> EP體力 (預設:0)*/
    /// <summary>
    /// Every LAST_UPDATE field is a string timestamp that pairs with the value right before it.
    /// </summary>
    public const int EP_LAST_UPDATE = 3;            /*<款項 type="STRING"> EP體力最後更新 (預設:1988/08/08 08:17:00)*/
    public const int BP= 4 ;                     /*<款項 type="INTEGER"> BP無用 (預設:0)*/
    public const int BP_LAST_UPDATE = 5;                    /*<款項 type="STRING"> BP無用最後更新 (預設:1988/08/08 08:17:00)*/
    public const int GOLD = 6;                      /*<款項 type="INTEGER"> 鑽石 (預設:0)*/
    public const int LEVEL = 7;                     /*<款項 type="INTEGER"> 等級 (預設:0)*/
    public const int EXP = 8;                       /*<款項 type="INTEGER"> 經驗 (預設:0)*/
    public const int HEAD = 9;                      /*<款項 type="INTEGER"> 頭像 (預設:0)*/
    public const int RANK = 10;                     /*<款項 type="INTEGER"> 排名 (預設:0)*/
    public const int CURRENT_DECK = 11;             /*<款項 type="INTEGER"> 目前卡槽 (預設:0)*/

    public const int NICKNAME = 12;                 /*<款項 type="STRING"> 暱稱 (預設:王不見王)*/
    public const int MALL_GOLD_ACTIVITY = 13;       /*<款項 type="INTEGER"> 金幣活動中商品ID (預設:0)*/

    public const int AP = 14;
    public const int AP_LAST_UPDATE = 15;

    public const int BOSS_CREATETIME = 16;

    public const int REVIVAL = 17;

    public const int MY_CARD = 18;

    public const int INVITE_COUNT = 19;
    public const int PRESENTEE_COUNT = 20;

    public const int IP = 21;
    public const int IP_LAST_UPDATE = 22;

    public const int VIP_TIME = 23;

    public const int HONOR = 24;

	/// <summary>
	/// 25 to 29 use the same names as CommandType codes, but the numbers differ, e.g.
	/// GET_DAILY_MISSION is 27 there and 28 here.
	/// </summary>
	public const int GET_ALL_NOTICE_ITEM = 25;
	public const int GET_ALL_GIFT_ITEM = 26;
	public const int GET_ALL_TEMPORARY_ITEM = 27;

    public const int GET_DAILY_MISSION = 28;

    public const int ADJUST_TIME = 29;

    public const int BUY_MONEY_COUNT = 30;

    public const int NEW_SHOP_LIST = 31;

    public const int PURCHASE_BONUS = 32;//多色鑽石獎勵

	public const int CP = 33;
	public const int CP_LAST_UPDATE = 34;

    public const int GM_STATUS = 35;

    public const int GUILDCOIN = 36;

    public const int ROULETTE_COUNT = 37;

    public const int PASSWORD = 38;
}
#endregion

#region UpdateData2Type
//遊戲數值變更公布宣告
public static class UpdateData2Type
{
    /// <summary>
    /// Values start at 1, like UpdateDataType.
    /// </summary>
    public const int ITEM = 1; 		//物品
    public const int EP = 2; 		//體力
    public const int BP = 3; 		//無用勿動
    public const int ZONE = 4; 		//關卡數
    /// <summary>
    /// 5 to 8 are the limits that CommandType codes 22 to 25 buy.
    /// </summary>
    public const int CARD_LIMIT = 5;
    public const int DECK_LIMIT = 6;
    public const int ITEM_LIMIT = 7;
    public const int SKILL_LIMIT = 8;
    public const int POINT = 9; 		//圈圈
    public const int IP = 10; 		//小熊
    public const int EXCHANGE_OK = 11; 	//兌換
    public const int GET_EXCHANGE_OMNI = 12; 	//兌換(選項版)
    public const int GOLD = 13; 	//鑽石
    public const int MALL_GOLD_ACTIVITY = 14; 	//金幣活動中商品ID
    public const int AP = 15; 	//活力
    public const int CP = 16; 	//珍珠
    public const int RANKING = 17; 	//學期初大亂鬥
    public const int REWARD_VIDEO = 18;    //看廣告領取鑽石
}
#endregion

#region eGameDataUpdate:
/// <summary>
/// Local data-change events; unlike the packet codes above, these start at 0.
/// </summary>
public enum eGameDataUpdate
{
    ON_UPDATE_PID = 0,                  //PID
    ON_UPDATE_NICKNAME = 1,             //暱稱

    /// <summary>
    /// Each of EP, BP, IP, AP and CP has a current, MAX and TIME event.
    /// </summary>
    ON_UPDATE_EP = 2,                   //目前EP
    ON_UPDATE_EP_MAX = 3,               //最大值EP
    ON_UPDATE_EP_TIME = 4,              //自動增加EP
    ON_UPDATE_BP = 5,                   //目前BB
    ON_UPDATE_BP_MAX = 6,               //最大值BB
    ON_UPDATE_BP_TIME = 7,              //自動增加BB
    ON_UPDATE_MONEY = 8,                //金幣
    /// <summary>
    /// Added after MONEY, so GOLD is 10 here.
    /// </summary>
    ON_UPDATE_BUY_MONEY_COUNT = 9,
    ON_UPDATE_GOLD = 10,                //鑽石

    ON_UPDATE_LEVEL = 11,               //等級
    ON_UPDATE_HEAD = 12,                //頭像
    ON_UPDATE_EXP = 13,                 //經驗值
    ON_UPDATE_ACTIVITY_TIME = 14,       //自動刷新活動限時商品
    ON_UPDATE_LOTTERY_TIME = 15,        //自動刷新占卜屋商品
    ON_UPDATE_MALL_TIME = 16,           //自動刷新商城限時商品
    ON_UPDATE_RANK = 17,                //排名數
    ON_UPDATE_FRIEND_LIMIT = 18,        //好友上限
    ON_UPDATE_SUPPORT_LIMIT = 19,       //助手上限
    ON_UPDATE_CARD_LIMIT = 20,          //總體位數
    ON_UPDATE_DECK_LIMIT = 21,          //總卡牌位數
    ON_UPDATE_ITEM_LIMIT = 22,          //總道具位數
    ON_UPDATE_CHIP_LIMIT = 23,          //碎片位數
    ON_UPDATE_SKILL_LIMIT= 24 ,          //技能位數
    ON_UPDATE_BUY_CARD_LIMIT_COUNT = 25,//購買卡牌上限次數
    ON_UPDATE_BUY_DECK_LIMIT_COUNT = 26,//購買牌組上限次數
    ON_UPDATE_BUY_ITEM_LIMIT_COUNT = 27,//購買物品上限次數
    ON_UPDATE_BUY_SKILL_LIMIT_COUNT = 28,//購買技能上限次數
    ON_UPDATE_DAILY_EP_FLAG = 29,       //每日體力標誌
    ON_UPDATE_IP = 30,                  //智慧點數
    ON_UPDATE_IP_MAX = 31,              //上限
    ON_UPDATE_IP_TIME = 32,             //自動增加
    ON_UPDATE_VIP_TIME = 33,

    ON_UPDATE_NOTICE_TIME = 34,

    ON_UPDATE_TEMP_TIME = 35,

    ON_UPDATE_GIFT_TIME = 36,

    ON_UPDATE_AP = 37,
    ON_UPDATE_AP_MAX = 38,
    ON_UPDATE_AP_TIME = 39,

    ON_UPDATE_CP = 40,
    ON_UPDATE_CP_MAX = 41,
    ON_UPDATE_CP_TIME = 42,
    ON_UPDATE_HONOR = 43, 
    ON_UPDATE_ROULETTE_COUNT = 44 , 
    ON_UPDATE_AD_TIME = 45 
}
#endregion
