/*
 * Serializable login bonus row; date and icon stay as raw strings.
 */
using System;

[Serializable]
public class LoginBonusRow
{
	public int id;
	public int strID;
	public int type;
	public string date_v1;
	public int bonus_id;
	public int bonus_cnt;
	public string icon;
}
