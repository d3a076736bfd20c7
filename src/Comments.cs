/*
 * Turns a server reply into Comment objects: OnReceivedCommentsList parses the body as a JSON
 * array and builds one Comment per element, each reading its id, text, date and author.
 * CommentsManager is one lazily created instance. The callback always gets the parsed list
 * together with the request's success flag.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Shared.Socialization;
using BestHTTP;
using SimpleJSON;

public class Comment
{
	public int Index;
	public string Comments;
	public DateTime DateCreated = DateTime.MinValue;

	public PlayerInfo Author;

	public Comment()
	{
	}

	public Comment (JSONNode node)
	{
		Index = node ["id"].AsInt;
		Comments = node ["contents"];
		// When the date text does not parse, TryParse leaves DateCreated at DateTime.MinValue
		// rather than throwing.
		DateTime.TryParse (node ["date"],out DateCreated);
		Author = new PlayerInfo (node ["author"]);
	}

}

public class CommentsManager : BaseServerRequest
{
	public CommentsManager()
	{
	}

	private static CommentsManager _instance;

	public static CommentsManager Instance
	{
		get {
			if (_instance == null)
			{
				_instance = new CommentsManager ();
			}

			return _instance;
		}
	}

	public void AddComment(int indexPhoto, string comment, Action<bool> onCommentSent)
	{
		SocialRequest("comments/add", (req, resp) => onCommentSent.CallActionIfNotNull(isSuccess(resp, req)), "id", indexPhoto.ToString(), "comment", comment).Send();
	}

	public void RecieveMessageForOwner(int indexPhoto, string receiverID)
	{
		SocialRequest("comments/notify", null, "id", indexPhoto.ToString(), "receiver", receiverID).Send();
	}

	public void GetCommentsList (int indexPhoto, Action<bool,List<Comment>> onReceivedComments)
	{
		SocialRequest("comments", (req, resp) => OnReceivedCommentsList(isSuccess(resp, req), resp, onReceivedComments), "id", indexPhoto.ToString()).Send();
	}

	private void OnReceivedCommentsList(bool isOk, HTTPResponse resp,Action<bool,List<Comment>> onReceivedComments)
	{
		List<Comment> list = new List<Comment> ();
		// A failed request or an empty body both give an empty list, so callers must check the
		// flag to tell them apart.
		if (isOk && !string.IsNullOrEmpty (resp.DataAsText)) {

			var node = JSON.Parse (resp.DataAsText);
			var arrayComments = node.AsArray;


			foreach (var item in arrayComments) {
				Comment c = new Comment (item);
				list.Add (c);
			}
		}

		if (onReceivedComments != null)
			onReceivedComments(isOk, list);
	}

	public void DeleteComment(int commentId, Action<Boolean> onDelete)
	{
		SocialRequest("comments/delete", (req, resp) => onDelete.CallActionIfNotNull(isSuccess(resp, req)), "id", commentId.ToString()).Send();
	}
}
