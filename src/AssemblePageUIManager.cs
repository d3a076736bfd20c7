/*
 * Drives the assembly screen's controls: the field-lock toggle, the preview and timer buttons, the
 * loading view and the completion popup. Start wires the events and runs initLockField and
 * initTimer once, and Dispose removes those subscriptions again; OnDestroy only logs the state
 * change. The lock toggle's onChange list does most of the work: its first delegate syncs the
 * icons, the label and camera dragging, and its second shows a tip. Any write to
 * btnLockField.value therefore drives both. The lock state is copied to
 * Constants.IsLockedFieldOnStart so that a resumed game restores it.
 */
using Ads;
using Assets.Scripts.Shared;
using DLC;
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Statistics;
using Game.UI;
using SmartLocalization;
using Tips.BubbleTip;
using UnityEngine;
using System.Linq;

public class AssemblePageUIManager : MonoBehaviour
{
    /// <summary>
    /// The curve scales the tween factor rather than the time, so the icon overshoots and then
    /// settles back. For an icon starting at scale 1 tweened toward 1.3, the factor 1.3 at the
    /// midpoint gives 1 + 1.3 × 0.3 = 1.39, and the factor 0 at the end returns it to scale 1.
    /// </summary>
    private static AnimationCurve lockerAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1.3f), new Keyframe(1f, 0f));

    /// <summary>
    /// Set in Awake, so the most recently awakened manager wins. DraggableField and
    /// GameCameraAnimator reach the bubble and the lock state through it.
    /// </summary>
    public static AssemblePageUIManager instance;
    
    public BubbleTip Bubble;
    public ShowPreview BehaviorShowPreview;
    public GameObject btnBackground;
    public UIToggle ButtonTimer;
    public UIToggle ButtonTimerLowDifficulty;
    public UIToggle btnLockField;
    public GameObject lockedIcon;
    public GameObject unlockedIcon;
    public UILabel lockedFieldLabel;
    
    public GameObject timerLabelField;
    public GameObject btnPreview;
    public UITexture btnPreviewTexture;
    public GameObject ToolbarHolder;
    public NativeShare NativeWatermarkShare;
    public AdsTimerControl adsTimerControl;
    
	[SerializeField] private GameObject loadingViewRoot;
    [SerializeField] private GameObject powerUpController;
    [SerializeField] private GameObject panelGameProgress;

    public bool isGameDurationLessFreeShowPreview
    {
        get { return Statistics.GetGameDuration() < 300; }
    }


    public bool isShowAdsLabel
    {
        get { return !AdsManager.IsOnlyNoAdsPurchased && !AdsManager.IsMyImages; }
    }

    /// <summary>
    /// GameCameraAnimator reads this to ignore double-tap zoom while the field is locked.
    /// </summary>
    public bool IsFieldLocked => btnLockField.value;

    /// <summary>
    /// Chooses whichever timer toggle initTimer makes visible, so callers act on the one the player
    /// actually sees.
    /// </summary>
    private UIToggle btnTimer => GameState.IsBigFieldEnabled ? ButtonTimer : ButtonTimerLowDifficulty;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        Bubble.gameObject.SetActive(false);
        UIManager.ShowGameLoadingView += showGameLoadingView;
        NativeShare.OnWaterMarkFinished += OnShareImage;
        FlurryLogger.TrackChangeStateGame();
        FlurryLogger.isCheckedReturnScene = false;

        Puzzle.OnGameStart += setPreviewTexture;
        Statistics.OnGameComplete += ShowCongratulationsView;
        UIEventListener.Get(btnPreview).onClick = onPreviewClick;
        // The toggle is chosen here, once, from the current big-field setting, so the click
        // handler stays on that toggle for this screen.
        UIEventListener.Get(btnTimer.gameObject).onClick = onTimerClick;

        initLockField();

        TrackTimeUntilMidnightForImageOfTheDay();
        initTimer();
    }

    private void initTimer()
    {
        // The big field shows the full timer, the lock button and the timer label, while the small
        // field shows only the low-difficulty timer toggle.
        ButtonTimer.gameObject.SetActive(GameState.IsBigFieldEnabled);
        btnLockField.gameObject.SetActive(GameState.IsBigFieldEnabled);
        timerLabelField.SetActive(GameState.IsBigFieldEnabled);
        ButtonTimerLowDifficulty.gameObject.SetActive(!GameState.IsBigFieldEnabled);
    }

    private void OnNoAdsPurchased(string productID)
    {
    }

    private void initLockField()
    {
        // Runs the toggle's own initialisation now, before its value and listeners are changed
        // below.
        btnLockField.Start();

        // This delegate must stay first in onChange, because the code below runs it through
        // First() to sync the visuals with the restored state.
        btnLockField.onChange.Add(new EventDelegate(() =>
        {
            var state = btnLockField.value;
            lockedIcon.SetActive(state);
            unlockedIcon.SetActive(!state);
            lockedFieldLabel.text = state ? LanguageManager.Instance.GetTextValue("Unlock_field") : LanguageManager.Instance.GetTextValue("Lock_field");
            Puzzle.Instance.GameCameraController.EnableDragField(!state);

            if (btnLockField.value)
            {
                var scale = TweenScale.Begin(lockedIcon, 0.5f, Vector3.one * 1.3f);
                scale.animationCurve = lockerAnimationCurve;
            }
            else
            {
                var scale = TweenScale.Begin(unlockedIcon, 0.5f, Vector3.one * 1.3f);
                scale.animationCurve = lockerAnimationCurve;
            }
        }));

        // The first delegate is run explicitly after the value is set, so the icons, label and
        // drag state match even if setting the value raised no change.
        btnLockField.value = getFieldLockedState();
        btnLockField.onChange.First().Execute();
        // The tip delegate is added only after the initial state is applied, so loading the screen
        // never pops a lock tip.
        btnLockField.onChange.Add(new EventDelegate(() =>
        {
            string text = "";
            if (btnLockField.value)
                text = LanguageManager.Instance.GetTextValue("Lock_Button_Tip");
            else
                text = LanguageManager.Instance.GetTextValue("Unlock_Button_Tip");
            Bubble.ShowBubbleTip(text);
        }));

        // Stored so that getFieldLockedState can restore the lock when the same game is resumed.
        Constants.IsLockedFieldOnStart = btnLockField.value;
    }

    private bool getFieldLockedState()
    {
        // A resumed game restores the saved lock state. A new game starts locked exactly when
        // Constants.PieceInTrayOnStart is set.
        if (!GameState.isStartedNewGame)
        {
            return Constants.IsLockedFieldOnStart;
        }
        return Constants.PieceInTrayOnStart;
    }

    private void setPreviewTexture()
    {
        // Unsubscribes itself, so the texture is taken only from the first game start after Start.
        Puzzle.OnGameStart -= setPreviewTexture;
        btnPreviewTexture.mainTexture = Puzzle.Instance.hint.GetTexture();
    }

    private void OnDestroy()
    {
        FlurryLogger.TrackChangeStateGame(true);

    }

    public void ShowCongratulationsView(CompleteGameEventArgs args)
    {

        // The in-game controls are hidden before the popup is pushed, so only the congratulations
        // view stays interactive.
        powerUpController.SetActive(false);
        panelGameProgress.SetActive(false);
        ToolbarHolder.SetActive(false);
        btnTimer.gameObject.SetActive(false);
        timerLabelField.SetActive(false);
        btnBackground.SetActive(false);


        var scaler = ToolbarHolder.transform.parent.GetComponent<UIWidget>();

        NavigationController.PushViewControllerPopUp(new CongratulationsViewController(args));
    }
    
    private void showGameLoadingView()
    {
        loadingViewRoot.SetActive(true);
        // Builds the loading view's draw calls now instead of at the next panel update, so the
        // view can appear before the work that follows it.
        NGUITools.ImmediatelyCreateDrawCalls(loadingViewRoot);
    }

    public void Dispose()
    {
		UIManager.ShowGameLoadingView -= showGameLoadingView;
		Puzzle.OnGameStart -= setPreviewTexture;
		Statistics.OnGameComplete -= ShowCongratulationsView;
        UIEventListener.Get(btnPreview).onClick = null;
        btnLockField.onChange.Clear();
        UIEventListener.Get(btnLockField.gameObject).onClick = null;
        NativeShare.OnWaterMarkFinished -= OnShareImage;
        DLC.PictureSet activePictureSet = DLC.Content.GetActivePictureSet();
        Statistics.OnTimerMinuteTick -= checkAvailableImageOfTheDay;
        // Refreshes availability only when the active set is an image-of-the-day set that is still
        // in its date frame while the last used picture's frame has ended.
        if (activePictureSet != null)
        {
            if (activePictureSet.IsImageOfTheDay && activePictureSet.DateFrame.IsActive && !GameState.LastUsedPicture.DateFrame.IsActive)
            {
                activePictureSet.UpdatePicturesAvailability();
            }
        }
    }

    public void TrackTimeUntilMidnightForImageOfTheDay()
    {
    }

    void checkAvailableImageOfTheDay()
    {
        // Returns while the current picture's date frame is still active, so nothing happens until
        // it expires.
        if (GameState.LastUsedPicture.DateFrame.IsActive)
            return;

        GameState.LastUsedPicture.PictureSet.UpdatePicturesAvailability();
        // Unsubscribes before showing the popup, so the expiry popup appears at most once per
        // subscription.
        Statistics.OnTimerMinuteTick -= checkAvailableImageOfTheDay;
        showPopUpImageOfTheDay();

    }

    private void showPopUpImageOfTheDay()
    {
        var popUpYesNoViewController = new Game.UI.PopUpYesNoViewController(Constants.TITLE_TIME_EXPIRED_IOTD, Constants.MSG_TIME_EXPIRED_IOTD);

        popUpYesNoViewController.onYesClick += Buy;
        // Both declining and closing the popup leave for the menu scene.
        popUpYesNoViewController.onNoClick += Exit;
        popUpYesNoViewController.onExitClick += Exit;

        NavigationController.PushViewControllerPopUp(popUpYesNoViewController);
    }

    void Exit()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("menu");
        UIManager.StartShowingAsyncOperationProgress(async);
    }

    void Buy()
    {
    }

    void OnImageOfTheDayPurchased(string productID)
    {

    }

    void onPreviewClick(GameObject sender)
    {
        BehaviorShowPreview.ChangeStatePreview();
    }

    void onTimerClick(GameObject sender)
    {
        string text;
        // The tip follows the toggle's value at the moment of the click, so it describes the state
        // the player just switched to.
        if (btnTimer.value)
            text = LanguageManager.Instance.GetTextValue("Timer_Unlock_Tip");
        else
            text = LanguageManager.Instance.GetTextValue("Timer_Lock_Tip");
        Bubble.ShowBubbleTip(text);
    }

    public void OnShareImage(bool finished)
    {
        // Once the game is finished, the controls are left as the completion view set them.
        if (Puzzle.Instance.IsGameFinished)
            return;

        // While sharing (finished is false), camera controls, the preview and the timer are turned
        // off. When sharing ends, the controls return to the value in Constants.ContolsIsActive
        // rather than simply true.
        Puzzle.Instance.GameCameraController.SetActiveControls(finished ? Constants.ContolsIsActive : false);
        BehaviorShowPreview.gameObject.SetActive(finished);
        btnTimer.gameObject.SetActive(finished);
    }

    public void InitTimersGameScene()
    {

    }

    public void ToggleFieldLockerState()
    {
        MusicPlayer.PlayFieldDrag();
        // Flipping the value raises the toggle's onChange delegates, which update the icons, the
        // label, camera dragging and the tip.
        btnLockField.value = !btnLockField.value;
        SetFieldLockerState(btnLockField.value);
    }

    public void SetFieldLockerState(bool isEnabled)
    {
        // Writes only when the requested state differs, so onChange runs only for a real change.
        if (btnLockField.value == isEnabled) return;
        btnLockField.value = isEnabled;
    }
}
