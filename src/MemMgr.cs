/*
 * Plain data classes for guild events, applications and guild summaries, plus InviteManager, which
 * keeps invites in a list keyed by UID. Adding an invite whose UID is already held copies its
 * fields onto the stored object instead of storing the new one, so references held elsewhere stay
 * current.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildEvent
{
    public int iType = 0;
    public string index = string.Empty;
    public string nicknametarget = string.Empty;
    public string nicknameaction = string.Empty;
    public int iValue = 0;
    public int iTime = 0;
}


public class GuildApply
{
    public int level = 0;
    public int rank = 0;
    public int cardForce = 0;
    public int cardID = 0;
    public int cardLevel = 0;
    public int applyTime = 0;
    public string PID = string.Empty;
    public string nickname = string.Empty;
}

public class Guild
{
    public int iMemCount = 0;
    public int iMaxMem = 0;
    public int iMinLevel = 0;
    public int iPicIndex = 0;
    public bool bIsApplying = false;
    public string ID = string.Empty;
    public string strName = string.Empty;
}

public class InviteManager
{
    List<Invite> _inviteList = new List<Invite>();

    /// <summary>
    /// Null invites are ignored; a new UID is appended, so GetInviteByIndex follows arrival order.
    /// </summary>
    public void AddInvite(Invite invite)
    {
        if (invite == null)
        {
            return;
        }

        Invite findInvite = GetInvite(invite.UID);
        if(findInvite != null)
        {
            UpdateInvite(invite.UID, invite);
            return;
        }

        _inviteList.Add(invite);
    }

    /// <summary>
    /// Linear scan that skips null entries and returns the first match, or null.
    /// </summary>
    public Invite GetInvite(uint UID)
    {
        foreach (Invite invite in _inviteList)
        {
            if (invite == null || invite.UID != UID)
            {
                continue;
            }

            return invite;
        }

        return null;
    }

    /// <summary>
    /// Out-of-range indexes return null rather than throwing.
    /// </summary>
    public Invite GetInviteByIndex(int index)
    {
        if (index < 0 || index >= _inviteList.Count)
        {
            return null;
        }
        
        return _inviteList[index];
    }
    
    /// <summary>
    /// Copies nine fields onto the stored invite; UID and cardForce keep their stored values, and
    /// an unknown UID or a null invite changes nothing.
    /// </summary>
    public void UpdateInvite(uint UID, Invite invite)
    {
        if (invite == null )
        {
            return;
        }

        Invite findInvite = GetInvite(UID);
        if (findInvite == null)
        {
            return;
        }

        findInvite.type = invite.type;
        findInvite.sendPid = invite.sendPid;
        findInvite.content = invite.content;
        findInvite.sendNickname = invite.sendNickname;
        findInvite.level = invite.level;
        findInvite.rank = invite.rank;
        findInvite.cardID = invite.cardID;
        findInvite.cardLevel = invite.cardLevel;
        findInvite.lastTime = invite.lastTime;
    }

    /// <summary>
    /// Only the content text changes; unknown UIDs are ignored.
    /// </summary>
    public void SetInviteContent(uint UID, string content)
    {
        Invite invite = GetInvite(UID);
        if (invite == null)
        {
            return;
        }

        invite.content = content;
    }

    /// <summary>
    /// Removes only the first invite with this UID; unknown UIDs are ignored.
    /// </summary>
    public void RemoveInvite(uint UID)
    {
        Invite invite = GetInvite(UID);
        if (invite == null)
        {
            return;
        }
        _inviteList.Remove(invite);
    }

    public void ClearAllInvite()
    {
        _inviteList.Clear();
    }

    public int GetInviteCount()
    {
       return _inviteList.Count;
    }

    public void SetInviteCount(int count)
    {
    }
}

public class Invite
{
    public uint UID = 0;
    public eInviteType type;
    public int level = 0;
    public int rank = 0;
    public int cardID = 0;
    public int cardLevel = 0;
    public int lastTime = 0;
    public int cardForce = 0;
    public string sendPid = string.Empty;
    public string sendNickname = string.Empty;
    public string content = string.Empty;
}
