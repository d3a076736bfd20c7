/*
 * Holds one shared photo read from a server JSON reply, with its author, votes and visibility
 * flags, and derives its server image and cover paths and the local cover cache path.
 */
using System;
using Assets.Scripts.Shared.Socialization;
using SimpleJSON;

public class PostedPhoto
{
	public int Id;
	public string NameTexture;
	public string NameCover;
	public bool IsVerified;
	public bool IsEnabled;
	public DateTime DateCreated = DateTime.MinValue;
	public PlayerInfo Player;
	public int Rating;
	public int Likes;
	public int Dislikes;
	public string Description;
	public bool isFriendsOnly;

	public PostedPhoto ()
	{
	}

	public PostedPhoto(JSONNode node)
	{
		Id = node["id"].AsInt;
		NameTexture = node["name"];
		NameCover = node["thumbnail"]; 
		IsVerified = node["verified"].AsBool;
		IsEnabled = node["enabled"].AsBool;
		Rating = node["rating"].AsInt;
		Likes = node["likes"].AsInt;
		Dislikes = node["dislikes"].AsInt;
		Description = node["description"];
		isFriendsOnly = node["friendsOnly"];
		var authorNode = node["author"];

		DateTime.TryParse (node ["dateCreated"],out DateCreated);
		Player = new PlayerInfo (authorNode);
	}

	public bool isAvailable {
		get {return IsVerified && IsEnabled;}
	}

	public  bool isCoverExist
	{
		get{return System.IO.File.Exists (LocalPathCover);}
	}

	public string LocalPathCover
	{
		// Covers are cached in a folder per author, chosen by the author's HardwareID, under the
		// cover's file name.
		get {return FileUtils.CombinePath (DLC.URLManager.LocalPathCoverPostedPhoto (Player.HardwareID), NameCover);}
	}

	public string ExternalPathCover
	{
		get {return DLC.URLManager.ServerPathPostedPhoto(NameCover);}
	}

	public string ExternalPathTexture
	{
		get {return DLC.URLManager.ServerPathPostedPhoto(NameTexture);}
	}

	/// <summary>
	/// Example: a verified, enabled, friends-only photo is shown to a friend or its owner but to
	/// nobody else; an unverified or disabled one is shown to no one.
	/// </summary>
	public bool isNeedShow (bool isFriendOrMe)
	{
		if (isAvailable) {
			if (isFriendOrMe) {
				return true;
			} else {
				return !isFriendsOnly;
			}
		} else {
			return false;
		}
	}

}
