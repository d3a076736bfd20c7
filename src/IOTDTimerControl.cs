/*
 * A timer control wired to TimerManager.IotdTimer that uses a ServerStrategy. Init activates the
 * shared timer and records which optional state objects exist before base initialisation runs.
 * ChangeState then shows the no-internet object when offline, the running timer when one is needed
 * and the network is available, and the expired object when no timer is needed while online.
 */
using System;
using Utils;
using Utils.Timer;

public class IOTDTimerControl : TimerControl
{
    private bool _isExistNoInternetGO = false;
    private bool _isExistStateExpired = false;

    protected override ITimer timer
    {
        get { return TimerManager.IotdTimer; }
    }

    public override void Init(Action stopTimer = null)
    {
        // The no-internet and expired objects are optional, so their presence is cached here and
        // ChangeState skips whichever is missing.
        _isExistNoInternetGO = StateNoInternet != null;
        _isExistStateExpired = StateTimerExpired != null;
        TimerManager.IotdTimer.Activate(true);
        base.Init(stopTimer);
    }

    protected override void ChangeState(bool isNeedTimer, bool isInternetAvailable)
    {
        if (_isExistNoInternetGO)
            StateNoInternet.SetActive(!isInternetAvailable);
        StateTimer.SetActive(isNeedTimer && isInternetAvailable);
        if (_isExistStateExpired)
            StateTimerExpired.SetActive(!isNeedTimer && isInternetAvailable);
    }

    protected override void SetStrategy()
    {
        Strategy = new ServerStrategy();
    }
}
