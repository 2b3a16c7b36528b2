/*
 * Connects the game to the Soomla store. Awake attaches handlers and initializes the store with a
 * PurchaseAssets catalog. Once initialized, the store is asked for market item details, and the
 * finished handler copies the returned items into matching currency packs and then detaches all
 * three handlers. One-time packs record their purchase in PlayerPrefs under the pack's item id.
 */
using System.Collections.Generic;
using Soomla.Store;
using Soomla.Store.Custom;
using UnityEngine;

namespace Solleren
{
    /// <summary>
    /// アイテム管理（全般）を扱うスクリプト
    /// </summary>
    public class PurchaseManager : BaseManagerBehaviour<PurchaseManager> {
        /// <summary>
        /// SOOML商品リスト生成クラスのインスタンス
        /// </summary>
        public PurchaseAssets PurchaseAssets {
            get;
            set;
        }

        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake() {
            base.Awake();

            // Handlers are attached before Initialize, so an initialization event raised during
            // that call still reaches SoomlaStoreInitialized.
            StoreEvents.OnSoomlaStoreInitialized += SoomlaStoreInitialized;
            StoreEvents.OnMarketItemsRefreshFinished += MarketItemsRefreshFinished;
            StoreEvents.OnMarketItemsRefreshFailed += MarketItemsRefreshFailed;

            PurchaseManager.Instance.PurchaseAssets = new PurchaseAssets ();
            SoomlaStore.Initialize (PurchaseManager.Instance.PurchaseAssets);
        }

        public bool IsPurchasedOnceItem(VirtualCurrencyPack pack) {
            if (pack.IsOnce) {
                // Stored as the string True or False, and a missing key reads as False. Packs not
                // marked IsOnce always report false.
                return bool.Parse(PlayerPrefs.GetString (pack.ItemId, bool.FalseString));
            }
            return false;
        }

        public void SetPurchasedOnceItem(VirtualCurrencyPack pack) {
            // Writes regardless of IsOnce and flushes at once so the purchase mark is saved
            // immediately.
            PlayerPrefs.SetString (pack.ItemId, bool.TrueString);
            PlayerPrefs.Flush ();
        }

        /// <summary>
        /// SOOML Store 初期化完了コールバック
        /// </summary>
        private void SoomlaStoreInitialized() {
            SoomlaStore.RefreshMarketItemsDetails ();
        }

        /// <summary>
        /// SOOML アイテム情報リフレッシュ完了コールバック
        /// </summary>
        /// <param name="items">MarketItem の型のリスト</param>
        public void MarketItemsRefreshFinished(List<MarketItem> items)
        {
            // 市場価値商品と、Json 内の商品IDが一致した場合、アイテムリストの価格を更新する
            foreach (MarketItem mItem in items)
            {
		        foreach (VirtualCurrencyPack vcPack in PurchaseManager.Instance.PurchaseAssets.GetCurrencyPacks())
                {
			        // Each currency pack's PurchaseType is expected to be a PurchaseWithMarket.
			        // Packs are matched by product id, and the store's item replaces the pack's
			        // own so its details come from the market.
			        var purchaseWithMarket = vcPack.PurchaseType as PurchaseWithMarket;
			        if (purchaseWithMarket.MarketItem.ProductId == mItem.ProductId) {
				        purchaseWithMarket.MarketItem = mItem;
			        }

                }
            }
            // 初期化料リスナーを解除して、呼び出しの簡素化
            StoreEvents.OnSoomlaStoreInitialized -= SoomlaStoreInitialized;
            // After one successful refresh no handler remains, so later refresh results are not
            // handled here; a failure leaves all three attached.
            StoreEvents.OnMarketItemsRefreshFinished -= MarketItemsRefreshFinished;
            StoreEvents.OnMarketItemsRefreshFailed -= MarketItemsRefreshFailed;
        }

        /// <summary>
        /// SOOML アイテム情報リフレッシュ失敗コールバック
        /// </summary>
        /// <param name="error">エラー文</param>
        public void MarketItemsRefreshFailed(string error)
        {
            Debug.LogError(error);
        }
	}
}
