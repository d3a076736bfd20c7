/*
 * Holds the player's golden cup count, stored in MyProfileManager's profile, and requests cup
 * counts from the server for the player or for other players by hardware ID. Reply handlers
 * overwrite or add to the local count only on success. Counts for other players go to the caller
 * and never touch the local value.
 */
using System;
using Assets.Scripts.Shared.Socialization;
using BestHTTP;
using SimpleJSON;

public class GoldenCupsManager : BaseServerRequest
{
	private static GoldenCupsManager _instance;

	private GoldenCupsManager()
	{
	}

	public static GoldenCupsManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GoldenCupsManager();
			}
			return _instance;
		}
	}

	private int _countCups
	{
		get
		{
			return MyProfileManager.Instance.Profile.Cups;
		}
		set
		{
			MyProfileManager.Instance.Profile.Cups = value;
		}
	}

	public int GetLocalCups()
	{
		return _countCups;
	}

	public int GetGoldenCups(Action<bool> callback)
	{
		SocialRequest("cups", (req, resp) => getGoldenCups(resp, req, callback)).Send();
		return _countCups;
	}

	public void AddGoldenCups(int count)
	{
		SendRequest(count, addGoldenCups);
	}

	private void getGoldenCups(HTTPResponse resp, HTTPRequest req, Action<bool> callback)
	{
		if (isSuccess(resp, req))
		{
			JSONNode jSONNode = JSON.Parse(resp.DataAsText);
			Instance._countCups = jSONNode["result"].AsInt;
			_isInit = true;
			callback.CallActionIfNotNull(true);
		}
		else
		{
			callback.CallActionIfNotNull(false);
		}
	}

	private void addGoldenCups(HTTPResponse resp, HTTPRequest req, int count)
	{
		if (isSuccess(resp, req))
		{
			// The local count grows only after the server confirms the addition.
			_countCups += count;
		}
	}

	public int GetGoldenCups(Action<bool, string, int> callback, string hwid)
	{
		SocialRequest("cups", (req, resp) => getGoldenCupsFriend(resp, req, callback, hwid), "player", hwid).Send();
		return 0;
	}

	private void getGoldenCupsFriend(HTTPResponse resp, HTTPRequest req, Action<bool, string, int> callback, string hwid)
	{
		if (isSuccess(resp, req))
		{
			JSONNode jSONNode = JSON.Parse(resp.DataAsText);
			callbackGetCups(callback, true, hwid, jSONNode["result"].AsInt);
		}
		else
		{
			// A failed lookup reports 0 cups with the success flag false.
			callbackGetCups(callback, false, hwid, 0);
		}
	}

	public void AddGoldenCupsOnlyServer(int count)
	{
		// Passes no callback, so addGoldenCups doesn't run and the local count stays as it is.
		SendRequest(count, null);
	}

	public void SendRequest(int count, Action<HTTPResponse, HTTPRequest, int> callback)
	{
		SocialRequest("cups/add", (req, resp) => callback?.Invoke(resp, req, count), "count", count.ToString()).Send();
	}

	private void callbackGetCups(Action<bool, string, int> callback, bool isSuccess, string hwid, int result)
	{
		if (callback != null)
		{
			callback(isSuccess, hwid, result);
		}
	}
}
