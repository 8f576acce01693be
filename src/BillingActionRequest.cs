/// <summary>
/// The proto_action values of a billing action request (BillingManagerNetworkAgent).
/// </summary>
public class BillingActionRequest
{
    public enum BillingActionType
    {
        BILLING_ACTION_CREATE_ORDER = 1,
        BILLING_ACTION_VERIFY_ORDER = 2,
        BILLING_ACTION_UPDATE_ORDER = 3,
    }
}
