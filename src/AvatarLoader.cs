/*
 * Fills a UITexture with a player's avatar for a PostedPhoto. For the current user it uses the
 * profile texture, for others a server download keyed by FacebookUserID, and otherwise a local
 * avatar picked by InternalAvatar. Load gathers the texture and loading indicator and picks the
 * source, downloads finish in OnReceivedAvatar, and Dispose releases the texture.
 */
using UnityEngine;

public class AvatarLoader : MonoBehaviour 
{
	private UITexture _uiTexture;
	private PostedPhoto _photo;
	private GameObject loading;
	private bool myAvatarLoaded;

	public void Load(PostedPhoto photo)
	{
		_photo = photo;
		_uiTexture = GetComponent<UITexture>();
		// Expects the first child to be the loading indicator, which is hidden once a texture is
		// shown.
		loading = transform.GetChild(0).gameObject;
		initCover();
	}
	
	private void initCover()
	{
		if(_photo.Player.IsMe)
		{
			// When the profile avatar is not ready, getMeAvatar starts a server request and
			// returns null, so OnReceivedAvatar sets the texture later. The loading indicator is
			// hidden immediately in both cases.
			if(getMeAvatar() != null)
			{
				_uiTexture.mainTexture = getMeAvatar();	
			}
			loading.SetActive(false);
		}
		else
		{
			// An ExternalAvatar of three or more characters triggers a server download. A null or
			// shorter value falls back to the local avatar.
			if(_photo.Player.ExternalAvatar != null && _photo.Player.ExternalAvatar.Length > 2)
			{
				AvatarManager.Instance.GetServerAvatar(_photo.Player.FacebookUserID, OnReceivedAvatar, true);
			}
			else
			{
				_uiTexture.mainTexture = AvatarManager.Instance.GetLocalAvatar(_photo.Player.InternalAvatar);
				loading.SetActive(false);
			}
		}
	}
	
	private Texture getMeAvatar()
	{
		if (Assets.Scripts.Shared.Socialization.MyProfileManager.Instance.Profile.player.isAvatarReady)
		{
			myAvatarLoaded = true;
			return Assets.Scripts.Shared.Socialization.MyProfileManager.Instance.Profile.player.AvatarTexture; 
		}
		else
		{
			AvatarManager.Instance.GetServerAvatar(
				Assets.Scripts.Shared.Socialization.MyProfileManager.Instance.Profile.player.FacebookUserID, OnReceivedAvatar, true);
			return null;
		}
	}

	void OnReceivedAvatar(Texture2D tex)
	{
		// Unity overloads this != null to return false once the component is destroyed, so a
		// download that finishes afterwards is dropped. A null texture leaves the indicator
		// showing.
		if(this != null && tex != null)
		{
			_uiTexture.mainTexture = tex;
			loading.SetActive(false);
		}
	}

	public void Dispose()
	{
		if (_uiTexture != null && _uiTexture.mainTexture != null)
		{
			_uiTexture.RemoveFromPanel();
			//pictures that are added in our sets should be destroyed
			if (string.IsNullOrEmpty(_uiTexture.mainTexture.name) && !myAvatarLoaded)
			{
				Destroy (_uiTexture.mainTexture);
			}
			_uiTexture.mainTexture = null;
		}
		_uiTexture = null;
	}
}
