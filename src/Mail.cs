/*
 * Plain data holder for one mail: ID, sender, destroy time, title and content.
 */
using UnityEngine;

public class Mail
{
    public uint UID = 0;
    public string sendPid = string.Empty;
    public string sendNickname = string.Empty;
    public uint destroyTime = 0;
    public string title = string.Empty;
    public string content = string.Empty;
}
