/// <summary>
/// Shop currency kinds numbered 0 to 2, with the base shop first.
/// </summary>
public enum ShopCurrencyType
{
	SC_SHOPBASE	= 0 ,	
	SC_HONORPOINT	,  	
	SC_GUILDCOIN   	,  
} 
