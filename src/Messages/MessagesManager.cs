using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Shared.Socialization;
using BestHTTP;
using DLC;
using SimpleJSON;

namespace Messages
{
	// The player's community messages as the server last listed them. GetMessages asks the server again
	// when forced or when the list is older than UpdateSeconds, else answers with the list it has; reading
	// and deleting change the list at once and are sent to the server.
	public class MessagesManager : BaseServerRequest
	{
		private const double UpdateSeconds = 15.0;

		private static MessagesManager _instance;

		private DateTime _lastUpdate = DateTime.MinValue;

		public List<AbstractMessage> Messages = new List<AbstractMessage>();

		public static MessagesManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new MessagesManager();
				}
				return _instance;
			}
		}

		public int CountUnreadMessages
		{
			get { return Messages.Count(msg => !msg.IsRead); }
		}

		public List<AbstractMessage> GetMessages(Action<bool, List<AbstractMessage>> callback, bool isForceUpdate = false)
		{
			if (isForceUpdate || (DateTime.Now - _lastUpdate).TotalSeconds >= UpdateSeconds)
			{
				_lastUpdate = DateTime.Now;
				send("messages", null, (req, resp) => onReceivedMessages(resp, req, callback));
			}
			else if (callback != null)
			{
				callback(true, Messages);
			}
			return Messages;
		}

		public void ReadMessages(AbstractMessage msg)
		{
			if (!msg.IsRead)
			{
				msg.IsRead = true;
				send("messages/read", msg, null);
			}
		}

		public void DeleteMessage(AbstractMessage msg)
		{
			Messages.Remove(msg);
			send("messages/delete", msg, null);
		}

		/// <summary>
		/// Deletes the messages about the shared photo of the picture at this index of the player's own set.
		/// </summary>
		public void DeleteMessage(int indexInPictureSet)
		{
			var photos = PostingPhotoManager.Instance.LocalMyInfo;
			if (photos.isContainsPictureSetIndex(indexInPictureSet))
			{
				int photoId = photos.GetServerIndex(indexInPictureSet);
				Messages.FindAll(msg => msg.Type != TYPE_COMMUNITY_MSG.DEFAULT && msg.PhotoId == photoId).ForEach(DeleteMessage);
			}
		}

		private void send(string path, AbstractMessage msg, OnRequestFinishedDelegate callback)
		{
			var request = new HTTPRequest(new Uri(FileUtils.CombinePath(Location.Server, path)), HTTPMethods.Post, callback);
			request.AddField("hwid", MyProfileManager.Instance.Profile.player.HardwareID);
			if (msg != null)
			{
				request.AddField("id", msg.Id.ToString());
			}
			request.Send();
		}

		private void onReceivedMessages(HTTPResponse resp, HTTPRequest req, Action<bool, List<AbstractMessage>> callback)
		{
			JSONArray list = isSuccess(resp, req) ? JSON.Parse(resp.DataAsText).AsArray : null;
			if (list != null)
			{
				Messages = list.Select(node => new AbstractMessage(node)).ToList();
			}
			if (callback != null)
			{
				callback(list != null, Messages);
			}
		}
	}
}
