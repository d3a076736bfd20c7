/*
 * Holds the daily-puzzle prompt's yes button, overlay and fade tween.
 */
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI
{
	public class PopUpIOTDView : ViewBase 
	{
	    public GameObject           btnYes;
	    public GameObject           overlay;
	    public TweenAlpha viewTweenAlpha;
	}
}
