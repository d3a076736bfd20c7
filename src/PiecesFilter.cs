/*
 * Filters the piece tray down to border pieces. A static toggle reaches every enabled
 * PiecesFilter. Each one moves pieces between the puzzle's scroller and filter containers,
 * reshuffles if anything moved, and saves the new state. Puzzle must be assigned before the toggle
 * fires.
 */
using UnityEngine;
using System;

public class PiecesFilter : MonoBehaviour
{
    private Puzzle puzzle;

    /// <summary>
    /// Static, so one call reaches all enabled instances; each instance subscribes in OnEnable and
    /// unsubscribes in OnDisable, so a disabled filter stops reacting.
    /// </summary>
    public static Action<bool> _ToggleBorderFilterState;

    public Puzzle Puzzle
    {
        set
        {
            puzzle = value;
        }
    }

    void OnEnable()
    {
        _ToggleBorderFilterState += ToggleBorderFilterState;
    }

    private void OnDisable()
    {
        _ToggleBorderFilterState -= ToggleBorderFilterState;
    }

    void ToggleBorderFilterState(bool state)
    {
        if (state)
        {
            EnableFilter();
        }
        else
        {
            DisableFilter();
        }

        // Saved after the move so the stored flag matches the piece layout; it is saved even when
        // no piece moved.
        SaveGameManager.state.filterEnabled = state;
        SaveGameManager.UpdateAndSave();
    }

    private void DisableFilter()
    {
        Draggable[] draggables = puzzle.containerFilter.GetComponentsInChildren<Draggable>();
        bool shuffleRequired = false;
        foreach (Draggable drag in draggables)
        {
            if (!drag.puzzlePiece.ContainerLocked)
            {
                drag.puzzlePiece.putToContainer(1, true);
                drag.UpdateScrollView();
                shuffleRequired = true;
            }
        }
        ShufflePieces(shuffleRequired);
    }

    private void EnableFilter()
    {
        Draggable[] draggables = puzzle.containerScroller.GetComponentsInChildren<Draggable>();
        bool shuffleRequired = false;
        foreach (Draggable drag in draggables)
        {
            // Locked pieces are moved out as well as non-border ones, so with the filter on, the
            // scroller keeps only unlocked border pieces.
            if (!drag.puzzlePiece.IsBorderPiece || drag.puzzlePiece.ContainerLocked)
            {
                drag.puzzlePiece.putToContainer(2, true);
                shuffleRequired = true;
            }
        }
        ShufflePieces(shuffleRequired);
    }

    private void ShufflePieces(bool shuffleRequired)
    {
        if(shuffleRequired)
            puzzle.shuffleMembers();
    }

    public static bool checkAvailabilityCornerPieces()
    {
        bool available = false;
        // Visits only the perimeter in row-major order: with X = 4 and Size = 16, index 4 jumps to
        // 7 and 8 jumps to 11, while 0–3 and 12–15 run in full.
        for (int i = 0; i < Puzzle.Instance.Size;)
        {
            PuzzlePiece piece = Puzzle.Instance.Pieces[i];
            if (!piece.onField && piece.IsBorderPiece && !piece.ContainerLocked)
            {
                available = true;
            }
            if(i >= PuzzleGrid.X && i % PuzzleGrid.X == 0 && i < Puzzle.Instance.Size - PuzzleGrid.X)
            {
                i += PuzzleGrid.X - 1;
            }
            else
            {
                i++;
            }
        }
        return available;
    }

    public static void CheckAndUpdateFilterState()
    {
        if (!checkAvailabilityCornerPieces())
        {
            _ToggleBorderFilterState(false);
        }
    }
}
