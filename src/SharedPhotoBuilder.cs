/*
 * Photo section whose items are built from the SOCIAL_PHOTOS_ITEM prefab.
 */
using DLC.Downloader;
using Ionic.Zlib;
using UnityEngine;

public class SharedPhotoBuilder : CommunitySharedPhotoSection
{
    protected override PrefabsManager.PREFABS_FEATURES PhotoPrefab()
    {
        return PrefabsManager.PREFABS_FEATURES.SOCIAL_PHOTOS_ITEM;
    }

    public SharedPhotoBuilder()
        : base()
    {
    }
}
