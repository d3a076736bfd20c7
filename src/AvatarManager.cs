/*
 * Supplies user avatar textures from two sources: numbered icons bundled under Resources, cached
 * per number, and pictures fetched over HTTP by URL. A lazily created singleton holds both caches,
 * so every caller shares them. URL requests are tracked while in flight, so a repeat request for
 * the same URL waits on the first instead of sending another, and Dispose unloads the cached
 * icons.
 */
using BestHTTP;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Shared.Socialization;
using DLC;
using Ionic.Zip;

public class AvatarManager : BaseServerRequest
{
    private static AvatarManager _instance;
    /// <summary>
    /// Maps each URL in flight to the combined callbacks of every caller waiting for it.
    /// </summary>
    private Dictionary<string, System.Action<Texture2D>> _loadingAvatars = new Dictionary<string, System.Action<Texture2D>>();
    private Dictionary<string, Texture> _listLocalAvatar = new Dictionary<string, Texture>();

    public static AvatarManager Instance
    {
        get
        {
            if (_instance == null) _instance = new AvatarManager();
            return _instance;
        }
    }

    public bool isLoadingAvatarExist
    {
        get { return _loadingAvatars.Count > 0; }
    }

    public bool isLocalAvatarExist(Texture tex)
    {
        return _listLocalAvatar.ContainsValue(tex);
    }

    public bool isExistUrl(string url)
    {
        return _loadingAvatars.ContainsKey(url);
    }

    /// <summary>
    /// An empty or null number maps to icon 0, and a number with no bundled icon is cached with
    /// icon 0's texture, so one texture may sit under several keys.
    /// </summary>
    public Texture GetLocalAvatar(string number)
    {
        if (string.IsNullOrEmpty(number)) number = "0";
        if (!_listLocalAvatar.ContainsKey(number))
        {
            Texture tex = Resources.Load<Texture>(URLManager.GetPathIconUsersInResources("" + number));
            _listLocalAvatar.Add(number, tex != null ? tex : Resources.Load<Texture>(URLManager.GetPathIconUsersInResources("" + 0)));
        }
        return _listLocalAvatar[number];
    }

    /// <summary>
    /// Запрос аватарки пользователя по ссылке
    /// </summary>
    public void GetAvatarFromURL(string url, System.Action<Texture2D> onAvatarReceived)
    {
        Debug.Log("url = " + url);
        if (!isExistUrl(url))
        {
            // Offline, the URL is not recorded and the response handler gets null straight away.
            if (Utils.InternetStatus.IsAnyNetworkAvailable)
            {
                Debug.Log("new url = " + url);
                _loadingAvatars.Add(url, onAvatarReceived);
                HTTPRequest requestAvatar = new HTTPRequest(new System.Uri(url), HTTPMethods.Get, (req, resp) => OnReceivedAvatar(resp, url));
                requestAvatar.Send();
            }
            else OnReceivedAvatar(null, url);
        }
        else
        {
            // The URL is already pending, so the new callback joins the multicast delegate and no
            // second request is sent.
            Debug.Log("rewrite url = " + url);
            _loadingAvatars[url] += onAvatarReceived;
        }
    }
    
    public void GetServerAvatar(string id, System.Action<Texture2D> onAvatarReceived, bool isLargeAvatar = true)
    {
        GetAvatarFromURL(FileUtils.CombinePath(Location.Server, "social", "avatar", id), onAvatarReceived);
    }

    private void OnReceivedAvatar(HTTPResponse resp, string url)
    {
        System.Action<Texture2D> callbacks;
        if (_loadingAvatars.TryGetValue(url, out callbacks))
        {
            _loadingAvatars.Remove(url);
            callbacks(resp != null && resp.IsSuccess ? resp.DataAsTexture2D : null);
        }
    }

    public void Dispose()
    {
        if (_listLocalAvatar != null)
        {
            foreach (KeyValuePair<string, Texture> tex in _listLocalAvatar)
            {
                // Every cached texture is unloaded except the one keyed by the player's own
                // internal avatar; that entry is still dropped from the cache and is reloaded on
                // the next request.
                if (tex.Key != MyProfileManager.Instance.Profile.player.InternalAvatar)
                {
                    Resources.UnloadAsset(tex.Value);
                }
            }
            _listLocalAvatar.Clear();
        }
        _loadingAvatars.Clear();
    }
}
