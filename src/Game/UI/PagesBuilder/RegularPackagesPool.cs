/*
 * Three prefab pools: package items built on the CustomPackagesPool setup, plus regular and social
 * page pools built directly on ObjectPool. Each Init loads its prefab into PatternGameObject and
 * pre-creates a fixed count of 10, 10 and 5 respectively, which must happen before Spawn.
 */
using Assets.Scripts.Shared.Engine;
using UnityEngine;

namespace Game.UI.PagesBuilder
{

	public class RegularPackagesPool : CustomPackagesPool
	{
		public override void Init()
		{
			base.Init();
			PatternGameObject = PatternAsset;

			PatternGameObject.CreatePool(10);
		}

		protected override GameObject PatternAsset
		{
			get
			{
				return PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.REGULAR_PACKAGE_ITEM);
			}
		}
	}

	public class RegularPagesPool : ObjectPool
	{
		public override void Init()
		{
			PatternGameObject = PatternAsset;
			PatternGameObject.CreatePool(10);
		}

		/// <summary>
		/// Loads the prefab again on every access, so Init reads it once and keeps it in
		/// PatternGameObject.
		/// </summary>
		protected override GameObject PatternAsset
		{
			get
			{
				return PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.REGULAR_PAGE_ITEM);
			}
		}
	}

	public class SocialPagesPool : ObjectPool
	{
		public override void Init()
		{
			PatternGameObject = PatternAsset;
			PatternGameObject.CreatePool(5);
		}

		protected override GameObject PatternAsset
		{
			get
			{
				return PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.SOCIAL_PAGE_ITEM);
			}
		}
	}
}
