/*
 * View for the coin animation, holding the start widget, the end sprite, the closing scale tween
 * and the overlay button. The properties look up the start widget's position, height, alpha and
 * scale tweens on first access and cache them.
 */
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI
{
	public class MoneyAnimationView : ViewBase
	{
		public UIWidget start;
		public UISprite end;
		public TweenScale tweenScale;
		public GameObject btnOverlay;


		private TweenPosition _tweenPosition;
		private TweenHeight _tweenHeight;
		private TweenAlpha _tweenAlpha;
		private TweenScale _tweenScale;

		public TweenPosition MoverSpaun
		{
			get
			{
				if (_tweenPosition == null)
				{
					_tweenPosition = start.GetComponent<TweenPosition>();
				}
				return _tweenPosition;
			}
		}

		public TweenHeight ResizerSpaun
		{
			get
			{
				if (_tweenHeight == null)
				{
					_tweenHeight = start.GetComponent<TweenHeight>();
				}
				return _tweenHeight;
			}
		}

		public TweenAlpha Alpha
		{
			get
			{
				if (_tweenAlpha == null)
				{
					_tweenAlpha = start.GetComponent<TweenAlpha>();
				}
				return _tweenAlpha;
			}
		}

		/// <summary>
		/// This is the start widget's TweenScale, not the public tweenScale field that plays at the
		/// end.
		/// </summary>
		public TweenScale Rescaller
		{
			get
			{
				if (_tweenScale == null)
				{
					_tweenScale = start.GetComponent<TweenScale>();
				}
				return _tweenScale;
			}
		}
	}
}
