/*
 * Starts eased snapping of a puzzle piece toward a target. It converts the target to grid
 * coordinates and hands the start point, grid target, duration and original target to the piece. A
 * short coroutine triggers the piece's post-rotation easing, and Update flags the piece whenever a
 * touch is active.
 */
using UnityEngine;
using System.Collections;

public class EasedSnap : MonoBehaviour {

	public PuzzlePiece piece;

	private Vector2 _target = Vector2.zero;
	private Vector2 targetGridPosition = Vector2.zero;

	private Transform transformation;
	public float easingTime = 0.1f;
	private float maxDuration = 0.25f;

	void Start()
	{
		transformation = transform;
	}
	
	
	/// <summary>
	/// Snaps the piece to the specified target.
	/// The duration grows with the distance and is capped by maxDuration.
	/// </summary>
	/// <param name="target">The target world position.</param>
	public void SnapTo(Vector2 target)
	{	
		Vector2 currentPosition = new Vector2(transformation.position.x, transformation.position.y);
		Vector2 targetGridPosition = PuzzleGrid.WorldPositionToGridPosition(ref target);
		// Duration is easingTime per unit of distance, capped at 0.25: a distance of 1.5 gives
		// 0.15 seconds, and a distance of 5 gives 0.25.
		float calculatedDuration = easingTime*(currentPosition - targetGridPosition).magnitude;
		calculatedDuration = Mathf.Min(calculatedDuration, maxDuration);

		SnapTo(target, calculatedDuration);
	}

	public void SnapTo(Vector2 target, float duration)
	{	
		_target = target;
		targetGridPosition = PuzzleGrid.WorldPositionToGridPosition(ref _target);
		piece.easingStart(transformation.position, targetGridPosition, duration, _target);
	}

	public void snapAfterRotate(Vector2 _target)
    {
		StartCoroutine(snapCoroutine(_target));
    }
	
	private IEnumerator snapCoroutine(Vector2 _target)
    {
        yield return new WaitForSeconds(0.05f);
		piece.easingRotation(ref _target);
        
    }
	
	void Update()
	{
		if(UICamera.activeTouches.Count > 0)
		{
			// Only sets the flag; nothing in this class clears it.
			piece.isMouseDown = true;
		}
	}
	
    void OnDestroy()
    {
        StopAllCoroutines();
        piece = null;
    }
}
