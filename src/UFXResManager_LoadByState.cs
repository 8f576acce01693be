/// <summary>
/// Named loading states of UFXResManager. LoadByState_Always is loading from Resources, where the
/// bundle-only equipment effects are not attached.
/// </summary>
public static class UFXResManager_LoadByState
{
    public static readonly UFXResManager.LoadBy LoadByState_Always = UFXResManager.LoadBy.ResourcesLoad;
}
