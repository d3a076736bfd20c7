/*
 * Controls the shared photos screen. The constructor builds the view from its prefab, and on
 * creation the photo builder is filled from the posted photo list. On construction all of the
 * player's shared photos are requested, with the builder's UpdateTable as callback, and the view
 * fades in. Closing or going back plays the fade in reverse and pops the controller only when that
 * tween finishes.
 */
using UnityEngine;

using Assets.Scripts.Shared.Engine.UI;
using Game.UI;

public class SocialPhotosViewController : ViewControllerBase
{
    SocialPhotosView _socialPhotosView;

    public SocialPhotosViewController() : base(typeof(SocialPhotosViewController))
    {
        viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.SOCIAL_PHOTOS_VIEW));
        _socialPhotosView = viewObject.GetComponent<SocialPhotosView>();
    }

	// Callbacks
	public override void OnViewCreation()
    {
        base.OnViewCreation();
		
        _socialPhotosView.sharedPhotoBuilder.Init(PostingPhotoManager.Instance.ListPostedPhoto, true, PlaySharedPhoto);
	}

    public override void HandleBackAction()
    {
        base.HandleBackAction();
        PopView();
    }

    protected override void PopView()
    {
        // A second back or close press returns here, so the finish handler is not added twice.
        if (PopViewCalled)
        {
            return;
        }
        
        base.PopView();
        
        _socialPhotosView.viewTweenAlpha.onFinished.Add(new EventDelegate(onViewPoppedAnimated));
       
        _socialPhotosView.viewTweenAlpha.PlayReverse();
    }

    void onViewPoppedAnimated()
    {
        NavigationController.PopViewController();
    }

    public override void PrepareViewBeforeShow()
    {
        base.PrepareViewBeforeShow();

        UIEventListener.Get(_socialPhotosView.btnClose).onClick = onCloseClick;
    }
    public override void PrepareViewBeforeHide()
    {
        base.PrepareViewBeforeHide();
        
        UIEventListener.Get(_socialPhotosView.btnClose).onClick = null;
    }
    public override void OnViewConstructed()
    {
        base.OnViewConstructed();
        
        PostingPhotoManager.Instance.GetAllMySharingPhotos(_socialPhotosView.sharedPhotoBuilder.UpdateTable);
        _socialPhotosView.ViewTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SharedPhotos") + ": " + PostingPhotoManager.Instance.ListPostedPhoto.Count;

        _socialPhotosView.viewTweenAlpha.PlayForward();
    }
    public override void DisposeView()
    {
        // The finish handlers added by PopView are cleared before the builder is disposed.
        _socialPhotosView.viewTweenAlpha.onFinished.Clear();
        
        _socialPhotosView.sharedPhotoBuilder.Dispose();
        
        base.DisposeView();
    }
	// Controller's methods
	
	protected virtual void onPictureClick(DLC.Picture picture)
	{
		MarkViewAsQuickPopped();
		
        NavigationController.PopViewControllerToView(typeof(MainController));

        var mController = NavigationController.TopViewController as MainController;
        if (mController != null)
        {
            // The picture's index in its set is saved as the last used index, and the social
            // picture set opens at that picture.
            GameState.LastUsedPictureIndex = picture.IndexInPictureSet;
            mController.BuildPictureSet(DLC.Content.SocialPictureSet, picture.IndexInPictureSet);
        }
	}
	
	void onCloseClick(GameObject go)
	{
		PopView();
	}


    private void PlaySharedPhoto(int serverIndex)
    {
        // Shared photos picked in the builder open from MyImages by server index.
        DLC.PictureSet currentContent = DLC.Content.MyImages;

        UIManager.OpenSharedPhoto(currentContent, serverIndex);
    }
}
