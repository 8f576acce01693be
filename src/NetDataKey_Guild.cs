/// <summary>
/// Holds twelve constant integer keys, numbered 0 through 11 with no gaps or duplicates, and each
/// key labels one guild data field by its value.
/// </summary>
public class NetDataKey_Guild
{
    public const int ID = 0;
    public const int NAME = 1;
    public const int MEMBERCOUNT = 2;
    public const int MAXMEMBER = 3;
    public const int MINLEVEL = 4;
    public const int PICINDEX = 5;
    public const int ISAPPLYING = 6;
    public const int CONTRIBUTION = 7; //自己的贡献度
    public const int GUILDMSG = 8;
    public const int EVENTS = 9; //事件
    public const int MEMBERS = 10; //行会成员
    public const int APPLYS = 11; //审批中行会会员
}
