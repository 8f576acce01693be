//公會會員職位
public enum GuildMemberType
{
	/// <summary>
	/// These are explicit rank values; a higher number means a higher post.
	/// </summary>
	CHAIRMAN = 128 ,  //會長
	VICE = 64 ,  //副會長
	NORMAL = 1 , //一般會員
}
