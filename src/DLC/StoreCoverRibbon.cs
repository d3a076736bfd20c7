/*
 * Holds a cover ribbon image with its position and tint, read from JSON or restored by XML.
 * Position comes from position.left/bottom and the tint from a four-float RGBA color array.
 * FullImageURL adds the server root. Update takes a strictly newer version but keeps the existing
 * RibbonID.
 */
using System;
using SimpleJSON;
using System.Xml.Serialization;

using UnityEngine;

namespace DLC 
{
	public class StoreCoverRibbon 
	{
		public int     Version   = 0;

		public string  RibbonID  = string.Empty;

		public string  ImageURL  = string.Empty;
        
		public Vector2 Position  = new Vector2(0, 0);

		public Color32 RibbonColor = Color.white;
                
        public StoreCoverRibbon() { }

        public StoreCoverRibbon(JSONNode node)
        {
            Version    = node["version"].AsInt;
            RibbonID   = node["ribbon_id"];
            ImageURL   = node["image_url"];
            Position   = new Vector2(node["position"]["left"].AsInt, node["position"]["bottom"].AsInt); 
            RibbonColor = new Color(node["color"][0].AsFloat, node["color"][1].AsFloat, node["color"][2].AsFloat, node["color"][3].AsFloat);
        }

        [XmlIgnore]
        public string FullImageURL
        {
            get { return URLManager.AddPrefix(ImageURL); }
        }

        public void Update(StoreCoverRibbon ribbon)
        {
            if (Version < ribbon.Version)
            {
                ImageURL  = ribbon.ImageURL;
                Position  = ribbon.Position;
                RibbonColor = ribbon.RibbonColor;
                Version   = ribbon.Version;
            }
        }
    }
}
