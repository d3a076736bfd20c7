/*
 * Shows the player's own account panel: avatar, name, short ID, golden cups balance, one medal
 * entry per game mode, and a button to the player's shared photos. Init builds the medal items and
 * must run before Open or UpdateAccountInfo, because SetTextInfo fills those items through
 * _listMedalInfo. Open and UpdateAccountInfo refresh text and avatar, then reposition both tables
 * at the end of the frame. The avatar comes from the profile's ready texture, from a server fetch
 * that answers through UpdateAvatar, or from a local avatar picked by index. Click handlers are
 * added and removed through the SubscribeListener and UnsubscribeListener pair.
 */
using System.Collections;
using Game.UI;
using System.Collections.Generic;
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Socialization;
using UnityEngine;
using Assets.Scripts.Shared;

    public class CommunityMyAccount : MonoBehaviour
    {
        public UITexture AvatarSprite;
        public UILabel labelName;
        public UILabel labelHardwareID;
        public UILabel labelGoldenCupsBalance;
        public UILabel labelPiggyBankBalance;
        public UILabel labelCoinsEarnedBalance;
        public GameObject btnSharedPhoto;
        public UITable tableMedal;
        public UITable tableSection;
        /// <summary>
        /// One MedalInfo per game mode, in mode order, so list index i is the mode index passed to
        /// Init in SetTextInfo.
        /// </summary>
        private List<MedalInfo> _listMedalInfo;


        public void Init()
        {
            gameObject.SetActive(true);
            SetAvatar(SocializationManager.isLoggedFB());
            InitBtnSharedPhotos();
            _listMedalInfo = new List<MedalInfo>();
            // Adds GameState.TotalModes medal children under tableMedal; Dispose is what removes
            // them.
            for (int i = 0; i < GameState.TotalModes; ++i)
            {
                var go = NGUITools.AddChild(tableMedal.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MEDAL_INFO));
                _listMedalInfo.Add(go.GetComponent<MedalInfo>());
            }
        }
        private void InitBtnSharedPhotos()
        {
            // With the shared section feature off, the button is left in whatever state the prefab
            // gave it.
            if (!FeatureManager.sharedInstance.IsShowSharedSection)
            {
                return;
            }
            // If the posted photos are already loaded the button shows at once; otherwise the list
            // is requested and the callback decides, checking the feature flag again.
            if (PostingPhotoManager.Instance.ListPostedPhoto.Count > 0)
            {
                btnSharedPhoto.SetActive(true);
            }
            else
            {
                PostingPhotoManager.Instance.GetAllMySharingPhotos((ss) =>
                {
                    btnSharedPhoto.SetActive(FeatureManager.sharedInstance.IsShowSharedSection && PostingPhotoManager.Instance.ListPostedPhoto.Count > 0);
                });
            }
        }
        public void Open()
        {
            gameObject.SetActive(true);
            SetTextInfo();
            SetAvatar(SocializationManager.isLoggedFB());
            Reposition();
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        private void SetTextInfo()
        {
            labelName.text = MyProfileManager.Instance.Profile.player.UserName;
            // The ID label is only written for a positive Id; otherwise it keeps its earlier text.
            if (MyProfileManager.Instance.Profile.player.Id > 0)
            {
                labelHardwareID.text = "ID: " + MyProfileManager.Instance.Profile.player.ShortID;
            }
            // The value returned now is shown at once; setGoldenCupsBalance later replaces it with
            // the local count, or shows a no-internet popup on failure.
            labelGoldenCupsBalance.text = GoldenCupsManager.Instance.GetGoldenCups(setGoldenCupsBalance).ToString();
            var dict = MedalManager.Instance.GetLocalMedalsInfo();
            for (int i = 0; i < _listMedalInfo.Count; ++i)
            {
                // Modes with no entry in the dictionary are shown with 0 medals.
                _listMedalInfo[i].Init(i, dict.ContainsKey(i) ? dict[i] : 0);
            }
        }
        private void setGoldenCupsBalance(bool isSuccess)
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null, so a
            // reply that arrives after the panel is gone does nothing.
            if (this != null)
            {
                if (isSuccess)
                {
                    labelGoldenCupsBalance.text = GoldenCupsManager.Instance.GetLocalCups().ToString();
                }
                else
                {
                    StandardPopUp.ShowNoInternetPopUpInCommunity();
                }
            }
        }

        private void SetAvatar(bool isFBLogin)
        {
            // A Facebook user ID selects a Facebook avatar; without one, the InternalAvatar index
            // picks a built-in local texture.
            if (!string.IsNullOrEmpty(MyProfileManager.Instance.Profile.player.FacebookUserID))
            {
                Debug.Log("SET AVATAR");
                if (MyProfileManager.Instance.Profile.player.isAvatarReady)
                {
                    AvatarSprite.mainTexture = MyProfileManager.Instance.Profile.player.AvatarTexture;
                }
                else
                {
                    // The fetch answers through UpdateAvatar; a null texture there leaves the
                    // current avatar in place.
                    AvatarManager.Instance.GetServerAvatar(MyProfileManager.Instance.Profile.player.FacebookUserID, UpdateAvatar, true);
                }
            }
            else
            {
                AvatarSprite.mainTexture = AvatarManager.Instance.GetLocalAvatar(MyProfileManager.Instance.Profile.player.InternalAvatar);
            }
            AvatarSprite.Update();
        }
        private void UpdateAvatar(Texture2D texture2D)
        {
            if (texture2D != null)
            {
                AvatarSprite.mainTexture = texture2D;
            }
        }
        public void Reposition()
        {
            StartCoroutine(reposition());
        }

        private IEnumerator reposition()
        {
            // Waiting for the end of the frame lets newly added or resized children settle before
            // the tables lay them out.
            yield return new WaitForEndOfFrame();
            tableMedal.Reposition();
            tableSection.Reposition();
        }

        public void Dispose()
        {
            // Always destroys child 0; the loop ends only because each destroyed child leaves the
            // hierarchy at once, so childCount drops on every pass.
            while (tableMedal.transform.childCount > 0)
            {
                NGUITools.Destroy(tableMedal.transform.GetChild(0).gameObject);
            }
        }

        public void UpdateAccountInfo(bool isTrue)
        {
            SetAvatar(isTrue);
            SetTextInfo();
            Reposition();
        }

        public void SubscribeListener()
        {
            // Uses +=, so each SubscribeListener call must be matched by one UnsubscribeListener
            // or the click opens the popup more than once.
            UIEventListener.Get(btnSharedPhoto).onClick += onBtnSharedPhotosClick;
        }
        public void UnsubscribeListener()
        {
            UIEventListener.Get(btnSharedPhoto).onClick -= onBtnSharedPhotosClick;
        }
        public void UpdateSectionSharedPhoto()
        {
        }
        private void ClickSharedPhoto(int serverIndex)
        {
            CommunityViewController vc = NavigationController.TopViewController as CommunityViewController;
            vc.ClickSharedPhoto(serverIndex);
        }

        private void onBtnSharedPhotosClick(GameObject sender)
        {
            // Opens the player's shared photos as a popup over the current view.
            NavigationController.PushViewControllerPopUp(new SocialPhotosViewController());
        }
    }
