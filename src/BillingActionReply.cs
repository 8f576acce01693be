/// <summary>
/// The status values of a billing action reply; each success echoes the action that was asked for.
/// </summary>
public class BillingActionReply
{
    public enum BillingActionReplyEnum
    {
        BILLING_ACTION_REPLY_SUCCESS_CREATE_ORDER = 1,
        BILLING_ACTION_REPLY_SUCCESS_VERIFY_ORDER = 2,
        BILLING_ACTION_REPLY_SUCCESS_UPDATE_ORDER = 3,
    }
}
