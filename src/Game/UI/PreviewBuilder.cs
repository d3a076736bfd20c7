/*
 * Lays out the preview tiles for one picture set inside a scrolling NGUI table and refreshes their
 * covers. Init must run before BuildPictureSet: it caches the scroll view and centering component
 * and subscribes to cover-ready notifications. BuildPictureSet creates one tile per picture and
 * indexes it twice, by file name for cover updates and by index in set for depth and price
 * lookups. It then repositions across three frames and recenters, raising OnPreviewBuilded when
 * centering finishes. Dispose unsubscribes, destroys the tiles and clears both maps so that
 * another set can be built.
 */
using Assets.Scripts.Shared;
using DLC;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI {

    public class PreviewBuilder : MonoBehaviour {

        public UITable previewPagesHolder;
        private UIScrollView scroll;
        private UICenterOnChild _centerOnChild;

        public string CurrentBuildedSet {
            get {
                return currentSet.Alias;
            }
        }

        private PictureSet currentSet;
        private bool IsAnyPageBuilded {
            get {
                return currentSet != null;
            }
        }

        /// <summary>
        /// Starts as an empty delegate so Invoke needs no null check until OnDestroy clears it.
        /// </summary>
        public Action OnPreviewBuilded = delegate { };

        /// <summary>
        /// Keyed by Picture.Filename; Dictionary.Add throws if two pictures in a set share a file
        /// name, just as previewPicPositions does for a repeated IndexInPictureSet.
        /// </summary>
        private Dictionary<string, PreviewPackageItem> buildedPages;
        private Dictionary<int, PreviewPackageItem> previewPicPositions = new Dictionary<int, PreviewPackageItem>();
        public void Init() {
            scroll = previewPagesHolder.GetComponentInParent<UIScrollView>();
            _centerOnChild = previewPagesHolder.GetComponent<UICenterOnChild>();
            if (ScreenSizeHelper.IsWideScreen) {
                _centerOnChild.aligmentAt = UICenterOnChild.Alignment.AutomaticHalfIndent;
            } else {
                _centerOnChild.aligmentAt = UICenterOnChild.Alignment.Automatic;
            }
            
            buildedPages = new Dictionary<string, PreviewPackageItem>();
            ContentLoader.OnCoverReady += updatePagesCover;
        }


        /// <summary>
        /// Each call raises the tile's depth by one more, lifting it above its neighbours; an
        /// unknown index returns null and changes nothing.
        /// </summary>
        public Texture SetPreviewOnTop(int picIndex) {
            Texture result = null;
            if (previewPicPositions.ContainsKey(picIndex)) {
                previewPicPositions[picIndex].packageTexture.depth++;
                result = previewPicPositions[picIndex].packageTexture.mainTexture;
            }
            return result;
        }


        public void TurnOffSinglePrices() {
            foreach (var item in previewPicPositions) {
                item.Value.TurnOffPrices();
            }
        }

        public void BuildPictureSet(PictureSet pictureSet, PreviewArgs args) {
            // Only the first set is built; while a set is held, later calls just reposition.
            // Dispose resets currentSet to allow a new build.
            if (currentSet == null) {
                currentSet = pictureSet;
                // Tiles are created row by row from a two-column matrix. For five pictures the
                // creation order is 0, 3, 1, 4, 2, and the empty last cell is skipped.
                Picture[,] pictureMatrix = ConvertPicturesToMatrix(pictureSet.Pictures, 2);
                for (int i = 0; i < pictureMatrix.GetLength(0); i++) {
                    for (int j = 0; j < pictureMatrix.GetLength(1); j++) {
                        Picture pic = pictureMatrix[i, j];
                        if (pic != null) {
                            GameObject previewItem = NGUITools.AddChild(previewPagesHolder.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.PREVIEW_PACKAGE_ITEM));
                            PreviewPackageItem pageItem = previewItem.GetComponent<PreviewPackageItem>();
                            pageItem.Init(pic, args);
                            buildedPages.Add(pic.Filename, pageItem);
                            previewPicPositions.Add(pic.IndexInPictureSet, pageItem);
                        }
                    }
                }
            }
            Reposition();
        }
        /// <summary>
        /// Fills column-major with m = ceil(count / n) rows. For example, count 5 and n 2 give m 3,
        /// so picture i goes to [i % 3, i / 3]: 0,1,2 fill the first column, 3,4 fill the second,
        /// and [2,1] stays null.
        /// </summary>
        private Picture[,] ConvertPicturesToMatrix(Picture[] Pictures, int n) {
            int picsCount = Pictures.Length;
            int m = Mathf.CeilToInt(picsCount / (float)n);
            Picture[,] picturesMatrix = new Picture[m, n];
            for (int i = 0; i < picsCount; i++) {
                if ((i % m) < picturesMatrix.GetLength(0) && (i / m) < picturesMatrix.GetLength(1)) {
                    picturesMatrix[(i % m), (i / m)] = Pictures[i];
                }
            }
            return picturesMatrix;
        }

        private void Reposition() {
            StartCoroutine(RepositionCoroutine());
        }
        
        /// <summary>
        /// Each step waits for the end of the frame so the previous layout change is applied first:
        /// the table repositions, the scroll resets to the new bounds, then recentering runs.
        /// Spring strength 50 makes the first centering fast, and OnBuildFinish restores 8
        /// afterwards.
        /// </summary>
        private IEnumerator RepositionCoroutine() {
            yield return new WaitForEndOfFrame();
            previewPagesHolder.Reposition();
            yield return new WaitForEndOfFrame();
            scroll.ResetPosition();
            yield return new WaitForEndOfFrame();
            _centerOnChild.springStrength = 50;
            _centerOnChild.onFinished = OnBuildFinish;
            _centerOnChild.Recenter();
        }
        private void OnBuildFinish() {
            _centerOnChild.springStrength = 8;
            OnPreviewBuilded.Invoke();
        }
        /// <summary>
        /// Several tiles may share a cover path, and every matching one is refreshed.
        /// </summary>
        private void updatePagesCover(string CoverPath) {
            foreach (var item in buildedPages.Values) {
                if (item.CoverPath == CoverPath) {
                    item.UpdateCover();
                }
            }
        }
        
        /// <summary>
        /// OnDestroy runs first to stop pending reposition coroutines and the cover subscription
        /// before the tiles they would touch are destroyed.
        /// </summary>
        public void Dispose() {
            OnDestroy();
            currentSet = null;
            foreach (var item in buildedPages) {
                item.Value.Dispose();
            }
            buildedPages.Clear();
            previewPicPositions.Clear();
        }
        
        private void OnDestroy() {
            StopAllCoroutines();
            OnPreviewBuilded = null;
            ContentLoader.OnCoverReady -= updatePagesCover;
            _centerOnChild.onFinished = null;
        }
    }
}
