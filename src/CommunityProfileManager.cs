/*
 * Runs at most one CommunityProfile load per player ID at a time, and opens profile screens from a
 * photo or a player. Pending loads live in requestProfiles. Each load's callback passes the result
 * to every caller waiting on that ID and then removes its entry, so a later request for the same
 * ID starts a fresh load. OpenUserProfile shows the player's own profile directly; for anyone else it shows a
 * loading overlay until the load reports.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Socialization;
using Game.UI;

public class CommunityProfileManager
{
	private static CommunityProfileManager _instance;

	public Dictionary<string, CommunityProfile> requestProfiles = new Dictionary<string, CommunityProfile>();

	private Dictionary<string, Action<bool, FriendsInfo>> requestCallbacks = new Dictionary<string, Action<bool, FriendsInfo>>();

	private void FinishRequest(string id, bool result, FriendsInfo friend)
	{
		Action<bool, FriendsInfo> callbacks;
		if (requestCallbacks.TryGetValue(id, out callbacks))
		{
			requestCallbacks.Remove(id);
			callbacks(result, friend);
		}
		requestProfiles.Remove(id);
	}

	public static CommunityProfileManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new CommunityProfileManager();
			}
			return _instance;
		}
	}

	public FriendsInfo GetProfile(string shortID, Action<bool, FriendsInfo> onResult)
	{
		// For an ID already pending, no new load starts; this onResult is attached to the pending
		// load. The InfoProfile returned below, on the ID path, stays null until the search reply
		// arrives.
		if (!requestProfiles.ContainsKey(shortID))
		{
			requestCallbacks[shortID] = onResult;
			requestProfiles.Add(shortID, new CommunityProfile(shortID, delegate(bool result, FriendsInfo friend)
			{
				FinishRequest(shortID, result, friend);
			}));
		}
		else
		{
			Action<bool, FriendsInfo> existing;
			requestCallbacks.TryGetValue(shortID, out existing);
			requestCallbacks[shortID] = existing + onResult;
		}
		return requestProfiles[shortID].InfoProfile;
	}

	public FriendsInfo GetProfile(FriendsInfo info, Action<bool, FriendsInfo> onResult)
	{
		if (!requestProfiles.ContainsKey(info.player.HardwareID))
		{
			requestProfiles.Add(info.player.HardwareID, new CommunityProfile(info, delegate(bool result, FriendsInfo friend)
			{
				onResult(result, friend);
				FinishRequest(info.player.HardwareID, result, friend);
			}));
		}
		else
		{
			// Unlike the ID overload, a pending hardware ID answers at once with success and
			// whatever InfoProfile holds so far.
			onResult(true, requestProfiles[info.player.HardwareID].InfoProfile);
		}
		return requestProfiles[info.player.HardwareID].InfoProfile;
	}

	public void StopReceivedProfile()
	{
		// Marks pending loads and forgets them; their data still arrives, but onFinished no longer calls back.
		foreach (KeyValuePair<string, CommunityProfile> requestProfile in requestProfiles)
		{
			requestProfile.Value.isStopedSearch = true;
		}
		requestProfiles.Clear();
		requestCallbacks.Clear();
	}

	public void OpenUserProfile(PostedPhoto postedPhoto)
	{
		if (postedPhoto.Player.IsMe)
		{
			NavigationController.PushViewControllerPopUp(new CommunityProfileViewController(MyProfileManager.Instance.Profile.GetFriendsInfo()));
			return;
		}
		NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());
		GetProfile(postedPhoto.Player.ShortID, delegate(bool isSuccess, FriendsInfo friendsInfo)
		{
			NavigationController.PopViewController();
			// A profile without a short ID counts as a failed load and shows the no-internet
			// pop-up.
			if (isSuccess && friendsInfo != null && !string.IsNullOrEmpty(friendsInfo.player.ShortID))
			{
				NavigationController.PushViewControllerPopUp(new CommunityProfileViewController(friendsInfo));
			}
			else
			{
				StandardPopUp.ShowNoInternetPopUp();
			}
		});
	}

	public void OpenUserProfile(PlayerInfo player)
	{
		if (player.IsMe)
		{
			NavigationController.PushViewControllerPopUp(new CommunityProfileViewController(MyProfileManager.Instance.Profile.GetFriendsInfo()));
			return;
		}
		NavigationController.PushViewControllerPopUp(new LoadingOverlayViewController());
		// The hardware ID goes through the string overload, so it serves as both the search ID and
		// the requestProfiles key.
		GetProfile(player.HardwareID, delegate(bool isSuccess, FriendsInfo friendsInfo)
		{
			NavigationController.PopViewController();
			if (isSuccess && friendsInfo != null && !string.IsNullOrEmpty(friendsInfo.player.ShortID))
			{
				NavigationController.PushViewControllerPopUp(new CommunityProfileViewController(friendsInfo));
			}
			else
			{
				StandardPopUp.ShowNoInternetPopUp();
			}
		});
	}
}
