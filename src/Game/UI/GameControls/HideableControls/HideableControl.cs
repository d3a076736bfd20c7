/*
 * Implements one slide-out control panel whose TweenPosition moves it open and shut, with a tween
 * factor above zero treated as open. The manager passed to Init receives button clicks and
 * horizontal swipes, so every panel it holds moves together. Show and Hide call Toggle only from
 * the opposite state, so repeated calls do nothing. The arrow sprite and the AnimControls
 * animation are updated from the tween factor each time the panel is toggled.
 */
using UnityEngine;

namespace Game.UI.GameControls.HideableControls
{
	public class HideableControl : MonoBehaviour, IHideableControl
	{
		public bool InvertedControl;

		public bool IsAnimating
		{
			get { return _tweenPosition.isActiveAndEnabled; }
		}

		public void Init(IHideableControlManager hideableControls)
		{
			_hideableControls = hideableControls;
			_animControls = _buttonColor.GetComponent<AnimControls>();
			_scaler = _swipeWidget.GetComponent<UpdateZoomControlsTweenPosition>();
			// The starting visibility comes from the big-field state and the global controls flag.
			SetActive(GameState.IsBigFieldEnabled && Constants.ContolsIsActive);
		}

		public void Toggle()
		{
			PlayAnimation();

			// The scaler's tween is refreshed only when the panel is fully closed, before it
			// opens.
			if (_tweenPosition.tweenFactor <= 0f)
			{
				_scaler.UpdateTween(_tweenPosition);
			}

			_tweenPosition.Toggle();
			updateSprite();
		}

		public void Show()
		{
			if (_tweenPosition.tweenFactor <= 0f)
				Toggle();
		}

		public void Hide()
		{
			if (_tweenPosition.tweenFactor > 0f)
				Toggle();
		}

		private void updateSprite()
		{
			// InvertedControl reverses which tween state shows the flipped arrow, for panels that
			// slide in from the opposite side.
			if (InvertedControl)
				_spriteArrow.flip = _tweenPosition.tweenFactor > 0f ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Horizontally;
			else
				_spriteArrow.flip = _tweenPosition.tweenFactor > 0f ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;
		}


		public void AnyControlCalled()
		{
			_hideableControls.AnyControlWasCalled();
		}

		public void Dispose()
		{
			// Dispose removes the click and drag listeners that OnEnable added.
			OnDisable();
		}

		private void Awake()
		{
			_tweenPosition = GetComponentInChildren<TweenPosition>();
			_buttonColor.transform.GetChild(0).GetComponent<UISprite>();
		}

		private void OnEnable()
		{
			UIEventListener.Get(_buttonColor).onClick += onButtonClick;
			UIEventListener.Get(_swipeWidget).onDrag += onDrag;
			UIEventListener.Get(_buttonColor).onDrag += onDrag;
		}

		private void OnDisable()
		{
			UIEventListener.Get(_buttonColor).onClick -= onButtonClick;
			UIEventListener.Get(_buttonColor).onDrag -= onDrag;
			UIEventListener.Get(_swipeWidget).onDrag -= onDrag;
		}

		private void onButtonClick(GameObject go)
		{
			_hideableControls.ToggleControls();
		}

		private void onDrag(GameObject go, Vector2 delta)
		{
			// Drags are ignored while a puzzle piece is held and when there is no horizontal
			// movement.
			if (Draggable.IsAnyPiecePicked || delta.x == 0)
				return;

			// Negating the delta on inverted panels makes a swipe toward the panel's own edge hide
			// it.
			delta = InvertedControl ? -delta : delta;

			if (delta.x < 0)
				_hideableControls.HideControls();
			else
				_hideableControls.ShowControls();
		}

		/// <summary>
		/// The animation plays or stops based on the tween state before Toggle flips it.
		/// </summary>
		public void PlayAnimation()
		{
			if (_tweenPosition.tweenFactor > 0f)
			{
				_animControls.PlayAnimation();
			}
			else
			{
				_animControls.StopAnimation();
			}
		}

		public void SetActive(bool isActive)
		{
			// IsActive is kept separately from the object's active state; Attach methods elsewhere
			// read it.
			IsActive = isActive;
			gameObject.SetActive(IsActive);
		}

		public bool IsActive
		{
			get { return _isActive; }
			set { _isActive = value; }
		}

		private TweenPosition _tweenPosition;
		[SerializeField] private GameObject _buttonColor;
		[SerializeField] private GameObject _swipeWidget;
		[SerializeField] private UISprite _spriteArrow;
		[SerializeField] private TweenPosition _animFirstClose;
		private UpdateZoomControlsTweenPosition _scaler;
		private AnimControls _animControls;
		private bool _isActive;
		private IHideableControlManager _hideableControls;
	}
}
