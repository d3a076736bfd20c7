using UnityEngine;

[RequireComponent(typeof(TweenPosition))]
public class UpdateZoomControlsTweenPosition : MonoBehaviour
{
	private bool _isNeed = true;

	/// <summary>
	/// Only the first call takes effect. It points the tween from the current local position to a
	/// spot leftAnchor.absolute units to the left, keeping z: x 200 with absolute 40 gives 160.
	/// </summary>
	public void UpdateTween(TweenPosition tween)
	{
		if (_isNeed)
		{
			_isNeed = false;
			Transform t = transform;
			UIWidget w = GetComponent<UIWidget>();

			tween.from = new Vector3(t.localPosition.x, t.localPosition.y, tween.from.z);
			tween.to = new Vector3(t.localPosition.x - w.leftAnchor.absolute, t.localPosition.y, tween.to.z);
		}
	}
}
