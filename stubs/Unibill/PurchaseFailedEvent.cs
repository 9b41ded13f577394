// Stand-in for Unibill's PurchaseFailedEvent.
namespace Unibill
{
    public class PurchaseFailedEvent
    {
        public PurchasableItem PurchasedItem;
        public PurchaseFailureReason Reason;
    }
}
