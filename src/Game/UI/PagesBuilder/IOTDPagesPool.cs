/*
 * Page pool that pre-creates thirty instances of the IOTD page item prefab when Init runs. Init
 * must run before any spawn.
 */
using Assets.Scripts.Shared.Engine;
using UnityEngine;

namespace Game.UI.PagesBuilder
{
    public class IOTDPagesPool : ObjectPool
    {
	    public override void Init()
	    {
		    PatternGameObject = PatternAsset;
            PatternGameObject.CreatePool(30);
	    }

        protected override GameObject PatternAsset
	    {
		    get { return PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.IOTD_PAGE_ITEM); }
	    }
    }
}
