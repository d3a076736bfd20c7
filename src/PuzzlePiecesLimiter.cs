/*
 * Chooses the playable piece ids. When limit is below total, it grows a connected patch from id 0
 * by adding one random neighbor of the patch per step, using a seeded Random and restoring the
 * previous global state afterwards. Otherwise it takes every id. Needs PuzzleGrid.init first.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzlePiecesLimiter
{
    private const int startingId = 0;
    private List<int> availablePieces = new List<int>();

	public PuzzlePiecesLimiter(int limit, int total, int seed)
    {
		if (limit < total)
        {
			var lastState = Random.state;
			Random.InitState(seed);
			availablePieces.Add(startingId);
			int count = Mathf.Min(limit, total);
			for (int i = 0; i < count - 1; i++)
            {
                List<int> neighbors = new List<int>();
                for (int j = 0; j < availablePieces.Count; j++)
                {
					var n = PuzzleGrid.GetNeighbors(availablePieces[j]);
                    for (int k = 0; k < n.Length; k++)
                    {
                        if (!availablePieces.Contains(n[k]))
                        {
                            neighbors.Add(n[k]);
                        }
                    }
                }
                // Neighbors shared by several chosen pieces appear once per piece, making them
                // likelier picks.
                availablePieces.Add(neighbors[getRandomPiece(neighbors.Count)]);
            }
            availablePieces.Sort((p1, p2) => p1.CompareTo(p2));

            Random.state = lastState;
        }
        else
        {
            for (int i = 0; i < total; i++)
            {
                availablePieces.Add(i);
            }
        }
    }

    public List<int> AvailablePieces
    {
        get { return availablePieces; }
    }

    private int getRandomPiece(int max)
    {
        // Rounds a value in [0, max-1], so the two end indices are half as likely as the others.
        return Mathf.RoundToInt(Random.value * (max-1));
    }
}
