/*
 * Regenerates the player's ep, bp, ip, ap and cp points over time and drives the periodic checks
 * of other managers. The constructor caches two formula rows and registers Tick_1Sec with a
 * 1-second interval. Each tick reloads the per-point intervals from those rows. For each point
 * below its limit, it computes the seconds until lastUpdate plus the interval. When that reaches
 * zero, it adds a point and advances lastUpdate.
 */
using Mars;
using Mars.NetLibBehaviour;
using UnityEngine;

public class TimeCounter
{
	private static FormulaRow formulaRow_400;

	private static FormulaRow formulaRow_180;

	private int addEpTime;

	private int addBpTime;

	private int addIpTime;

	private int addApTime;

	private int addCpTime;

	public TimeCounter()
	{
		formulaRow_400 = TableManager.GetItem<FormulaTable, FormulaRow>(400u);
		formulaRow_180 = TableManager.GetItem<FormulaTable, FormulaRow>(180u);
		Main.Instance.IkRegInvoke(new RegInvokeData("Tick_1Sec", 1f, Tick_1Sec));
	}

	/// <summary>
	/// Treats clientTick as the local realtime that matched serverTime. For example, target 1000,
	/// serverTime 990, clientTick 50 and realtime 55 give 50+10-55 = 5 seconds. The cast truncates
	/// toward zero.
	/// </summary>
	public static int getServerTimeLeft(int sverTime)
	{
		int serverSecondsLeft = sverTime - GameTime.instance.serverTime;
		float targetClientTick = GameTime.instance.clientTick + (float)serverSecondsLeft;
		return (int)(targetClientTick - Time.realtimeSinceStartup);
	}

	private void Tick_1Sec(object arg)
	{
		if (formulaRow_400 != null)
		{
			addEpTime = (int)formulaRow_400.param1;
			addBpTime = (int)formulaRow_400.param2;
			addApTime = (int)formulaRow_400.param3;
			addCpTime = (int)formulaRow_400.param4;
		}
		if (formulaRow_180 != null)
		{
			addIpTime = (int)formulaRow_180.param2;
		}
		if (PlayerData.instance.ep < PlayerData.instance.epLimit)
		{
			PlayerData.instance.epCDTime = getServerTimeLeft(PlayerData.instance.epLastUpdate + addEpTime);
			if (PlayerData.instance.epCDTime <= 0)
			{
				// lastUpdate advances by exactly one interval, not to the current time. Any extra
				// overdue time carries over, so a backlog is paid out one point per tick.
				PlayerData.instance.epLastUpdate += addEpTime;
				PlayerData.instance.ep++;
			}
		}
		else
		{
			// At or above the limit, lastUpdate is left unchanged. After the point drops below the
			// limit, a point can come at once if the old lastUpdate is already overdue.
			PlayerData.instance.epCDTime = 0;
		}
		if (PlayerData.instance.bp < PlayerData.instance.bpLimit)
		{
			PlayerData.instance.bpCDTime = getServerTimeLeft(PlayerData.instance.bpLastUpdate + addBpTime);
			if (PlayerData.instance.bpCDTime <= 0)
			{
				PlayerData.instance.bpLastUpdate += addBpTime;
				PlayerData.instance.bp++;
			}
		}
		else
		{
			PlayerData.instance.bpCDTime = 0;
		}
		if (PlayerData.instance.ip < PlayerData.instance.ipLimit)
		{
			PlayerData.instance.ipCDTime = getServerTimeLeft(PlayerData.instance.ipLastUpdate + addIpTime);
			// Here the point is added once the remaining time reads 0 or below, as for ep and bp.
			if (PlayerData.instance.ipCDTime <= 0 && PlayerData.instance.ip < PlayerData.instance.ipLimit)
			{
				PlayerData.instance.ipLastUpdate += addIpTime;
				PlayerData.instance.ip++;
			}
		}
		else
		{
			PlayerData.instance.ipCDTime = 0;
		}
		if (PlayerData.instance.ap < PlayerData.instance.apLimit)
		{
			PlayerData.instance.apCDTime = getServerTimeLeft(PlayerData.instance.apLastUpdate + addApTime);
			if (PlayerData.instance.apCDTime <= 0 && PlayerData.instance.ap < PlayerData.instance.apLimit)
			{
				PlayerData.instance.apLastUpdate += addApTime;
				PlayerData.instance.ap++;
			}
		}
		else
		{
			PlayerData.instance.apCDTime = 0;
		}
		if (PlayerData.instance.cp < PlayerData.instance.cpLimit)
		{
			PlayerData.instance.cpCDTime = getServerTimeLeft(PlayerData.instance.cpLastUpdate + addCpTime);
			if (PlayerData.instance.cpCDTime <= 0 && PlayerData.instance.cp < PlayerData.instance.cpLimit)
			{
				PlayerData.instance.cpLastUpdate += addCpTime;
				PlayerData.instance.cp++;
			}
		}
		else
		{
			PlayerData.instance.cpCDTime = 0;
		}
		if (PlayerData.instance.vipTime > 0)
		{
			PlayerData.instance.vipTime--;
		}
		// Counts seconds up to 180 and then stops.
		if (PlayerData.instance.recommendTimer < 180)
		{
			PlayerData.instance.recommendTimer++;
		}
		PlayerData.instance.activityMgr.checkTime();
		PlayerData.instance.lotteryMgr.checkTime();
		PlayerData.instance.mallMgr.checkTime();
		PlayerData.instance.rankingMgr.checkTime();
		PlayerData.instance.friendMgr.checkTime();
		PlayerData.instance.bossMgr.checkTime();
		PlayerData.instance.temporaryMgr.checkTime();
		PlayerData.instance.noticeMgr.checkTime();
		PlayerData.instance.giftMgr.checkTime();
		PlayerData.instance.adMgr.checkTime();
	}
}
