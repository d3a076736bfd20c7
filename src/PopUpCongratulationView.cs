/*
 * Holds the reward popup's close, overlay and OK targets, the amount label and the fade tween.
 */
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;

public class PopUpCongratulationView : ViewBase 
{
	public GameObject btnClose;
	public GameObject btnOverlay;
	public GameObject btnOk;
    public UILabel CountMoney;
	public TweenAlpha viewTweenAlpha;
}
