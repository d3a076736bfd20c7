/*
 * Modal yes/no pop-up. A click on yes or no records which callback to run and starts closing; the
 * alpha tween plays in reverse, and the recorded callback runs only after it finishes. Back, the
 * close button and the overlay all count as exit unless IsMustChoose is set, in which case they do
 * nothing and the close button is hidden.
 */
namespace Game.UI
{
  using System;
  using Assets.Scripts.Shared.Engine.UI;
  using SmartLocalization;
  using UnityEngine;

  public class PopUpYesNoView : ViewBase
  {
    public GameObject btnYes;

    public GameObject btnNo;

    public GameObject overlay;

    public GameObject btnClose;

    public UILabel labelTitleMsg;

    public UILabel labelMsg;

    public TweenAlpha viewTweenAlpha;
  }

  public class PopUpYesNoViewController : ViewControllerBase
  {
    private PopUpYesNoView popUpView;

    public Action onYesClick;

    public Action onNoClick;

    public Action onExitClick;

    /// <summary>
    /// Must be set before the view is constructed, because OnViewConstructed reads it to show or
    /// hide the close button.
    /// </summary>
    public bool IsMustChoose;

    /// <summary>
    /// The callback chosen by the latest click, run by onTweenFinished after the fade-out.
    /// </summary>
    private Action selectedAction;

    public PopUpYesNoViewController(string titleMsg, string msg) : base(typeof(PopUpYesNoViewController))
    {
      // GetPrefabKey is virtual, so a subclass chooses the prefab before its own constructor body
      // runs.
      this.viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(this.GetPrefabKey()));
      this.popUpView = this.viewObject.GetComponent<PopUpYesNoView>();

      this.popUpView.labelTitleMsg.text = titleMsg;
      this.popUpView.labelMsg.text = msg;
    }

    public virtual string YesButtonText
    {
      set
      {
        this.popUpView.btnYes.GetComponentInChildren<UILabel>().text = value;
      }
    }

    public virtual string NoButtonText
    {
      set
      {
        this.popUpView.btnNo.GetComponentInChildren<UILabel>().text = value;
      }
    }

    protected virtual PrefabsManager.PREFABS_FEATURES GetPrefabKey()
    {
      return PrefabsManager.PREFABS_FEATURES.POP_UP_YES_NO_VIEW;
    }

    #region IViewController

    public override void HandleBackAction()
    {
      if (!this.IsMustChoose)
      {
        base.HandleBackAction();
        // Exit runs onExitClick, or onNoClick when no exit callback is set.
        this.selectedAction = this.CallExit;
        this.PopView();
      }
    }

    public override void PrepareViewBeforeShow()
    {
      base.PrepareViewBeforeShow();

      // Handlers are assigned, not added, so repeated shows never stack them; hiding sets them
      // back to null.
      UIEventListener.Get(this.popUpView.btnYes).onClick = this.OnYesClick;
      UIEventListener.Get(this.popUpView.btnNo).onClick = this.OnNoClick;
      UIEventListener.Get(this.popUpView.overlay).onClick = this.OnOverlayClick;
      UIEventListener.Get(this.popUpView.btnClose).onClick = this.OnCloseClick;
    }

    public override void PrepareViewBeforeHide()
    {
      base.PrepareViewBeforeHide();

      UIEventListener.Get(this.popUpView.btnYes).onClick = null;
      UIEventListener.Get(this.popUpView.btnNo).onClick = null;
      UIEventListener.Get(this.popUpView.overlay).onClick = null;
      UIEventListener.Get(this.popUpView.btnClose).onClick = null;
    }

    public override void OnViewConstructed()
    {
      base.OnViewConstructed();
      this.popUpView.btnClose.SetActive(!this.IsMustChoose);
      this.popUpView.viewTweenAlpha.PlayForward();
      // Missing yes or no callbacks are only logged; the pop-up still shows.
      if (this.onYesClick == null || this.onNoClick == null)
      {
        Debug.LogError("View error!!!! onYesClick or onNoClick action is null");
      }
    }

    protected override void PopView()
    {
      // Only the first call starts the fade; a click during the fade still replaces selectedAction
      // before it reaches this check.
      if (this.PopViewCalled)
      {
        return;
      }

      base.PopView();
      // SetOnFinished replaces any earlier finish handler, so only onTweenFinished runs.
      this.popUpView.viewTweenAlpha.SetOnFinished(new EventDelegate(this.onTweenFinished));
      this.popUpView.viewTweenAlpha.PlayReverse();
    }

    private void onTweenFinished()
    {
      this.CallAction(this.selectedAction);
    }

    public override void DisposeView()
    {
      this.popUpView.viewTweenAlpha.onFinished.Clear();

      this.selectedAction = null;
      this.onYesClick = null;
      this.onNoClick = null;
      this.onExitClick = null;

      base.DisposeView();
    }

    #endregion

    private void OnYesClick(GameObject go)
    {
      this.selectedAction = this.onYesClick;
      this.PopView();
    }

    private void OnNoClick(GameObject go)
    {
      this.selectedAction = this.onNoClick;
      this.PopView();
    }

    private void OnCloseClick(GameObject go)
    {
      this.HandleBackAction();
    }

    private void OnOverlayClick(GameObject go)
    {
      this.HandleBackAction();
    }

    private void CallExit()
    {
      this.CallAction(this.onExitClick != null ? this.onExitClick : this.onNoClick);
    }
    
    /// <summary>
    /// A null callback is skipped without error.
    /// </summary>
    private void CallAction(Action action)
    {
      if (action != null)
      {
        action.Invoke();
      }
    }
  }
}
