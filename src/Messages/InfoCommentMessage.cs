namespace Messages
{
	// A message about a comment on one of the player's shared photos.
	public class InfoCommentMessage : InfoSharingMessage
	{
		public InfoCommentMessage(AbstractMessage msg) : base(msg)
		{
		}
	}
}
