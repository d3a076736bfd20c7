/*
 * Vertical counterpart of UIDragScrollViewHorizontal: a drag passes only when it is mostly
 * vertical and no horizontal lock is held.
 */
using UnityEngine;

public class UIDragScrollViewVertical : UIDragScrollViewDoubledBase
{
    protected override void OnDrag(Vector2 delta)
    {
        if (currentDragMovement == UIScrollView.Movement.Horizontal)
        {
            return;
        }

        // For example, (2, 5) passes; a tie scrolls neither variant.
        if (scrollView && NGUITools.GetActive(this) && Mathf.Abs(delta.x) < Mathf.Abs(delta.y))
        {
            scrollView.Drag();

            if (currentDragMovement == UIScrollView.Movement.Unrestricted)
            {
                currentDragMovement = UIScrollView.Movement.Vertical;
            }
        }
    }
}
