using System.Collections.Generic;

// The active piece groups of a puzzle and their stacking order (first = lowest); one group left means the puzzle is assembled.
public class PuzzleStack
{
	private Dictionary<int, PiecesGroup> _groups;
	private List<int> _order;

	public PuzzleStack(Puzzle puzzle, int piecesCount)
	{
		_groups = new Dictionary<int, PiecesGroup>(piecesCount);
		_order = new List<int>(piecesCount);
	}

	public int ActiveGroupsCount
	{
		get { return _groups.Count; }
	}

	public void addGroup(int id, PiecesGroup group)
	{
		if (!_groups.ContainsKey(id))
			_order.Add(id);
		_groups[id] = group;
	}

	public void DeactivateGroup(int id)
	{
		_groups.Remove(id);
		_order.Remove(id);
	}

	public void pullGroupUp(int id)
	{
		if (_order.Remove(id))
			_order.Add(id);
	}

	// Single pieces go above the assembled groups, keeping their order among themselves.
	public void pullSmallGroupsUp()
	{
		List<int> small = _order.FindAll(id => _groups[id].getGroupSize() == 1);
		_order.RemoveAll(id => _groups[id].getGroupSize() == 1);
		_order.AddRange(small);
	}

	public void RearrangePieces()
	{
		int depth = 0;
		foreach (int id in _order)
		{
			foreach (PuzzlePiece piece in _groups[id].getMemberPieces())
				piece.QuickDepth = depth++;
		}
	}

	public void RearrangePiecesGroup(PuzzlePiece[] pieces, int startDepth)
	{
		for (int i = 0; i < pieces.Length; i++)
			pieces[i].Depth = startDepth + i;
	}

	public void Dispose()
	{
		_groups.Clear();
		_order.Clear();
	}
}
