/*
 * Like BoxColliderHider, polls every 0.2 seconds to match the collider to widget visibility. It
 * also reports the result through the overridable UpdateVisibility hook. Dragged pieces are
 * skipped, but pieces on the field are still updated.
 */
using UnityEngine;
using System.Collections;

public class CustomBoxColliderHider : MonoBehaviour
{
    private GameObject cachedGameObject;
    private UIWidget cachedWidjet;
    private BoxCollider2D cachedCollider;
    private Draggable draggable;
    private UIScrollView scroll;
    private UIGrid grid;

    /// <summary>
    /// Forces the first UpdateCollider call to run and report visibility even when collider and
    /// widget already agree. It is never set back to true, so after a later re-enable only changes
    /// are reported.
    /// </summary>
    private bool updateColliderState = true;
    private Coroutine updateColliderRoutine;

    void Awake()
    {
        cachedGameObject = gameObject;
        cachedWidjet = cachedGameObject.GetComponent<UIWidget>();
        cachedCollider = cachedGameObject.GetComponent<BoxCollider2D>();
        draggable = GetComponent<Draggable>();
    }

    void OnEnable()
    {
        updateColliderRoutine = StartCoroutine(UpdateColliderCoroutine());
    }

    void OnDisable()
    {
        if (updateColliderRoutine != null)
            StopCoroutine(updateColliderRoutine);
    }

    IEnumerator UpdateColliderCoroutine()
    {
        // Unity's bool conversion treats a missing or destroyed Draggable as false.
        if (draggable)
        {
            while (true)
            {
                yield return new WaitForSeconds(0.2f);
                UpdatePieceCollider();
            }
        }
        else
        {

            while (true)
            {
                yield return new WaitForSeconds(0.2f);
                UpdateCollider();
            }
        }
    }

    void UpdatePieceCollider()
    {
        if (draggable.Picked)
            return;

        UpdateCollider();
    }

    void UpdateCollider()
    {
        if (cachedCollider.enabled != cachedWidjet.isVisible || updateColliderState)
        {
            updateColliderState = false;
            cachedCollider.enabled = cachedWidjet.isVisible;
            UpdateVisibility(cachedWidjet.isVisible);
        }
    }

    /// <summary>
    /// Called after the collider is set, with the widget's current visibility; the default does
    /// nothing.
    /// </summary>
    virtual public void UpdateVisibility(bool isVisible)
    {
    }


    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
