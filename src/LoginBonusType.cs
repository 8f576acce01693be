/// <summary>
/// NONE is 0; NEWBIE, COMBO and ASSIGN follow as 1, 2 and 3.
/// </summary>
public enum LoginBonusType
{
    NONE = 0 , 
    NEWBIE , //新手獎勵
    COMBO , 
    ASSIGN , 
}
