/*
 * Describes one save file by picture set code, image index, difficulty, and completed and rotation
 * flags. It converts between those fields and a file name of the form code_index_difficulty with
 * optional _completed and _rotation suffixes. It can be built from the current game settings, from
 * explicit values, or by parsing an existing path.
 */
using DLC;
using Profile.Saves;
using System;
using System.IO;

public class SavedGameFile
{
	public string packageCode;
	public int image;
	public int difficulty;
	public bool rotation;
	public bool completed;
	public DateTime lastUpdated;

	/// <summary>
	/// Reads the current picture set, picture index, mode and rotation setting; completed starts
	/// false.
	/// </summary>
	public SavedGameFile() : this( GameState.LastPictureSetAlias
				      , GameState.LastUsedPicture.IndexInPictureSet
				      , GameState.Mode
				      , PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled )
	{
	}

	public SavedGameFile( bool _completed )
		:this()
	{
		completed = _completed;
	}

	public SavedGameFile( bool _completed, bool _rotation )
		:this( _completed )
	{
		rotation = _rotation;
	}

	public SavedGameFile( string path, DateTime date ) :
		this(path)
	{
		lastUpdated = date;
	}
	public SavedGameFile( string path )
	{
		// Parsing takes the first three underscore-separated parts and finds each flag as a
		// substring anywhere in the name. Example: pack_4_2_completed gives code pack, image 4,
		// difficulty 2, completed true and rotation false.
		string p = Path.GetFileNameWithoutExtension( path );
		string[] l = p.Split( '_' );
		packageCode = l[0];
		image = int.Parse( l[1] );
		difficulty = int.Parse( l[2] );

		completed = p.IndexOf( "completed" ) != -1;
		rotation = p.IndexOf( "rotation" ) != -1;
	}

	public SavedGameFile( string _packageName, int _image, int _difficulty, bool rotation )
	{
		Update(_packageName, _image, _difficulty, rotation);
	}

	public void Update()
	{
		Update( GameState.LastPictureSetAlias 
		       , GameState.LastUsedPicture.IndexInPictureSet 
		       , GameState.Mode 
		       , PuzzleGame.Game.Piece.PieceRotation.IsRotationEnabled );

		setGameStateAsNew();
	}

	private void setGameStateAsNew()
	{
		// completed is cleared when no file exists under the bare name returned by GetFilename.
		if ( !File.Exists( GetFilename() ) )
			completed = false;
	}

	public void Update( string _packageName, int _image, int _difficulty, bool _rotation )
	{
		packageCode = _packageName;
		image = _image;
		difficulty = _difficulty;
		rotation = _rotation;
	}

	public string GetFilename()
	{
		// Suffixes are appended completed first, then rotation; the parsing constructor finds them
		// in either order.
		return packageCode + "_" + image  + "_" + difficulty + 
			(completed ? "_completed" : string.Empty) +
			(rotation ? "_rotation" : string.Empty);
	}
}
