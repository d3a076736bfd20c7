// Order in which the server lists shared photos.
public enum TYPE_SORT
{
	DEFAULT
}
