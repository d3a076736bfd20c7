/*
 * Keeps the save of the puzzle being played: a SavedGameFile that builds the file name from
 * picture set, index, difficulty and flags, and a PuzzleState loaded from or written to that file
 * in the saved-games folder. GetState refreshes the SavedGameFile from the current game and loads
 * the matching state. Save writes the state back and records it in SavedGamesLoader. UpdateAndSave
 * also stores progress and raises OnGameProgressUpdated. UpdateAndSave uses state without a null
 * check, so GetState must have run first.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DLC;
using Profile.Saves;
using SavedGames.Utils;
using UnityEngine;

public static class SaveGameManager
{
	public static event Action<float> OnGameProgressUpdated;

	public static SavedGameFile SavedGame
	{
		get {
				return savedgame;
		}
	}

	public static PuzzleState state;

	public const int VERSION = 2;
	private	const string saveFileExtension = "save_v2";
	/// <summary>
	/// Matches every file with the save_v2 extension when the folder is listed.
	/// </summary>
	private static string saveFileNamePattern = "*." + saveFileExtension;
	private static SavedGameFile savedgame = null;
	private static string currentPath;

	private static string GetPath(string filename)
	{
		// Example: the name pack_3_1_rotation becomes pack_3_1_rotation.save_v2 inside the
		// saved-games folder.
		return FileUtils.CombinePath(DLC.URLManager.SavedGamesPath, filename) + "." + saveFileExtension;
	}

	private static void Initialize()
	{
		// The folder is created once per run; later calls skip the step.
		if (!initialized)
		{
			Directory.CreateDirectory(DLC.URLManager.SavedGamesPath);
			initialized = true;
		}
	}

	public static bool isAnySavedGameExixtsInPicture(Picture pic)
	{
		// Matches on picture set alias and index only, so a save for any difficulty or rotation
		// setting counts.
		return SavedGamesLoader.ListSaves.Exists(save => save.packageAlias.Equals(pic.PictureSetAlias) && save.index == pic.IndexInPictureSet);
	}

	[Obsolete("Никому не использовать этот метод. В классе SavedGamesLoader есть метод LoadSavedGames, который получает сохранку и лист ListSaves с самими сохранками")]
	public static List<SavedGameFile> LoadSavedGamesList()
	{
		Initialize();

		// Replaces the cached list on each call and returns it sorted newest first by the file's
		// last write time.
		saves = new List<SavedGameFile>();

		var d = new System.IO.DirectoryInfo(DLC.URLManager.SavedGamesPath);
		System.IO.FileInfo[] Files = d.GetFiles(saveFileNamePattern);

		foreach (var file in Files)
		{
			saves.Add(new SavedGameFile(file.FullName, file.LastWriteTimeUtc ));
		}

		saves.Sort(delegate(SavedGameFile s1, SavedGameFile s2) { return s2.lastUpdated.CompareTo(s1.lastUpdated); });
		return saves;
	}

	public static PuzzleState GetState()
	{
		if (savedgame == null)
		{
			// The first call builds the descriptor from the current game; later calls reuse it and
			// re-read the game settings into it.
			savedgame = new SavedGameFile();
		}
		else
		{
			savedgame.Update();
		}
		currentPath = GetPath(savedgame.GetFilename());
		if (state != null)
		{
			// The previous state is cleaned before the new one is loaded into the shared field.
			state.Clean();
		}
		state = PuzzleState.Load(currentPath);
		return state;
	}

	public static void Save()
	{
		if (state != null)
		{
			savedgame.completed = state.completed;
			savedgame.rotation = state.rotation;
			// Deletes both the in-progress and the completed file for the current rotation setting
			// before writing, so finishing a puzzle leaves only the completed file.
			Remove(state.rotation);
			// The path is rebuilt after completed and rotation are copied, so the name carries the
			// current suffixes.
			currentPath = GetPath(savedgame.GetFilename());
			SavedGamesLoader.Save(savedgame);
			state.Save(currentPath);
		}
	}

	public static void UpdateAndSave()
	{
		state.Update();
		Save();
		// Progress and the number of pieces on the field go into the list entry and the registry,
		// then both are saved again.
		SavedGamesLoader.UpdateCompletion(SavedGame, state.GetProgress(), state.PiecesOnField);
		SavedGamesLoader.Save(SavedGame);
		OnGameProgressUpdated.CallActionIfNotNull(state.GetProgress());
	}

	public static void Remove(SavedGameFile save)
	{
		string path = GetPath(save.GetFilename());
		FileUtils.CheckFilePathForWriting(path);
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	private static void Remove()
	{
		// Covers all four combinations of the completed and rotation flags for the current
		// picture.
		Remove(new SavedGameFile(false, false));
		Remove(new SavedGameFile(true, false));
		Remove(new SavedGameFile(false, true));
		Remove(new SavedGameFile(true, true));
	}

	private static void Remove( bool isRotation )
	{
		Remove( new SavedGameFile( false, isRotation ) );
		Remove( new SavedGameFile( true, isRotation ) );
	}

	public static PuzzleState Reset( bool isRotation )
	{
		// Deletes the current picture's saves for the given rotation setting, completed or not,
		// then loads a state for that path through GetState.
		Remove( isRotation );
		return GetState();
	}

	private static List<SavedGameFile> saves = new List<SavedGameFile>();
	private static bool initialized = false;

	public static void RemoveAllSave()
	{
	}
}
