using System;
using SimpleJSON;

namespace Messages
{
	// A community message as the server sends it: {"id", "type", "name", "avatar", "message", "isRead", "photoId"}.
	public class AbstractMessage
	{
		public int Id;
		public TYPE_COMMUNITY_MSG Type;
		public string Receiver;
		public string Avatar;
		public string Message;
		public bool IsRead;

		/// <summary>
		/// Server id of the shared photo the message is about.
		/// </summary>
		public int PhotoId;

		public AbstractMessage(JSONNode node)
		{
			Id = node["id"].AsInt;
			Enum.TryParse(node["type"].Value, out Type);
			Receiver = node["name"].Value;
			Avatar = node["avatar"].Value;
			Message = node["message"].Value;
			IsRead = node["isRead"].AsBool;
			PhotoId = node["photoId"].AsInt;
		}

		protected AbstractMessage(AbstractMessage msg)
		{
			Id = msg.Id;
			Type = msg.Type;
			Receiver = msg.Receiver;
			Avatar = msg.Avatar;
			Message = msg.Message;
			IsRead = msg.IsRead;
			PhotoId = msg.PhotoId;
		}
	}
}
