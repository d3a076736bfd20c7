namespace Messages
{
	// Kind of a community message, named as the server's "type" field.
	public enum TYPE_COMMUNITY_MSG
	{
		DEFAULT,
		FRIENDSHIP_REQUEST,
		FRIENDSHIP_APPROVAL,
		IMAGE_APPROVED,
		IMAGE_REJECTED,
		IMAGE_COMMENT
	}
}
