/*
 * Base for prefab pools. Subclasses set PatternGameObject in Init, Spawn places an instance at the
 * origin under a parent, and Dispose destroys all instances.
 */
using Assets.Scripts.Shared.Engine;
using UnityEngine;

namespace Game.UI
{
    public abstract class ObjectPool : IObjectPool
	{
		public abstract void Init();

        public GameObject PatternGameObject;

		protected abstract GameObject PatternAsset { get; }

		public virtual GameObject Spawn(Transform parent)
		{
			return PatternGameObject.Spawn(parent, Vector3.zero, Quaternion.identity);
		}

		public virtual void Dispose()
		{
            PatternGameObject.DestroyAll();
		}
	}
}
