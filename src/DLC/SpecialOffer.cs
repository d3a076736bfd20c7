/*
 * Holds one timed special offer for a trading item, built from a JSON node or left empty for XML
 * deserialization. The JSON constructor reads the fields, turns the optional start and end strings
 * into a show window, and stores the special cost as a market or virtual price according to the
 * linked trading item. Callers refresh isActive through UpdateActive or UpdateTimeActive.
 * SetPeriodActive opens a window starting now when the JSON gave no dates. UpdateOffer overwrites
 * an existing offer with freshly parsed data.
 */
using System;
using System.Xml.Serialization;
using SimpleJSON;

namespace DLC
{
    public class SpecialOffer
    {
        /// <summary>
        /// Window length in hours. The JSON constructor overwrites this default and puts 24 back
        /// when the parsed value is 0.
        /// </summary>
        public float ActiveTime = 24; //in hours

        public string Id;

        public int version;

        public string coverPath;

        public TYPE_OFFER TypeOffer;

        public int Priority;

        public string ItemID;

        public string TranslatedName;

        /// <summary>
        /// MinValue here and MaxValue in EndShow act as markers for "no start" and "no end";
        /// SetPeriodActive and setPeriodActive test for exactly these values.
        /// </summary>
        public DateTime StartShow = DateTime.MinValue;

        public DateTime EndShow = DateTime.MaxValue;

        public bool isActive = true;

        private string _formatDate = "MM/dd/yyyy HH:mm:ss";

        public int VirtualSpecialCost;

        public float MarketSpecialCost;

        private bool _isPurchased = false;

        public int numberShow = 0;


        public SpecialOffer(SimpleJSON.JSONNode node)
        {
            Id = node["id"];
            version = node["version"].AsInt;
            coverPath = node["cover_path"];
            TypeOffer = getOfferTypeInJSON(node["type"]);
            Priority = node["priority"].AsInt;
            ActiveTime = node["active_time"].AsFloat;
            ItemID = node["item_id"];

            TranslatedName = node["translation_name"];

            // This reset must come before setPeriodActive, which may derive EndShow as the start
            // date plus ActiveTime.
            if (ActiveTime == 0)
                ActiveTime = 24;

            setPeriodActive(node);

            // A MARKET item keeps special_cost as a float price; any other purchase type keeps it
            // as an integer virtual cost. If ItemID is not in TradingItems, both costs stay 0.
            if (Content.Instance.TradingItems.ContainsKey(ItemID))
            {
                if (Content.Instance.TradingItems[ItemID].PurchaseType == TIPurchaseType.MARKET) MarketSpecialCost = node["special_cost"].AsFloat;

                else VirtualSpecialCost = node["special_cost"].AsInt;
            }
        }

        public SpecialOffer()
        {

        }

        public TradingItem CurrentTradingItem
        {
            get { return Content.Instance.TradingItems[ItemID]; }
        }


        /// <summary>
        /// Checks only the end of the window and the purchase flag, so an offer whose start is
        /// still in the future already counts as active here.
        /// </summary>
        public void UpdateTimeActive()
        {
            isActive = DateTime.Now < EndShow && !_isPurchased;
        }


        public void UpdateActive()
        {
            isActive = DateTime.Now > StartShow && DateTime.Now < EndShow && !_isPurchased;
        }

        /// <summary>
        /// Get path cover in server
        /// </summary>
        [XmlIgnore]
        public string ServerPathCover
        {
            get { return FileUtils.CombinePath(Location.Server, coverPath); }
        }

        /// <summary>
        /// Get path cover in local
        /// </summary>
        [XmlIgnore]
        public string LocalPathCover
        {
            get { return FileUtils.CombinePath(Location.Local, coverPath); }
        }

        [XmlIgnore]
        public bool isSleep
        {
            // True when the offer is inactive and its window spans more hours than ActiveTime.
            // With untouched MinValue/MaxValue bounds the span far exceeds any ActiveTime, so an
            // inactive undated offer counts as sleeping.
            get { return !isActive && (EndShow - StartShow).TotalHours > ActiveTime; }
        }

        /// <summary>
        /// Parse string in Enum Type for Single and Triple offers
        /// </summary>
        /// <param name="type">Type which is written in file JSON(can be null or empty)</param>
        private static TYPE_OFFER getOfferTypeInJSON(string type)
        {
            // Only null, empty or exactly "SINGLE" gives SINGLE; every other string, lowercase
            // "single" included, maps to TRIPLE.
            if (string.IsNullOrEmpty(type) || type == "SINGLE")
                return TYPE_OFFER.SINGLE;
            else
                return TYPE_OFFER.TRIPLE;
        }

        /// <summary>
        /// Acts only while both bounds are still the markers, meaning no date came from JSON. The
        /// window then runs from now for ActiveTime hours, for example 24 hours from the call.
        /// Later calls leave a set window unchanged.
        /// </summary>
        public void SetPeriodActive()
        {
            if (StartShow == DateTime.MinValue && EndShow == DateTime.MaxValue)
            {
                StartShow = DateTime.Now;
                EndShow = DateTime.Now.AddHours(ActiveTime);
            }
        }

        private void setPeriodActive(JSONNode node)
        {
            var cultureinfo = new System.Globalization.CultureInfo("en-US");

            var startShow_parsed = DateTime.TryParseExact(node["start_show"], _formatDate, cultureinfo, System.Globalization.DateTimeStyles.None, out StartShow); //парсинг даты и времени начала действия акции
            var EndShow_parsed   = DateTime.TryParseExact(node["end_show"],   _formatDate, cultureinfo, System.Globalization.DateTimeStyles.None, out EndShow);

            if (!startShow_parsed)
                StartShow = DateTime.MinValue;

            if (!EndShow_parsed)
                EndShow = DateTime.MaxValue;

            // With both dates parsed, the window length replaces ActiveTime: a start at 10:00 and
            // an end at 16:00 the next day give 30 hours. With only a start, EndShow becomes start
            // plus ActiveTime. With only an end, StartShow stays MinValue and ActiveTime is kept.
            if (startShow_parsed && EndShow_parsed && EndShow != DateTime.MaxValue && StartShow != DateTime.MinValue)
                ActiveTime = (float)(EndShow - StartShow).TotalHours;
            else if (startShow_parsed)
                EndShow = StartShow.AddHours(ActiveTime);
        }

        /// <summary>
        /// Copies everything except Id, isActive, numberShow and the purchase flag, and compares no
        /// version, so the caller decides when the incoming offer wins.
        /// </summary>
        public void UpdateOffer(SpecialOffer offer)
        {
            version = offer.version;
            coverPath = offer.coverPath;
            TypeOffer = offer.TypeOffer;
            Priority = offer.Priority;
            ActiveTime = offer.ActiveTime;
            ItemID = offer.ItemID;
            TranslatedName = offer.TranslatedName;
            StartShow = offer.StartShow;
            EndShow = offer.EndShow;
            MarketSpecialCost = offer.MarketSpecialCost;
            VirtualSpecialCost = offer.VirtualSpecialCost;
        }
    }
}
