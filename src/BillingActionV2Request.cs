/// <summary>
/// The action values of a V2 billing action request: the reply echoes them as 1 create, 2 verify, 3 update.
/// </summary>
public class BillingActionV2Request
{
    public enum BillingActionV2Type
    {
        BILLING_ACTION_V2_CREATE_ORDER = 1,
        BILLING_ACTION_V2_VERIFY_ORDER = 2,
        BILLING_ACTION_V2_UPDATE_ORDER = 3,
    }
}
