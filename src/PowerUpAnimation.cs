/*
 * Plays the handout of a number of power-ups: a height pulse, then a stream of FlyIconMagnet icons
 * flying to a target sprite. Meanwhile one label counts the remaining items down and another
 * counts the arrived items up. When the height tween ends, Update starts spawning icons, and a
 * fade tween follows the last spawn. The object destroys itself when the last icon lands.
 */
using UnityEngine;

public class PowerUpAnimation : MonoBehaviour
{
    public TweenHeight tweenHeight;
    public TweenAlpha tweenAlpha;
    public UILabel labelStartCount;
    public UISprite icon;
    public Transform targetWidget;
    public UILabel labelEndCount;
    public UILabel AnimationPowerUpLabel;
    public UILabel PowerUpLabel;

    private bool _isActiveFly;
    private float _time = 0;
    private int _countStart;
    private int _countEnd;
    private int _generalCount;
    private UISprite _widgetTarget;
    /// <summary>
    /// Seconds between spawns; StartFlyPowerUp overwrites this value.
    /// </summary>
    private float _periodBetweenStartsFlyIcon = 0.05f;

    public void StartAnimation(int count, UISprite widgetTarget, string powerUpName)
    {
        AnimationPowerUpLabel.text = PowerUpLabel.text = powerUpName;

        _widgetTarget = widgetTarget;
        _generalCount = count;       
        icon.spriteName = widgetTarget.spriteName;
        targetWidget.transform.position = widgetTarget.transform.position;

        labelStartCount.text = _generalCount.ToString();
        labelEndCount.text = _countEnd.ToString();

        // The pulse targets 1.4 times the start height, e.g. from 100 to 140.
        tweenHeight.to = (int)(tweenHeight.from * 1.4f);
        tweenHeight.onFinished.Add(new EventDelegate(StartFlyPowerUp));

        StartTween(tweenHeight);
    }

    void StartFlyPowerUp()
    {
        _isActiveFly = true;
        _countStart = _generalCount;
        // Spreads the spawns over about two seconds: 10 items give one every 0.2 s. With 0 items,
        // float division gives infinity and Update goes straight to the fade.
        _periodBetweenStartsFlyIcon = 2f / _countStart;
    }

    private void CreateFlyPowerUp()
    {
        var newFlyIcon = NGUITools.AddChild(gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.FLY_ICON_POWER_UP));
        var flyIconMagnet = newFlyIcon.GetComponent<FlyIconMagnet>();
        // OnCounter runs as each icon reaches the target.
        flyIconMagnet.InitPowerUps(icon, _widgetTarget, OnCounter);
    }

    private void OnDestroy()
    {
        if(tweenHeight != null)
            tweenHeight.onFinished.Clear();
    }

    void Update()
    {
        if (_isActiveFly)
        {
            _time += Time.deltaTime;
            // At most one icon spawns per frame, so a period shorter than a frame stretches the
            // total time.
            if (_countStart != 0 && _time > _periodBetweenStartsFlyIcon)
            {
                CreateFlyPowerUp();
                _countStart--;
                labelStartCount.text = _countStart.ToString();
                _time = 0;
            }
            else if (_countStart <= 0)
            {
                _isActiveFly = false;
                StartTween(tweenAlpha);
            }

        }
    }
  
    private void OnCounter()
    {
        _countEnd++;
        labelEndCount.text = _countEnd.ToString();

        // Only the arrival of the last of count icons removes this object.
        if (_countEnd == _generalCount)
        {
            NGUITools.Destroy(gameObject);
        }
        
    }

    private void StartTween(UITweener tween)
    {
        tween.tweenFactor = 0;
        tween.PlayForward();
    }
}
