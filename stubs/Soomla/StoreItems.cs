// Stand-in for the Soomla store SDK: the store items the game builds and reads (entities, virtual
// currency, currency packs with the project's own members, market purchase types) and the
// store-assets interface. Only the members the game touches.
using System.Globalization;

namespace Soomla
{
    /// <summary>Base of every store entity: a name, a description and an ID.</summary>
    public abstract class SoomlaEntity
    {
        protected SoomlaEntity(string name, string description, string id)
        {
            Name = name;
            Description = description;
            ID = id;
        }

        public string Name { get; }

        public string Description { get; }

        public string ID { get; }
    }
}

namespace Soomla.Store
{
    /// <summary>The store items the game hands to SoomlaStore.Initialize.</summary>
    public interface IStoreAssets
    {
        VirtualCurrencyPack[] GetCurrencyPacks();
    }

    /// <summary>A store item; its item ID is its entity ID.</summary>
    public abstract class VirtualItem : SoomlaEntity
    {
        protected VirtualItem(string name, string description, string itemId)
            : base(name, description, itemId)
        {
        }

        public string ItemId
        {
            get { return ID; }
        }
    }

    /// <summary>An item bought through a purchase type (here: the market).</summary>
    public abstract class PurchasableVirtualItem : VirtualItem
    {
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }

        public PurchaseType PurchaseType { get; }
    }

    /// <summary>A currency whose balance the store keeps.</summary>
    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId)
        {
        }
    }

    /// <summary>
    /// A pack of currency sold on the market. ChildNumber, IsOnce and FeverCount are the
    /// project's own additions (the purchase screen's row, a one-time pack, fever lives given).
    /// </summary>
    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }

        public int CurrencyAmount { get; }

        public string CurrencyItemId { get; }

        public int ChildNumber { get; set; }

        public bool IsOnce { get; set; }

        public int FeverCount { get; set; }
    }

    /// <summary>How an item is paid for.</summary>
    public abstract class PurchaseType
    {
    }

    /// <summary>Paid for on the market; MarketItem is replaced with the market's details.</summary>
    public class PurchaseWithMarket : PurchaseType
    {
        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(productId, price);
        }

        public MarketItem MarketItem { get; set; }
    }

    /// <summary>A market product: its ID, price and the price text shown to the player.</summary>
    public class MarketItem
    {
        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
            MarketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public string ProductId { get; }

        public double Price { get; }

        public string MarketPriceAndCurrency { get; }
    }
}
