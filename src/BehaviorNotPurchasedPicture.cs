/*
 * Draws a lock overlay on a page whose picture is not owned yet. It shows either a locked state or
 * an open-now state with a countdown, and both of its buttons open the unlock pop-up. Init binds
 * the overlay to a page item that can be unlocked and shows the lock. MarkAsUnlocking then
 * attaches a timer control. When that countdown ends, or when the timer has already expired,
 * unlockPicture runs. unlockPicture grants the picture, cancels its notification, stops the first
 * unlock timer and calls Dispose, which tears the overlay down so the object can be reused.
 */
using System;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using Game.UI;
using Game.UI.PagesBuilder;
using Notification;
using UnityEngine;
using Utils.Timer;

public class BehaviorNotPurchasedPicture : MonoBehaviour
{
    public GameObject StateLock;
    public GameObject StateOpenNow;
    public GameObject BtnUnlock;
    public GameObject BtnBuy;
    public UILabel LabelTimer;

	private Picture picture;
    private string _singleID;
    private ICanUnlockingPageItem _pageItem;
    private UnlockPictureTimerControl _timerControl;
    /// <summary>
    /// Starts as AnotherUnlocking, so a fresh overlay shows the lock. Dispose restores this value.
    /// </summary>
    private UnlockingPictureState _unlockingState = UnlockingPictureState.AnotherUnlocking;

    public void Init(IMainPageItem item, Picture picture)
    {
        // Items that cannot be unlocked get no overlay. The method returns before activating the
        // object or wiring the buttons, so _singleID and picture stay unset.
        _pageItem = item as ICanUnlockingPageItem;

        if (_pageItem == null)
        {
            return;
        }

        _singleID = _pageItem.Picture.SingleID;
        gameObject.SetActive(true);

        UIEventListener.Get(BtnUnlock).onClick = OnBtnUnlockClick;
        UIEventListener.Get(BtnBuy).onClick = OnBtnBuyClick;

		// The price uses this picture argument, while the timer lookup uses the page item's
		// picture single ID.
		this.picture = picture;
        ChangeState();
    }

    public UnlockPictureTimer MarkAsUnlocking()
    {
        // Looks the timer up by the single ID stored in Init, so Init must have succeeded first.
        var timer = TimerManager.UnlockPictureTimerFinder.GetPictureUnlockTimer(_singleID);

        // An expired timer unlocks the picture at once and is stopped and reset. No timer control
        // is attached and the state is not changed.
        if (timer.Expired)
        {
            Debug.LogError("this is fucking timer expired");
            unlockPicture();
            timer.Stop();
            timer.Reset();
            return timer;
        }

        // The control is added as a component on this object and calls unlockPicture when its
        // countdown ends. Dispose removes it again.
        _timerControl = gameObject.AddComponent<UnlockPictureTimerControl>();
        _timerControl.SetTimer(timer);
        _timerControl.SetVisual(LabelTimer);
        _timerControl.Init(unlockPicture);

        _timerControl.UpdateTimer();

        _unlockingState = UnlockingPictureState.Unlocking;
        ChangeState();

        return timer;
    }

    public void BuyPicture()
    {
    }

    /// <summary>
    /// While unlocking, scales the cost by the share left of an 11-hour window; otherwise returns
    /// the full cost. Example: a cost of 100 with 5.5 hours left gives 0.5 and a price of 50. The
    /// int cast truncates, and any result of 0 or less becomes 1.
    /// </summary>
    private int getDynamicPrice()
    {
        if (_unlockingState == UnlockingPictureState.Unlocking)
        {
            var total = TimeSpan.FromHours(11);
            var remaining = _timerControl.Timer.ExpirationDate - System.DateTime.Now;
            var discount = remaining.TotalHours / total.TotalHours;
            var cost = (int)(picture.Cost * discount);
            return cost > 0 ? cost : 1;
        }
        return picture.Cost;
    }

    public void Dispose()
    {
        gameObject.SetActive(false);
        UIEventListener.Get(BtnUnlock).onClick = null;
        UIEventListener.Get(BtnBuy).onClick = null;
        if(_timerControl != null)
        {
            _timerControl.Dispose();
            Destroy(_timerControl);
            _timerControl = null;
        }
        // Resets the state so a reused overlay shows the lock again.
        _unlockingState = UnlockingPictureState.AnotherUnlocking;
    }

    private void onPicturePurchased(string purchaseId)
    {
        // Acts only on a purchase of the picture held by the first unlock timer; other ids are
        // ignored.
        if (purchaseId != TimerManager.UnlockPictureTimerFirst.UnlockingPictureSingleId)
            return;

        unlockPicture();
    }

    private void unlockPicture()
    {
        Debug.LogError("sosat lezhat");
        _pageItem.Picture.Give();
        // The notification to cancel is identified by the first timer's expiration date.
        NotificationHelper.CancelNotification(TimerManager.UnlockPictureTimerFirst.ExpirationDate, 6, Constants.MSG_NOTIFICATION_UNLOCK_PICTURE, true, "notification");
        TimerManager.UnlockPictureTimerFirst.Stop();
        Dispose();
    }

    private void OnBtnUnlockClick(GameObject sender)
    {
        // Passes the current dynamic price and whether a countdown is running.
        NavigationController.PushViewControllerPopUp(new UnlockPictureViewController(_pageItem, getDynamicPrice(), _unlockingState == UnlockingPictureState.Unlocking));
    }

    private void OnBtnBuyClick(GameObject sender)
    {
        // Both buttons open the same unlock pop-up.
        OnBtnUnlockClick(sender);
    }

    private void ChangeState()
    {
        switch (_unlockingState)
        {
            case UnlockingPictureState.CanUnlock:
            case UnlockingPictureState.AnotherUnlocking:
                StateLock.SetActive(true);
                StateOpenNow.SetActive(false);
                break;
            case UnlockingPictureState.Unlocking:
                StateLock.SetActive(false);
                StateOpenNow.SetActive(true);
                break;
            default:
                // Thrown for any enum value not listed above.
                throw new ArgumentOutOfRangeException();
        }
    }
}
