/*
 * Controls the screen that lists the user's picture sets. On construction, the view prefab is
 * added under the UI root. When the view is built, a builder from the factory is set up with the
 * shared pool and given the sets that match its own predicate. The screen fades in only after the
 * builder reports it has built. Closing plays the fade in reverse and pops the controller when it
 * ends. Picking a set jumps back to the main controller and builds that set there.
 */
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using Game.UI;
using Game.UI.PictureSetBuilder;
using Game.UI.PictureSetBuilder.Predicates;
using UnityEngine;

public class MyPicturesSetsViewController : ViewControllerBase
{
    protected MyPicturesSetsView _myPicturesSets;
    private MainPoolHolder _pool;
    private OrderedMap<string, PictureSet> _pictureSets;

    public MyPicturesSetsViewController(MainPoolHolder pool) : base(typeof(MyPicturesSetsViewController))
    {
        _pool = pool;
        viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MY_PICTURES_SETS_VIEW));
        _myPicturesSets = viewObject.GetComponent<MyPicturesSetsView>();
    }

    public override void HandleBackAction()
    {
        base.HandleBackAction();
        PopView();
    }

    protected override void PopView()
    {
        if (PopViewCalled)
        {
            return;
        }

        base.PopView();
        // The pop waits for the end of the reverse fade, so the screen fades out before it leaves
        // the navigation stack.
        _myPicturesSets.viewTweenAlpha.onFinished.Add(new EventDelegate(onViewPoppedAnimated));
        _myPicturesSets.viewTweenAlpha.PlayReverse();
    }

    private void onViewPoppedAnimated()
    {
        NavigationController.PopViewController();
    }

    public override void PrepareViewBeforeShow()
    {
        base.PrepareViewBeforeShow();
        UIEventListener.Get(_myPicturesSets.btnClose).onClick = onCloseClick;
    }

    public override void PrepareViewBeforeHide()
    {
        base.PrepareViewBeforeHide();
        UIEventListener.Get(_myPicturesSets.btnClose).onClick = null;
    }

    public override void OnViewConstructed()
    {
        base.OnViewConstructed();
        _myPicturesSets.builder = (IMyPicturesSetsBuilder)new PictureSetBuilderFactory(_myPicturesSets.gameObject).GetMyPicturesSetsBuilder();
        _myPicturesSets.builder.Init(_pool.myPictureSetsPool);
        // Handlers are attached before Build, so a callback raised during the build is not missed.
        _myPicturesSets.builder.OnBuildedCallback += OnBuilded;

        _myPicturesSets.builder.OnPackageClick += onPackageClick;

        _pictureSets = Content.GetPackagesByPredicate(_myPicturesSets.builder.PickSetCondition);
        _myPicturesSets.builder.Build(_pictureSets);
    }

    public override void DisposeView()
    {
        _myPicturesSets.builder.OnPackageClick -= onPackageClick;
        _myPicturesSets.builder.Dispose();
        _myPicturesSets.builder = null;

        _myPicturesSets.viewTweenAlpha.onFinished.Clear();

        _pictureSets.Clear();
        _pictureSets = null;
        _pool = null;
        base.DisposeView();
    }

    private void OnBuilded(bool isSuccess)
    {
        // Fades in whether or not the build succeeded.
        _myPicturesSets.viewTweenAlpha.PlayForward();
    }

    protected virtual void onPackageClick(PictureSet set)
    {
        // The view is marked as quick-popped before the jump back to the main controller, which
        // then builds the chosen set.
        MarkViewAsQuickPopped();
        NavigationController.PopViewControllerToView(typeof(MainController));
        MainController.BuildPictureSet(set);
    }

    private void onCloseClick(GameObject go)
    {
        PopView();
    }
}
