/*
 * Holds the saved state of one puzzle: its size, mode, seed and flags, plus one PuzzlePieceState
 * per piece. Save writes the whole object as JSON. Load reads JSON first and falls back to XML; if
 * neither works, or the file is missing, it writes a fresh state to the path. Both read paths pass
 * the result through SaveGameConverter.Import, which fits the pieces to the current field size.
 * AddPiece binds live pieces to entries, and Update copies live piece data back and recomputes
 * progress.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

[Serializable]
[XmlRoot("PuzzleState")]
[XmlInclude(typeof(PuzzlePieceState))]
public class PuzzleState
{
    protected Puzzle _puzzle;

    /// <summary>
    /// Marked for both serializers: SerializeField serves JsonUtility and XmlArray serves the XML
    /// reader.
    /// </summary>
    [XmlArray("Pieces"), XmlArrayItem("Piece")]
    [SerializeField]
    public PuzzlePieceState[] pieces = new PuzzlePieceState[0];

    [XmlAttribute("version")]
    public int version = 2;

    [XmlAttribute("package")]
    public string packageName;

    [XmlAttribute("puzzle")]
    public string name;

    [XmlAttribute("difficulty")]
    public int mode;

    [XmlAttribute("x")]
    public int x;

    [XmlAttribute("y")]
    public int y;

    [XmlAttribute("seed")]
    public int seed;

    [XmlAttribute("completed")]
    public bool completed;

    [XmlAttribute("rotation")]
    public bool rotation;

    [XmlAttribute("filter")]
    public bool filterEnabled;

    [XmlElement("hint")]
    public bool hintVisible;

    /// <summary>
    /// Neither field is serialized, and both hold real values only after Update; until then
    /// piecesOnField reads -1.
    /// </summary>
    private float progress;
    private int piecesOnField = -1;

    public PuzzleState() { }

    public int PiecesOnField
    {
        get { return piecesOnField; }
    }
    public float GetProgress()
    {
        return progress;
    }

    /// <summary>
    /// An id at or past the end grows the array by exactly one and stores a new entry at id, so new
    /// ids must arrive in order starting at the current length. An existing entry instead gets the
    /// piece attached and its saved container, coordinates and rotation applied to it.
    /// </summary>
    public void AddPiece(int id, PuzzlePiece piece)
    {
        if (id >= pieces.Length) {

            PuzzlePieceState[] new_pieces = new PuzzlePieceState[pieces.Length + 1];

            for (int i = 0; i < pieces.Length; i++) {
                new_pieces [i] = pieces [i];
            }

            pieces = new_pieces;
            pieces [id] = new PuzzlePieceState (piece);

        } else {

            pieces [id].AttachPiece (piece);
            pieces [id].Estate ();
        }
    }

    /// <summary>
    /// Every entry must have a piece attached, since both p.Update and p.Piece read it.
    /// </summary>
    public void Update()
    {
        progress = 0;
        piecesOnField = 0;

        foreach (PuzzlePieceState p in pieces) {

            p.Update ();

            if (p.Piece.onField) {

                piecesOnField++;
  
                // Each on-field piece in a group of two or more adds 0.6, plus 0.4 more when it is
                // correctly rotated or when rotation is off. The sum is divided by the piece
                // count, giving a value from 0 to 1. For example, with 4 pieces where two are
                // grouped and right, one is grouped and wrong, and one is loose: (1 + 1 + 0.6) / 4
                // = 0.65.
                if (p.Piece.getGroup ().getGroupSize () > 1) {

                    progress += 0.6f;

                    if (p.Piece.pieceRotation.IsRightRotation || !rotation) {
                        progress += 0.4f;
                    }
                }
            }
        }

        progress /= pieces.Length;
    }

    public void Clean() {
    }

    public void Save(String path) {
        var json = JsonUtility.ToJson(this);
        File.WriteAllText(path, json);
    }

    static XmlSerializer serializer = new XmlSerializer(typeof(PuzzleState));

    public static PuzzleState Load(String path)
    {
        PuzzleState state = null;

        if (File.Exists(path))
        {
            bool existsXML = false;

            // Any failure while reading or converting JSON is taken as a sign that the file holds
            // XML.
            try
            {
                var jsonString = File.ReadAllText(path);
                var jsonState = JsonUtility.FromJson<PuzzleState>(jsonString);
                state = SaveGameConverter.Import(jsonState);
            }
            catch (Exception e)
            {
                existsXML = true;
            }

            if(existsXML)
            {
                try
                {
                    // DTDs are rejected and no resolver is set. After a successful XML import the
                    // file is deleted, so the returned state exists only in memory until it is
                    // saved.
                    using (Stream stream = new FileStream(path, FileMode.Open))
                    using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    {
                        state = SaveGameConverter.Import(serializer.Deserialize(reader) as PuzzleState);
                    };
                    File.Delete(path);
                }
                catch(Exception e)
                {
                    // A file that fails as XML too is replaced by a fresh default state.
                    state = saveNewState(path);
                }
            }
        }
        else
        {
            state = saveNewState(path);
        }

        return state;
    }

    /// <summary>
    /// The new state takes its rotation flag from the global rotation setting and is written at
    /// once, so the path holds a file afterwards.
    /// </summary>
    private static PuzzleState saveNewState(String path)
    {
        var state = new PuzzleState { rotation = PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled };
        state.Save(path);

        return state;
    }

    /// <summary>
    /// Draws a random seed only when seed is 0, and keeps any other value.
    /// </summary>
    public void ResetSeed()
    {
        seed = seed == 0 ? Mathf.CeilToInt(UnityEngine.Random.Range(int.MinValue, int.MaxValue)) : seed;
    }
}

/// <summary>
/// Serialized form of one piece, which can be bound to a live PuzzlePiece through AttachPiece.
/// </summary>
[Serializable]
[XmlType("PuzzlePieceState")]
public class PuzzlePieceState
{
    protected PuzzlePiece _piece;

    [XmlAttribute("id")]
    public int id;

    /// <summary>
    /// As written by Update: 0 means on the field, 1 means off the field and not filtered, and 2
    /// means filtered.
    /// </summary>
    [XmlAttribute("container")]
    public int container;

    [XmlElement("Position")]
    public Vector2 position;

    [XmlElement("Rotation")]
    public int rotation;

    public PuzzlePieceState() { }

    public PuzzlePieceState(int container, Vector2 position) {
        this.container = container;
        this.position = position;
    }

    public PuzzlePieceState(PuzzlePiece piece)
    {
        AttachPiece(piece);
    }

    public PuzzlePiece Piece
    {
        get { return _piece;}
    }

    public void AttachPiece(PuzzlePiece piece) {

        _piece = piece;
    }

	/// <summary>
	/// Applies the saved values to the attached piece: hides it at alpha 0, moves it to its
	/// container and coordinates, and rotates it. Pieces in container 0 then lose their shadow and
	/// fade in by tween, while the others become fully visible at once.
	/// </summary>
	public void Estate() {

        _piece.ChangeAplha(0);
        _piece.putToContainer(container, true);
        _piece.setCoordinates(ref position);
        // The stored int is cast directly to RotationDirection.
        _piece.pieceRotation.RotateBySaveGame((PuzzleGame.Game.Piece.RotationDirection)rotation);

        if (container == 0) {
            _piece.OffShadow ();
            _piece.PlayTweenAlpha ();
        } else {
            _piece.ChangeAplha (1);
        }
	}

    /// <summary>
    /// Copies the live piece's state back into the serialized fields, so a piece must be attached.
    /// </summary>
    public void Update() {

        id = _piece.getID();
        position = _piece.GridPosition;
        container = _piece.onField ? 0 : !_piece.isFiltered ? 1 : 2;
        rotation = _piece.pieceRotation.CurrentRotationInDegrees;
    }
}
