/// <summary>
/// Value struct that bundles a hero ID, a gender flag, a card UID, a level and a force for one
/// character.
/// </summary>
public struct DefaultChaInfo
{
    public int heroID;
    public bool isBoy;
    public int cardUID;
    public int level;
    public int force;
}
