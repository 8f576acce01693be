//事件類型
public enum GameEventType
{
	/// <summary>
	/// DEFAULT is 0.
	/// </summary>
	DEFAULT = 0 , 
	INVITE_FRIEND , //邀請好友
	BUY_ITEM , 		//購買物品
	ADD_MONEY , 	//增加金錢
	ADD_EP , 		//增加體力
	ADD_BP , 	//增加活力點
	BOX , 	//增加BOX
	ADD_ITEM , 	//增加物品
	PVP , 		//PVP
	BOSS , //BOSS戰鬥
}
