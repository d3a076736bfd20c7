// The puzzle field of a difficulty mode: columns by rows of pieces.
public struct GameFieldSize
{
	public GameFieldSize(int xCount, int yCount)
	{
		Xcount = xCount;
		Ycount = yCount;
	}

	public int Xcount { get; }

	public int Ycount { get; }

	public int TotalCount
	{
		get { return Xcount * Ycount; }
	}
}
