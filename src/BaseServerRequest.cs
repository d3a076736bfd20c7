using System;
using Assets.Scripts.Shared.Socialization;
using BestHTTP;
using DLC;

// Base of the classes that send the game's social requests to its server.
public abstract class BaseServerRequest
{
	protected bool _isInit;

	protected bool isSuccess(HTTPResponse resp, HTTPRequest req)
	{
		return resp != null && resp.StatusCode == 200 && !string.IsNullOrEmpty(resp.DataAsText);
	}

	// A social request, not yet sent: POST <server>/social/<action> with the player's hwid and the given name/value pairs.
	public static HTTPRequest SocialRequest(string action, OnRequestFinishedDelegate callback, params string[] fields)
	{
		var request = new HTTPRequest(new Uri(FileUtils.CombinePath(Location.Server, "social", action)), HTTPMethods.Post, callback);
		request.AddField("hwid", MyProfileManager.Instance.Profile.player.HardwareID);
		for (int i = 0; i < fields.Length; i += 2)
		{
			request.AddField(fields[i], fields[i + 1]);
		}
		return request;
	}
}
