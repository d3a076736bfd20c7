/*
 * Describes one ad network entry read from the downloaded store JSON and merges a newer entry into
 * it by version.
 */
using SimpleJSON;
using System;
namespace DLC
{
    public class NetworkInfo
    {
        public int Version;
        /// <summary>
        /// The value 100 holds only for objects made by the parameterless constructor; the JSON
        /// constructor overwrites it with the downloaded weight.
        /// </summary>
        public int weight = 100;
        public bool needDisplay;
        public string NetworkName = String.Empty;
        public string PlacementId = String.Empty;

        public NetworkInfo()
        {
        }

        public NetworkInfo(JSONNode node)
        {
            NetworkName = (string)node["network_name"];
            Version = node["version"].AsInt;
            weight = node["weight"].AsInt;
            PlacementId = (string)node["placement_id"];
            needDisplay = node["display"].AsBool;
        }

        /// <summary>
        /// Copies every field, name included, only when the incoming version is strictly higher;
        /// stored 4 and incoming 4 keeps the old placement and weight.
        /// </summary>
        public void Update(NetworkInfo networkInfo)
        {
            if (this.Version < networkInfo.Version)
            {
                this.NetworkName = networkInfo.NetworkName;
                this.Version = networkInfo.Version;
                this.weight = networkInfo.weight;
                this.PlacementId = networkInfo.PlacementId;
                this.needDisplay = networkInfo.needDisplay;

            }
        }
    }
}
