/// <summary>
/// Action states the AIs compare IChaControl.ActionNow with. sitDownStart is the first state in
/// which the character is busy (skill, dead, story), so states below it are free to act.
/// </summary>
public static class ActionState
{
    public const ChaAction Move = ChaAction.Move;
    public const ChaAction sitDownStart = ChaAction.Skill;
}
