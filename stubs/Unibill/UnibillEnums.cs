// Stand-ins for Unibill's enums.
namespace Unibill
{
    public enum UnibillState { SUCCESS, CRITICAL_ERROR }

    public enum PurchaseFailureReason { USER_CANCELLED, UNKNOWN }

    public enum UnibillError
    {
        UNIBILL_IGNORED_FUNCTION_CALL,
        UNIBILL_PURCHASING_DISABLED,
        UNIBILL_QUERY_INVENTORY_FAILED,
        UNIBILL_INVENTORY_MISMATCH_DETECTED,
        UNIBILL_NON_GENUINE_TRANSACTION,
        UNIBILL_ACKNOWLEDGE_FAILED,
        UNIBILL_BILLING_UNAVAILABLE,
        UNIBILL_ITEM_ALREADY_OWNED
    }
}
