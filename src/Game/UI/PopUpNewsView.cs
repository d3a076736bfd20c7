/*
 * Holds the news popup's two buttons, fade tween, and Android and iOS variants.
 */
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;

namespace Game.UI
{
	public class PopUpNewsView : ViewBase 
	{
	    public GameObject       btnOverlay;
	    public GameObject       btnGet;
	    public TweenAlpha viewTweenAlpha;
		public GameObject android;
		public GameObject ios;
	}
}
