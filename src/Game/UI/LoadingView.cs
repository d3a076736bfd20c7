/*
 * Shows a loading screen with a random tip and a progress bar, filled either by real progress or
 * by a slow fake increment. Init stores the instance for the static isVisible check, so Init must
 * run before isVisible is read. One coroutine shows a scene load's progress. Another tracks
 * downloads or unloaded covers until they finish or a timeout passes, then hides the view after a
 * delay. While no such coroutine has run since the last hide, Update creeps the bar forward on
 * each visible frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using DLC.Downloader;
using UnityEngine;

namespace Game.UI
{
    public class LoadingView : ViewBase
    {
        /// <summary>
        /// At 0.001 per frame, the fake bar goes from empty to full in 1000 frames.
        /// </summary>
        private const float FakeProgressStep = 0.001f;
        private static LoadingView Instance;
        public static System.Action LoadingViewHidedAction;

        [SerializeField]
        UILabel tipsLabel;
        [SerializeField]
        GameObject background;
        [SerializeField]
        GameObject _elHolder;
        
        UIProgressBar progressBar;

        bool _canCloseByTap;
        /// <summary>
        /// Once set, it stays set until HideView clears it, so fake progress in Update stops until
        /// then.
        /// </summary>
        bool isAnyCoroutineWork;
        float _fakeProgress;

        public static bool isVisible
        {
            get
            {
                return Instance._elHolder.activeSelf;
            }
        }

        public void Init()
        {
            Instance = this;
            progressBar = GetComponentInChildren<UIProgressBar>(true);
            _canCloseByTap = false;
        }

        public void Dispose()
        {
            // Also cancels a pending delayed HideView.
            StopAllCoroutines();
            CancelInvoke();
        }

        public void HideView()
        {
            _elHolder.SetActive(false);
            _canCloseByTap = false;
            isAnyCoroutineWork = false;
            _fakeProgress = 0;
            // Resets both the fake-progress state and the coroutine flag, so the next show starts
            // again from an empty bar.
            LoadingViewHidedAction.CallActionIfNotNull();
        }

        public void HideViewWithDelay(float delay)
        {
            Debug.Log("HIDE DELAY");
            // Invoke finds the method by its name string, so renaming HideView breaks this call
            // and the CancelInvoke in ShowView.
            Invoke("HideView", delay);
        }

        public void ShowView()
        {
            // A view that is already showing a tip keeps it, so repeated calls leave the same tip.
            if (isVisible && !string.IsNullOrEmpty(tipsLabel.text))
                return;

            _elHolder.SetActive(true);
            tipsLabel.text = LoadingTipsManager.GetRandomTip();
            // Cancels a pending delayed hide, so showing again keeps the view up.
            CancelInvoke("HideView");
        }

        public void SetProgress(float progress)
        {
            progressBar.value = progress;
        }

        public float GetProgress()
        {
            return progressBar.value;
        }

        public void StartShowingAsyncOperationProgress(AsyncOperation asyncOperation)
        {
            StartCoroutine(waitGameSceneLoading(asyncOperation));
        }

        IEnumerator waitGameSceneLoading(AsyncOperation asyncOperation)
        {
            isAnyCoroutineWork = true;

            // The bar shows the raw AsyncOperation progress for each frame until the operation is
            // done.
            while (!asyncOperation.isDone)
            {
                SetProgress(asyncOperation.progress);
                yield return new WaitForEndOfFrame();
            }
        }

        public void ShowLoadingWhileMonoDownloader(float timeout, Action callback)
        {
            StartCoroutine(waitPicturesLoading(timeout, callback));
        }

        public void ShowLoadingWhileCoversLoaded(float timeout, Action callback, List<IHaveTexture> TexturesList)
        {
            StartCoroutine(waitPicturesLoading(timeout, callback, TexturesList));
        }

        protected override void Update()
        {
            if (isAnyCoroutineWork || !isVisible)
                return;

            base.Update();
            _fakeProgress += FakeProgressStep;
            SetProgress(_fakeProgress);
        }

        IEnumerator waitPicturesLoading(float loadingTimeout, Action callback, List<IHaveTexture> TexturesList = null)
        {
            isAnyCoroutineWork = true;

            ShowView();
            yield return new WaitForEndOfFrame();

            // With a non-empty cover list, it waits 0.6 seconds before counting.
            if (TexturesList != null && TexturesList.Count > 0)
                yield return new WaitForSeconds(0.6f);

            _canCloseByTap = true;
            float fakeProgress = 0f;
            // With a timeout, the fake step spreads one full bar over the timeout. For example, at
            // 60 frames per second and a 5 second timeout the step is 1/300.
            float fakeProgressStep = loadingTimeout == 0 ? FakeProgressStep : 1f / (Application.targetFrameRate * loadingTimeout);

            // Counts either the downloader's remaining tasks or the covers that are visible but
            // still unloaded. If the count is zero, the loop is skipped and only the delayed hide
            // runs.
            int loadingCount = TexturesList == null ? MonoDownloader.Instance.TotalTasks : TexturesList.FindAll(item => item.IsVisible && !item.IsTextureLoaded).Count;
            int TotalTasks = loadingCount;
            // Holds the deadline, now plus the timeout. Zero means no deadline.
            float startTime = Time.time + loadingTimeout;

            while (TotalTasks > 0)
            {
                TotalTasks = TexturesList == null ? MonoDownloader.Instance.TotalTasks : TexturesList.FindAll(item => item.IsVisible && !item.IsTextureLoaded).Count;
                if(loadingTimeout != 0 && Time.time > startTime)
                {
                    // On timeout, the callback runs only if the view is still showing.
                    if (isVisible)
                        callback.CallActionIfNotNull();
                    StopAllCoroutines();
                    break;
                }

                // Real progress is the fraction finished: with 4 tasks and 3 left, it is 0.25,
                // plus any fake extra. The loop runs only while loadingCount is above zero, so
                // this never divides by zero.
                float progress = fakeProgress + (loadingCount - TotalTasks) / (float)loadingCount;
                // When the real fraction has not moved since the last frame, the fake part grows
                // by one step so the bar keeps moving.
                if (Mathf.Approximately(GetProgress(), progress))
                    fakeProgress += fakeProgressStep;

                SetProgress(progress);
                yield return new WaitForEndOfFrame();
            }

            // Hides the view 1.5 seconds after the tasks end, unless ShowView cancels the hide
            // first.
            HideViewWithDelay(1.5f);
        }
    }
}
