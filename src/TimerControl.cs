/*
 * Shows a countdown in one of three panels: no internet, running timer or expired. Init sets up
 * the strategy and timer. After that, LateUpdate calls UpdateState every half second. UpdateState
 * refreshes the label while the timer is active, then asks the strategy for the next TIMER_STATE
 * and switches panels only when it changes. When the timer is found expired, it is stopped and the
 * stop callback fires. Subclasses replace the strategy, the state-to-panel mapping or the
 * formatting through the virtual members.
 */
using System;
using UnityEngine;
using Utils;
using Utils.Timer;

public class TimerControl : MonoBehaviour
{
    public UILabel labelTimer;
    public UILabel labelColon;

    public GameObject StateNoInternet;
    public GameObject StateTimer;
    public GameObject StateTimerExpired;

    [HideInInspector]
    public TIMER_STATE State;
    /// <summary>
    /// Called when the timer is found expired; Dispose clears it.
    /// </summary>
    public Action _stopTimer;
    
    private float _time;
    private bool _isInit;
    private bool _isDisplayTime;
    private bool _isWithColon = true;

    /// <summary>
    /// Seconds between state checks. Each DisplayTime also flips the colon, so the colon blinks at
    /// this rate.
    /// </summary>
    private float _timeUpdate = 0.5f;

    protected virtual ITimer timer { get; set; }
    protected AbstractStrategy Strategy { get; set; }
    public ITimer Timer { get { return timer; } }
    
    public virtual void Init(Action stopTimer = null)
    {
        SetStrategy();
        _stopTimer = stopTimer;
        _isDisplayTime = labelTimer != null;
        _isInit = true;

        UpdateState();
    }

    /// <summary>
    /// The timer is assigned before Init so the first UpdateState already sees it.
    /// </summary>
    public virtual void Init(Action stopTimer, ITimer newTimer)
    {
        timer = newTimer;
        Init(stopTimer);
    }

    public virtual void Init(ITimer newTimer)
    {
        timer = newTimer;
        Init();
    }

    void LateUpdate()
    {
        if (_isInit)
        {
            _time += Time.deltaTime;
            // Only UpdateTimer resets _time to 0, and only in the active state.
            if (_time > _timeUpdate)
            {
                UpdateState();
            }
        }
    }

    public virtual void UpdateTimer()
    {
        if (State == TIMER_STATE.TIMER_ACTIVE)
        {
            if (!timer.Expired)
            {
                if (_isDisplayTime)
                {
                    DisplayTime();
                }
            }
            else
            {
                timer.Stop();
                _stopTimer.CallActionIfNotNull();
            }

            _time = 0;
        }

    }       

    public virtual void UpdateState()
    {
        // The display is refreshed before the state check, so an expiry is stopped and reported
        // before the strategy chooses the next state.
        if(State == TIMER_STATE.TIMER_ACTIVE)
        {
            UpdateTimer();
        }
        try
        {
            var newState = Strategy.NextState(timer);
            if (newState != State)
            {
                State = newState;
                UpdateStateGO();
            }
        }
        catch (NullReferenceException)
        {
            return;
        }
    }

    protected virtual void UpdateStateGO()
    {
        bool isNeedTimer = false;
        bool isInternetAvailable = false;
        switch (State)
        {
            case TIMER_STATE.NOT_INTERNET:
                isInternetAvailable = false;
                isNeedTimer = false;
                break;

            case TIMER_STATE.TIMER_ACTIVE:
                isInternetAvailable = true;
                isNeedTimer = true;
                break;

            case TIMER_STATE.TIMER_EXPIRED:
                isInternetAvailable = true;
                isNeedTimer = false;
                break;
            default:
                isInternetAvailable = true;
                isNeedTimer = false;
                break;
        }

        ChangeState(isNeedTimer, isInternetAvailable);
    }

    protected virtual void ChangeState(bool isNeedTimer, bool isInternetAvailable)
    {
        // Exactly one panel is active; no-internet wins regardless of isNeedTimer.
        StateTimerExpired.SetActive(!isNeedTimer && isInternetAvailable);
        StateTimer.SetActive(isNeedTimer && isInternetAvailable);
        StateNoInternet.SetActive(!isInternetAvailable);
    }

    protected virtual void SetStrategy()
    {
        Strategy = new LocalStrategy();
    }

    void DisplayTime()
    {
        _isWithColon = !_isWithColon;

        // Remaining time is ExpirationDate minus Now.
        labelTimer.text = formatTimer(timer.ExpirationDate - timer.Now);
        if (labelColon != null)
        {
            labelColon.text = _isWithColon ? ":" : " ";
        }
    }

    public virtual string formatTimer(TimeSpan timeSpan)
    {
        // Shows hours and minutes when the total whole hours are nonzero, otherwise minutes and seconds:
        // 1:05:30 gives "01 05" and 0:03:07 gives "03 07".
        return (int)timeSpan.TotalHours != 0 ? _formatTimer((int)timeSpan.TotalHours, timeSpan.Minutes) : _formatTimer(timeSpan.Minutes, timeSpan.Seconds);
    }

    public virtual string _formatTimer(int first, int second)
    {
        // Negative parts, as in a span past expiry, print as 99: minus 30 seconds gives "00 99".
        first = first >= 0 ? first : 99;
        second = second >= 0 ? second : 99;
        return string.Format("{0:00} {1:00}", first, second);
    }


    public virtual void Dispose()
    {
        _stopTimer = null;
    }
}
