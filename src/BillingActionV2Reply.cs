/// <summary>
/// The status of a V2 billing action reply.
/// </summary>
public class BillingActionV2Reply
{
    public enum BillingActionV2ReplyEnum
    {
        // The agent tests NO_ERROR and the shop window tests OK for the same success status.
        NO_ERROR = 0,
        OK = NO_ERROR,
    }
}
