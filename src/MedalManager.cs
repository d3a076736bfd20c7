/*
 * Tracks the player's medal counts, a map from level or game mode to quantity stored in
 * MyProfileManager's profile, and reads other players' medals by hardware ID. Replies are applied
 * only on HTTP 200 with a body.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Shared.Socialization;
using BestHTTP;
using SimpleJSON;

public class MedalManager : BaseServerRequest
{
	private static MedalManager _instance;

	public static MedalManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MedalManager();
			}
			return _instance;
		}
	}

	private Dictionary<int, int> _medalInfo
	{
		get
		{
			return MyProfileManager.Instance.Profile.Medals;
		}
	}

	public Dictionary<int, int> GetLocalMedalsInfo()
	{
		return _medalInfo;
	}

	public Dictionary<int, int> GetMedalsInfo(Action callback)
	{
		SocialRequest("medals", (req, resp) => getMedalsInfo(resp, callback)).Send();
		return _medalInfo;
	}

	public void AddMedalInfo(int mode)
	{
		SocialRequest("medals/add", (req, resp) => addMedalInfo(resp, mode), "mode", mode.ToString()).Send();
	}

	private void addMedalInfo(HTTPResponse resp, int mode)
	{
		if (resp != null && resp.StatusCode == 200)
		{
			if (_medalInfo.ContainsKey(mode))
			{
				// A mode seen for the first time starts at 1.
				_medalInfo[mode]++;
			}
			else
			{
				_medalInfo.Add(mode, 1);
			}
		}
	}

	private void getMedalsInfo(HTTPResponse resp, Action callback)
	{
		// On a failed or empty reply the callback isn't called at all.
		if (resp == null || resp.StatusCode != 200 || string.IsNullOrEmpty(resp.DataAsText))
		{
			return;
		}
		JSONNode jSONNode = JSON.Parse(resp.DataAsText);
		JSONArray asArray = jSONNode.AsArray;
		int level = 0;
		// Updates the levels in the reply and keeps the levels it omits. Example: local {1: 3} and
		// reply [{level 1, qty 5}, {level 2, qty 1}] give {1: 5, 2: 1}.
		foreach (JSONNode item in asArray)
		{
			level = item["level"].AsInt;
			if (_medalInfo.ContainsKey(level))
			{
				_medalInfo[level] = item["qty"].AsInt;
				continue;
			}
			_medalInfo.Add(level, item["qty"].AsInt);
		}
		_isInit = true;
		if (callback != null)
		{
			callback();
		}
	}

	public Dictionary<int, int> GetMedalsInfo(Action<string, Dictionary<int, int>> callback, string hwid)
	{
		// A failed request answers null, so that a caller waiting for the medals goes on.
		SocialRequest("medals", (req, resp) =>
		{
			if (isSuccess(resp, req))
			{
				getFriendsMedalsInfo(resp, callback, hwid);
				return;
			}
			callback(hwid, null);
		}, "player", hwid).Send();
		return _medalInfo;
	}

	private void getFriendsMedalsInfo(HTTPResponse resp, Action<string, Dictionary<int, int>> callback, string hwid)
	{
		if (resp == null || resp.StatusCode != 200 || string.IsNullOrEmpty(resp.DataAsText))
		{
			return;
		}
		JSONNode jSONNode = JSON.Parse(resp.DataAsText);
		JSONArray asArray = jSONNode.AsArray;
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		if (asArray != null && asArray.Count > 0)
		{
			foreach (JSONNode item in asArray)
			{
				// Add throws if a level repeats in the reply; the player's own medals are left
				// untouched.
				dictionary.Add(item["level"].AsInt, item["qty"].AsInt);
			}
		}
		if (callback != null)
		{
			callback(hwid, dictionary);
		}
	}
}
