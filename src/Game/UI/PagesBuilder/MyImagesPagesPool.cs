/*
 * Pool of MY_IMAGES_PAGE_ITEM instances; Init loads the prefab and pre-creates five before any
 * Spawn.
 */
using Assets.Scripts.Shared.Engine;
using UnityEngine;

namespace Game.UI.PagesBuilder
{
	public class MyImagesPagesPool : ObjectPool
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
				return PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MY_IMAGES_PAGE_ITEM);
			}
		}
	}
}
