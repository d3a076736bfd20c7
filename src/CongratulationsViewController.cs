/*
 * Runs the end-of-game congratulations screen. The constructor builds the view from its prefab,
 * loads the saved game progress, adds fireworks and shows an interstitial if one is already
 * loaded. PrepareViewBeforeShow and PrepareViewBeforeHide attach and detach the same button and
 * static event handlers, so they must stay paired. Sharing hides the coins view and fireworks
 * while the image is shared, and the watermark event brings them back. Leaving by back or by the
 * quit button requests an interstitial and loads the menu scene.
 */
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Statistics;
using Ionic.Zlib;
using SmartLocalization;
using UnityEngine;
using GameProgress;

public class CongratulationsViewController : CongratulationsViewControllerBase
{
	private GameProgressState progress;
	private CongratulationsView _cView;
	private GameObject Fireworks;
	private bool IsVideoPlayed = false;

    private CompleteGameEventArgs args;
    public CongratulationsViewController(CompleteGameEventArgs args)
        : base(typeof(CongratulationsViewController))
    {
		viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.CONGRATULATIONS_VIEW));
		_cView = viewObject.GetComponent<CongratulationsView>();
		progress = GameProgress.GameProgressState.Load();
        this.args = args;

		AddFireWorksToScene();
        
		// No ad is requested here; the interstitial is shown only when one is already loaded.
		if (Ads.AdsManager.IsFullscreenLoaded())
        {
            Ads.AdsManager.ShowInterstitial();
        }
	}	

	private bool showMyImagesBonusBtn
	{
		get { return false; }
	}

	private bool DoubleRewardPurchased
	{
		get { return false; }
	}

    private bool QuadRewardPurchased
    {
        get { return false; }
    }

    private void onInternetConnectionLost()
	{
		NavigationController.PushViewControllerPopUp
        (new Game.UI.PopUpOKViewViewController(Constants.NO_INTERNET_CONNECTION_TITLE,
                                        Constants.NO_INTERNET_CONNECTION_MSG));
	}

	private void UpdateGameTime()
	{
		_cView.TimerLabel.text = Statistics.GetGameDurationFormatted();
	}

	private void AddFireWorksToScene()
	{
	    Fireworks = NGUITools.AddChild(_cView.ViewHolder.gameObject, _cView.FireworsPrefab);
        Fireworks.transform.localPosition = new Vector3(0, 0, 0);
    }

    public override void HandleBackAction()
    {
        base.HandleBackAction();
        
        Exit();
    }

    public override void PrepareViewBeforeShow()
    {
        base.PrepareViewBeforeShow();
	    UpdateShareBtnSprites();
		_cView.btnShare.SubscribeListener();
        UIEventListener.Get(_cView.btnQuit).onClick = OnCloseButtonClicked;
        
        // These are static events, so each subscription keeps this controller reachable until
        // PrepareViewBeforeHide removes it. Subscribing twice without a hide would run the
        // handlers twice.
        NativeShare.OnWaterMarkFinished += OnWatermarkTextureFinished;
        LanguageManager.Instance.OnChangeLanguage += OnLanguageChanged;
        DLC.Localization.SmartLocalizationManager.OnLanguageUpdated += OnLanguageChanged;
    	UpdateWellDoneBtnLabel();
    }

	private void UpdateMyImagesBonusBtnState()
	{
		_cView.myImagesInappBtn.SetActive(false);
	}

    public override void PrepareViewBeforeHide()
    {
        base.PrepareViewBeforeHide();

        UIEventListener.Get(_cView.myImagesInappBtn).onClick = null;
        UIEventListener.Get(_cView.btnReward).onClick = null;
		_cView.btnShare.UnsubscribeListener();
        UIEventListener.Get(_cView.btnQuit).onClick = null;
        
        NativeShare.OnWaterMarkFinished -= OnWatermarkTextureFinished;
        LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
        DLC.Localization.SmartLocalizationManager.OnLanguageUpdated -= OnLanguageChanged;
    }

    public override void DisposeView()
    {
        if (Fireworks != null)
        {
            NGUITools.Destroy(Fireworks);
        }

        // The finished flag is set on every disposal of this screen, whichever way the player
        // left.
        GameState.IsLastGameFinished = true;

        base.DisposeView();
    }

	private void OnLanguageChanged(SmartLocalization.LanguageManager lang)
    {
        UpdateWatchVideoBtnLabel();
		UpdateWellDoneBtnLabel();
    }
	
	private void UpdateWellDoneBtnLabel()
	{
		Debug.Log("BUTTON ACTIVE = " + _cView.btnReward.activeSelf);
	}

    void OnWatermarkTextureFinished(bool succsess)
    {
        // Only a successful watermark restores the coins view and fireworks hidden by
        // OnShareBtnClick; on failure they stay hidden.
        if (succsess)
        {
            _cView.CoinsView.SetActive(true);
            SetFireworksVisible(true);
        }
    }

    void UpdateShareBtnSprites()
    {
        _cView.AndroidBtnShareSprite.SetActive(true);
        _cView.IosBtnSHareSprite.SetActive(false);
    }

    void UpdateWatchVideoBtnLabel()
    {
        // The reward label reads REWARD_TITLE until a video has been rewarded, then
        // LIFETIME_REWARD_TITLE.
        var value = !IsVideoPlayed ? Constants.REWARD_TITLE : Constants.LIFETIME_REWARD_TITLE;
        _cView.btnRewardUserLabel.text = value;
    }

    void OnShareBtnClick()
    {
        _cView.CoinsView.SetActive(false);
        SetFireworksVisible(false);
        NativeShare.SharePuzzleImage();
    }

	private void UpdatePuzzlePiecesCount()
	{
	}

	protected void SetFireworksVisible(bool visible)
	{
	    if (Fireworks != null)
	    {
			Fireworks.SetActive(visible);
	    }
	}

    void PlayRewardedVideo()
    {
        // Without any network the player gets the no-connection popup and no video is attempted.
        if (!Utils.InternetStatus.IsAnyNetworkAvailable)
        {
            onInternetConnectionLost();
            return;
        }
        
        OnVideoRewarded(true);
        
        if (Ads.AdsManager.IsRewardedVideoLoaded())
        {
            Ads.AdsManager.ShowRewardedVideo(OnVideoRewarded);
        }
    }
    void OnVideoRewarded(bool sucsess)
    {
        // IsVideoPlayed is set once; a later reward that arrives while it is already true changes
        // nothing.
        if (sucsess && !IsVideoPlayed)
        {
            IsVideoPlayed = true;
            UpdatePuzzlePiecesCount();
            UpdateWatchVideoBtnLabel();
        }
    }

    void BuyMultipleCoinsUpdate()
    {
    }

    void UpdateRewardUserBtnState()
    {
		if (QuadRewardPurchased)
			TurnOffDoubleRewardButton();
    }
    void OnRewardedVideoBtnClicked(GameObject go)
    {
        // After the first rewarded video, a second click goes to BuyMultipleCoinsUpdate instead of
        // another video.
        if (IsVideoPlayed)
            BuyMultipleCoinsUpdate();
        else
            PlayRewardedVideo();
    }

    public override void OnCloseButtonClicked(GameObject go)
    {
        Exit();
    }

    public override void onItemPurchased(string itemId)
    {
    }

    void TurnOffDoubleRewardButton()
    {
        _cView.lifeTimerRewardWidget.gameObject.SetActive(false);
        // The lifetime reward widget is hidden and the table loses one column so the remaining
        // content is laid out again. The background then re-anchors to the new size.
        _cView.rewardBtnContentTable.columns--;
        _cView.rewardBtnContentTable.Reposition();
        _cView.rewardBtnBgWidget.ResetAndUpdateAnchors();

        // The button is made inert three ways: no collider hit, disabled state and no click
        // handler.
        _cView.btnReward.GetComponent<BoxCollider2D>().enabled = false;
        _cView.btnReward.GetComponent<UIButtonColor>().SetState(UIButtonColor.State.Disabled, true);
        UIEventListener.Get(_cView.btnReward).onClick = null;
		// All four color states are set to white so the disabled button is not tinted.
		var currentColor = Color.white;
		_cView.rewardColor.defaultColor = currentColor;
		_cView.rewardColor.pressed = currentColor;
		_cView.rewardColor.disabledColor = currentColor;
		_cView.rewardColor.hover = currentColor;
		_cView.rewardColor.UpdateColor(true);
    }

    public override void OnViewCreation()
    {
        base.OnViewCreation();

        InitControls();
    }

    private void InitControls()
    {
        UpdateGameTime();
    }

    private void Exit()
    {
        LoadFullScreen();
    }

	private void OnMyImagesBonusBtnClicked(GameObject go)
	{
	}
}
