/*
 * Represents a store offer from a JSON manifest: its type, the trading item and optional package
 * it points to, and its text and button labels. Related objects are looked up through Content on
 * each read. Update adopts a strictly newer version and keeps Alias.
 */
using System;
using System.Xml.Serialization;
using SimpleJSON;

namespace DLC 
{
    public class StoreOffer
    {
        public int    Version   = 0;

        public StoreOfferType Type;

        public string Alias     = string.Empty;

        public string ItemID    = string.Empty;

        public string Text      = string.Empty;

        public string Button    = string.Empty;

        public string PackageID = string.Empty;

        public StoreOffer() { }

        public StoreOffer(JSONNode node)
        {
            Alias      = node["offer_id"];
            Version    = node["version"].AsInt;
            // Enum.Parse is case-sensitive and throws when type is missing or names no
            // StoreOfferType member, so a bad entry aborts construction.
            Type       = (StoreOfferType)Enum.Parse(typeof(StoreOfferType), node["type"]);
            ItemID     = node["item_id"];
            PackageID  = node["package_id"];
            Text       = node["text"];
            Button     = node["button"];
        }

        [XmlIgnore]
        public TradingItem TradingItem
        {
            get { return Content.GetTradingItemByItemID(ItemID); }
        }

        [XmlIgnore]
        public PictureSet PictureSet
        {
            // Only UNLOCK_ACTIVE_PICTURE_VUNGLE offers resolve PackageID to a picture set; every
            // other type yields null.
            get { return Type == StoreOfferType.UNLOCK_ACTIVE_PICTURE_VUNGLE ? Content.GetPictureSet(PackageID) : null; }
        }

        public void Update(StoreOffer offer)
        {
            if (Version < offer.Version)
            {
                Type      = offer.Type;
                ItemID    = offer.ItemID;
                PackageID = offer.PackageID;
                Text      = offer.Text;
                Button    = offer.Button;
                Version   = offer.Version;
            }
        }
    }
}
