/*
 * Test driver for the dot indicator. On Start it fills its scroll view's grid with ten copies of a
 * pattern and lays them out. It then builds the same number of dots in ScrollPointsManager and
 * re-marks them each time UICenterOnChild centres a child.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Shared.Engine.UI.ScrollPoints
{
    public class PointerTest : MonoBehaviour
    {
        /// <summary>
        /// Both the number of grid items and the number of dots.
        /// </summary>
        private const int count = 10;

        public GameObject pattern;

        public ScrollPointsManager PointsManager;

        private List<GameObject> listGo;

        private UIGrid _grid;
        private UICenterOnChild _centerOnChild;
        private UIScrollView _scrollView;

        /// <summary>
        /// Needs a UIScrollView on this object and, below it, a UIGrid that also carries
        /// UICenterOnChild.
        /// </summary>
        private void Awake()
        {
            _scrollView = GetComponent<UIScrollView>();
            _grid = _scrollView.GetComponentInChildren<UIGrid>();
            _centerOnChild = _grid.GetComponent<UICenterOnChild>();
        }

        private void Start()
        {
            initScroll();

            // Dots are created after the scroll content, and only then is the centring callback
            // attached.
            initPoints();
        }

        private void initPoints()
        {
            PointsManager.Init(count);
            _centerOnChild.onCenter += onCenter;
        }

        private void onCenter(GameObject centeredobject)
        {
            // Reads the centred child from the component rather than the argument; grid index 3
            // marks dot 3, and grid index 0 marks dot 0.
            PointsManager.UpdatePoints(_grid.GetIndex(_centerOnChild.centeredObject.transform));
        }

        private void initScroll()
        {
            createElements();
            reposition();
        }

        private void createElements()
        {
            for (int i = 0; i < count; i++)
            {
                GameObject go = NGUITools.AddChild(_grid.gameObject, pattern);
                // Each copy is activated explicitly, so an inactive template still yields visible
                // items.
                go.SetActive(true);
            }
        }

        private void reposition()
        {
            // The grid is laid out first so that resetting the scroll position uses the final
            // content bounds.
            _grid.Reposition();
            _scrollView.ResetPosition();
        }
    }
}
