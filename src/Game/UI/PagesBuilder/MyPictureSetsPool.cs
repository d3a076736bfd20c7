/*
 * Pool of MY_PICTURES_SETS_ITEM instances. Init runs the CustomPackagesPool setup first, then
 * loads the prefab and pre-creates ten.
 */
using Assets.Scripts.Shared.Engine;
using UnityEngine;

namespace Game.UI.PagesBuilder
{
	public class MyPictureSetsPool : CustomPackagesPool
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
				return PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MY_PICTURES_SETS_ITEM);
			}
		}
	}
}
