/*
 * Gives a GameObject placed under the given parent transform.
 */
using UnityEngine;

namespace Game.UI
{
	public interface IObjectPool
	{
		GameObject Spawn(Transform parent);
	}
}
