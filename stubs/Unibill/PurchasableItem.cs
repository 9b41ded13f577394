// Stand-in for Unibill's PurchasableItem.
namespace Unibill
{
    public class PurchasableItem
    {
        public string Id;
        public string localizedPriceString = string.Empty;
        public decimal priceInLocalCurrency;
        public string isoCurrencySymbol = string.Empty;
        internal int purchaseCount;
    }
}
