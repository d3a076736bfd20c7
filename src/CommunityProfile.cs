/*
 * Loads another player's public profile (cups, balances, posted photos and avatar), keyed by the
 * player's hardware ID. Built from a FriendsInfo, it starts those loads at once. Built from an ID,
 * it clears its flags and searches first, and a successful search reply starts the same loads.
 * Each load callback records arrival and success, and OnFullSetInfoProfile reports through
 * onFinished once balances, cups, medals and photos are all in. Setting isStopedSearch suppresses that
 * report.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Shared.Socialization;
using BestHTTP;
using SimpleJSON;
using UnityEngine;

public class CommunityProfile : BaseServerRequest
{
	public FriendsInfo InfoProfile;

	/// <summary>
	/// Set from outside to drop the result; onFinished checks it before calling back.
	/// </summary>
	public bool isStopedSearch;

	private Action<bool, FriendsInfo> _onFinished;

	private bool _isBalancesReceived;
	private bool _isCupsReceived;
	private bool _isMedalsReceived;
	private bool _isPostedPhotoReceived;

	private bool _isRequestBalancesSuccess;
	private bool _isRequestCupsSuccess;
	private bool _isRequestPostedPhotoSucces;

	public CommunityProfile(string id, Action<bool, FriendsInfo> onResult)
	{
		GetProfile(id, onResult);
	}

	public CommunityProfile(FriendsInfo friendInfo, Action<bool, FriendsInfo> onResult)
	{
		InfoProfile = friendInfo;
		_onFinished = onResult;

		getBalances(InfoProfile.player.HardwareID);
		getCups(InfoProfile.player.HardwareID);
		getPostedPhoto(InfoProfile.player.HardwareID);
		getAvatar();
	}

	public void GetProfile(string id, Action<bool, FriendsInfo> onResult)
	{
		isStopedSearch = false;
		clearParametrs();
		FindFriends(id, onResult);
	}

	private void getBalances(string hwid)
	{
		// The server keeps no balances (the own profile's are 0 too).
		OnReceivedBalances(true, hwid, 0, 0);
	}

	private void getCups(string hwid)
	{
		GoldenCupsManager.Instance.GetGoldenCups(onReceivedCups, hwid);
		MedalManager.Instance.GetMedalsInfo(onReceivedMedals, hwid);
	}

	private void getPostedPhoto(string hwid)
	{
		Debug.Log("HWID = " + hwid);
		PostingPhotoManager.Instance.GetSharingPhotos(hwid, TYPE_SORT.DEFAULT, 18, 0, OnReceivedPostedPhoto);
	}

	public void FindFriends(string id, Action<bool, FriendsInfo> onResult)
	{
		_onFinished = onResult;
		SocialRequest("find", (req, resp) => onReceivedRequestSearch(resp, req), "id", id).Send();
	}

	private void OnFullSetInfoProfile()
	{
		// The avatar is not waited for. Flags are cleared after reporting, so a later round of
		// replies must set all four again before the next report.
		if (_isBalancesReceived && _isCupsReceived && _isMedalsReceived && _isPostedPhotoReceived)
		{
			onFinished(isAllRequestSuccess);
			clearParametrs();
		}
	}

	private void clearParametrs()
	{
		_isBalancesReceived = false;
		_isCupsReceived = false;
		_isMedalsReceived = false;
		_isPostedPhotoReceived = false;

		_isRequestCupsSuccess = false;
		_isRequestBalancesSuccess = false;
		_isRequestPostedPhotoSucces = false;
	}

	private void getAvatar()
	{
		// With no external avatar, or with a cached one, a null texture is reported at once.
		// Otherwise the avatar is downloaded by Facebook user ID, and ImageState stays IS_LOADING
		// until a texture arrives.
		if (!string.IsNullOrEmpty(InfoProfile.player.ExternalAvatar))
		{
			if (InfoProfile.player.IsAvatarExist)
			{
				InfoProfile.player.LoadAvatar();
				OnReceivedAvatars(null);
				return;
			}
			InfoProfile.player.ImageState = UserInfoState.IS_LOADING;
			AvatarManager.Instance.GetServerAvatar(InfoProfile.player.FacebookUserID, OnReceivedAvatars, true);
		}
		else
		{
			OnReceivedAvatars(null);
		}
	}

	public bool isAllReceived
	{
		get
		{
			// Counts balances and cups only; photos and the avatar don't affect it.
			return _isBalancesReceived && _isCupsReceived;
		}
	}

	private bool isAllRequestSuccess
	{
		get
		{
			return _isRequestBalancesSuccess && _isRequestCupsSuccess && _isRequestPostedPhotoSucces;
		}
	}

	private void onReceivedRequestSearch(HTTPResponse resp, HTTPRequest req)
	{
		if (isSuccess(resp, req))
		{
			JSONNode jSONNode = JSON.Parse(resp.DataAsText);
			InfoProfile = new FriendsInfo();
			InfoProfile.player = new PlayerInfo(jSONNode);
			// The loads start only when the reply names a hardware ID, since every load is keyed
			// by it.
			if (!string.IsNullOrEmpty(InfoProfile.player.HardwareID))
			{
				getBalances(InfoProfile.player.HardwareID);
				getCups(InfoProfile.player.HardwareID);
				getPostedPhoto(InfoProfile.player.HardwareID);
				getAvatar();
			}
			else
			{
				onFinished(false);
			}
		}
		else
		{
			onFinished(false);
		}
	}

	private void onReceivedCups(bool isSuccess, string hwid, int count)
	{
		Debug.Log("onReceivedCups");
		_isCupsReceived = true;
		_isRequestCupsSuccess = isSuccess;
		// On the ID path InfoProfile is null until the search reply arrives, so the count is
		// stored only once it exists. The arrival flag is set either way.
		if (InfoProfile != null)
		{
			InfoProfile.cups = count;
		}
		OnFullSetInfoProfile();
	}

	// Null when the medals request failed: the profile is shown with the medals it has.
	private void onReceivedMedals(string hwid, Dictionary<int, int> medals)
	{
		_isMedalsReceived = true;
		foreach (KeyValuePair<int, int> medal in medals ?? new Dictionary<int, int>())
		{
			InfoProfile.medals[medal.Key] = medal.Value;
		}
		OnFullSetInfoProfile();
	}

	private void OnReceivedBalances(bool isSuccess, string hwid, int balance, int piggyBalance)
	{
		Debug.Log("OnReceivedBalances");
		_isBalancesReceived = true;
		_isRequestBalancesSuccess = isSuccess;
		if (InfoProfile != null)
		{
			InfoProfile.balance = balance;
			InfoProfile.piggyBalance = piggyBalance;
		}
		OnFullSetInfoProfile();
	}

	private void OnReceivedAvatars(Texture2D tex)
	{
		Debug.Log("OnReceivedAvatars");
		// A null texture leaves the player's image state unchanged.
		if (tex != null)
		{
			InfoProfile.player.ImageState = UserInfoState.IS_READY;
			InfoProfile.player.AvatarTexture = tex;
			InfoProfile.player.SaveAvatar();
		}
	}

	private void OnReceivedPostedPhoto(bool isSuccess, Dictionary<int, PostedPhoto> postedPhotos)
	{
		Debug.Log("OnReceivedSharedPhoto");
		_isPostedPhotoReceived = true;
		_isRequestPostedPhotoSucces = isSuccess;
		if (InfoProfile != null)
		{
			InfoProfile.postedPhotos = postedPhotos;
		}
		OnFullSetInfoProfile();
	}

	private void onFinished(bool isSuccsess)
	{
		if (!isStopedSearch && _onFinished != null)
		{
			_onFinished(isSuccsess, InfoProfile);
		}
	}
}
