/*
 * Community button that shows the message-alert count in a badge along with the player's trimmed
 * name and avatar. Init seeds the badge and adds its handler to the alert. Dispose removes that
 * same handler before disposing the badge. UpdatePlayerInfo takes the avatar from one of three
 * places: the profile's ready texture, an asynchronous server fetch by Facebook ID, or a local
 * built-in avatar.
 */
using Assets.Scripts.Shared.Engine.UI.Controls;
using Assets.Scripts.Shared.Socialization;
using Utils;
using System;
using UnityEngine;

namespace Game.UI.MenuControls
{
    public class CommunityButtonControl : ClickableControl
    {
        [SerializeField] private UILabel _playerNameLabel = null;
        [SerializeField] private UITexture _playerAvatar = null;
        [SerializeField] private NotificationItem _notificationItem = null;

        private Type alertType;

        /// <summary>
        /// Maximum name length passed to TrimString for the label.
        /// </summary>
        private const int MaxUserNameLength = 6;

        public override void Init()
        {
            base.Init();

            alertType = typeof(MsgsAlert);

            _notificationItem.UpdateNotification(ManagerInGameAlert.Instance.GetCountAlert(alertType));
            // The handler is added with +=, so Dispose has to remove it explicitly through
            // DisposeCallbackAlert.
            ManagerInGameAlert.Instance.GetAllert(alertType).OnUpdateCount += _notificationItem.UpdateNotification;
        }

        public override void UpdateState()
        {
            base.UpdateState();

            // Unlike GalleryControl, the count is lowered after the base update.
            ManagerInGameAlert.Instance.UpdateCountAlert(alertType, -1);
        }

        public override void Dispose()
        {
            ManagerInGameAlert.Instance.DisposeCallbackAlert(alertType, _notificationItem.UpdateNotification);
            _notificationItem.Dispose();
            base.Dispose();
        }

        public void UpdatePlayerInfo()
        {
            PlayerInfo playerInfo = MyProfileManager.Instance.Profile.player;

            _playerNameLabel.text = playerInfo.UserName.TrimString(MaxUserNameLength);
            if (playerInfo.isAvatarReady)
            {
                _playerAvatar.mainTexture = playerInfo.AvatarTexture;
            }
            else if (!string.IsNullOrEmpty(playerInfo.FacebookUserID))
            {
                // The label is already set; UpdateAvatar applies the texture once it arrives.
                AvatarManager.Instance.GetServerAvatar(playerInfo.FacebookUserID, UpdateAvatar, true);
            }
            else
            {
                _playerAvatar.mainTexture = AvatarManager.Instance.GetLocalAvatar(MyProfileManager.Instance.Profile.player.InternalAvatar);
            }

            // Builds NGUI draw calls right away so the new texture shows without waiting for the
            // next refresh.
            NGUITools.ImmediatelyCreateDrawCalls(_playerAvatar.cachedGameObject);
        }

        /// <summary>
        /// A null texture leaves the current avatar in place.
        /// </summary>
        private void UpdateAvatar(Texture2D texture2D)
        {
            if (texture2D != null)
            {
                _playerAvatar.mainTexture = texture2D;
            }
        }
    }
}
