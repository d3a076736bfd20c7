/*
 * Two static maps are shared by every call: idle instances for each prefab, and the prefab behind
 * each spawned instance. CreatePool and Spawn both make a prefab's idle list on first use and
 * prune destroyed entries from it. Spawn pops the newest idle instance, Recycle pushes it back,
 * and DestroyAll clears a prefab from both maps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Shared.Engine
{
	// Reuses instances of a prefab: Spawn takes an idle instance (or makes one), Recycle makes it idle again.
	public static class ObjectPoolExtensions
	{
		private static readonly Dictionary<GameObject, List<GameObject>> idle = new Dictionary<GameObject, List<GameObject>>();
		private static readonly Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

		public static void CreatePool(this GameObject prefab, int initialSize)
		{
			List<GameObject> list;
			if (!idle.TryGetValue(prefab, out list))
			{
				idle[prefab] = list = new List<GameObject>();
			}
			// Unity's == null is true for destroyed objects, so instances destroyed elsewhere are
			// dropped before they count toward initialSize.
			list.RemoveAll(obj => obj == null);
			while (list.Count < initialSize)
			{
				GameObject obj = Object.Instantiate(prefab);
				obj.SetActive(false);
				list.Add(obj);
			}
		}

		public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation)
		{
			List<GameObject> list;
			if (!idle.TryGetValue(prefab, out list))
			{
				idle[prefab] = list = new List<GameObject>();
			}
			list.RemoveAll(obj => obj == null);
			GameObject result;
			if (list.Count > 0)
			{
				// Takes from the end so removal shifts nothing. For example, idle [a, b, c] yields
				// c and leaves [a, b].
				result = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
			}
			else
			{
				result = Object.Instantiate(prefab);
			}
			Transform transform = result.transform;
			// With worldPositionStays false, the local position and rotation set next apply
			// relative to the new parent.
			transform.SetParent(parent, false);
			transform.localPosition = localPosition;
			transform.localRotation = localRotation;
			result.SetActive(true);
			// Recycle uses this to find the instance's pool; without the entry, Recycle destroys
			// the instance instead.
			spawned[result] = prefab;
			return result;
		}

		// An object that no pool made is destroyed.
		public static void Recycle(this GameObject obj)
		{
			GameObject prefab;
			if (!spawned.TryGetValue(obj, out prefab))
			{
				Object.Destroy(obj);
				return;
			}
			spawned.Remove(obj);
			obj.SetActive(false);
			// Detached while idle, so destroying its former parent does not destroy it.
			obj.transform.SetParent(null, false);
			idle[prefab].Add(obj);
		}

		// Destroys every instance of the prefab, idle or in use.
		public static void DestroyAll(this GameObject prefab)
		{
			List<GameObject> list;
			if (idle.TryGetValue(prefab, out list))
			{
				list.ForEach(obj => Object.Destroy(obj));
				idle.Remove(prefab);
			}
			// Collected first, because removing from a Dictionary while enumerating it throws.
			var inUse = new List<GameObject>();
			foreach (var pair in spawned)
			{
				if (pair.Value == prefab)
				{
					inUse.Add(pair.Key);
				}
			}
			foreach (GameObject obj in inUse)
			{
				spawned.Remove(obj);
				Object.Destroy(obj);
			}
		}
	}
}
