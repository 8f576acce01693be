using System.Collections.Generic;

/// <summary>
/// The player's guild (its details, events, members and applicants) and the browsed guild list.
/// </summary>
public class GuildManager
{
	public const int LIST_GUILD = 0;
	public const int LIST_MEMBER = 10;
	public const int LIST_APPLY = 11;

	public string guildID = string.Empty;
	public string guildname = string.Empty;
	public string guildmsg = string.Empty;
	public int maxmember;
	public int minlevel;
	public int picindex;
	public int contribution;

	public List<GuildEvent> _events = new List<GuildEvent>();
	public List<GuildMember> _members = new List<GuildMember>();
	public List<GuildApply> _applys = new List<GuildApply>();

	List<Guild> _guilds = new List<Guild>();

	/// <summary>
	/// A guild ID already listed replaces the old entry.
	/// </summary>
	public void addGuild(Guild guild)
	{
		if (guild == null)
			return;
		_guilds.RemoveAll(x => x.ID == guild.ID);
		_guilds.Add(guild);
	}

	public void clearAllGuilds()
	{
		_guilds.Clear();
	}

	public Guild getGuild(string ID)
	{
		return _guilds.Find(x => x.ID == ID);
	}

	public GuildMember getMember(string PID)
	{
		return _members.Find(x => x.PID == PID);
	}

	public GuildApply getApply(string PID)
	{
		return _applys.Find(x => x.PID == PID);
	}

	/// <summary>
	/// A new list of keys in the kept order: guild IDs (0), member PIDs (10) or applicant PIDs (11).
	/// </summary>
	public List<string> getAllID(int kind)
	{
		List<string> list = new List<string>();
		switch (kind)
		{
			case LIST_GUILD:
				foreach (Guild guild in _guilds)
					list.Add(guild.ID);
				break;
			case LIST_MEMBER:
				foreach (GuildMember member in _members)
					list.Add(member.PID);
				break;
			case LIST_APPLY:
				foreach (GuildApply apply in _applys)
					list.Add(apply.PID);
				break;
		}
		return list;
	}

	/// <summary>
	/// Guilds by member count, most first; members by post, then contribution, highest first;
	/// applicants by apply time and events by time, newest first.
	/// </summary>
	public void Sort()
	{
		_guilds.Sort((x, y) => y.iMemCount.CompareTo(x.iMemCount));
		_members.Sort((x, y) => x.iType != y.iType ? y.iType.CompareTo(x.iType) : y.iContribution.CompareTo(x.iContribution));
		_applys.Sort((x, y) => y.applyTime.CompareTo(x.applyTime));
		_events.Sort((x, y) => y.iTime.CompareTo(x.iTime));
	}
}
