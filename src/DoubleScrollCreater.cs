/*
 * At Start adds horizontal and vertical drag components, so one object can drive two scroll views.
 * The horizontal component uses the assigned view if one is set. The vertical component gets the
 * nearest enclosing UIScrollView that can move vertically.
 */
using UnityEngine;


public class DoubleScrollCreater : MonoBehaviour {

    public UIScrollView horizontalScrollView;
	// Use this for initialization
	void Start () {
        UIDragScrollViewHorizontal horizontalDragScroll = gameObject.AddComponent<UIDragScrollViewHorizontal>();
        if (horizontalScrollView != null)
        {
            horizontalDragScroll.scrollView = horizontalScrollView;
        }

        UIDragScrollViewVertical verticalDragScroll = gameObject.AddComponent<UIDragScrollViewVertical>();
        
        Transform scrollTransform = transform;

        // Walks upward past horizontal-only views; GetComponentInParent also checks this object.
        // Example: inside a horizontal list within a vertical list, the horizontal view is skipped
        // and the vertical one chosen. If no view qualifies, the vertical component keeps no
        // scroll view.
        while (scrollTransform != null)
        {
            UIScrollView scrollParent = scrollTransform.GetComponentInParent<UIScrollView>();
            if (scrollParent != null)
            {
                if (scrollParent.canMoveVertically)
                {
                    verticalDragScroll.scrollView = scrollParent;
                    break;
                }
                else
                {
                    scrollTransform = scrollParent.transform.parent;
                    continue;
                }
            }
            else
            {
                scrollTransform = null;
            }
        }
	}
}
