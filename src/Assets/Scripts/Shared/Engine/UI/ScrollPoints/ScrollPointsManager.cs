/*
 * Dot indicator for a paged list. It builds one ScrollPoint per page inside its own centred scroll
 * grid, and each UpdatePoints call marks the current page as selected. With five or fewer dots all
 * of them show at default size. With more, an offset slides a window around the current dot, the
 * window's edge dots shrink to Medium and the rest turn invisible. After every layout change the
 * strip is hidden for a frame while it recentres immediately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.ScrollPoints
{
    public class ScrollPointsManager : MonoBehaviour
    {
        private const int VisibleCount = 5;
        /// <summary>
        /// centerIndex is this plus offset, so offset 0 centres grid child 1.
        /// </summary>
        private const int StartCenteredChild = 1;
        private const int LeftDisplacment = 2;
        private const int RightDisplacment = 3;

        public GameObject pattern;

        private UIScrollView _scrollView;
        private UIGrid _uiGrid;

        private UICenterOnChild _centerOnChild;
        private UIWidget _uiWidget;

        private List<ScrollPoint> points;

        private int picturesCount;
        private int currentIndex;
        /// <summary>
        /// Shifts which grid child is centred; checkDisplacment moves it, and Reset sets it back to
        /// 0.
        /// </summary>
        private int offset = 0;

        private int centerIndex { get { return StartCenteredChild + offset; } }

        private Transform getGridChild(int index)
        {
            return _uiGrid.GetChild(index);
        }

        /// <summary>
        /// Needs a UIScrollView below this object, and inside it a UIGrid that also carries a
        /// UIWidget and UICenterOnChild.
        /// </summary>
        private void Awake()
        {
            _scrollView = GetComponentInChildren<UIScrollView>();
            _uiGrid = _scrollView.GetComponentInChildren<UIGrid>();
            _uiWidget = _uiGrid.GetComponent<UIWidget>();
            _centerOnChild = _uiGrid.GetComponent<UICenterOnChild>();
        }

        /// <summary>
        /// Must run after Awake; it creates count dots and lays them out.
        /// </summary>
        public void Init(int count)
        {
            picturesCount = count;
            createPoints(picturesCount);
            reposition();
        }

        public void SetVisibility(bool isVisible)
        {
            _scrollView.panel.alpha = isVisible ? 1 : 0;
        }

        private void createPoints(int count)
        {
            points = new List<ScrollPoint>(count);

            for (int i = 0; i < count; i++)
            {
                addScrollPoint();
            }
        }

        private void addScrollPoint()
        {
            GameObject go = NGUITools.AddChild(_uiGrid.gameObject, pattern);
            // Names carry the index at creation time, e.g. pattern0 and pattern1.
            go.name = "pattern" + points.Count;
            go.SetActive(true);
            points.Add(go.GetComponent<ScrollPoint>());
        }

        /// <summary>
        /// The grid widget is hidden and recentring is made immediate before layout, and the
        /// coroutine undoes both. Spring strength stays at 20.
        /// </summary>
        private void reposition()
        {
            _uiWidget.alpha = 0;
            _uiGrid.Reposition();

            _centerOnChild.springStrength = 20;

            _centerOnChild.RecenterImmediatly = true;
            _scrollView.ResetPosition();
            StartCoroutine(repositionCoroutine());
        }

        private IEnumerator repositionCoroutine()
        {
            // Centring waits until the end of the frame, after the grid has been laid out and the
            // scroll reset.
            yield return new WaitForEndOfFrame();
            _centerOnChild.CenterOn(getGridChild(centerIndex));
            _centerOnChild.RecenterImmediatly = false;
            _uiWidget.alpha = 1;
        }

        /// <summary>
        /// Only clears the index and offset; the dots and centring change at the next UpdatePoints.
        /// </summary>
        public void Reset()
        {
            currentIndex = offset = 0;
        }

        public void UpdateCount(int count)
        {
            picturesCount = count;

            // Extra dots are removed from the end and destroyed, and missing ones are appended;
            // either way the strip is laid out again.
            if (points.Count > picturesCount)
            {
                while (points.Count > picturesCount)
                {
                    ScrollPoint point = points[points.Count - 1];
                    points.Remove(point);
                    point.transform.parent = null;
                    point.Dispose();
                }
            }
            else
            {
                while (points.Count < picturesCount)
                {
                    addScrollPoint();
                }
            }

            reposition();
        }

        public void UpdatePoints(int index)
        {
            // Out-of-range indices are logged and ignored, leaving state unchanged.
            if (!isIndexCorrect(index)) return;

            // The offset is adjusted and the strip recentred before the dots are restyled, because
            // the window uses the new centerIndex.
            currentIndex = index;
            checkDisplacment();
            updatePoints();
        }

        private void updatePoints()
        {
            if (points.Count <= VisibleCount)
            {
                points.ForEach(p => p.SetState(ScrollPoint.PointState.Default));
                points[currentIndex].SetState(ScrollPoint.PointState.Selected);
            }
            else
            {
                // The window spans centerIndex-2 to centerIndex+3, six dots. For example, offset 3
                // gives centerIndex 4: dots 2 and 7 are Medium, 3 to 6 are Default, and all others
                // are invisible.
                for (int i = 0; i < points.Count; i++)
                {
                    if (i < centerIndex - LeftDisplacment || i > centerIndex + RightDisplacment || (centerIndex == 1 && i > centerIndex + RightDisplacment))
                    {
                        points[i].SetState(ScrollPoint.PointState.Invisible);
                    }
                    else if (i == centerIndex - LeftDisplacment || i == centerIndex + RightDisplacment)
                    {
                        points[i].SetState(ScrollPoint.PointState.Medium);
                    }
                    else
                    {
                        points[i].SetState(ScrollPoint.PointState.Default);
                    }
                }

                // Selected resets to default size, so a selected dot at the window edge shows at
                // full size.
                points[currentIndex].SetState(ScrollPoint.PointState.Selected);
            }
        }

        private void checkDisplacment()
        {
            if (points.Count > VisibleCount)
            {
                // A jump past centerIndex+4 re-centres directly. For example, with centerIndex 1
                // and 10 pictures, index 7 sets offset to min(6, 7) = 6.
                if (currentIndex > centerIndex + RightDisplacment + StartCenteredChild)
                {
                    offset = Mathf.Min(picturesCount - RightDisplacment - StartCenteredChild, currentIndex);
                }
                else if (currentIndex < centerIndex - LeftDisplacment - StartCenteredChild)
                {
                    // A jump below centerIndex-3 re-centres back, e.g. centerIndex 7 and index 2
                    // give offset max(0, -1) = 0.
                    offset = Mathf.Max(0, currentIndex - LeftDisplacment - StartCenteredChild);
                }
                else if (currentIndex >= centerIndex + RightDisplacment && currentIndex != picturesCount)
                {
                    // Otherwise the window slides by one, e.g. centerIndex 1 and index 4 give
                    // offset 1.
                    offset++;
                }
                else if (currentIndex <= centerIndex - LeftDisplacment)
                {
                    // Sliding left by one, e.g. centerIndex 4 and index 2 give offset 2.
                    offset--;
                }
            }
            else if (points.Count == 1)
            {
                // Offset -1 makes centerIndex 0, the only dot.
                offset = -1;
            }
            else
            {
                // With 2 to 5 dots centerIndex becomes count/2, e.g. 4 or 5 dots centre on child 2
                // and 3 dots on child 1.
                offset = points.Count / 2 - 1;
            }
            // Centres on the grid child at centerIndex in grid order on every update.
            _centerOnChild.CenterOn(getGridChild(centerIndex));
        }

        private bool isIndexCorrect(int index)
        {
            // Valid indices run from 0 to the number of dots minus one.
            if (index < 0 || index >= points.Count)
            {
                Debug.LogError("Trying to set wrong index " + index);
                return false;
            }

            return true;
        }
    }
}
