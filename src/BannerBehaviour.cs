/*
 * Shows one store banner. Init registers a click handler, stores the banner, hides the image and
 * the text, and loads the cover either from its local file or by downloading it first; it loads
 * the cover again whenever the language changes. When LocalTextureLoader reports the texture for
 * _image, LocalTextureLoaded reveals the image, fills and places the caption from the banner data,
 * and enables the button when at least one of the item, URL or package alias is set. A click
 * chooses one action through CurrentBannerMode: buy an item, open a URL or open a picture set.
 * Dispose removes both subscriptions, releases the texture and destroys the parent object.
 */
using System;
using System.IO;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using Game.UI;
using SmartLocalization;
using UnityEngine;
using DLC.Downloader;
using System.Collections.Generic;

public class BannerBehaviour : MonoBehaviour,
	IHaveTexture
{
    private bool _textureLoaded;
	[SerializeField] private TweenColor _tweenColor;
	[SerializeField] private UITexture _image;
    [SerializeField] private UIWidget _layoutElement;
    private StoreBanner _banner;
	[SerializeField] private UILabel _text;
    [SerializeField] private UIWidget _textTransform;
	[SerializeField] private UIButtonColor _button;
	[SerializeField] private TextureLoader.CoverLoader coverLoader;

	private String _imageUrl;

    private enum BANNER_MODE
    {
        OPEN_PACKAGE,
        BUY_ITEM,
        OPEN_URL,
        UNDEFINED
    }

    public string ItemID { get { return _banner.ItemID; }}

    /// <summary>
    /// A mode is chosen only when exactly one of TradingItem, OpenUrl and PackageAlias is set. Any
    /// other mix gives UNDEFINED, and a click then does nothing. For example, a banner with both a
    /// URL and a package alias is UNDEFINED.
    /// </summary>
    private BANNER_MODE CurrentBannerMode
    {
        get
        {
            if (_banner.TradingItem != null && string.IsNullOrEmpty(_banner.OpenUrl) && string.IsNullOrEmpty(_banner.PackageAlias))
                return BANNER_MODE.BUY_ITEM;
            if (_banner.TradingItem == null && !string.IsNullOrEmpty(_banner.OpenUrl) && string.IsNullOrEmpty(_banner.PackageAlias))
                return BANNER_MODE.OPEN_URL;
            if (_banner.TradingItem == null && string.IsNullOrEmpty(_banner.OpenUrl) && !string.IsNullOrEmpty(_banner.PackageAlias))
                return BANNER_MODE.OPEN_PACKAGE;
            return BANNER_MODE.UNDEFINED;
        }
    }

	/// <summary>
	/// Turns the colour tween off on any frame where it is found enabled, so it is stopped within a
	/// frame.
	/// </summary>
	void Update() {
		if (_tweenColor.enabled) {
			_tweenColor.enabled = false;
		}
	}

    /// <summary>
    /// Init must run before Dispose, because Dispose reads _banner.ItemID. Each Init call adds
    /// another click and language handler.
    /// </summary>
    public void Init(StoreBanner banner)
    {
		buildView();
		SetBannerProperties(banner);
		LanguageManager.Instance.OnChangeLanguage += OnLanguageChanged;
    }

    public void Dispose()
    {
		LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;

		UnityEngine.Debug.Log ("UNSUBSCRIBE DISPOSE"+_banner.ItemID);
        UIEventListener.Get(gameObject).onClick -= BannerClicked;

        // A texture with an empty name is destroyed as one made at runtime for this banner. A
        // named texture is only detached, so a shared asset is left intact.
        if (_image.mainTexture && string.IsNullOrEmpty(_image.mainTexture.name))
        {
            Destroy(_image.mainTexture);
        }
		else 
		{
			_image.mainTexture = null;
		}

        _image = null;
        _banner = null;
        // The parent object is destroyed, not this one, so each banner is expected to sit under
        // its own container.
        NGUITools.Destroy(transform.parent.gameObject);
    }
	
	private void buildView() {
		UIEventListener.Get(gameObject).onClick += BannerClicked;
	}

    private void SetBannerProperties(StoreBanner banner)
	{
		if (Content.Instance.TradingItems.ContainsKey(banner.ItemID)) {
		}
        _banner = banner;
        // The image stays transparent, the text empty and the button disabled until
        // LocalTextureLoaded receives the texture.
        _image.color = Color.clear;
        _text.text = string.Empty;
        _button.enabled = false;
        LoadTexture();
    }

    private void LoadTexture()
	{
		// A cached file is reused unless UpdateCover asks for a fresh copy. Otherwise the server
		// image is saved to LocalImagePath and shown from there.
		if (File.Exists (_banner.LocalImagePath) && !_banner.UpdateCover) {
			UpdateTextute ();
		} else {
			MonoDownloader.Instance.StartDownload (_banner.ServerImageURL, _banner.LocalImagePath, DownloadSuccess);
		}
    }

	/// <summary>
	/// Runs the same cache-or-download path again for the current banner.
	/// </summary>
	void OnLanguageChanged (LanguageManager lan)
	{
		LoadTexture ();
	}

	void DownloadSuccess (DownloaderTask task)
	{
		// _banner is null after Dispose, so a download that finishes late is ignored. Clearing
		// UpdateCover keeps the next LoadTexture from downloading again.
		if (task.IsSuccesfull && _banner != null)
		{
			_banner.UpdateCover = false;
			UpdateTextute();
		}
	}

	void UpdateTextute ()
	{
		// this!=null uses Unity's equality, which is false once the component has been destroyed.
		if(this!=null && _banner!=null && _image!=null)
			LocalTextureLoader.RequestTexture(this, _banner.LocalImagePath, _image);
	}

	public void LocalTextureLoaded(List<UITexture> victims)
	{
		// The loader can report several textures at once. Only a match with _image reveals the
		// banner, but _textureLoaded is set in every case.
		if(this!=null) {
            foreach (UITexture victim in victims)
			{
				if (victim == _image) {
					_image.color = Color.white;
					_text.text = _banner.Text;
					_text.color = _banner.TextColor;
					_text.fontSize = _banner.FontSize;
					UpdateTextPosition ();
					_button.enabled = _banner.TradingItem != null ||
						!String.IsNullOrEmpty (_banner.OpenUrl) ||
						!String.IsNullOrEmpty (_banner.PackageAlias);
				}
			}
			
			_textureLoaded = true;
		}
    }

    public bool IsTextureLoaded { get { return _textureLoaded; } }
	public bool IsVisible { get { return coverLoader.Visible; } }

    private void UpdateTextPosition()
    {
        // Anchors the text at the banner's offsets from the left and bottom edges.
        _textTransform.leftAnchor.Set(0, _banner.TextPosition.x);
        _textTransform.bottomAnchor.Set(0, _banner.TextPosition.y);
        _textTransform.ResetAndUpdateAnchors();
        // If either TextFieldSize dimension is zero, a fixed 90 by 24 field is used and the font
        // size becomes 20, which overrides the banner's FontSize set just before. For example, a
        // size of (200, 0) falls back to these defaults.
        if (_banner.TextFieldSize.x == 0 || _banner.TextFieldSize.y == 0)
        {
            _textTransform.width = 90;
            _textTransform.height = 24;
            _textTransform.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            _text.fontSize = 20;
        }
        else
        {
            _textTransform.width = (int)_banner.TextFieldSize.x;
            _textTransform.height = (int)_banner.TextFieldSize.y;
        }
        _textTransform.Update();
    }

	private void OnBannerMode()
	{
		if (_banner != null) {
			switch (CurrentBannerMode) {
			case BANNER_MODE.BUY_ITEM:
                purchaseBannerItem();
				break;
			case BANNER_MODE.OPEN_URL:
                Application.OpenURL(_banner.OpenUrl);
				break;
			case BANNER_MODE.OPEN_PACKAGE:
                OpenPictureSet();
				break;
			}
		}
	}

    private void purchaseBannerItem()
    {       
        Debug.Log("OnBannerMode ");
        // An item already bought through the market does nothing.
        if (_banner.TradingItem.IsPurchasedWithMarket)
        {
            return;
        }

        // With a full-screen URL, the full-screen view opens only if its image is already on disk.
        // Otherwise a yes/no popup asks first.
        if (!string.IsNullOrEmpty(_banner.FullScreenURL))
        {
            if (File.Exists(_banner.LocalFullscreenImagePath))
            {
                NavigationController.PushViewControllerPopUp(new FullScreenBannerViewController(_banner));
            }
            else
            {
                ShowPopUpPurchased();
            }
        }
        else
            Purchase();
    }

    private void OpenPictureSet()
    {
        // Returns at once if a package preview is already on top, so repeated clicks do not stack
        // previews.
        if (NavigationController.TopViewController.GetType() == typeof(PreviewPackageViewController))
            return;
        var set = Content.GetPictureSet(_banner.PackageAlias);
        // An available set opens in MainController at the root. A set that is not available opens
        // as a preview popup. An unknown alias does nothing.
        if(set != null && set.isAvailable)
            NavigationController.PushViewControllerToRoot(new MainController(set));
        else if(set!=null)
            NavigationController.PushViewControllerPopUp(new PreviewPackageViewController(set, false, 0));
    }
		

	public void BannerClicked(GameObject sender)
	{
		OnBannerMode();
	}

	void OnPurchasedBanner (string productId)
	{
	}

    private void Purchase()
	{
        string productId = _banner.TradingItem.ProductID;
	}

    private void ShowPopUpPurchased()
    {
        var popUpController = new PopUpYesNoViewController(string.Empty, Constants.PURCHASE_BUNDLE_POPUP_MSG);
        // Both answers close the popup first, and only yes goes on to Purchase.
        popUpController.onYesClick += () =>
        {
            NavigationController.PopViewController();
            Purchase();
        };

        popUpController.onNoClick += () =>
        {
            NavigationController.PopViewController();
        };

        NavigationController.PushViewControllerPopUp(popUpController);
    }
}
