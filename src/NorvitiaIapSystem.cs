/*
 * Wraps the Unibill billing library for three non-consumable packs and reports outcomes to the
 * scene's upgrade behaviour and message box. Setup subscribes the callbacks and initialises
 * Unibill except on PC; onBillerReady then sets billingSuccess, which gates BuyItem and
 * RestoreItems, and on some store platforms runs a silent restore. The flags
 * customerRequestedPurchase and customerRequestedRestore record whether the user started the
 * current flow, so callbacks decide whether to show a dialog and whether a purchase counts as a
 * restore. The purchase, restore and failure callbacks all end in FinishPurchase, which clears the
 * purchase flag and tells the upgrade behaviour the flow is over.
 */
using UnityEngine;
using Unibill;

// Hault! This file needs the Unibill framework to work.

public class NorvitiaIapSystem
{
    private static NorvitiaIapSystem s_Instance = null;
    /// <summary>
    /// Created on first access as a plain object rather than a scene component, so it lasts for the
    /// whole run.
    /// </summary>
    public static NorvitiaIapSystem Instance
    {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new NorvitiaIapSystem();
                }
                return s_Instance;
            }
    }

    public const string ITEM_PACK1 = "pack1";
    public const string ITEM_PACK2 = "pack2";
    public const string ITEM_PACK3 = "pack3";

    public bool customerRequestedRestore = false;
    public bool customerRequestedPurchase = false;
    public bool didUnlockPurchase = false;
    /// <summary>
    /// Set only by onBillerReady; stays false until Unibill reports a state other than
    /// CRITICAL_ERROR.
    /// </summary>
    private bool billingSuccess = false;

    public void Setup(NorvitiaPlatform platform)
    {
        // On PC nothing is subscribed or initialised, so billingSuccess stays false and every buy
        // or restore request shows the failure box.
        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC)
        {
        }
        else
        {
            Unibiller.onBillerReady += onBillerReady;
            Unibiller.onTransactionsRestored += onTransactionsRestored;
            Unibiller.onPurchaseFailed += onFailed;
            Unibiller.onPurchaseCompleteEvent += onPurchased;
            // Called after the handlers are attached so that onBillerReady is in place for the
            // result.
            Unibiller.Initialise();
        }
    }

    public void BuyItem(string id)
    {
        if (billingSuccess)
        {
            StandaloneChecks();
            // Set before the request so that onPurchased passes the result on as a new purchase
            // rather than a restore.
            customerRequestedPurchase = true;
            Unibiller.initiatePurchase(id);
        }
        else
        {
            // Builds the error suffix, for example ": X" when the last Unibill error is X, or
            // empty when there are none; PURCHASING_DISABLED is replaced by a settings hint.
            string errorMsg = HasAnyErrors() ? ": " + GetLastError().ToString() : string.Empty;
            if (HasAnyErrors() && GetLastError() == UnibillError.UNIBILL_PURCHASING_DISABLED)
            {
                errorMsg = " Check if In-App Purchases are Restricted/Disabled in Settings.";
            }
            // Ends the flow in the upgrade behaviour before the failure dialog appears.
            FinishPurchase();
            SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("purchase failed") + errorMsg, Globals.TextManager.GetText("OK"), string.Empty, string.Empty, ClosedMessageBox);
        }
    }

    public void RestoreItems()
    {
        if (billingSuccess)
        {
            StandaloneChecks();
            // Cleared so onTransactionsRestored can tell whether this restore unlocked anything;
            // only onPurchased and the already-owned failure case set it.
            didUnlockPurchase = false;
            customerRequestedRestore = true;

            Unibiller.restoreTransactions();
        }
        else
        {
            // Same error suffix rules as in BuyItem, with the restore failure text.
            string errorMsg = HasAnyErrors() ? ": " + GetLastError().ToString() : string.Empty;
            if (HasAnyErrors() && GetLastError() == UnibillError.UNIBILL_PURCHASING_DISABLED)
            {
                errorMsg = " Check if In-App Purchases are Restricted/Disabled in Settings.";
            }
            FinishPurchase();
            SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("restore failed") + errorMsg, Globals.TextManager.GetText("OK"), string.Empty, string.Empty, ClosedMessageBox);
        }
    }

    public void SilentRestoreItems()
    {
        // Restore with no dialog afterwards, because customerRequestedRestore is false;
        // onBillerReady calls this at startup on some platforms, and it does not check
        // billingSuccess.
        didUnlockPurchase = false;

        customerRequestedRestore = false;

        Unibiller.restoreTransactions();
    }

    void StandaloneChecks()
    {
    }

    public void ClosedMessageBox(MessageBoxBehaviour.MSGBOX_RESULT result)
    {
    }

    public string GetItemPrice(string id)
    {
        // Matches ids without regard to case over the non-consumable items; returns empty when
        // Unibill is not initialised, no item matches or the price string is empty.
        if (Unibiller.Initialised && Unibiller.AllNonConsumablePurchasableItems != null)
        {
            foreach (PurchasableItem item in Unibiller.AllNonConsumablePurchasableItems)
            {
                if (item != null)
                {
                    if (item.Id.ToLower().CompareTo(id.ToLower()) == 0 && ! string.IsNullOrEmpty(item.localizedPriceString))
                    {
                        // Drops a zero fraction: "$1.00" becomes "$1" and "1,00 €" becomes "1 €",
                        // while "1.50" is left as it is.
                        return item.localizedPriceString.Replace(",00", string.Empty).Replace(".00", string.Empty);
                    }
                }
            }
        }

        return string.Empty;
    }

    public void UpdatePurchasedItems()
    {
        // Each pack is reported as a restore only when its option flag (KulKar, KulKar2 or
        // KulKar3) is not yet set and Unibill counts at least one purchase of it.
        if (!Globals.TheOptions.KulKar && IsItemPurchased(ITEM_PACK1))
        {
            PurchaseSuccessful(true, ITEM_PACK1);
        }

        if (!Globals.TheOptions.KulKar2 && IsItemPurchased(ITEM_PACK2))
        {
            PurchaseSuccessful(true, ITEM_PACK2);
        }

        if (!Globals.TheOptions.KulKar3 && IsItemPurchased(ITEM_PACK3))
        {
            PurchaseSuccessful(true, ITEM_PACK3);
        }
    }

    public bool IsItemPurchased(string id)
    {
        // Same matching as GetItemPrice, but true when Unibill's purchase count for the matching
        // item is above zero.
        if (Unibiller.Initialised && Unibiller.AllNonConsumablePurchasableItems != null)
        {
            foreach (PurchasableItem item in Unibiller.AllNonConsumablePurchasableItems)
            {
                if (item != null)
                {
                    if (item.Id.ToLower().CompareTo(id.ToLower()) == 0 && Unibiller.GetPurchaseCount(item) > 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private void FinishPurchase()
    {
        customerRequestedPurchase = false;

        // The null checks let this run when no scene or upgrade behaviour exists yet, as can
        // happen during the startup restore.
        if (SceneMain.Instance != null && SceneMain.Instance.TheUpgradeBehaviour != null)
        {
            SceneMain.Instance.TheUpgradeBehaviour.FinishThePurchase();
        }
    }

    private void PurchaseSuccessful(bool restoring, string pack)
    {           
        if (SceneMain.Instance != null && SceneMain.Instance.TheUpgradeBehaviour != null)
        {
            SceneMain.Instance.TheUpgradeBehaviour.PurchaseWasSuccessful(restoring, pack);
        }
        FinishPurchase();
    }

    #region Unibill API Wrapper
    private bool HasAnyErrors()
    {
        // GetUpperBound(0) is -1 for an empty array, so this is true only for a non-null array
        // with at least one error.
        return Unibiller.Errors != null && !(Unibiller.Errors.GetUpperBound(0) < 0);
    }

    private UnibillError GetLastError()
    {
        // Returns the last element of the error array; call it only after HasAnyErrors is true, or
        // an empty or null array throws.
        return Unibiller.Errors[Unibiller.Errors.GetUpperBound(0)];
    }
    #endregion

    #region Unibill API
    /// <summary>
    /// When the IAP billing calls are finished, this method gets called to notify the system if things were initialized correctly or not.
    /// </summary>
    private void onBillerReady(UnibillState state)
    {
        Debug.Log("onBillerReady:" + state);
        // Any state other than CRITICAL_ERROR counts as usable billing.
        billingSuccess = (state != UnibillState.CRITICAL_ERROR);

        if (billingSuccess)
        { 
            /* 
                On these platforms a restore check runs at startup.
                If the user has to reinstall the game... or get a new device or switch device Type... this will allow the user to get their original purchase.
                And not keep pressing the Buy button. This only works for non-consumable items.
            */
            if(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon
               || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry
               || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay
               || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung
               || NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal)
            {
                SilentRestoreItems();
            }
        }
        else if (HasAnyErrors())
        {
            UnibillError error = GetLastError();
            // Only errors outside these five are sent to the exception handler, with
            // "onBillerReady FAILED" in place of a stack trace.
            if (error != UnibillError.UNIBILL_IGNORED_FUNCTION_CALL
                && error != UnibillError.UNIBILL_PURCHASING_DISABLED
                && error != UnibillError.UNIBILL_QUERY_INVENTORY_FAILED
                && error != UnibillError.UNIBILL_INVENTORY_MISMATCH_DETECTED
                && error != UnibillError.UNIBILL_NON_GENUINE_TRANSACTION)
            {
                NorvitiaExceptionHandler.Instance.CrashLog(error.ToString(), "onBillerReady FAILED", string.Empty);
            }
        }
    }

    private void onTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
        // Re-checks purchase counts so packs whose option flag is still unset are passed to the
        // upgrade behaviour as restored.
        UpdatePurchasedItems();
        if (customerRequestedRestore)
        {
            // The dialog appears only for a restore the user started; its text depends on whether
            // a purchase callback set didUnlockPurchase during the restore.
            SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText(didUnlockPurchase ? "restore complete" : "restore none"), Globals.TextManager.GetText("OK"), string.Empty, string.Empty, ClosedMessageBox);
        }
        // Reset after every restore callback, so a later silent restore shows no dialog.
        customerRequestedRestore = false;
        FinishPurchase();
    }

    private void onPurchased(PurchaseEvent e)
    {
        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
        didUnlockPurchase = true;
        // A purchase the user did not start through BuyItem, such as one arriving during a
        // restore, is passed on as restoring.
        PurchaseSuccessful(!customerRequestedPurchase, e.PurchasedItem.Id);
        // Records the transaction in Unity Analytics with the item's local price and currency
        // code.
        UnityEngine.Cloud.Analytics.UnityAnalytics.Transaction(e.PurchasedItem.Id, e.PurchasedItem.priceInLocalCurrency, e.PurchasedItem.isoCurrencySymbol, null, null);
    }

    private void onFailed(PurchaseFailedEvent e)
    {
        if (e.Reason == PurchaseFailureReason.USER_CANCELLED)
        {
            Debug.Log("Purchase cancelled: " + e.PurchasedItem.Id);
            FinishPurchase();
        }
        else
        {
            Debug.Log("Purchase failed: " + e.PurchasedItem.Id + ", " + e.Reason);
            // Failures during silent or restore flows show no dialog and only end the flow at the
            // bottom.
            if (customerRequestedPurchase)
            {
                string errorMsg = HasAnyErrors() ? ": " + GetLastError().ToString() : string.Empty;
                if (HasAnyErrors())
                {
                    // These two errors end the flow without a dialog.
                    if (GetLastError() == UnibillError.UNIBILL_ACKNOWLEDGE_FAILED
                        || GetLastError() == UnibillError.UNIBILL_BILLING_UNAVAILABLE)
                    {
                        FinishPurchase();
                        return;
                    }
                }
                // An already-owned item counts as a success; customerRequestedPurchase is still
                // true here, so it is passed on as not restoring.
                if (HasAnyErrors() && GetLastError() == UnibillError.UNIBILL_ITEM_ALREADY_OWNED)
                {
                    didUnlockPurchase = true;
                    PurchaseSuccessful(!customerRequestedPurchase, e.PurchasedItem.Id);
                    return;
                }
                if (HasAnyErrors() && GetLastError() == UnibillError.UNIBILL_PURCHASING_DISABLED)
                {
                    errorMsg = " Check if In-App Purchases are Restricted/Disabled in Settings.";
                }
                SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("PURCHASE FAILED") + errorMsg, Globals.TextManager.GetText("OK"), string.Empty, string.Empty, ClosedMessageBox);
            }
            // Also runs after the failure dialog, so every non-cancelled failure ends the flow.
            FinishPurchase();
        }
    }
    #endregion
}
