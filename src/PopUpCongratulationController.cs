/*
 * Reward popup that shows an amount and fades out when OK, close, overlay or back is used. After
 * the fade, the caller's callback runs if one was given. Otherwise the view is only marked as
 * quick-popped, and this class itself does not pop the navigation controller.
 */
using UnityEngine;
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared;

public class PopUpCongratulationController : ViewControllerBase
{

	private PopUpCongratulationView  popUpView;
    private System.Action onOkCallback;

    public PopUpCongratulationController(int CountMoney, System.Action OnOkCallback = null) : base(typeof(Game.UI.PopUpOKViewViewController))
	{
        viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.POP_UP_CONGRATULATION));
		popUpView = viewObject.GetComponent<PopUpCongratulationView>();
        // The amount is shown as its plain integer text; for example, 150 becomes "150".
        popUpView.CountMoney.text = CountMoney.ToString();
        onOkCallback = OnOkCallback;
	}
	
	public override void PrepareViewBeforeShow() 
	{
		base.PrepareViewBeforeShow();
		
		UIEventListener.Get(popUpView.btnOk).onClick = OnOkClick;
		UIEventListener.Get(popUpView.btnOverlay).onClick = OnOverlayClick;
		UIEventListener.Get(popUpView.btnClose).onClick = OnCloseClick;
	}

    public override void OnViewConstructed()
    {
        popUpView.viewTweenAlpha.PlayForward();
    }

	public override void PrepareViewBeforeHide()
	{
		base.PrepareViewBeforeHide();
		
		UIEventListener.Get(popUpView.btnOk).onClick = null;
		UIEventListener.Get(popUpView.btnOverlay).onClick = null;
		UIEventListener.Get(popUpView.btnClose).onClick = null;
	}
	
	public override void HandleBackAction() 
	{
		base.HandleBackAction();
		PopView();
	}

	protected override void PopView()
	{
		// Once PopViewCalled is set, repeated taps during the fade do nothing.
		if (PopViewCalled)
			return;
		
		base.PopView();
		
		popUpView.viewTweenAlpha.SetOnFinished(new EventDelegate(onTweenFinished));
		popUpView.viewTweenAlpha.PlayReverse ();	
	}
	
	private void onTweenFinished()
	{
        if (onOkCallback != null)
            onOkCallback.CallActionIfNotNull();
        else
            DeleteViewFromScene();
	}

	public override void DisposeView()
	{
		// Clearing the finish list stops a late tween end from calling into a disposed controller.
		popUpView.viewTweenAlpha.onFinished.Clear();
        onOkCallback = null;
		base.DisposeView();
	}
	
	
	
	private void OnOkClick(GameObject go)
	{
		PopView();
	}

	private void OnCloseClick(GameObject go)
	{
		CloseBtnEvent();
	}
	
	private void OnOverlayClick(GameObject go)
	{
		CloseBtnEvent();
	}
	
	private void CloseBtnEvent()
	{
		// Close and overlay take the same path as OK, so the callback also runs after dismissal.
		PopView();
	}

	private void DeleteViewFromScene()
	{
		MarkViewAsQuickPopped();
	}
}
