// One saved game in InfoSaves.xml: the picture, its mode and rotation, and how far it is assembled.
public class SaveGameInfo
{
	public string packageAlias;
	public int index;
	public int mode;
	public bool rotation;
	public bool completed;
	public float progress;
	public int piecesOnField;
}
