/*
 * Downloads one posted photo's full image and its cover with two parallel HTTP requests. Each
 * response sets a received flag and, on success, the texture and a success flag. After every
 * response OnAllFinished checks whether both are in, so the result is reported once, from
 * whichever response arrives second.
 */
using System;
using BestHTTP;
using UnityEngine;

public class ServerMyImagesTextures : BaseServerRequest {

	public Texture2D Cover;
	public Texture2D BaseTexture;

	private PostedPhoto _photoInfo;

	private Action<int, bool> _onFinished;
	private Action<ServerMyImagesTextures> _onLoadedPhoto;

	private bool _isBaseTextureReceived;
	private bool _isCoverReceived;

	private bool _isRequestBaseTextureSuccess;
	private bool _isRequestCoverSuccess;

	public ServerMyImagesTextures(PostedPhoto photoInfo,Action<int, bool> onFinished, Action<ServerMyImagesTextures> onLoadedPhoto) 
	{
		_photoInfo = photoInfo;
		_onFinished = onFinished;
		_onLoadedPhoto = onLoadedPhoto;
	}

	public int ServerID {
		get {
			return _photoInfo.Id;
		}
	}

	public void GetServerMyImagesTextures()
	{
			GetBaseTexture ();
			GetCover ();
	}

	private void GetCover()
	{
		GetTexture(_photoInfo.ExternalPathCover,OnCoverReceived);    
	}

	private void GetBaseTexture()
	{
		GetTexture(_photoInfo.ExternalPathTexture,OnBaseTextureReceived);
	}

	private void GetTexture(string path, Action<bool,Texture2D> onFinished)
	{
		HTTPRequest request = new HTTPRequest(new Uri(path), (req, resp) =>
			{
				OnReceivedTexture(resp,req,onFinished);
			});
		request.Send();
	}

	private void OnBaseTextureReceived(bool isOk, Texture2D result)
	{
		_isBaseTextureReceived = true;
		if (isOk) {
			_isRequestBaseTextureSuccess = true;
			BaseTexture = result;
		}
	}

	private void OnCoverReceived(bool isOk, Texture2D result)
	{
		_isCoverReceived = true;
		if (isOk) {
			_isRequestCoverSuccess = true;
			Cover = result;
		}
	}

	private void OnReceivedTexture(HTTPResponse resp, HTTPRequest req, Action<bool,Texture2D> onFinished)
	{
		if ( isSuccess (resp, req) ) {
			onFinished.Invoke (true, resp.DataAsTexture2D);
		} else {
			onFinished.Invoke (false, null);
		}
		OnAllFinished ();
	}

	private void OnAllFinished()
	{
		if ( isAllReceived )
		{
			if (isAllRequestSuccess)
			{
				// The per-photo callback fires only when both textures arrived; if either failed,
				// only _onFinished hears, with false.
				_onLoadedPhoto.CallActionIfNotNull (this);
			}
			
			// _onFinished runs once both responses are in, passing the photo id so the owner can
			// match the reply to its task.
			if ( _onFinished != null )
				_onFinished ( _photoInfo.Id, isAllRequestSuccess);
		}
	}

	private bool isAllReceived
	{
		get {
			return _isBaseTextureReceived && _isCoverReceived;
		}
	}

	private bool isAllRequestSuccess 
	{
		get { return _isRequestBaseTextureSuccess && _isRequestCoverSuccess;}
	}

	public void Dispose()
	{
		// With the callbacks cleared, responses arriving after Dispose report to no one.
		_onLoadedPhoto = null;
		_onFinished = null;
		Cover = null;
		BaseTexture = null;
	}
		
}
