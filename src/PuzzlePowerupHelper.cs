/*
 * Carries out magnet power-ups on a puzzle held in static state. Magnet takes the pieces of the
 * largest on-field groups, collects the loose neighbors they list, and pulls one of those
 * neighbors at random into place beside its attractor. On an empty field it instead sends a random
 * unfiltered piece to its home cell. AimedMagnet works from one chosen piece, and AimedSuperMagnet
 * pulls every loose neighbor of that piece at once. Each move goes through applyTranslation, which
 * snaps, rotates and regroups the piece, and then updateScene refreshes the filter, the scroller
 * and the pop-up. Puzzle must be set before any power-up runs, and Dispose resets the caches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class PuzzlePowerupHelper
{
    private static Puzzle puzzle;
    private static PuzzlePiece[] puzzlePieces;
    private static List<PuzzlePiece> piecesList;

    public static Puzzle Puzzle
    {
        set { puzzle = value; }
        get { return puzzle; }
    }

    /// <summary>
    /// Cached copy of puzzle.Pieces, fetched on first use and again whenever the cache is null or
    /// empty, so Puzzle has to be set first. attractorToTranslation indexes it both by neighbor
    /// index and by piece ID.
    /// </summary>
    public static PuzzlePiece[] PuzzlePieces
    {
        get
        {
            if (puzzlePieces == null || puzzlePieces.Length == 0)
            {
                puzzlePieces = puzzle.Pieces;
            }

            return puzzlePieces;
        }
    }

    /// <summary>
    /// List copy of PuzzlePieces used by the filtering queries. It is rebuilt whenever it is empty,
    /// so after Dispose clears it the next read picks up the pieces of the current puzzle.
    /// </summary>
    public static List<PuzzlePiece> PiecesList
    {
        get
        {
            if (piecesList == null || piecesList.Count == 0)
            {
                piecesList = new List<PuzzlePiece>(PuzzlePieces);
            }

            return piecesList;
        }
    }

    /// <summary>
    /// Pieces whose isFiltered flag is false, and with the save game's filter enabled only the
    /// border pieces among them. Whether a piece is on the field is not checked here.
    /// </summary>
    private static List<PuzzlePiece> piecesInTrayList
    {
        get { return PiecesList.FindAll(piece => SaveGameManager.state.filterEnabled ? piece.IsBorderPiece && !piece.isFiltered : !piece.isFiltered); }
    }

    /// <summary>
    /// All on-field, unfiltered pieces that belong to a group of the largest size. For on-field
    /// groups of sizes 3, 3 and 1 it returns the six pieces of both 3-groups. With nothing on the
    /// field, maxGroupSize stays 0 and the result is empty.
    /// </summary>
    private static List<PuzzlePiece> piecesInBiggestGroup
    {
        get
        {
            int maxGroupSize = 0;
            List<PuzzlePiece> onFieldPieces = PiecesList.FindAll(piece => piece.onField && !piece.isFiltered);
            onFieldPieces.ForEach(piece => maxGroupSize = Mathf.Max(maxGroupSize, piece.getGroup().getGroupSize()));
            return onFieldPieces.FindAll(piece => piece.getGroup().getGroupSize() == maxGroupSize);
        }
    }

    /// <summary>
    /// Clearing the list instead of nulling it still forces a rebuild, because PiecesList treats an
    /// empty list as stale.
    /// </summary>
    public static void Dispose()
    {
        if (piecesList != null)
        {
            piecesList.Clear();
        }

        puzzlePieces = null;
        puzzle = null;
    }

    /// <summary>
    /// Returns true only when a piece was sent moving, and does nothing while any piece is
    /// rotating.
    /// </summary>
    public static bool Magnet()
    {
        // With no piece on the field and none outside it there is nothing to attract to, so a
        // piece goes straight to its home cell instead.
        bool isFieldEmpty = (!Puzzle.Instance.isAnyPieceOnField && !Puzzle.Instance.isExistPiecesOutsideFiled);
        if (isFieldEmpty)
        {
            return PutPieceToField();
        }

        if (Puzzle.IsAnyPieceRotating) return false;

        bool isAnyPieceAttracted = false;
        // A victim next to several attractors is listed once per attractor, which raises its
        // chance in the random pick.
        List<PuzzlePiece> attractors = getDefaultMagnetAttractors();
        List<PieceTranslation> translations = attractorsToTranslations(attractors);

        if (translations.Count > 0)
        {
            var attractedPieceIndex = Random.Range(0, translations.Count);
            var victimTranslation = translations[attractedPieceIndex];
            MusicPlayer.PlayMagnetSound();

            isAnyPieceAttracted = true;
            applyTranslation(victimTranslation);
            updateScene();
        }

        return isAnyPieceAttracted;
    }

    /// <summary>
    /// Unlike the neighbor mode, these translations have no Neighbor and aim at each piece's own
    /// grid cell, taken from its ID.
    /// </summary>
    private static bool PutPieceToField()
    {
        if (Puzzle.IsAnyPieceRotating) return false;
        bool isAnyPieceAttracted = false;

        var translations = new List<PieceTranslation>();

        foreach (var piece in piecesInTrayList)
            translations.Add(new PieceTranslation(piece));

        if (translations.Count > 0)
        {
            int index = Random.Range(0, translations.Count);
            PieceTranslation translation = translations[index];
            MusicPlayer.PlayMagnetSound();
            isAnyPieceAttracted = true;
            applyTranslation(translation);
            updateScene();
        }
        return isAnyPieceAttracted;
    }

    /// <summary>
    /// Works like Magnet but only on the loose neighbors of the given attractor, and filtered
    /// neighbors are skipped.
    /// </summary>
    public static bool AimedMagnet(PuzzlePiece attractor)
    {
        if (Puzzle.IsAnyPieceRotating)
        {
            return false;
        }

        bool isAnyPieceAttracted = false;
        var translations = attractorToTranslation(attractor);

        if (translations.Count > 0)
        {
            var attractedPieceIndex = Random.Range(0, translations.Count);
            var victimTranslation = translations[attractedPieceIndex];
            MusicPlayer.PlayMagnetSound();

            isAnyPieceAttracted = true;
            applyTranslation(victimTranslation);
            updateScene();
        }

        return isAnyPieceAttracted;
    }

    /// <summary>
    /// Pulls every loose neighbor of the attractor in one call, filtered ones included, and plays
    /// the sound once for all of them.
    /// </summary>
    public static bool AimedSuperMagnet(PuzzlePiece attractor)
    {
        var translations = attractorToTranslation(attractor, true);

        if (translations.Count > 0 && !Puzzle.IsAnyPieceRotating)
        {
            MusicPlayer.PlayMagnetSound();
            applyTranslations(translations);
            updateScene();

            return true;
        }

        return false;
    }

    private static List<PuzzlePiece> getDefaultMagnetAttractors()
    {
        return piecesInBiggestGroup;
    }

    private static List<PieceTranslation> attractorsToTranslations(List<PuzzlePiece> attractors)
    {
        var translations = new List<List<PieceTranslation>>();
        attractors.ForEach(piece => translations.Add(attractorToTranslation(piece)));
        return translations.SelectMany(t => t).ToList();
    }

    /// <summary>
    /// Neighbors holds indices into PuzzlePieces. A neighbor already in a group larger than one is
    /// never moved, so only loose pieces are attracted, and filtered ones count only when
    /// anyPieceCanBeAttracted is set. The result is empty when no neighbor qualifies.
    /// </summary>
    public static List<PieceTranslation> attractorToTranslation(PuzzlePiece attractor, bool anyPieceCanBeAttracted = false)
    {
        var victimTranslations = new List<PieceTranslation>();

        foreach (var indexVictim in attractor.Neighbors)
        {
            if (PuzzlePieces[indexVictim].getGroup().getGroupSize() > 1)
            {
                continue;
            }

            if (!PuzzlePieces[indexVictim].isFiltered || anyPieceCanBeAttracted)
            {
                victimTranslations.Add(new PieceTranslation(PuzzlePieces[indexVictim], PuzzlePieces[attractor.ID]));
            }

        }

        return victimTranslations;
    }

    private static void applyTranslations(List<PieceTranslation> translations)
    {
        foreach (var translation in translations)
        {
            applyTranslation(translation);
        }
    }
    private static void applyTranslation(PieceTranslation translation)
    {
        // Must run before the snap, so the piece is already in container 0 with reset coordinates
        // when the ease starts.
        prepareVictimForTranslation(translation.Piece);

        // Travel time is the distance times 0.2, clamped to 0.35–1 seconds. A distance of 3 gives
        // 0.6, a distance of 1 gives 0.35, and a distance of 10 gives 1.
        float speedMultiplier = 0.2f;
        Vector2 timeLimits = new Vector2(0.35f, 1f);
        float time = (new Vector2(translation.Piece.getTransform().position.x, translation.Piece.getTransform().position.y) - PuzzleGrid.WorldPositionToGridPosition(ref translation.Destination)).magnitude * speedMultiplier;
        time = Mathf.Min(Mathf.Max(time, timeLimits.x), timeLimits.y);

        translation.Piece.getEasedSnap().SnapTo(translation.Destination, time);

        // In neighbor mode the piece turns to match the attractor's current rotation, and in home
        // mode it turns to NORMAL when it isn't rightly rotated. The && binds tighter than ||, so
        // in home mode the first clause is false before Neighbor, which is null there, is ever
        // read.
        if (!translation.SetPieceToTarget && translation.Piece.pieceRotation.CurrentRotation != translation.Neighbor.pieceRotation.CurrentRotation
            || translation.SetPieceToTarget && !translation.Piece.pieceRotation.IsRightRotation)
        {
            translation.Piece.pieceRotation.RotateBySaveGame(!translation.SetPieceToTarget
                ? translation.Neighbor.pieceRotation.CurrentRotation
                : PuzzleGame.Game.Piece.RotationDirection.NORMAL);

            translation.Piece.pieceRotation.PlayRotationTween();
        }

        // Lets the piece's group catch matching neighbors, passing the piece's offset from its
        // home cell.
        translation.Piece.getGroup().catchNeighbors(translation.Piece.GridPosition - PuzzleGrid.IndexToGridPosition(translation.Piece.ID), true);
    }

    /// <summary>
    /// Moves the piece into container 0 and sets its coordinates to (-1, -1). It then reads the
    /// piece's position, scales it by the camera size and adds the camera position, all before the
    /// snap begins.
    /// </summary>
    private static void prepareVictimForTranslation(PuzzlePiece piece)
    {
        piece.putToContainer(0, true);
        Vector3 piecePosition = piece.getTransform().position;
        Vector2 coord = -Vector2.one;
        piece.setCoordinates(ref coord);
        Vector3 cameraPos = Puzzle.GameCameraController.CameraPosition;
        piecePosition *= Puzzle.GameCameraController.CameraSize;
        piece.getTransform().position = piecePosition + cameraPos;
    }

    /// <summary>
    /// Runs after each move so the filter state, the scroller grid and the available-pieces pop-up
    /// reflect the moved piece.
    /// </summary>
    private static void updateScene()
    {
        PiecesFilter.CheckAndUpdateFilterState();
        Puzzle.UpdateScrollerGrid();
        Puzzle.ShowPopUpOutAvailablePieciesForGame();
    }

    /// <summary>
    /// One planned move: Piece goes to Destination, either beside Neighbor or, when
    /// SetPieceToTarget is set, to its own home cell.
    /// </summary>
    public class PieceTranslation
    {
        public PuzzlePiece Piece;
        public PuzzlePiece Neighbor;
        public Vector2 Destination;
        public bool SetPieceToTarget;

        public PieceTranslation(PuzzlePiece piece, PuzzlePiece neighbor)
        {
            Piece = piece;
            Neighbor = neighbor;
            // Destination is the attractor's grid position minus the grid offset for the ID
            // difference, rotated by the negative of the attractor's rotation. This places the
            // piece where it belongs relative to the attractor as it is currently turned.
            Destination = neighbor.GridPosition - PuzzleGrid.IndexToGridPosition(neighbor.ID - piece.ID)
                .Rotate(-neighbor.pieceRotation.CurrentRotationInDegrees);
        }

        public PieceTranslation(PuzzlePiece piece)
        {
            SetPieceToTarget = true;
            Piece = piece;
            Destination = PuzzleGrid.IndexToGridPosition(piece.ID);
        }
    }
}
