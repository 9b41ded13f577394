// Stand-in for Unibill's PurchaseEvent.
namespace Unibill
{
    public class PurchaseEvent
    {
        public PurchasableItem PurchasedItem;
    }
}
