/*
 * Reads the game-server and account strings saved in PlayerPrefs under fixed keys, returning empty
 * when unset; only the account can be written.
 */
using UnityEngine;
public class DevPrefsMgr
{
	public DevPrefsMgr()
	{}
	
	//当前开发人员的key
	private static string st_game_server = "_dev/gsrv";
	private static string st_login_user = "_dev/user";
    public static string GetGsrv()  { return PlayerPrefs.GetString(st_game_server, string.Empty); }
	public static string GetAccount()  { return PlayerPrefs.GetString(st_login_user, string.Empty); }	
	public static void SetAccount(string user)  { PlayerPrefs.SetString(st_login_user, user); }
}
