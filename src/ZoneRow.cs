/*
 * Serializable zone row with type, name string ID and unlock level.
 */
using System;

[Serializable]
public class ZoneRow
{
	public int id;
	public int type;
	public int nameStrID;
	public int zone_limit; // 解锁地区等级
}
