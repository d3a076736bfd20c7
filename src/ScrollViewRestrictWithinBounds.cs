/*
 * Once the first frame has ended and the object is active, resets the attached scroll view's
 * position a single time.
 */
using System.Collections;
using UnityEngine;

public class ScrollViewRestrictWithinBounds : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitUntil(() => { return gameObject.activeInHierarchy && gameObject.activeSelf; });

        var scroll = GetComponent<UIScrollView>();
        if (scroll != null) scroll.ResetPosition();
    }
}
