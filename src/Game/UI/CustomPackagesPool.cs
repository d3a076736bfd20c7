/*
 * Loads six package prefabs and spawns copies of them as children of a given parent, each at zero
 * position with identity rotation. Init loads every prefab, then asks the pool to pre-create one
 * instance of each. Each Spawn method uses one of those prefab fields, so Init must run before any
 * Spawn call. Before Init the fields are null. Subclasses override Init, call base.Init first, and
 * then set up their own pattern pool.
 */
using Assets.Scripts.Shared.Engine;

namespace Game.UI
{
    public abstract class CustomPackagesPool : ObjectPool
    {
        private UnityEngine.GameObject MorePuzzles;
        private UnityEngine.GameObject Iotd;
        private UnityEngine.GameObject MyPhoto;
        private UnityEngine.GameObject SocialPhoto;
        private UnityEngine.GameObject MyPicturesSetsMorePuzzles;
        private UnityEngine.GameObject MyPictureSetsPhotoItem;

        /// <summary>
        /// Every prefab is loaded before any pool is created, so a failed load shows up as a null
        /// field when CreatePool is called on it.
        /// </summary>
        public override void Init()
        {
            Iotd   = PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MY_ALBUM_IOTD);
            MyPhoto = PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MY_ALBUM_MY_PHOTO);
            SocialPhoto = PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MY_PICTURE_SETS_SOCIAL_PHOTO);
            MorePuzzles = PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MY_ALBUM_MORE_PUZZLES);
            MyPictureSetsPhotoItem = PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MY_PICTURE_SETS_PHOTO_ITEM);
            MyPicturesSetsMorePuzzles    = PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MY_PICTURES_SETS_MORE_PUZZLES_ITEM);
            
            // Each pool is pre-warmed with one instance. Any further instances are left to the
            // pool extension.
            MyPhoto.CreatePool(1);
            SocialPhoto.CreatePool(1);
            Iotd.CreatePool(1);
            MorePuzzles.CreatePool(1);
            MyPictureSetsPhotoItem.CreatePool(1);
            MyPicturesSetsMorePuzzles.CreatePool(1);
        }

        /// <summary>
        /// Each Spawn method pulls an instance of one prefab from its pool and parents it under the
        /// given transform.
        /// </summary>
        public UnityEngine.GameObject SpawnMyPhotoPackage(UnityEngine.Transform parent)
        {
            return MyPhoto.Spawn(parent, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
        }

        public UnityEngine.GameObject SpawnSocialPhotoPackage(UnityEngine.Transform parent)
        {
            return SocialPhoto.Spawn(parent, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
        }

        public UnityEngine.GameObject SpawnIotdPackage(UnityEngine.Transform parent)
        {
            return Iotd.Spawn(parent, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
        }

        public UnityEngine.GameObject SpawnMorePuzzlesPackage(UnityEngine.Transform parent)
        {
            return MorePuzzles.Spawn(parent, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
        }

        public UnityEngine.GameObject SpawnMyPictureSetsPhotoPackage(UnityEngine.Transform parent)
        {
            return MyPictureSetsPhotoItem.Spawn(parent, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
        }

        public UnityEngine.GameObject SpawnMyPictureSetsMorePuzzlesPackage(UnityEngine.Transform parent)
        {
            return MyPicturesSetsMorePuzzles.Spawn(parent, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
        }

    }
}
