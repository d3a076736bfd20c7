/*
 * Polls every 0.2 seconds while enabled and turns the BoxCollider2D on only when the NGUI widget
 * is visible. The draggable branch is chosen once, when the coroutine starts. Pieces being dragged
 * or already on the field keep their collider as it is. The first check runs 0.2 seconds after
 * enabling.
 */
using UnityEngine;
using System.Collections;

public class BoxColliderHider : MonoBehaviour
{
	private GameObject cachedGameObject;
	private UIWidget cachedWidjet;
	private BoxCollider2D cachedCollider;
	private Draggable draggable;
	private UIScrollView scroll;
	private UIGrid grid;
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
    /// <summary>
    /// Stopping here and restarting in OnEnable keeps a single polling loop per enable cycle.
    /// </summary>
    void OnDisable()
    {
        if (updateColliderRoutine != null)
            StopCoroutine(updateColliderRoutine);
    }
    IEnumerator UpdateColliderCoroutine()
    {
        if (draggable != null)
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
		if (draggable.Picked || draggable.puzzlePiece.onField)
			return;

		UpdateCollider();
	}

	void UpdateCollider()
	{
		if (cachedCollider.enabled != cachedWidjet.isVisible)
		{
           
            cachedCollider.enabled = cachedWidjet.isVisible;
		}
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}
}
