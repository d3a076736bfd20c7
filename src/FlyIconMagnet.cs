/*
 * Moves one icon sprite in world space from a start widget to a target sprite. Over 0.5 seconds
 * its height also changes from the start's height to the target's. After spawning the icon, a
 * caller runs InitPowerUps or InitMoney once. When the position tween finishes, the stop callback
 * runs and the icon destroys itself.
 */
using System;
using UnityEngine;

public class FlyIconMagnet : MonoBehaviour
{
    private const float TweenDuration = 0.5f;
    public TweenPosition tweenPosition;
    public TweenHeight tweenHeight;
    private Action _stop;
    private UISprite _icon;

    public void InitPowerUps(UIWidget start, UISprite end, Action stop)
    {
        Init(start, end, stop);
        tweenHeight.from = start.height;
        tweenHeight.to = end.height;

        StartTween(tweenPosition);
        StartTween(tweenHeight);
    }

    public void InitMoney(UIWidget start, UISprite end, Action stop)
    {
        Init(start, end, stop);

        tweenHeight.from = start.height;
        tweenHeight.to = end.height;

        StartTween(tweenPosition);
        StartTween(tweenHeight);
    }

    /// <summary>
    /// Shared setup copies the target's sprite name. It subscribes OnEndPoint to the position
    /// tween, so that tween, not the height tween, decides when the flight ends.
    /// </summary>
    private void Init(UIWidget start, UISprite end, Action stop)
    {
        _icon = GetComponent<UISprite>();
        _icon.height = start.height;
        _icon.spriteName = end.spriteName;

        _stop = stop;

        tweenHeight.duration = TweenDuration;

        tweenPosition.worldSpace = true;

        tweenPosition.from = start.transform.position;
        tweenPosition.to = end.transform.position;
        tweenPosition.duration = TweenDuration;

        tweenPosition.onFinished.Add(new EventDelegate(OnEndPoint));
    }

    private void StartTween(UITweener tween)
    {
        // Resetting the factor to 0 makes PlayForward start from the beginning even if the tween
        // had already run.
        tween.tweenFactor = 0;
        tween.PlayForward();
    }

    void OnEndPoint()
    {
        _stop.CallActionIfNotNull();
        NGUITools.Destroy(gameObject);
    }

    void OnDestroy()
    {
        _stop = null;
        tweenPosition.onFinished.Clear();
    }
}
