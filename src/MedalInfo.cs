using UnityEngine;

// One row of the medal table: a game mode, shown by its number of pieces, and the medals won in it.
public class MedalInfo : MonoBehaviour
{
	public UILabel labelPieces;
	public UILabel labelCount;

	public void Init(int mode, int count)
	{
		labelPieces.text = GameState.GetPiecesCount(mode).TotalCount.ToString();
		labelCount.text = count.ToString();
	}
}
