/*
 * Represents a purchasable item from the content manifest, parsed from JSON or restored by XML. It
 * carries a real-money Cost or an integer VirtualCost, a purchase type and a usage type. Helper
 * properties derive validity, purchase mode, currency-pack status and the picture set linked by
 * ProductID. Update adopts a strictly newer version from another instance.
 */
using System;
using System.Xml.Serialization;
using SimpleJSON;
using SmartLocalization;

namespace DLC
{
    public class TradingItem
    {
        // Properties, to be restored from manifest

        public string ItemID    = string.Empty;

        public int    Version   = 0;

        public string ProductID = string.Empty;
        
        public string Name      = string.Empty;

        public string Description = string.Empty;

        public float  Cost      = 0;

        public int VirtualCost = 0;

        public TIPurchaseType PurchaseType = TIPurchaseType.VIRTUAL_CURRENCY;

        public TIUsageType UsageType;

        public int CurrencyCount = 0;

        public bool IsAvailable;

        public TradingItem() { }

        public TradingItem(JSONNode jsonNode)
        {
            ItemID = jsonNode["item_id"];
            Version = jsonNode["version"].AsInt;
            ProductID = jsonNode["product_id"];
            Name = jsonNode["name"];
            Description = jsonNode["description"];
            Cost = jsonNode["purchase_cost"].AsFloat;
            VirtualCost = jsonNode["virtual_cost"].AsInt;
            CurrencyCount = jsonNode["currency_count"].AsInt;
            IsAvailable = jsonNode["available"].AsBool;

            PurchaseType = getPurchaseTypeFromString(jsonNode["purchase_type"]);
            UsageType = getUsageTypeFromString(jsonNode["usage_type"]);
        }


        /// <summary>
        /// Needs both ids and at least one positive price: Cost 0 with VirtualCost 50 is valid,
        /// while both at 0 is not.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !string.IsNullOrEmpty(ItemID) && !string.IsNullOrEmpty(ProductID)
                    && (Cost > 0 || VirtualCost > 0);
            }
        }

        public bool IsMultipleUsage
        {
            get { return UsageType == TIUsageType.MULTIPLE; }
        }

        public bool IsPurchasedWithMarket
        {
            get { return PurchaseType == TIPurchaseType.MARKET; }
        }

        /// <summary>
        /// An item granting any currency (CurrencyCount above 0) counts as a currency pack whatever
        /// its purchase type.
        /// </summary>
        public bool IsItemCurrencyPack
        {
            get { return CurrencyCount > 0; }
        }

        public string LocalizedCost
        {
            get
            {
                return string.Empty;
            }
        }

        public PictureSet SinglePictureSet
        {
            get {
                return Content.GetPictureSetByProductID(ProductID);
            }
        }

        /// <summary>
        /// Applies a strictly newer version only. ItemID and IsAvailable keep their current values.
        /// </summary>
        public void Update(TradingItem tradingItem)
        {
            if (Version < tradingItem.Version)
            {                
                ProductID  = tradingItem.ProductID;
                Name       = tradingItem.Name;
                Description = tradingItem.Description;
                Cost       = tradingItem.Cost;
                VirtualCost = tradingItem.VirtualCost;
                CurrencyCount = tradingItem.CurrencyCount;
                PurchaseType = tradingItem.PurchaseType;
                UsageType = tradingItem.UsageType;
                Version    = tradingItem.Version;
            }
        }

        private static TIPurchaseType getPurchaseTypeFromString(string type)
        {
			// Null, empty or exactly "virtual" mean in-game currency; any other string, including
			// "Virtual", means a market purchase.
			if (string.IsNullOrEmpty(type) || type == "virtual")
                return TIPurchaseType.VIRTUAL_CURRENCY;
            else
                return TIPurchaseType.MARKET;
        }

        private static TIUsageType getUsageTypeFromString(string type)
        {
            // Null, empty or exactly "single" give SINGLE; anything else gives MULTIPLE.
            if (string.IsNullOrEmpty(type) || type == "single")
                return TIUsageType.SINGLE;
            else
                return TIUsageType.MULTIPLE;
        }

        /// <summary>
        /// Returns ProductID, so string output identifies the store product rather than ItemID.
        /// </summary>
        public override string ToString()
        {
            return this.ProductID;
        }
    }
}
