/*
 * Field container for the single-picture popup, read by PreviewPictureViewController: image,
 * loading indicator, fade tween, overlay and buttons.
 */
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI {
	public class PreviewPictureView : ViewBase {

	    public UITexture uiTexture;
	    
	    public GameObject loading;

		[Header("View")]
		public TweenAlpha viewTweenAlpha;
		
		public GameObject overlay;

		[Header("Buttons")]
		public GameObject btnClose;
		public GameObject btnLoupe;
		public GameObject btnBuy;
		public UILabel labelPicturePrice;
	}
}
