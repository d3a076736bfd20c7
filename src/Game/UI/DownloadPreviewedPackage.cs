/*
 * Plays a collapse animation over a scroll view's package list and then downloads one picture set
 * behind a progress bar. DonwloadPackage turns off scrolling and table layout and tweens every
 * table child toward the origin. When the last tween ends, the bar fades in and the ContentLoader
 * request starts. Progress moves the bar, and a watcher coroutine reports failure when the bar
 * stops moving. Success stores the set and, after a short pause, reports through
 * OnDownloadingFinished. StopDownloading cancels the download and restores the list; Dispose also
 * drops the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DLC;
using DLC.Downloader;
using UnityEngine;

namespace Game.UI
{
    public class DownloadPreviewedPackage : MonoBehaviour
    {
        /// <summary>
        /// Seconds between stall checks in FailDownloadingCoroutine.
        /// </summary>
        private const float DownloadingSetTimeout = 10f;

        /// <summary>
        /// Seconds to wait after a finished download before reporting success.
        /// </summary>
        private const float TimeBeforeBackToMainMenuAfterDownload = 2f;

        /// <summary>
        /// Seconds the progress bar takes to fade in.
        /// </summary>
        private const float TweenSpeed = 0.5f;

        /// <summary>
        /// Called with (true, index of the clicked picture) on success, or with (false, -1) on
        /// failure or when progress stalls.
        /// </summary>
        public Action<bool, int> OnDownloadingFinished;

        public UIProgressBar progresBar;

        [HideInInspector]
        public bool isDownloading;

        [HideInInspector]
        public bool isAnimated;

        /// <summary>
        /// Starts as the number of table children and counts down as their tweens finish.
        /// </summary>
        private int packagesCount;

        private string pictureSetAlias;

        private UIScrollView scroll;

        private UITable table;

        /// <summary>
        /// Tasks returned by ContentLoader, kept so RemoveTasks can stop them.
        /// </summary>
        private List<DownloaderTask> tasksList = new List<DownloaderTask>();

        [HideInInspector]
        public bool downloaded;

        /// <summary>
        /// Progress bar value seen at the previous stall check.
        /// </summary>
        private float lastDownloadingProgress;

        public void DonwloadPackage(UIScrollView scroll, string pictureSetAlias, int lastClickedPicIndex)
        {
            // Calls made while a download runs are ignored; this class clears isDownloading only
            // in StopDownloading.
            if (!isDownloading)
            {
                isAnimated = true;

                this.pictureSetAlias = pictureSetAlias;
                this.scroll = scroll;

                scroll.enabled = false;

                // The table is looked up once and reused on later calls.
                if (table == null)
                {
                    table = scroll.GetComponentInChildren<UITable>();
                }
                
                // Scrolling and table layout stay off until StopDownloading turns them back on.
                table.enabled = false;

                packagesCount = table.transform.childCount;

                float timeTicker;

                for (int i = 0; i < packagesCount; i++)
                {
                    GameObject packege = table.transform.GetChild(i).gameObject;

                    // A normalized vector has length 1 unless it is zero. A child anywhere but the
                    // origin therefore gets 1 - 1 * 0.5 = 0.5 s, and one at the origin gets 1 s.
                    timeTicker = 1f - packege.transform.position.normalized.magnitude * 0.5f;
                    TweenPosition selectPackageTween = TweenPosition.Begin(packege, timeTicker, Vector3.zero, true);
                    // Every tween reports to OnTweenFinished. With no children, no tween fires and
                    // the download never starts.
                    selectPackageTween.SetOnFinished(() => OnTweenFinished(lastClickedPicIndex));
                }
                
                isDownloading = true;
            }
        }

        private void RemoveTasks()
        {
            if (tasksList != null)
            {
                foreach (var task in tasksList)
                {
                    if (task != null)
                    {
                        MonoDownloader.Instance.StopDownload(task);
                    }
                }

                tasksList.Clear();
            }
        }

        public void StopAnimating()
        {
            // Expects each child to already carry a TweenPosition from DonwloadPackage. Clearing
            // onFinished stops halted tweens from counting down packagesCount.
            for (int i = 0; i < table.transform.childCount; i++)
            {
                GameObject packege = table.transform.GetChild(i).gameObject;

                TweenPosition tween = packege.GetComponent<TweenPosition>();
                tween.enabled = false;
                tween.onFinished.Clear();
            }

            isAnimated = false;
        }

        public void StopDownloading()
        {
            RemoveTasks();

            progresBar.GetComponent<AnimatedAlpha>().alpha = 0f;
            // This also stops the stall watcher and any pending BackToMainMenu report.
            StopAllCoroutines();

            isDownloading = false;
            isAnimated = false;
            progresBar.value = 0f;
            scroll.enabled = true;
            table.enabled = true;

            table.Reposition();
            scroll.ResetPosition();
        }

        
        private void OnTweenFinished(int lastClickedPicIndex)
        {
            Debug.Log("OnTweenFinished " + packagesCount);
            // With 3 children, the third finished tween brings the count to 0 and shows the bar.
            if (--packagesCount == 0)
            {
                Debug.Log("ShowProgressBar");
                ShowProgressBar(lastClickedPicIndex);
            }
        }

        private void ShowProgressBar(int lastClickedPicIndex)
        {
            TweenAnimatedAlpha progressBarTween = TweenAnimatedAlpha.Begin(progresBar.gameObject, TweenSpeed, 1f);
            // The download begins only after the fade-in has finished.
            progressBarTween.SetOnFinished(() => StartDownloading(lastClickedPicIndex));
        }

        private void StartDownloading(int lastClickedPicIndex)
        {
            Debug.Log("StartDownloading");

            isAnimated = false;

            tasksList = ContentLoader.RequestPictureSet(pictureSetAlias,
                             progress =>
                             {
                                 // FailDownloadingCoroutine compares this bar value between checks
                                 // to detect a stall.
                                 progresBar.value = progress;
                             },
                              isDownloaded =>
                              {
                                  // If the component was destroyed, this is null and a successful
                                  // result is ignored; a failure is still reported when a callback
                                  // is set.
                                  if (isDownloaded && this != null)
                                  {
                                      // Ends the stall watcher's loop at its next check.
                                      downloaded = true;
                                      Content.DownloadedPackage = Content.GetPictureSet(pictureSetAlias);
                                      StartCoroutine(BackToMainMenu(lastClickedPicIndex));
                                  }
                                  else if (!isDownloaded && OnDownloadingFinished != null)
                                  {
                                      OnDownloadingFinished(false, -1);
                                  }
                              });
            // Runs alongside the request until downloaded becomes true.
            StartCoroutine(FailDownloadingCoroutine());
        }

        private IEnumerator FailDownloadingCoroutine()
        {
            lastDownloadingProgress = 0f;
            while (!downloaded)
            {
                yield return new WaitForSeconds(DownloadingSetTimeout);
                // Example: if the bar reads 0.3 at both the 10 s and the 20 s checks, failure is
                // reported. The loop keeps going, so it reports again every 10 s while the bar
                // stays still.
                if (lastDownloadingProgress == progresBar.value)
                {
                    OnDownloadingFinished(false, -1);
                }
                else
                {
                    lastDownloadingProgress = progresBar.value;
                }
            }
        }

        private IEnumerator BackToMainMenu(int lastClickedPicIndex)
        {
            yield return new WaitForSeconds(TimeBeforeBackToMainMenuAfterDownload);
            if (OnDownloadingFinished != null)
            {
                OnDownloadingFinished(true, lastClickedPicIndex);
            }
        }

        public void Dispose()
        {
            RemoveTasks();
            StopAllCoroutines();
            // With the list set to null, later RemoveTasks calls skip it.
            tasksList = null;
            OnDownloadingFinished = null;
        }
    }
}
