using System;
using SimpleJSON;
using Utils;

namespace Assets.Scripts.Shared.Socialization
{
	// Holds the own profile, whose player is marked as the own one. SyncProfile loads the profile again
	// from the server and tells the community view through Refresh, and UnsuccessfulRequest on failure.
	public class MyProfileManager : AbstractSingleton<MyProfileManager>
	{
		public Action<bool> Refresh;
		public Action UnsuccessfulRequest;

		private MyProfile _profile;

		public MyProfile Profile
		{
			get
			{
				if (_profile == null)
				{
					_profile = new MyProfile();
				}
				_profile.player.IsMe = true;
				return _profile;
			}
		}

		public void SyncProfile()
		{
			new SyncMyProfile().GetProfile(Profile.player, onProfileSynced, false, false);
		}

		// Sends the own profile to the server, which answers with its record of the player; its ids are kept in player.xml.
		public void SendProfile(Action<bool> onSent)
		{
			PlayerInfo player = Profile.player;
			BaseServerRequest.SocialRequest("profile", (req, resp) =>
			{
				bool isOk = resp != null && resp.StatusCode == 200;
				if (isOk)
				{
					PlayerInfo server = new PlayerInfo(JSON.Parse(resp.DataAsText));
					player.Id = server.Id;
					player.ShortID = server.ShortID;
					player.SavePlayerInfo();
				}
				onSent.CallActionIfNotNull(isOk);
			}, "name", player.UserName, "email", player.Email, "avatar", player.Avatar).Send();
		}

		private void onProfileSynced(bool isSuccess, MyProfile profile)
		{
			if (isSuccess)
			{
				profile.player = Profile.player;
				_profile = profile;
			}
			else
			{
				UnsuccessfulRequest.CallActionIfNotNull();
			}
			Refresh.CallActionIfNotNull(isSuccess);
		}
	}
}
