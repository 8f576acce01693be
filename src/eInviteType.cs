//邀請類型
public enum eInviteType
{
	/// <summary>
	/// NONE is 0.
	/// </summary>
	NONE = 0 , 
	INVITE_FRIEND , 	//邀請好友
}
