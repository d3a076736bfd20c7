namespace Messages
{
	// A message about one of the player's shared photos, which knows the photo's index in the player's
	// own picture set (-1 when the photo was not shared from this device).
	public class InfoSharingMessage : AbstractMessage
	{
		public int IndexInPictureSet = -1;

		public InfoSharingMessage(AbstractMessage msg) : base(msg)
		{
			int index;
			if (PostingPhotoManager.Instance.LocalMyInfo.ListInfoSharedPhoto.TryGetValue(PhotoId, out index))
			{
				IndexInPictureSet = index;
			}
		}
	}
}
