/*
 * Fits a loaded PuzzleState to the field size of the current mode. Import first works out the
 * saved width and height, taking them from x and y or, when those multiply to 0, inferring them
 * from the piece count through getKnownMode. differenceNodes spreads the added or removed rows and
 * columns across the grid. A single row-major pass then copies old pieces into a new array,
 * inserting tray pieces at those spots and shifting the coordinates of kept pieces. The state's x
 * and y are set to the new size even when it has no pieces.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class SaveGameConverter
{
    /// <summary>
    /// Maps a piece count to the columns and rows that produce it; each key equals x times y, so 18
    /// is 6 by 3.
    /// </summary>
    private static Dictionary<int, IntVector2> knownModes = new Dictionary<int, IntVector2>
    {
        {18, new IntVector2(6, 3)},
        {27, new IntVector2(9, 3)},
        {28, new IntVector2(7, 4)},
        {32, new IntVector2(8, 4)},
        {44, new IntVector2(11, 4)},
        {45, new IntVector2(9, 5)},
        {52, new IntVector2(13, 4)},
        {55, new IntVector2(11, 5)},
        {66, new IntVector2(11, 6)},
        {70, new IntVector2(14, 5)},
        {78, new IntVector2(13, 6)},
        {91, new IntVector2(13, 7)},
        {102, new IntVector2(17, 6)},
        {104, new IntVector2(13, 8)},
        {105, new IntVector2(15, 7)},
        {114, new IntVector2(19, 6)},
        {120, new IntVector2(15, 8)},
        {128, new IntVector2(16, 8)},
        {136, new IntVector2(17, 8)},
        {140, new IntVector2(20, 7)},
        {144, new IntVector2(16, 9)},
        {150, new IntVector2(15, 10)},
        {153, new IntVector2(17, 9)},
        {162, new IntVector2(18, 9)},
        {171, new IntVector2(19, 9)},
        {184, new IntVector2(23, 8)},
        {190, new IntVector2(19, 10)},
        {198, new IntVector2(18, 11)},
        {200, new IntVector2(25, 8)},
        {231, new IntVector2(21, 11)},
        {260, new IntVector2(20, 13)},
        {264, new IntVector2(22, 12)},
        {312, new IntVector2(24, 13)},
        {325, new IntVector2(25, 13)},
        {330, new IntVector2(22, 15)},
        {378, new IntVector2(27, 14)},
        {384, new IntVector2(24, 16)}
    };

    /// <summary>
    /// Узнается формат поля по количеству кусочков
    /// </summary>
    private static IntVector2 getKnownMode(int pieces)
    {
        // On a miss, the table is filled from every mode from 0 to TotalModes inclusive before the
        // lookup is tried again.
        if (!knownModes.ContainsKey(pieces))
        {
            for (int i = 0; i <= GameState.TotalModes; i++)
            {
                GameFieldSize gameFieldSize = GameState.GetPiecesCount(i);
                knownModes[gameFieldSize.TotalCount] = new IntVector2(gameFieldSize.Xcount, gameFieldSize.Ycount);
            }
        }

        try
        {
            return knownModes[pieces];
        }
        catch (KeyNotFoundException e)
        {
            // If the count is still unknown, the closest key is picked, and on a tie the first one
            // met in the dictionary wins. With only the listed keys, 100 is 2 away from 102 and 4
            // away from 104, so it maps to 17 by 6.
            Debug.LogWarning(e);
            int key = -1;
            int differense = 0;

            foreach (int k in knownModes.Keys)
            {
                var diff = Mathf.Abs(pieces - k);

                if (key == -1 || (key > -1 && differense > diff))
                {
                    key = k;
                    differense = diff;
                }
            }

            return knownModes[key];
        }
    }

    /// <summary>
    /// Высчитывает массив узлов, в которых надо ставить доп. кусочки
    /// </summary>
    static int[] differenceNodes(int from, int difference)
    {
        // Returns |difference| indices, where node n is |ceil(n * (from - 2) / difference)|. For
        // from 8 and difference 2 the step is 3 and the nodes are 0 and 3, and a difference of -2
        // gives the same nodes. With difference 0 the array is empty and the step is never used.
        int sign = difference > 0 ? 1 : -1;
        int[] nodes = new int[sign * difference > 0 ? sign * difference : 0];

        int segment = (from - 2);

        float segmentStep = (float)segment / (float)difference;

        for (int n = 0; n < nodes.Length; n++)
        {
            nodes[n] = Mathf.Abs(Mathf.CeilToInt(segmentStep * n));
        }

        return nodes;
    }

    /// <summary>
    /// Конвертация состояния поля в массив с координатами
    /// </summary>
    public static PuzzleState Import(PuzzleState state)
    {
        // The target size comes from the current GameState.Mode, not from the saved state.
        IntVector2 newSize = (IntVector2)GameState.GetGameFieldSize(GameState.Mode);

        if (state.pieces.Length != 0)
        {
            IntVector2 oldSize = state.x * state.y != 0 ? new IntVector2(state.x, state.y) : getKnownMode(state.pieces.Length);
            // Positive components mean rows or columns are added and negative ones mean they are
            // removed; their signs steer the offsets below.
            IntVector2 difference = (newSize - oldSize);

            int x_sign = (int)(Mathf.Sign(difference.x));
            int y_sign = (int)(Mathf.Sign(difference.y));

            int[] nodesX = differenceNodes(oldSize.x, difference.x);
            int[] nodesY = differenceNodes(oldSize.y, difference.y);

            // i walks the old rows and pointer the old columns. k counts the row nodes passed and
            // j the column nodes passed in the current row. l is the running gap between a piece's
            // new index and its old index.
            int i = 0, j = 0, k = 0, l = 0, pointer = 0;

            PuzzlePieceState[] old_pieces = state.pieces;
            PuzzlePieceState[] new_pieces = new PuzzlePieceState[newSize.square];

            int[] row_rotations = new int[state.x];
            for (int r = 0; r < state.x; ++r)
            {
                row_rotations[r] = 0;
            }

            int[] column_rotations = new int[state.y];
            for (int c = 0; c < state.y; ++c)
            {
                column_rotations[c] = 0;
            }

            int coincidence = 0;
            for (int c = 0; c < old_pieces.Length; ++c)
            {
                if (old_pieces[c].id == old_pieces[c].position.y * state.x + old_pieces[c].position.x)
                {
                    coincidence++;
                }
            }

            float randomized = ((float)coincidence / (float)old_pieces.Length);

            for (i = 0; i < oldSize.y; i++)                     // проход по вертикали
            {
                var id = pointer + i * oldSize.x;               // кусочек, являющийся левым на текущем ряду

                // A row node n sits before old row n + 1. When growing, a full row of tray pieces
                // at (0, 0) is created at new row i + k, and in either direction l moves by one
                // new row width. With 4 rows growing to 6 the nodes are 0 and 1, so rows are
                // inserted before old rows 1 and 2.
                for (; k < nodesY.Length && i == nodesY[k] + 1; k++)
                {
                    if (difference.y > 0)
                    {
                        for (pointer = 0; pointer < newSize.x; pointer++)
                        {
                            var new_piece = new PuzzlePieceState();
                            new_piece.id = pointer + (i + k) * newSize.x;
                            new_piece.container = 1;
                            new_piece.position = new Vector2(0, 0);
                            new_piece.rotation = 0;
                            new_pieces[new_piece.id] = new_piece;
                        }
                    }

                    l += y_sign * newSize.x;
                }

                j = 0;

                for (pointer = 0; pointer < oldSize.x; pointer++)           // проход по горизонтали
                {
                    id = pointer + i * oldSize.x;

                    // A column node n sits before old column n + 1. Growing from 8 to 10 columns
                    // gives nodes 0 and 3, so a new piece goes before old columns 1 and 4 in every
                    // row, taking slot id + l before l moves on.
                    for (; j < nodesX.Length && pointer - 1 == nodesX[j]; j++)
                    {
                        if (difference.x > 0) 
                        {
                            var new_piece = new PuzzlePieceState();
                            new_piece.id = id + l;
                            new_piece.container = 1;                            // кусочек в ~трее~
                            new_piece.position = new Vector2(0, 0);             // нулевые координаты, СГУчетаются при обработке состояния

                            // The new piece goes on the field, one cell right of the piece in the
                            // slot before it, only when old piece id is on the field and is either
                            // the last piece or sits directly left of an on-field old piece id +
                            // 1. Otherwise it stays in the tray.
                            if (id < oldSize.square && old_pieces[id].container == 0)
                            {
                                if (id + 1 >= old_pieces.Length ||
                                    (old_pieces[id + 1].container == 0
                                    && old_pieces[id].position.x == old_pieces[id + 1].position.x - 1
                                    && old_pieces[id].position.y == old_pieces[id + 1].position.y)
                                   )
                                {
                                    new_piece.position.x = new_pieces[id + l - 1].position.x + 1;
                                    new_piece.position.y = new_pieces[id + l - 1].position.y;
                                    new_piece.container = 0;
                                }
                            }
                            new_piece.rotation = 0;

                            new_pieces[id + l] = new_piece;                     // добавление нового кусочка
                        }

                        l += x_sign;
                    }

                    // A slot that is already filled keeps its piece, so when shrinking, an old
                    // piece that maps onto an occupied slot is left out.
                    if (new_pieces[id + l] == null)                             // если кусочка не существует
                    {
                        new_pieces[id + l] = old_pieces[id];                    // заменяется кусочком из СГ

                        // Kept pieces shift right by the columns inserted so far in their row and
                        // down by the rows inserted so far, or back by the same counts when
                        // shrinking.
                        new_pieces[id + l].position.x += j * x_sign;            // и меняются его координаты
                        new_pieces[id + l].position.y += k * y_sign;
                    }
                }
            }

            state.pieces = new_pieces;                                                      // сохуняется полный снимок

            int converted = 0;
            // Every slot must be filled at this point, since each entry's position is read.
            for (int c = 0; c < new_pieces.Length; ++c)
            {
                if (c == (int)(new_pieces[c].position.y * newSize.x + new_pieces[c].position.x))
                {
                    converted++;
                }
                else { }
            }

            // When every piece sits at the cell its index stands for, one random piece is set to
            // container 1, the tray, so at least one piece starts off the field.
            if (converted == new_pieces.Length)
            {
                int randomIndex = UnityEngine.Random.Range(0, new_pieces.Length);
                state.pieces[randomIndex].container = 1;
            }
        }

        // Runs even for an empty piece array, so the state always leaves with the current size.
        state.x = newSize.x;
        state.y = newSize.y;

        return state;
    }

    /// <summary>
    /// Plain value holder for one piece's id, position, rotation and container.
    /// </summary>
    struct ConverterPiece
    {
        public int id;
        public Vector2 position;
        public int rotation;
        public int container;

        public ConverterPiece(int id, Vector2 position, int rotation, int container)
        {
            this.id = id;
            this.position = position;
            this.rotation = rotation;
            this.container = container;
        }

        public ConverterPiece(int id, float x, float y, int rotation, int container)
        {
            this.id = id;
            this.position = new Vector2(x, y);
            this.rotation = rotation;
            this.container = container;
        }
    }

    /// <summary>
    /// Collects up to max pieces, starting from a root piece. Adding past max throws, because the
    /// array is never grown.
    /// </summary>
    struct ConverterGroup
    {
        public int root;
        public int count;

        public ConverterPiece[] pieces;

        private Vector2 _center;

        public ConverterGroup(ConverterPiece piece, int max)
        {
            _center = new Vector2(0, 0);
            root = piece.id;
            count = 0;
            pieces = new ConverterPiece[max];
            Add(piece);
        }

        public Vector2 center
        {
            get { return _center; }
        }

        public void Add(ConverterPiece piece)
        {
            pieces[count] = piece;
            count++;
            updateCenter();
        }

        /// <summary>
        /// center holds the sum of member positions, not their average, and is recomputed in full
        /// on each Add.
        /// </summary>
        private void updateCenter()
        {
            int i = 0;
            Vector2 sum = new Vector2(0, 0);
            for (i = 0; i < count; i++)
            {
                sum += pieces[i].position;
            }
            _center = (sum);
        }
    }
}
