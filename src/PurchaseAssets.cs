using System.Globalization;
using Solleren;

namespace Soomla.Store.Custom
{
    /// <summary>
    /// The store assets handed to SoomlaStore.Initialize: the coin packs sold for real money,
    /// built once from the Purchases data. The same pack objects are returned on every call, so
    /// the market details filled in later by PurchaseManager stay on them.
    /// </summary>
    public class PurchaseAssets : IStoreAssets
    {
        /// <summary>
        /// Item id of the virtual currency (coins) that every pack adds to.
        /// </summary>
        public const string COIN_CURRENCY_ITEM_ID = "currency_coin";

        private readonly VirtualCurrencyPack[] m_CurrencyPacks;

        /// <summary>
        /// Reads the data through LoadManager, which loads it on first use, so this only needs
        /// the active object tagged "GameManager" that carries LoadManager (PurchaseManager.Awake
        /// runs on it). Numbers arrive as strings; "price" is a decimal read with the invariant
        /// culture and "isOnce" is "true" or "false". ChildNumber is the pack's index in the data,
        /// which is the order the purchase screen lays the nodes out in.
        /// </summary>
        public PurchaseAssets()
        {
            JsonNode purchases = BaseManagerBehaviour<LoadManager>.Instance.GetJson(LoadManager.JsonType.PURCHASES);

            m_CurrencyPacks = new VirtualCurrencyPack[purchases.Count];
            for (var i = 0; i < purchases.Count; i++)
            {
                JsonNode node = purchases[i];
                var purchaseType = new PurchaseWithMarket(
                    node["productId"].Get<string>(),
                    double.Parse(node["price"].Get<string>(), CultureInfo.InvariantCulture));

                var pack = new VirtualCurrencyPack(
                    node["name"].Get<string>(),
                    node["description"].Get<string>(),
                    node["itemId"].Get<string>(),
                    int.Parse(node["currencyAmount"].Get<string>()),
                    COIN_CURRENCY_ITEM_ID,
                    purchaseType);

                pack.ChildNumber = i;
                // A one-time pack is saved as bought under its item id, and is then hidden.
                pack.IsOnce = bool.Parse(node["isOnce"].Get<string>());
                // Fever lives added on top of the coins; 0 for none.
                pack.FeverCount = int.Parse(node["feverCount"].Get<string>());

                m_CurrencyPacks[i] = pack;
            }
        }

        public VirtualCurrencyPack[] GetCurrencyPacks()
        {
            return m_CurrencyPacks;
        }
    }
}
