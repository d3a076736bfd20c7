/*
 * Keeps the player's friends list, stored in MyProfileManager's profile, and the list of Facebook
 * friend IDs. GetFriendsList returns the local list at once, and requests both lists again when
 * the internet is up and the list is stale or a refresh is forced. Each friend in the server reply
 * is added and its full profile loaded through CommunityProfileManager. When the outstanding count
 * _queue reaches zero, the list is sorted by cups and OnListFull gets the combined result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Shared.Socialization;
using BestHTTP;
using SimpleJSON;
using Utils;

public class FriendsManager : BaseServerRequest
{
	/// <summary>
	/// Number of friend profile loads still outstanding; getFriends increments it per friend added
	/// and onReceivedProfile decrements it.
	/// </summary>
	private int _queue;

	private Action<bool, Dictionary<string, FriendsInfo>> OnListFull;

	private static FriendsManager _instance;

	private List<string> _listFBFriends = new List<string>();

	private DateTime lastUpdate = DateTime.MinValue;

	private bool _isSuccess = true;

	private HTTPRequest _requestAllFriends;

	public Action<bool> OnRemovedFriend;

	private Dictionary<string, FriendsInfo> _listFriends
	{
		get
		{
			return MyProfileManager.Instance.Profile.Friends;
		}
		set
		{
			MyProfileManager.Instance.Profile.Friends = value;
		}
	}

	public static FriendsManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new FriendsManager();
			}
			return _instance;
		}
	}

	public Dictionary<string, FriendsInfo> GetFriendsList(Action<bool, Dictionary<string, FriendsInfo>> finished, bool isForceUpdate = false)
	{
		UpdateAvatar();
		if (_listFriends.Count > 0)
		{
			addMeInListFriend();
		}
		// Reinserts friends from most cups to fewest into a new dictionary, which replaces the
		// stored one.
		_listFriends = _listFriends.OrderByDescending((KeyValuePair<string, FriendsInfo> item) => item.Value.cups).ToDictionary((KeyValuePair<string, FriendsInfo> pair) => pair.Key, (KeyValuePair<string, FriendsInfo> pair) => pair.Value);
		// Captured before the async check: true while an earlier refresh request hasn't finished.
		bool isExistRequestForForceUpdate = _requestAllFriends != null && _requestAllFriends.State != HTTPRequestStates.Finished;
		InternetStatus.IsInternetAvailableAsync(delegate(bool isAvailable)
		{
			if (isAvailable)
			{
				UnityEngine.Debug.Log("FIND TRUE FRIENDS");
				// Refreshes when 15 seconds have passed since the last refresh, or when forced
				// with no refresh in flight. Example: 10 seconds after the last refresh and not
				// forced, nothing is requested and finished is never called; the caller has only
				// the list returned below.
				if ((DateTime.Now - lastUpdate).TotalSeconds >= 15.0 || (isForceUpdate && !isExistRequestForForceUpdate))
				{
					_isSuccess = true;
					UnityEngine.Debug.Log("Time update");
					OnListFull = finished;
					lastUpdate = DateTime.Now;
					GetFriends();
					GetFBFriends();
				}
				else if (isForceUpdate && isExistRequestForForceUpdate && finished != null)
				{
					finished(false, _listFriends);
				}
			}
			else if (finished != null)
			{
				finished(false, _listFriends);
			}
		});
		return _listFriends;
	}

	public Dictionary<string, FriendsInfo> GetLocalFriendList
	{
		get
		{
			return _listFriends;
		}
	}

	public List<string> GetLocalFriendFBList
	{
		get
		{
			return _listFBFriends;
		}
	}

	private void GetFriends()
	{
		_requestAllFriends = SocialRequest("friends", (req, resp) => getFriends(resp, req)).Send();
	}

	private void GetFBFriends()
	{
	}

	private void getFriends(HTTPResponse resp, HTTPRequest req)
	{
		if (isSuccess(resp, req))
		{
			JSONNode jSONNode = JSON.Parse(resp.DataAsText);
			JSONArray asArray = jSONNode.AsArray;
			// The reply replaces the whole list; friends missing from it are dropped.
			_listFriends.Clear();
			if (asArray != null && asArray.Count > 0)
			{
				foreach (JSONNode item in asArray)
				{
					PlayerInfo playerInfo = new PlayerInfo(item);
					// Friends without a hardware ID are skipped, since it is both the dictionary
					// key and the profile load key.
					if (!string.IsNullOrEmpty(playerInfo.HardwareID))
					{
						_queue++;
						_listFriends.Add(playerInfo.HardwareID, new FriendsInfo
						{
							player = playerInfo
						});
						CommunityProfileManager.Instance.GetProfile(_listFriends[playerInfo.HardwareID], onReceivedProfile);
					}
				}
				addMeInListFriend();
				UnityEngine.Debug.Log("LOGG TRUE");
			}
			_requestAllFriends = null;
			if (_queue <= 0)
			{
				friendsInfoFull();
			}
		}
		else
		{
			UnityEngine.Debug.Log("LOGG FALSE");
			Callback(false);
		}
	}

	private void getFBFriends(HTTPResponse resp)
	{
		UnityEngine.Debug.Log("getFBFriends");
		if (resp == null || resp.DataAsText == null)
		{
			return;
		}
		UnityEngine.Debug.Log("getFBFriends TRUE");
		JSONNode jSONNode = JSON.Parse(resp.DataAsText);
		JSONArray asArray = jSONNode.AsArray;
		_listFBFriends.Clear();
		if (asArray != null && asArray.Count > 0)
		{
			foreach (JSONNode item in asArray)
			{
				_listFBFriends.Add(item);
			}
		}
	}

	private void onReceivedProfile(bool isResult, FriendsInfo friend)
	{
		if (!isResult)
		{
			_isSuccess = false;
		}
		// Overwrites the entry with the loaded profile. Any failed load clears _isSuccess, so the
		// whole refresh reports false.
		_listFriends[friend.player.HardwareID] = friend;
		_queue--;
		if (_queue <= 0)
		{
			friendsInfoFull();
		}
	}

	private void friendsInfoFull()
	{
		_listFriends = _listFriends.OrderByDescending((KeyValuePair<string, FriendsInfo> item) => item.Value.cups).ToDictionary((KeyValuePair<string, FriendsInfo> pair) => pair.Key, (KeyValuePair<string, FriendsInfo> pair) => pair.Value);
		Callback(_isSuccess);
		// Cleared so a later completion doesn't reach a caller whose refresh already reported.
		OnListFull = null;
	}

	private void UpdateAvatar()
	{
		foreach (KeyValuePair<string, FriendsInfo> listFriend in _listFriends)
		{
			if (listFriend.Value.player.IsAvatarExist)
			{
				listFriend.Value.player.ImageState = UserInfoState.IS_READY;
				listFriend.Value.player.LoadAvatar();
			}
		}
	}

	private FriendsInfo getMe()
	{
		return MyProfileManager.Instance.Profile.GetFriendsInfo();
	}

	private void addMeInListFriend()
	{
		FriendsInfo me = getMe();
		// Replaces an existing entry for the player instead of adding one, so repeated calls don't
		// throw on the duplicate key.
		if (_listFriends.ContainsKey(me.player.HardwareID))
		{
			_listFriends[me.player.HardwareID] = me;
		}
		else
		{
			_listFriends.Add(me.player.HardwareID, me);
		}
	}

	public void RemoveFriend(string hwidFriend)
	{
		SocialRequest("friends/remove", (req, resp) =>
		{
			if (isSuccess(resp, req))
			{
				_listFriends.Remove(hwidFriend);
			}
			OnRemovedFriend.CallActionIfNotNull(isSuccess(resp, req));
		}, "friend", hwidFriend).Send();
	}

	// Asks the player to be a friend: the server sends them a friendship request message.
	public void AddFriend(string hwidFriend, Action<bool> onSent)
	{
		SocialRequest("friends/add", (req, resp) => onSent(isSuccess(resp, req)), "friend", hwidFriend).Send();
	}

	// Answers the friendship request message; the next friends list is asked from the server again.
	public void AnswerFriendship(int messageId, bool isApproved, Action<bool> onSent)
	{
		lastUpdate = DateTime.MinValue;
		SocialRequest("friends/answer", (req, resp) => onSent(isSuccess(resp, req)), "id", messageId.ToString(), "approve", isApproved.ToString()).Send();
	}

	public bool IsFBFriends(string fbid)
	{
		if (string.IsNullOrEmpty(fbid))
		{
			return false;
		}
		return _listFBFriends.Contains(fbid);
	}

	private void Callback(bool isSuccess)
	{
		if (OnListFull != null)
		{
			OnListFull(isSuccess, _listFriends);
		}
	}

	public static bool IsMyFriend(string HardwareID)
	{
		return ((Instance == null) ? false : Instance.GetLocalFriendList.ContainsKey(HardwareID));
	}
}
