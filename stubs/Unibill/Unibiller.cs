// Stand-in for Unibill's Unibiller (no store here): Initialise answers ready, a purchase fails
// unpaid, a restore finds nothing bought. Only a test's own call to SetTestItem may give an item a
// price or mark it bought.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unibill
{
    public static class Unibiller
    {
        public static event Action<UnibillState> onBillerReady;
        public static event Action<bool> onTransactionsRestored;
        public static event Action<PurchaseFailedEvent> onPurchaseFailed;
        public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

        private static List<PurchasableItem> items = new List<PurchasableItem>();

        public static bool Initialised { get; private set; }
        public static UnibillError[] Errors = new UnibillError[0];

        public static PurchasableItem[] AllNonConsumablePurchasableItems
        {
            get { return items.ToArray(); }
        }

        /// <summary>For tests only: gives an item a price and a purchase count.</summary>
        public static void SetTestItem(string id, string price, int purchaseCount)
        {
            PurchasableItem item = Find(id);
            item.localizedPriceString = price;
            item.purchaseCount = purchaseCount;
        }

        private static PurchasableItem Find(string id)
        {
            PurchasableItem item = items.Find(i => i.Id == id);
            if (item == null)
            {
                item = new PurchasableItem { Id = id };
                items.Add(item);
            }
            return item;
        }

        public static void Initialise()
        {
            Engine.After(0f, () =>
            {
                Initialised = true;
                onBillerReady?.Invoke(UnibillState.SUCCESS);
            });
        }

        public static void initiatePurchase(string productId)
        {
            PurchasableItem item = Find(productId);
            Engine.After(0f, () => onPurchaseFailed?.Invoke(new PurchaseFailedEvent { PurchasedItem = item, Reason = PurchaseFailureReason.UNKNOWN }));
        }

        public static void restoreTransactions()
        {
            Engine.After(0f, () => onTransactionsRestored?.Invoke(true));
        }

        public static int GetPurchaseCount(PurchasableItem item)
        {
            return item.purchaseCount;
        }
    }
}
