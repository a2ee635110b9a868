// Stand-in for the in-app store and its billing (Soomla.Store): no store or payment service is reached.
// Balances are kept in PlayerPrefs, so they last one run. StoreBilling answers unpaid; only a test's own
// call sets it to paid.
using System;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        PurchasableVirtualItem[] GetGoods();
    }

    public class PurchasableVirtualItem
    {
        public string ItemId;

        public PurchasableVirtualItem(string itemId)
        {
            ItemId = itemId;
        }
    }

    /// <summary>The payment's answer.</summary>
    public static class StoreBilling
    {
        public static bool Paid;
    }

    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized;
        public static Action<PurchasableVirtualItem, string> OnItemPurchased;
    }

    public static class SoomlaStore
    {
        internal static IStoreAssets assets;
        public static bool Initialized;

        public static void Initialize(IStoreAssets storeAssets)
        {
            assets = storeAssets;
            Initialized = true;
            StoreEvents.OnSoomlaStoreInitialized?.Invoke();
        }
    }

    public static class StoreInventory
    {
        public static int GetItemBalance(string itemId) => PlayerPrefs.GetInt("balance:" + itemId);

        /// <summary>Buys an item that the store's assets define, when billing answers paid.</summary>
        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem item = SoomlaStore.assets?.GetGoods().FirstOrDefault(g => g.ItemId == itemId);
            if (item == null)
            {
                Debug.LogError("No item " + itemId + " in the store");
                return;
            }
            if (!StoreBilling.Paid)
            {
                Debug.Log("Billing: " + itemId + " not paid");
                return;
            }
            PlayerPrefs.SetInt("balance:" + itemId, GetItemBalance(itemId) + 1);
            StoreEvents.OnItemPurchased?.Invoke(item, string.Empty);
        }
    }
}
