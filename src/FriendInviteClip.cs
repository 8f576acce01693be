/// <summary>
/// Ends as soon as it starts, with no delay and no base story-mode setup.
/// </summary>
public class FriendInviteClip : GameEventClip
{
    public override void startClip()
    {
        SetClipEnded();
    }
}
