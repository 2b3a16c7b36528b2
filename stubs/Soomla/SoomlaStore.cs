// Stand-in for the Soomla store SDK: the store (billing) itself. Every purchase answers unpaid:
// it starts and is then cancelled. Only a test's own in-process call can make it pay, by setting
// SoomlaStore.PaysForTest. Events are raised on the main thread, one per frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        /// <summary>
        /// When true, a purchase is paid: OnMarketPurchase then OnCurrencyBalanceChanged follow
        /// OnMarketPurchaseStarted. For tests only; nothing but code sets it.
        /// </summary>
        public static bool PaysForTest { get; set; }

        internal static IStoreAssets Assets { get; private set; }

        public static void Initialize(IStoreAssets storeAssets)
        {
            Assets = storeAssets;
            Debug.Log("[Soomla] store initialized with " + storeAssets.GetCurrencyPacks().Length + " packs");
            Engine.Post(StoreEvents.RaiseSoomlaStoreInitialized);
        }

        /// <summary>
        /// No market is queried: the items come back as built in code, with their prices and price
        /// text unchanged, while the real SDK fills them in from the market's details.
        /// </summary>
        public static void RefreshMarketItemsDetails()
        {
            List<MarketItem> items = new List<MarketItem>();
            foreach (VirtualCurrencyPack pack in RequireAssets().GetCurrencyPacks())
            {
                PurchaseWithMarket market = pack.PurchaseType as PurchaseWithMarket;
                if (market != null)
                {
                    items.Add(market.MarketItem);
                }
            }
            Engine.Post(() => StoreEvents.RaiseMarketItemsRefreshFinished(items));
        }

        internal static IStoreAssets RequireAssets()
        {
            if (Assets == null)
            {
                throw new InvalidOperationException("Soomla: the store is not initialized");
            }
            return Assets;
        }
    }

    public static class StoreInventory
    {
        /// <summary>
        /// Balances live only in memory and start empty on each run, whereas the real SDK keeps
        /// them in storage on the device.
        /// </summary>
        private static readonly Dictionary<string, int> s_Balances = new Dictionary<string, int>();
        private static int s_PurchaseCount;

        public static void BuyItem(string itemId)
        {
            VirtualCurrencyPack pack = FindPack(itemId);
            bool pays = SoomlaStore.PaysForTest;
            Debug.Log("[Soomla] purchase started: " + itemId);

            Engine.Post(() =>
            {
                StoreEvents.RaiseMarketPurchaseStarted(pack);
                if (pays)
                {
                    Engine.Post(() => Pay(pack));
                }
                else
                {
                    Engine.Post(() =>
                    {
                        Debug.Log("[Soomla] purchase cancelled (unpaid): " + itemId);
                        StoreEvents.RaiseMarketPurchaseCancelled(pack);
                    });
                }
            });
        }

        private static void Pay(VirtualCurrencyPack pack)
        {
            s_PurchaseCount++;
            string token = "test-purchase-" + s_PurchaseCount;
            Debug.Log("[Soomla] purchase paid (test): " + pack.ItemId);
            StoreEvents.RaiseMarketPurchase(pack, token, new Dictionary<string, string>());

            Engine.Post(() =>
            {
                int balance;
                s_Balances.TryGetValue(pack.CurrencyItemId, out balance);
                balance += pack.CurrencyAmount;
                s_Balances[pack.CurrencyItemId] = balance;
                VirtualCurrency currency = new VirtualCurrency(pack.CurrencyItemId, string.Empty, pack.CurrencyItemId);
                StoreEvents.RaiseCurrencyBalanceChanged(currency, balance, pack.CurrencyAmount);
            });
        }

        private static VirtualCurrencyPack FindPack(string itemId)
        {
            foreach (VirtualCurrencyPack pack in SoomlaStore.RequireAssets().GetCurrencyPacks())
            {
                if (pack.ItemId == itemId)
                {
                    return pack;
                }
            }
            throw new ArgumentException("Soomla: no item with ID " + itemId, nameof(itemId));
        }
    }
}
