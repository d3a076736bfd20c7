/*
 * Tracks which pieces, by id, move together as one group and acts on all of them at once. Members
 * are resolved to PuzzlePiece objects through the Puzzle each time they are needed, so the group
 * holds only ids. After a move, catchNeighbors absorbs the groups of correctly placed neighbours,
 * then prunes neighbour lists and spreads locking. During rotation the group's pieces are parented
 * to one piece, and they are restored afterwards.
 */
using UnityEngine;

public class PiecesGroup
{
	private int _id;
	private Puzzle _puzzle;
	private PuzzlePiece _piece;
	/// <summary>
	/// Ids without duplicates, kept that way by addMember.
	/// </summary>
	private int[] _members = {};

	private System.Collections.Generic.List<PuzzlePiece> rotatingPieces;
	private PuzzlePiece mainRotatingPiece;
	
	public PiecesGroup(int id, Puzzle puzzle, PuzzlePiece piece)
	{
		_id = id;
		_puzzle = puzzle;
		_piece = piece;
		
		// Each new group starts with its own id as its only member.
		addMember(id);
	}
	
	public static void merge(PiecesGroup group1, PiecesGroup group2)
	{
		// Both groups end up with the union of their members; no piece is reassigned here.
		int[] commonMembers = ArrayWizard.Merge (group1.getMembers (), group2.getMembers ());
		foreach(int i in commonMembers)
		{
			group1.addMember(i);
			group2.addMember(i);
		}
	}
	
	public int getID()
	{
		return _id;
	}
	
	public int getGroupSize()
	{
		return _members.Length;
	}

	public int getSquare()
	{
		// Always one more than getGroupSize.
		return _members.Length+1;
	}
	
	public bool getLockedStatus()
	{
		return _puzzle.getPiecesLockedStatus(_members);
	}
	
	public bool hasMembers()
	{
		return _members.Length > 0;
	}
	
	public bool contains(int id)
	{
		return ArrayWizard.Contains(_members, id);
	}

	private void addMember(int id)
	{
		if(!contains(id))
		{
			_members = ArrayWizard.Add(_members, id);
		}
	}
	
	private void addMembers(int[] newMembers)
	{		
		foreach(int i in newMembers)
		{
			addMember(i);
		}
	}

	public void pickUpAt(ref Vector2 pointerPosition)
	{
		// Raises the group to the top of its stack before any member is picked up.
		_piece.puzzleStack.pullGroupUp(_piece.getGroupID());

		PuzzlePiece[] members = getMemberPieces ();
		for (int i=0; i<members.Length; i++)
		{
			members[i].pickUpPieceAt(ref pointerPosition, true);
		}
	}
	
	public void dragTo(ref Vector2 pointerPosition)
	{
		PuzzlePiece[] members = getMemberPieces ();
		for (int i=0; i<members.Length; i++)
		{
			members[i].draggable.dragTo(ref pointerPosition);
		}
	}

	public int[] getMembers()
	{
		return _members;
	}

	public PuzzlePiece[] getMemberPieces()
	{
		return (_puzzle.getPieces(_members));
	}

	public void catchNeighbors(Vector2 offset, bool magnetUsed = false)
	{
		PuzzlePiece[] members = getMemberPieces();
		int[] potentialCatches = new int[0];
		foreach(PuzzlePiece member in members)
		{
			// Only members with unmatched neighbours left contribute candidates, and ids already
			// in the group are skipped.
			if(member.NeighborsLeft > 0 )
			{
				int[] neighbors = member.Neighbors;
				foreach(int id in neighbors)
				{
					if(!contains(id))
					{
						potentialCatches = ArrayWizard.Add(potentialCatches, id);
					}
				}
			}
		}
		PuzzlePiece[] victims = _puzzle.getPieces(potentialCatches);
		foreach(PuzzlePiece victim in victims)
		{
            // A candidate is taken in only if it is on the field and lies where the solved layout
            // puts it relative to this group.
            if (victim.onField && IsCoordinatesEquals(victim, ref offset))
		    {
		        PiecesGroup victimGroup = victim.getGroup();
		        int[] victimGroupMembers = victimGroup.getMembers();
		        int length = victimGroupMembers.Length;
		        addMembers(victimGroupMembers);
		        groupAssign(victimGroupMembers, this);
		        // length is the victim group's size before the merge, so the bounce plays when the
		        // merge grew this group beyond that size.
		        if (length < _members.Length)
		        {
		            PlayBounceAnimation(_members, magnetUsed);
		        }
			}
		}

		OptimizeGroupNeighbors ();
	}

    private bool IsCoordinatesEquals(PuzzlePiece victim, ref Vector2 offset)
    {
        // Pieces at different rotations never join.
        if (victim.pieceRotation.CurrentRotation != _piece.pieceRotation.CurrentRotation)
        { 
            return false; 
        }
        if (_piece.pieceRotation.CurrentRotationInDegrees == 0)
        {
            // When unrotated, the victim must sit at its solved grid position shifted by offset.
            return victim.GridPosition == (PuzzleGrid.IndexToGridPosition(victim.getID()) + offset);
        }
        // When rotated, the victim's position relative to this group's piece must equal their
        // solved difference rotated by the negative angle; for example, a solved difference of (1,
        // 0) is rotated by -90 when the piece is at 90 degrees.
        return ((victim.GridPosition - _piece.GridPosition) == PuzzleGrid.RotateWorldPosition(-_piece.pieceRotation.CurrentRotationInDegrees,
        PuzzleGrid.IndexToGridPosition(victim.getID()) - PuzzleGrid.IndexToGridPosition(_piece.getID())));
    }

	private void OptimizeGroupNeighbors()
	{
		PuzzlePiece[] groupMembers = getMemberPieces();

		// Locking spreads to every member only when sticking is enabled and either this group's
		// piece or any member is locked.
		bool isLocked = (_piece.locked || isTargetLocked(ref groupMembers)) && _piece.puzzle.UsePuzzleSticking;

		foreach (PuzzlePiece member in groupMembers)
		{
			if (member.NeighborsLeft > 0)
			{
				int[] memberNeighbors = member.Neighbors;
				foreach (int id in memberNeighbors)
				{
					// Neighbours that are now fellow members are dropped so they are not caught
					// again.
					if (contains(id))
						member.removeNeighbor(id);
				}
			}
			if(isLocked)
			{
				member.LockPiece();
			}
		}
	}

	private bool isTargetLocked(ref PuzzlePiece[] pieces)
	{
		foreach (PuzzlePiece piece in pieces)
		{
			if (piece.locked)
			{
				return true;
			}
		}
		return false;
	}

	private bool isMouseWasDown(PuzzlePiece[] pieces)
	{
		foreach (PuzzlePiece piece in pieces)
		{
			if (piece.isMouseDown)
			{
				return true;
			}
		}
		return false;
	}

	private void PlayBounceAnimation(int[] victims, bool magnetUsed = false)
	{
		PuzzlePiece[] victimPieces = _puzzle.getPieces(victims);
		bool isMouseDown = isMouseWasDown(victimPieces);
		bool isLocked = isTargetLocked(ref victimPieces);
		// The flash and group sound happen only if some piece in the list saw a touch; the sound
		// is skipped when the magnet was used.
		if (isMouseDown)
		{
			foreach (PuzzlePiece piece in victimPieces)
			{
				piece.DoFlash(false);
			}
			if (!magnetUsed)
			{
				MusicPlayer.PlayPuzzleGroupSound();
			}
		}
	}
	private void groupAssign(int[] victims, PiecesGroup group)
	{
		PuzzlePiece[] victimPieces = _puzzle.getPieces(victims);
		foreach(PuzzlePiece piece in victimPieces)
		{
			if(piece.getGroupID() != group.getID())
			{
				// A piece leaving another group deactivates that group in its stack before
				// switching.
				piece.puzzleStack.DeactivateGroup(piece.getGroupID());
			}
			piece.setGroup(group);
		}
	}
	
    public void RotateGroup(PuzzlePiece piece)
    {
		mainRotatingPiece = piece;
		if (rotatingPieces == null)
        {
			rotatingPieces = new System.Collections.Generic.List<PuzzlePiece>();
		}
		mainRotatingPiece.puzzleStack.pullGroupUp(mainRotatingPiece.getGroupID());
		mainRotatingPiece.puzzle.zUpdate();
		// A single piece just moves to the top depth, one above the puzzle size, and is not
		// reparented.
		if (_members.Length == 1)
        {
			mainRotatingPiece.Depth = _puzzle.Size + 1;
			return;
		}
		rotatingPieces.AddRange(getMemberPieces());
		rotatingPieces.Add(mainRotatingPiece);
		mainRotatingPiece.puzzleStack.RearrangePiecesGroup(rotatingPieces.ToArray(), _puzzle.Size + 1);
		rotatingPieces.Remove(mainRotatingPiece);
		foreach (PuzzlePiece rotatingPiece in rotatingPieces)
        {
			rotatingPiece.draggable.disableDrag();
			rotatingPiece.pieceRotation.IsRotating = true;
			if (rotatingPiece.getID() != mainRotatingPiece.getID())
            {
				// Other pieces follow the rotating piece as its children, keeping their world
				// positions.
				rotatingPiece.getTransform().SetParent(mainRotatingPiece.getTransform(), true);
			}
		}
	}

	public void ReleaseRotatingGroup()
    {
		if (rotatingPieces != null)
        {
			foreach (PuzzlePiece releasedPiece in rotatingPieces)
            {
				releasedPiece.draggable.enableDrag();
				if (releasedPiece.getID() != mainRotatingPiece.getID())
                {
					// Each child takes the main piece's rotation before it is returned to the
					// field container.
					releasedPiece.pieceRotation.RotateByGroup(mainRotatingPiece.pieceRotation.CurrentRotation);
					releasedPiece.getTransform().SetParent(Puzzle.Instance.containerField, true);
					releasedPiece.pieceRotation.IsRotating = false;

				}
			}
			var mainRotatingPiecePosition = (Vector2)mainRotatingPiece.getTransform().position;
			// The main piece is released at its final world position, then the list is emptied for
			// the next rotation.
			mainRotatingPiece.releaseAfterRotation(ref mainRotatingPiecePosition);
			rotatingPieces.Clear();
			_puzzle.ShowPopUpOutAvailablePiecies(false);
			_puzzle.ShowPopUpOutAvailablePieciesForGame();
		}
	}

	public void Dispose()
	{
		_puzzle = null;
		_piece = null;
	}
}
