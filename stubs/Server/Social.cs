// Stand-in for the game's server: the social requests (players, friends, messages, shared photos, comments), answered
// from the data it holds in memory. Requests are POSTs with form fields; `hwid` names the player who asks.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

namespace Server
{
	public partial class GameServer
	{
		class Player
		{
			public string Hwid;
			public long Id;
			public string Name = "";
			public string Email = "";
			public string Avatar = "0";
			public int Cups;
			public Dictionary<int, int> Medals = new Dictionary<int, int>();
			public HashSet<string> Friends = new HashSet<string>();

			public string ShortId
			{
				get { return (100000 + Id).ToString(); }
			}
		}

		class Photo
		{
			public int Id;
			public string Owner;
			public string Description;
			public bool FriendsOnly;
			public bool Verified;
			public DateTime Created;
			public byte[] Image;
			public byte[] Cover;
			public HashSet<string> Likes = new HashSet<string>();
		}

		class Comment
		{
			public int Id;
			public int PhotoId;
			public string Author;
			public string Text;
			public DateTime Date;
		}

		class Message
		{
			public int Id;
			public string To;
			public string From;
			public string Type;
			public int PhotoId;
			public bool IsRead;
		}

		readonly object social = new object();
		readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
		readonly List<Photo> photos = new List<Photo>();
		readonly List<Comment> comments = new List<Comment>();
		readonly List<Message> messages = new List<Message>();
		int lastId;

		bool Handle(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.Trim('/');
			if (!path.StartsWith("social/") && !path.StartsWith("messages") && !path.StartsWith("usercontent/"))
			{
				return false;
			}
			NameValueCollection form = HttpUtility.ParseQueryString(context.Request.Url.Query);
			using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
			{
				form.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
			}
			byte[] bytes;
			lock (social)
			{
				object reply = Answer(path, form);
				bytes = reply as byte[] ?? (reply == null ? null : JsonSerializer.SerializeToUtf8Bytes(reply));
			}
			context.Response.StatusCode = bytes == null ? 404 : 200;
			if (bytes != null)
			{
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			return true;
		}

		// The reply to a request (an object written as JSON, or the bytes of a picture), or null when there is none.
		object Answer(string path, NameValueCollection form)
		{
			Player me = PlayerOf(form["hwid"]);
			Player player = form["player"] == null ? me : FindPlayer(form["player"]);
			Photo photo = form["id"] == null ? null : photos.Find(p => p.Id.ToString() == form["id"]);
			switch (path)
			{
				case "social/profile":
					me.Name = form["name"] ?? me.Name;
					me.Email = form["email"] ?? me.Email;
					me.Avatar = string.IsNullOrEmpty(form["avatar"]) ? me.Avatar : form["avatar"];
					return Json(me);
				case "social/find":
					player = FindPlayer(form["id"]);
					return player == null ? null : Json(player);
				case "social/cups":
					return player == null ? null : Result(player.Cups);
				case "social/cups/add":
					me.Cups += int.Parse(form["count"]);
					return Result(me.Cups);
				case "social/medals":
					return player == null ? null : player.Medals.Select(m => new { level = m.Key, qty = m.Value });
				case "social/medals/add":
					int mode = int.Parse(form["mode"]);
					me.Medals[mode] = me.Medals.GetValueOrDefault(mode) + 1;
					return Result(me.Medals[mode]);
				case "social/friends":
					return me.Friends.Select(FindPlayer).Append(me).OrderByDescending(p => p.Cups).Select(Json);
				case "social/friends/add":
					player = FindPlayer(form["friend"]);
					if (player == null || player == me || me.Friends.Contains(player.Hwid))
					{
						return null;
					}
					Send(player, me, "FRIENDSHIP_REQUEST", 0);
					return Result(true);
				case "social/friends/answer":
					Message request = messages.Find(m => m.Id.ToString() == form["id"] && m.To == me.Hwid && m.Type == "FRIENDSHIP_REQUEST");
					if (request == null)
					{
						return null;
					}
					messages.Remove(request);
					if (form["approve"] == "True")
					{
						me.Friends.Add(request.From);
						players[request.From].Friends.Add(me.Hwid);
						Send(players[request.From], me, "FRIENDSHIP_APPROVAL", 0);
					}
					return Result(true);
				case "social/friends/remove":
					me.Friends.Remove(form["friend"]);
					players.GetValueOrDefault(form["friend"] ?? "")?.Friends.Remove(me.Hwid);
					return Result(true);
				case "messages":
					return messages.Where(m => m.To == me.Hwid).Reverse().Select(m => new { id = m.Id, type = m.Type, name = players[m.From].Name, avatar = players[m.From].Avatar, message = "", isRead = m.IsRead, photoId = m.PhotoId });
				case "messages/read":
				case "messages/delete":
					Message message = messages.Find(m => m.Id.ToString() == form["id"] && m.To == me.Hwid);
					if (message == null)
					{
						return null;
					}
					message.IsRead = true;
					if (path == "messages/delete")
					{
						messages.Remove(message);
					}
					return Result(true);
				case "social/photos/post":
					photo = new Photo { Id = ++lastId, Owner = me.Hwid, Description = form["description"] ?? "", FriendsOnly = form["friendsOnly"] == "True", Created = DateTime.UtcNow, Image = Convert.FromBase64String(form["image"]), Cover = Convert.FromBase64String(form["cover"]) };
					photos.Add(photo);
					return Result(photo.Id);
				case "social/photos":
					return player == null ? null : Page(photos.Where(p => p.Owner == player.Hwid), form);
				case "social/photos/public":
					return Page(photos.Where(p => p.Verified && (!p.FriendsOnly || p.Owner == me.Hwid || me.Friends.Contains(p.Owner))), form);
				case "social/photo":
					return photo == null ? null : Json(photo);
				case "social/photos/delete":
					if (photo == null || photo.Owner != me.Hwid)
					{
						return null;
					}
					photos.Remove(photo);
					comments.RemoveAll(c => c.PhotoId == photo.Id);
					return Result(true);
				case "social/photos/like":
					return photo == null || !photo.Likes.Add(me.Hwid) ? null : Result(photo.Likes.Count);
				case "social/photos/liked":
					return photo == null ? null : Result(photo.Likes.Contains(me.Hwid));
				case "social/comments":
					return photo == null ? null : comments.Where(c => c.PhotoId == photo.Id).Select(c => new { id = c.Id, contents = c.Text, date = c.Date.ToString("o"), author = Json(players[c.Author]) });
				case "social/comments/add":
					if (photo == null || string.IsNullOrEmpty(form["comment"]))
					{
						return null;
					}
					comments.Add(new Comment { Id = ++lastId, PhotoId = photo.Id, Author = me.Hwid, Text = form["comment"], Date = DateTime.UtcNow });
					return Result(lastId);
				case "social/comments/notify":
					player = FindPlayer(form["receiver"]);
					if (photo == null || player == null || player == me)
					{
						return null;
					}
					Send(player, me, "IMAGE_COMMENT", photo.Id);
					return Result(true);
				case "social/comments/delete":
					Comment comment = comments.Find(c => c.Id.ToString() == form["id"]);
					if (comment == null || (comment.Author != me.Hwid && photos.Find(p => p.Id == comment.PhotoId)?.Owner != me.Hwid))
					{
						return null;
					}
					comments.Remove(comment);
					return Result(true);
				case "social/admin/verify":
				case "social/admin/reject":
					if (photo == null)
					{
						return null;
					}
					photo.Verified = path == "social/admin/verify";
					Send(players[photo.Owner], players[photo.Owner], photo.Verified ? "IMAGE_APPROVED" : "IMAGE_REJECTED", photo.Id);
					return Result(true);
			}
			// usercontent/photo_<id>.jpg and usercontent/cover_<id>.jpg: the pictures of shared photos.
			string[] name = Path.GetFileNameWithoutExtension(path).Split('_');
			photo = name.Length == 2 ? photos.Find(p => p.Id.ToString() == name[1]) : null;
			return photo == null ? null : name[0] == "photo" ? photo.Image : name[0] == "cover" ? photo.Cover : null;
		}

		// The player who asks, known from then on (a new player gets the next id).
		Player PlayerOf(string hwid)
		{
			if (string.IsNullOrEmpty(hwid))
			{
				return null;
			}
			if (!players.ContainsKey(hwid))
			{
				players[hwid] = new Player { Hwid = hwid, Id = players.Count + 1 };
			}
			return players[hwid];
		}

		// A known player, by hardware id or short id.
		Player FindPlayer(string id)
		{
			return players.Values.FirstOrDefault(p => p.Hwid == id || p.ShortId == id);
		}

		void Send(Player to, Player from, string type, int photoId)
		{
			messages.Add(new Message { Id = ++lastId, To = to.Hwid, From = from.Hwid, Type = type, PhotoId = photoId });
		}

		IEnumerable<object> Page(IEnumerable<Photo> list, NameValueCollection form)
		{
			return list.OrderByDescending(p => p.Id).Skip(int.Parse(form["offset"] ?? "0")).Take(int.Parse(form["count"] ?? "18")).Select(Json);
		}

		static object Result(object value)
		{
			return new { result = value };
		}

		static object Json(Player p)
		{
			return new { id = p.Id, shortId = p.ShortId, hardwareId = p.Hwid, fbId = "", name = p.Name, email = p.Email, avatar = p.Avatar };
		}

		object Json(Photo p)
		{
			return new { id = p.Id, name = "photo_" + p.Id + ".jpg", thumbnail = "cover_" + p.Id + ".jpg", verified = p.Verified, enabled = true, likes = p.Likes.Count, description = p.Description, friendsOnly = p.FriendsOnly, dateCreated = p.Created.ToString("o"), author = Json(players[p.Owner]) };
		}
	}
}
