/*
 * Assembles the player's own profile from three parallel loads: the player's community profile,
 * the friends list and the messages. GetProfile stores the options and callback, starts all three
 * loads and creates a fresh MyProfile. Each load callback stores its data and success flag, then
 * calls OnFinished. OnFinished reports to the caller only when all three received flags are set,
 * and reports success only if every load succeeded.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Shared.Socialization;
using Messages;
using Utils;

public class SyncMyProfile
{
	private CommunityProfile _profile;

	private MyProfile _myProfile;
	private Action<bool, MyProfile> _onFinished;
	private bool isProfileReceived;
	private bool isFriendsReceived;
	private bool isMsgReceived;

	private bool _isChangeProfile;
	private bool _isSaveOldBalance;

	private bool _isRequestProfileSuccess;
	private bool _isRequestFriendsSuccess;
	private bool _isRequestMsgSuccess;

	public void GetProfile(PlayerInfo info, Action<bool, MyProfile> onFihished, bool isChangeProfile, bool isSaveOldBalance)
	{
		_isChangeProfile = isChangeProfile;
		_isSaveOldBalance = isSaveOldBalance;

		_onFinished = onFihished;
		FriendsInfo friendsInfo = new FriendsInfo();
		friendsInfo.player = info;
		_profile = new CommunityProfile(friendsInfo, OnProfileLoaded);

		FriendsManager.Instance.GetFriendsList(OnFriendsLoaded, true);
		MessagesManager.Instance.GetMessages(OnMsgLoaded, true);

		_myProfile = new MyProfile();

		_isRequestProfileSuccess = false;
		_isRequestFriendsSuccess = false;
		_isRequestMsgSuccess = false;
	}

	private void OnProfileLoaded(bool isLoaded, FriendsInfo i)
	{
		if (isLoaded)
		{
			_myProfile.Cups = SetCups(i.cups);
			_myProfile.Medals = i.medals;
			SetListPostedPhotos(i.postedPhotos);
		}
		isProfileReceived = true;
		_isRequestProfileSuccess = isLoaded;
		OnFinished();
	}

	/// <summary>
	/// On failure the friends list already in _myProfile is kept, but the load is still marked as
	/// received so the combined result can be reported.
	/// </summary>
	private void OnFriendsLoaded(bool isSucces, Dictionary<string, FriendsInfo> listFriends)
	{
		UnityEngine.Debug.Log("SYNC OnFriendsLoaded " + isSucces);
		if (isSucces)
		{
			_myProfile.Friends = listFriends;
		}
		isFriendsReceived = true;
		_isRequestFriendsSuccess = isSucces;
		OnFinished();
	}

	private void OnMsgLoaded(bool isSuccess, List<AbstractMessage> listMSGs)
	{
		UnityEngine.Debug.Log("SYNC OnMsgLoaded " + isSuccess);
		if (isSuccess)
		{
			_myProfile.Messages = listMSGs;
		}
		isMsgReceived = true;
		_isRequestMsgSuccess = isSuccess;
		OnFinished();
	}

	private void OnFinished()
	{
		if (isMsgReceived && isFriendsReceived && isProfileReceived && _onFinished != null)
		{
			_onFinished(isSuccesSync, _myProfile);
		}
	}

	private void SaveOldBalance()
	{
	}

	private int SetCups(int cupsNewAccount)
	{
		// Keeps whichever cup count is higher. Example: the account has 30 cups and the local
		// count is 50, so 20 is sent to the server and 50 is returned. With 60 on the account, 60
		// is returned and nothing is sent.
		if (cupsNewAccount >= GoldenCupsManager.Instance.GetLocalCups())
		{
			return cupsNewAccount;
		}
		GoldenCupsManager.Instance.AddGoldenCupsOnlyServer(GoldenCupsManager.Instance.GetLocalCups() - cupsNewAccount);
		return GoldenCupsManager.Instance.GetLocalCups();
	}

	private bool isSuccesSync
	{
		get
		{
			return _isRequestProfileSuccess && _isRequestFriendsSuccess && _isRequestMsgSuccess;
		}
	}

	private void SetListPostedPhotos(Dictionary<int, PostedPhoto> listPostedPhotos)
	{
		// Adds only photos whose keys aren't in the profile yet; existing entries are kept, not
		// overwritten.
		foreach (KeyValuePair<int, PostedPhoto> listPostedPhoto in listPostedPhotos)
		{
			if (!_myProfile.ListPostedPhoto.ContainsKey(listPostedPhoto.Key))
			{
				_myProfile.ListPostedPhoto.Add(listPostedPhoto.Key, listPostedPhoto.Value);
			}
		}
	}
}
