/*
 * Keeps a named set of string key/value pairs read from a JSON items array of key/value objects,
 * and merges later sets into it with Update.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SimpleJSON;

namespace DLC
{
    public class StringSets
    {
        public string SetId = string.Empty;

        public SerializableDictionary<string, string> Items = new SerializableDictionary<string, string>();

        public StringSets() { }

        public StringSets(JSONNode node)
        {
            SetId = node["set_id"];

            // The node must carry an items array; otherwise jsonItems is null and the foreach
            // throws.
            JSONArray jsonItems = node["items"] as JSONArray;

            foreach (JSONNode id in jsonItems)
            {
                string key = id["key"];
                string val = id["value"];
                Items.Add(key, val);
            }
        }

        /// <summary>
        /// Merges rather than replaces: matching keys take the new value, new keys are added, keys
        /// absent from stringSet stay. SetId is overwritten and there is no version check.
        /// </summary>
        public void Update(StringSets stringSet)
        {
            SetId = stringSet.SetId;
            foreach (KeyValuePair<string, string> newItem in stringSet.Items)
            {
                if (Items.ContainsKey(newItem.Key))
                {
                    Items[newItem.Key] = newItem.Value;
                }
                else
                {
                    Items.Add(newItem.Key, newItem.Value);
                }
            }
        }
    }
}
