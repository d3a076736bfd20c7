/*
 * Holds the pause screen's widgets: share button, overlay, piece count and rotation labels, a
 * share icon per platform and a fade tween.
 */
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Engine.UI.Controls;
using UnityEngine;

namespace Game.UI
{
	public class GamePausedView : ViewBase
	{
		public ClickableControl btnShareImage;
		public GameObject btnOverlay;
		public UILabel labelCountPieces;
		public UILabel labelRottationOff;
		public UILabel labelRotationOn;
		public GameObject iconSharingAndroid;
		public GameObject iconSharingIos;
		public TweenAlpha viewTweenAlpha;
	}
}
