/*
 * Holds one advertised application entry read from JSON: name, package, store link, texture
 * location and a reward amount. Update copies catalog data over a stored entry only when the
 * incoming Version is higher. Neither Update nor the JSON constructor touches Rewarded, so that
 * flag keeps its local value.
 */
using System;
using System.Xml.Serialization;
using Assets.Scripts.Shared;
using SimpleJSON;

namespace DLC.Scam
{
	public class ApplicationInfo
	{
		public int RewardCost;
		public bool Rewarded;
		public string Name;
		public int Version;
		public int Priority;
		public string PackageName;
		public string TextureUrl;
		public string MarketUrl;

		public ApplicationInfo()
		{
		}
		
		public ApplicationInfo(JSONNode node)
		{
			RewardCost = node["reward"].AsInt;
			Name = (string)node["name"];
			Version = node["version"].AsInt;
			Priority = node["priority"].AsInt;
			PackageName = (string)node["package_name"];
			TextureUrl = (string)node["texture_url"];
			MarketUrl = (string)node["market_url"];
		}

		public string TextureRemoteUrl
		{
			get
			{
				return URLManager.AddPrefix(TextureUrl);
			}
		}
		
		/// <summary>
		/// The texture's relative URL is reused as the path under Location.Local, so the local copy
		/// follows the remote layout.
		/// </summary>
		public string TextureLocalPath { get { return FileUtils.CombinePath(Location.Local, TextureUrl); } }
		
		public void Update(ApplicationInfo section)
		{
			if (Version < section.Version)
			{
				RewardCost = section.RewardCost;
				Name = section.Name;
				Version = section.Version;
				Priority = section.Priority;
				PackageName = section.PackageName;
				TextureUrl = section.TextureUrl;
				MarketUrl = section.MarketUrl;
			}
		}
	}
}
