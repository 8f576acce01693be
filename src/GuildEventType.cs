//公會事件宣告
public enum GuildEventType
{
	/// <summary>
	/// GUILDCREATE is 0; the others follow in order.
	/// </summary>
	GUILDCREATE = 0 , 			//創立
	GUILDMEMBERADD , 		//加入
	GUILDMEMBERLEAVE , 		//退出
	GUILDMEMBERKICK , 		//踢除成員
	GUILDMEMBERPROMOTE , 	//升級成員
	GUILDMEMBERDEMOTE , 	//降級成員
}
