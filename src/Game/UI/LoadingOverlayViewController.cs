/*
 * Creates the loading overlay view from its prefab. The overlay is marked quick-popped before each
 * disposal.
 */
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;

namespace Game.UI
{
    public class LoadingOverlayViewController : ViewControllerBase
    {
        public LoadingOverlayViewController() : base(typeof(LoadingOverlayViewController))
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.LOADING_OVERLAY_VIEW));
            patternView = viewObject.GetComponent<LoadingOverlayView>();
        }

        private LoadingOverlayView patternView;

        public override void DisposeView()
        {
            // Marks the view as quick-popped before the base disposal runs.
            MarkViewAsQuickPopped();

            base.DisposeView();
        }
    }
}
