/// <summary>
/// Value struct describing one gain for the UI: event type, amount, icon and item names, chip flag
/// and star count.
/// </summary>
public struct UIAddWhatInfo
{
    public GameEventType gameEventType;

    public int num;

    public string iconName;

    public string itemName;

    public bool isChip;

    public int starNum;
}
