/*
 * Package pool for My Album. It sets up the six shared package prefabs, then pre-creates ten
 * instances of the album package item prefab.
 */
using Assets.Scripts.Shared.Engine;
using UnityEngine;

namespace Game.UI.PagesBuilder
{    
    public class MyAlbumPackagesPool : CustomPackagesPool
    {
       
        public override void Init()
         {
            base.Init();
            // The prefab is read once from PatternAsset, which loads it again on every access.
            PatternGameObject = PatternAsset;
            PatternGameObject.CreatePool(10);
        }

        protected override GameObject PatternAsset
        {
            get { return PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MY_ALBUM_PACKAGE_ITEM); }
        }
    }
}
