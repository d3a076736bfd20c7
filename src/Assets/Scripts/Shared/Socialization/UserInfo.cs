/*
 * Base data for a social user: name, IDs, avatar sources and texture, plus separate load states
 * for the profile and its image.
 */
using UnityEngine;

namespace Assets.Scripts.Shared.Socialization
{
	public class UserInfo
	{
		public UserInfoState InfoState;

		public UserInfoState ImageState;

		private string _userName = string.Empty;

		public string UserName
		{
			get
			{
				return _userName;
			}
			set
			{
				_userName = value;
			}
		}

		public string HardwareID { get; set; }

		public string FacebookUserID { get; set; }

		public string Avatar { get; set; }

		public string InternalAvatar { get; set; }

		public string ExternalAvatar { get; set; }

		public long Id { get; set; }

		public string ShortID { get; set; }

		public Texture2D AvatarTexture { get; set; }

		public string Email { get; set; }

		public UserInfo()
		{
			// Starts with an empty 0×0 texture, so AvatarTexture isn't null until Dispose.
			AvatarTexture = new Texture2D(0, 0);
		}

		public virtual void Init(string name, bool isMain = false)
		{
			InfoState = UserInfoState.IS_UNKNOWN;
			ImageState = UserInfoState.IS_UNKNOWN;
			UserName = name;
		}

		public virtual void Dispose()
		{
			if (AvatarTexture != null)
			{
				UnityEngine.Object.Destroy(AvatarTexture);
				AvatarTexture = null;
			}
			// Resets the name, Facebook ID and both states; HardwareID, ShortID and the other IDs
			// are kept.
			UserName = string.Empty;
			FacebookUserID = string.Empty;
			InfoState = UserInfoState.IS_UNKNOWN;
			ImageState = UserInfoState.IS_UNKNOWN;
		}
	}
}
