/*
 * Holds the OK popup's title and message labels, the OK button and its label, the close and
 * overlay targets, and the fade tween.
 */
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI
{
	public class PopUpOKView : ViewBase 
	{
	    public UILabel          labelTitleMsg;
	    public UILabel          labelMsg;
	    public GameObject       btnOk;
        public UILabel btnOkLabel;
	    public GameObject       btnClose;
	    public GameObject       btnOverlay;
	    public TweenAlpha viewTweenAlpha;
	}
}
