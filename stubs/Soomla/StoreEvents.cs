// Stand-in for the Soomla store SDK: the store's events. The stand-in store raises them on the
// main thread; OnMarketItemsRefreshFailed and OnUnexpectedStoreError are never raised.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        public static event Action OnSoomlaStoreInitialized;

        public static event Action<List<MarketItem>> OnMarketItemsRefreshFinished;

        public static event Action<string> OnMarketItemsRefreshFailed;

        public static event Action<PurchasableVirtualItem> OnMarketPurchaseStarted;

        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;

        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;

        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;

        public static event Action<int> OnUnexpectedStoreError;

        internal static void RaiseSoomlaStoreInitialized()
        {
            OnSoomlaStoreInitialized?.Invoke();
        }

        internal static void RaiseMarketItemsRefreshFinished(List<MarketItem> items)
        {
            OnMarketItemsRefreshFinished?.Invoke(items);
        }

        internal static void RaiseMarketPurchaseStarted(PurchasableVirtualItem item)
        {
            OnMarketPurchaseStarted?.Invoke(item);
        }

        internal static void RaiseMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
        {
            OnMarketPurchase?.Invoke(item, payload, extra);
        }

        internal static void RaiseMarketPurchaseCancelled(PurchasableVirtualItem item)
        {
            OnMarketPurchaseCancelled?.Invoke(item);
        }

        internal static void RaiseCurrencyBalanceChanged(VirtualCurrency currency, int balance, int amountAdded)
        {
            OnCurrencyBalanceChanged?.Invoke(currency, balance, amountAdded);
        }
    }
}
