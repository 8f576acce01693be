//商品類型
public enum eMallItemType
{
	/// <summary>
	/// Values start at 1.
	/// </summary>
	MIT_NORMAL 	        = 1 ,   //一般商城
	MIT_DISCOUNT 	    = 2 ,   //限時特價
	MIT_MATERIAL 	    = 3 ,   //每日材料
	MIT_LUCKYBAG 	    = 4 ,   //福袋商城
    MIT_ACTIVITY        = 5 ,

}
