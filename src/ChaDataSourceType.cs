/// <summary>
/// Says which table or source a character's data comes from, numbered 0 to 3.
/// </summary>
public enum ChaDataSourceType
{
    FromHeroTable = 0,
    FromNPCTable,
    FromBossTable,
    FromOtherPlayer,
}
