/*
 * Describes a store bundle from a JSON manifest entry or XML: the trading item that sells it and
 * the ids of the items it contains. Both are resolved into TradingItem objects through Content on
 * each read. Update adopts a strictly newer version.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using System.Xml.Serialization;

namespace DLC {

    public class StoreBundle
    {
        // Properties, to be restored from manifest

        public string BundleID      = string.Empty;

        public bool    SuppressAutoload = false;

        public string  TradingItemID = string.Empty;

        public int     Version     = 0;

        [XmlArray("Items")]
        [XmlArrayItem("Item")]
        public string[] ItemsID;

        public StoreBundle() { }

        public StoreBundle(JSONNode node)
        {
            Version    = node["version"].AsInt;
            BundleID   = node["bundle_id"];
            SuppressAutoload = node["suppress_autoload"].AsBool;
            TradingItemID  = node["item_id"];

            // ItemsID stays null when the node has no items array; TradingItems checks for that
            // and returns an empty list.
            JSONArray jsonItems = node["items"] as JSONArray;            
            if (jsonItems != null)
            {
                ItemsID = new string[jsonItems.Count];
                int idIndex = 0;
                foreach (JSONNode id in jsonItems)
                {
                    ItemsID[idIndex ++] = id;
                }
            }
        }

        [XmlIgnore]
        public TradingItem TradingItem
        {
            get { return Content.GetTradingItemByItemID(TradingItemID); }
        }

        [XmlIgnore]
        public List<TradingItem> TradingItems
        {
            get 
            {
                List<TradingItem> items = new List<TradingItem>();
                if (ItemsID != null)
                {
                    foreach (string bItem in ItemsID)
                    {
                        items.Add(Content.GetTradingItemByItemID(bItem));
                    }
                }
                return items; 
            }
        }

        /// <summary>
        /// BundleID is copied as well. ItemsID is shared by reference with the incoming bundle.
        /// </summary>
        public void Update(StoreBundle bundle)
        {
            if (Version < bundle.Version)
            {
                BundleID = bundle.BundleID;
                SuppressAutoload = bundle.SuppressAutoload;
                TradingItemID = bundle.TradingItemID;
                ItemsID = bundle.ItemsID;                
                Version = bundle.Version;
            }
        }
    }
}
