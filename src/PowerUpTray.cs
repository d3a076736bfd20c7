/*
 * Slides the power-up tray between its placed position and a raised position sized for
 * powerUpsCount entries, toggled by clicks on the power-up button.
 */
using UnityEngine;

public class PowerUpTray : MonoBehaviour
{
    [SerializeField]
    private GameObject btnPowerUp;

    private TweenPosition _tweenPosition;

    [SerializeField]
    private int powerUpsCount = 3;
    [SerializeField]
    private float tweenDuration = 0.3f;
    [SerializeField]
    private float powerUpsHeight = 160f;
    [SerializeField]
    private float intervalBetweenPowerups = 14f;
    [SerializeField]
    private float startPosition = -100;

    private void Awake()
    {
        _tweenPosition = GetComponent<TweenPosition>();
        _tweenPosition.duration = tweenDuration;
        // The from value keeps the tray's current x and y, with z set to 0.
        _tweenPosition.from = new Vector3(_tweenPosition.cachedTransform.localPosition.x,
            _tweenPosition.cachedTransform.localPosition.y);
        // With the defaults, -100 + 3 × 160 + 3 × 14 gives a target y of 422.
        _tweenPosition.to = new Vector3(_tweenPosition.cachedTransform.localPosition.x,
			startPosition + powerUpsCount * powerUpsHeight + powerUpsCount * intervalBetweenPowerups);
    }

    private void OnEnable()
    {
        // Assigning the delegate with = replaces any other click handler on the button, and
        // OnDisable clears it.
        UIEventListener.Get(btnPowerUp).onClick = onPowerUpClick;
    }

    private void OnDisable()
    {
        UIEventListener.Get(btnPowerUp).onClick = null;
    }

    public void ClosePowerUpTray()
    {
        // The tray is reversed only when it is not already fully closed.
        if (_tweenPosition.tweenFactor > 0f)
            _tweenPosition.PlayReverse();
    }

    private void onPowerUpClick(GameObject go)
    {
		_tweenPosition.Toggle();
    }
}
