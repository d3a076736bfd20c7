/*
 * Loads local image files into UI textures in the background, with at most 30 loads running at
 * once. RequestTexture either merges a new caller into a request already queued or running for the
 * same path, or queues a new LocalTextureRequest. Update then moves one queued request per frame
 * into the active set and starts the LoadTexture coroutine for it. When a load finishes, the
 * result goes to the request. If the image is missing or tiny, the file is deleted, fetched again
 * and requeued. Failed loads are requeued until their retry count passes 50.
 */
using Assets.Scripts.Shared;
using PuzzleGame.Game.Piece;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LocalTextureLoader : MonoBehaviour
{
	/// <summary>
	/// Set in OnDestroy together with nulling _instance; the Instance getter treats either one as a
	/// reason to create a fresh loader.
	/// </summary>
	private static bool _isDestroyed;
	private static LocalTextureLoader _instance = null;
	/// <summary>
	/// isTextureBroken treats a texture as broken when its width or height is 8 pixels or less.
	/// </summary>
	private int BrokenTextureSize = 8;

	/// <summary>
	/// Requests waiting to start, keyed by file path; Update starts whichever entry First returns.
	/// </summary>
	private OrderedMap<string, LocalTextureRequest> _scheduled = new OrderedMap<string, LocalTextureRequest>();
	/// <summary>
	/// Requests whose coroutine is running, keyed by path; Update keeps their number below
	/// _POOL_SIZE before starting another.
	/// </summary>
	private Dictionary<string, LocalTextureRequest> _active = new Dictionary<string, LocalTextureRequest>();

	public static LocalTextureLoader Instance
	{
		get
		{
			// On first use, and again after the previous loader was destroyed, a new GameObject
			// carrying this component is created, so callers always get an instance.
			if(_instance == null || _isDestroyed)
			{
				var gameObject = new GameObject("LocalTextureLoader");
				_instance = gameObject.AddComponent<LocalTextureLoader>();
				_isDestroyed = false;
			}
			return _instance;
		}
	}

	void OnDestroy()
	{
		_instance = null;
		_isDestroyed = true;

		// Stopping the coroutines and clearing both maps drops every pending and running request,
		// and OnCompleted is not called for any of them.
		this.StopAllCoroutines();
		_scheduled.Clear();
		_active.Clear();
	}

	void Update()
	{
		// Only one request starts per frame, so a burst of requests takes several frames to fill
		// the pool; with 30 already active, queued ones wait until a load finishes.
		if(_scheduled.Count > 0 && _active.Count < _POOL_SIZE)
		{
			StartTask(_scheduled.First());
		}
	}

	public static int ActiveRequests
	{
		get
		{
			// Counts only the queued requests, not those already loading.
			return Instance._scheduled.Count;
		}
	}

	public static void RequestTexture(IHaveTexture author, string path, UITexture victim)
	{
		RequestTexture(author, path, victim, false, Color.white);
	}

    /// <summary>
    /// Returns the mainTexture of the list entry equal to _img, or null when _img is null or not in
    /// the list, since null entries are skipped.
    /// </summary>
    public static Texture GetTextureFromVictims(List<UITexture> _victims, UITexture _img )
    {
	    foreach (UITexture texture in _victims)
	    {
		    if (texture != null && texture == _img)
		    {
			    return texture.mainTexture;
		    }
	    }
	    return null;
    }

	public static void RequestTexture(IHaveTexture author, string path, UITexture victim, bool hidden, Color32 color)
	{
		// Requests for the same path are combined: the later caller is merged into the existing
		// request with its hidden flag, while its color is not passed on.
		if(Instance._scheduled.ContainsKey(path))
		{
			Instance._scheduled.GetItem(path).Merge(author, victim, hidden);
		}
		else if(Instance._active.ContainsKey(path))
		{
			Instance._active[path].Merge(author, victim, hidden);
		}
		else
		{
			RequestTexture(new LocalTextureRequest(author, path, victim, hidden, color));
		}
	}

	private static void RequestTexture(LocalTextureRequest request)
	{
		// Used for new requests and by LoadTexture to requeue after a broken or failed load; the
		// same object is reused, so its Retries count carries over.
		Instance._scheduled.Add(request.Path, request);
	}

	private static void StartTask(LocalTextureRequest request)
	{
		// The request moves into _active before its coroutine starts, so Update's pool count and
		// the merge lookup in RequestTexture see it while it loads.
		Instance._scheduled.Remove(request.Path);
		Instance._active.Add(request.Path, request);
		Instance.StartCoroutine(Instance.LoadTexture(request));
    }

    private IEnumerator LoadTexture(LocalTextureRequest request)
    {
	    // Yielding the WWW suspends the coroutine until the load finishes or fails.
	    using (WWW www = new WWW(request.PrefixedPath))
	    {
		    yield return www;

		    // A load counts as good only if it finished with no error and at least one byte;
		    // anything else goes to the retry branch.
		    if (www.isDone && string.IsNullOrEmpty(www.error) && www.bytesDownloaded > 0)
		    {
			    if (isTextureBroken(www))
			    {
				    Debug.LogError("Bad picture file. Try to reload");
				    
				    // The bad file is removed and a new copy requested before requeueing, so the
				    // next attempt reads the reloaded file; this branch leaves Retries unchanged.
				    if (File.Exists(request.Path))
					    File.Delete(request.Path);
				    
				    DLC.Content.ReloadPicture(request.Path);

				    RequestTexture(request);
			    }
			    else
			    {
				    // OnCompleted gets the WWW while it is still open, before the using block
				    // disposes it.
				    request.OnCompleted(www);
				    request.Dispose();
			    }

			    _active.Remove(request.Path);
		    }
		    else
		    {
			    _active.Remove(request.Path);
			    // With the limit of 50, failures 1 to 50 requeue the request, and the 51st failure
			    // raises Retries to 51 and drops it.
			    request.Retries++;
			    if (request.Retries <= MAX_ATTEMPS_TO_LOAD)
				    RequestTexture(request);
		    }
		    
		    www.Dispose();
	    }
	    // Runs after every load, good or not, to release assets that are no longer referenced.
	    Resources.UnloadUnusedAssets();
    }

	private bool isTextureBroken( WWW www )
	{
		Texture2D newTex = www.texture;
		// Example: a null texture or a 4x4 image counts as broken, while a 9x9 image passes.
		if ( newTex != null && newTex.width > BrokenTextureSize && newTex.height > BrokenTextureSize )
			return false;
		
		return true;
	}

	private const int MAX_ATTEMPS_TO_LOAD = 50;

	private const int _POOL_SIZE = 30;
}
