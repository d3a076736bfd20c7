/*
 * Abstract store section component: subclasses take a section, handle enable and disable, refresh
 * covers and statuses, lay out in a coroutine and list visible loading textures.
 */
using System.Collections.Generic;
using DLC;
using UnityEngine;

namespace Game.UI
{
	public abstract class StoreSectionBase : MonoBehaviour
	{
		public abstract void Init(StoreSection section);

		public abstract void _OnEnable();

		public abstract void _OnDisable();

		public abstract void UpdatePackagesCover(string coverPath);

		public abstract void UpdatePackagesStatus();

		public abstract Coroutine Reposition();

		public abstract List<IHaveTexture> GetVisibleLoadingTextures();

		public abstract void Dispose();
	}
}
