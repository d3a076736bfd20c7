/*
 * Package pool for IOTD items. It first sets up the six shared package prefabs, then pre-creates
 * ten instances of the IOTD package item prefab.
 */
using Assets.Scripts.Shared.Engine;
using UnityEngine;

namespace Game.UI.PackagesBuilder
{
    public class IOTDPackagesPool : CustomPackagesPool
    {
        public override void Init()
        {
            base.Init();
            // PatternAsset loads the prefab on every read, so it is read once and the result is
            // stored.
            PatternGameObject = PatternAsset;
            PatternGameObject.CreatePool(10);
        }

        protected override GameObject PatternAsset
        {
            get { return PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.IOTD_PACKAGE_ITEM); }
        }
    }
}
