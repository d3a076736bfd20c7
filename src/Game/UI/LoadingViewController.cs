/*
 * Creates the loading view from its prefab and initialises it at once. Its show, hide, progress
 * and wait calls pass straight through to that view.
 */
using System;
using Assets.Scripts.Shared.Engine.UI;
using UnityEngine;
using System.Collections.Generic;

namespace Game.UI
{
    public class LoadingViewController : ViewControllerBase
    {
        public LoadingViewController() : base(typeof(LoadingViewController))
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.LOADING_VIEW));
            loadingView = viewObject.GetComponent<LoadingView>();
            loadingView.Init();
        }

        private LoadingView loadingView;

        public override void DisposeView()
        {
            loadingView.Dispose();
            base.DisposeView();
        }

        public override void ShowView()
        {
            // Replaces the base show with the loading view's own.
            loadingView.ShowView();
        }

        public override void HideView()
        {
            // Replaces the base hide with the loading view's own.
            loadingView.HideView();
        }

        public void HideViewWithDelay(float delay)
        {
            loadingView.HideViewWithDelay(delay);
        }

        public void SetProgress(float progress)
        {
            loadingView.SetProgress(progress);
        }

        public void StartShowingAsyncOperationProgress(AsyncOperation asyncOperation)
        {
            // Skips this when the view is inactive, since Unity cannot start a coroutine on an
            // inactive object.
            if (loadingView.gameObject.activeInHierarchy)
                loadingView.StartShowingAsyncOperationProgress(asyncOperation);
        }

        public void ShowLoadingWhileMonoDownloader(float timeout, Action callback)
        {
            loadingView.ShowLoadingWhileMonoDownloader(timeout, callback);
        }

        public void ShowLoadingWhileCoversLoaded(float timeout, Action callback, List<IHaveTexture> TexturesList)
        {
            loadingView.ShowLoadingWhileCoversLoaded(timeout, callback, TexturesList);
        }
    }
}
