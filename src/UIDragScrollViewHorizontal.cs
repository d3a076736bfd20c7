/*
 * Lets nested horizontal and vertical drag areas share one touch. The first drag that moves the
 * scroll view locks the axis in a static field shared by every instance. Releasing the press
 * unlocks it, so a gesture scrolls along only one axis until the finger lifts.
 */
using UnityEngine;

public class UIDragScrollViewDoubledBase : UIDragScrollView
{
    protected static UIScrollView.Movement currentDragMovement;

    protected override void OnPress(bool pressed)
    {
        base.OnPress(pressed);

        if (!pressed)
        {
            // Every release resets the shared lock, whichever instance set it.
            currentDragMovement = UIScrollView.Movement.Unrestricted;
        }
    }
}

public class UIDragScrollViewHorizontal : UIDragScrollViewDoubledBase
{
    protected override void OnDrag(Vector2 delta)
    {
        if (currentDragMovement == UIScrollView.Movement.Vertical)
        {
            return;
        }

        // Only mostly horizontal deltas scroll: (5, 2) passes, while (2, 5) and an exact tie do
        // not.
        if (scrollView && NGUITools.GetActive(this) && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
        {
            scrollView.Drag();

            if (currentDragMovement == UIScrollView.Movement.Unrestricted)
            {
                currentDragMovement = UIScrollView.Movement.Horizontal;
            }
        }
    }
}
