/*
 * A scene object that gives static access to one live instance: Awake stores it, Start runs its
 * initialization, and static helpers such as StartCoroutineLoad run coroutines on it. After a
 * successful initialization with sync mode off, it asks MyProfileManager to sync the profile, but
 * only when a player save exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Shared.Socialization;
using BestHTTP;
using Utils;

using SimpleJSON;
using UnityEngine;
using Object = UnityEngine.Object;


public class SocializationManager : MonoBehaviour
{
	private static SocializationManager _instance;

	private void Awake ()
	{
		_instance = this;
	}

	private void Start ()
	{
		Init ();
	}

	void OnDestroy ()
	{
		// Coroutines started through StartCoroutineLoad belong to this object, so they stop with
		// it.
		StopAllCoroutines ();
	}

	public static void LoginToFacebook ()
	{
    }

	public static bool IsModeSyncAccountActive
	{
		// Always reads false and ignores writes, so InitSuccsess never skips the sync on its
		// account.
		get { return false; }
		set { }
	}

    public static Dictionary<string, PlayerInfo> Friends ()
    {
        return null;
    }

	public static void StartCoroutineLoad (IEnumerator coroutine)
	{
		// Needs Awake to have run on some instance; before that _instance is null.
		_instance.StartCoroutine (coroutine);
	}

	public static bool isLoggedFB()
	{
        return false;
    }

	public static void AddCallbackLogInDone(Action<bool> callbackDone)
	{
	}

	public static void RemoveCallbackLogInDone(Action<bool> callbackDone)
	{
	}

	public static void AddCallbackAddFriends(Action callback)
	{
	}

	public static void RemoveCallbackFriends(Action callback)
	{
	}

	public static void GetServerInfo()
	{
		if (PlayerInfo.IsPlayerSaveExist) {
			MyProfileManager.Instance.SyncProfile();
		}
	}

	private void initFacebook()
	{
    }

	private void onFacebookLoginDone(bool isLogged)
	{
		Debug.Log ("onFacebookLoginDone " + isLogged);
	}

	private void onFacebookFriendsLoaded()
	{
		Debug.Log ("onFacebookFriendsLoaded");
	}

	private void OnFBAccountSave (HTTPResponse resp)
	{
	}

	private void OnFBAccountFinded (HTTPResponse resp, HTTPRequest req)
	{ 
	}

	private void SaveFBFriendInServer ()
	{
	}

	public static void ChangeProfile (PlayerInfo newPlayer, bool isSaveOldBalances)
	{
	}

	private void Init ()
    {
		PlayerInfo player = MyProfileManager.Instance.Profile.player;
		if (string.IsNullOrEmpty (player.HardwareID)) {
			player.HardwareID = SystemInfo.deviceUniqueIdentifier;
		}
		MyProfileManager.Instance.SendProfile (InitSuccsess);
	}

	private void InitSuccsess (bool isSuccsess)
	{
		initFacebook();

		if (isSuccsess && !IsModeSyncAccountActive) {
			GetServerInfo();
		}
	}

	public static void CheckCompletenessSync (Action<bool> finishedChange)
	{
	}
}
