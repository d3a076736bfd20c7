/*
 * Keeps the in-memory list of SaveGameInfo entries in step with the save files on disk, the
 * per-picture status and SaveInfoRegistry. Load first reads the progress state, the list and the
 * registry, and copies each listed entry into the registry. It then scans the save folder: each
 * file marks its picture as started or completed and gets an entry created or updated. An entry is
 * found by alias, index, mode and rotation, and a new one is added when none matches. Save writes
 * both the list and the registry. DeleteSaveFile removes a picture's entries, files and recorded
 * progress together.
 */
using DLC;
using GameProgress;
using Profile.Saves;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SavedGames.Utils
{
	public static class SavedGamesLoader
	{
		public static List<SaveGameInfo> ListSaves
		{
			get
			{
				return SaveGameInfoList.List;
			}
		}

		/// <summary>
		/// Holds the result of the latest folder scan and is refreshed before each use.
		/// </summary>
		private static List<SavedGameFile> _listSaveFiles = null;
		public static GameProgressState InfoAllCompletedGames;

		public static void Load()
		{
			InfoAllCompletedGames = GameProgressState.Load();

			SaveGameInfoList.Load();
			SaveInfoRegistry.Load();

			// Entries already in the list are copied into the registry before the folder scan adds
			// or updates entries from files.
			if ( ListSaves.Count > 0)
			{
				Debug.Log("EXIST INFO SAVES");
				foreach(var data in ListSaves)
					SaveInfoRegistry.Update( data );
				SaveInfoRegistry.Save();
			}
			else
			{
				Debug.Log("PARSING ALL SAVES");
			}

			parseSavedGames();

			InfoAllCompletedGames.CheckTheCorrectnessProgress(ListSaves);
		}

		public static void Save( SavedGameFile save)
		{
			UpdateSave( save );
			Save();
		}

		public static void Save()
		{
			SaveGameInfoList.Save();
			SaveInfoRegistry.Save();
		}

		public static SaveGameInfo UpdateCompletion(SavedGameFile save, float progress, int piecesOnField)
		{
			SaveGameInfo s = UpdateSave( save );
			s.progress = progress;
			s.piecesOnField = piecesOnField;
			SaveInfoRegistry.Update(s);
			return s;
		}

		public static SaveGameInfo UpdateSave( SavedGameFile save)
		{
			SaveGameInfo s = FindBySave(save);
			if ( s == null )
			{
				s = AddSave( save );
			}
			else
			{
				// An existing entry only takes the completed flag; progress and piece count are
				// set by UpdateCompletion.
				s.completed = save.completed;
			}
			return s;
		}

		public static SaveGameInfo AddSave( SavedGameFile save)
		{
			// New entries start at progress 1 when completed and 0.5 otherwise, until
			// UpdateCompletion sets the real value.
			var data = new SaveGameInfo()
			{
				packageAlias = save.packageCode,
				index = save.image,
				completed = save.completed,
				mode = save.difficulty,
				rotation = save.rotation,
				progress = save.completed
				? 1 : .5f
			};
			ListSaves.Add(data);
			SaveInfoRegistry.Update(data);
			return data;
		}

		public static int CountStarted( string alias )
		{
			int count = 0;
			foreach( var save in ListSaves )
			{
				// Each mode and rotation combination has its own entry, so one picture can be
				// counted more than once.
				if ( save.packageAlias == alias && !save.completed )
					count++;
			}
			return count;
		}

		public static int CountFinished( string alias )
		{
			int count = 0;
			foreach( var save in ListSaves )
			{
				if ( save.packageAlias == alias && save.completed )
					count++;
			}
			return count;
		}

		private static void parseSavedGames()
		{
			_listSaveFiles = SaveGameManager.LoadSavedGamesList().ToList<SavedGameFile>();
			
			if ( _listSaveFiles.Count != 0 )
			{
				foreach (SavedGameFile s in _listSaveFiles)
				{
					setData( s.packageCode, s.image, s.difficulty, s.rotation, s.completed );
					
					// A file whose picture cannot be found still gets an entry when its code is
					// MyImages; files of other unknown pictures are left out of the list.
					var picture = DLC.Content.GetPictureByAliasAndIndex(s.packageCode, s.image);
					
					if ( picture != null)
					{
						clearOldStatusAndRotation(picture);
						UpdateSave( s );
					}
					else if ( s.packageCode.Equals( "MyImages" ))
						UpdateSave( s );
				}
			}
			// Runs even when no files were found, writing the list and registry as they stand.
			Save();
		}

		public static void DeleteSaveFile( string pictureSetAlias, int indexInPictureSet )
		{
			// First the list entries are removed, then every matching file whatever its difficulty
			// or flags, then the stored progress for the picture.
			deleteSaveInfo( pictureSetAlias, indexInPictureSet );
			deleteSaveFile( pictureSetAlias, indexInPictureSet );
			deletePictureProgress( pictureSetAlias, indexInPictureSet );
		}

		private static void deleteSaveInfo( string pictureSetAlias, int indexInPictureSet )
		{
			List<SaveGameInfo> saves = ListSaves.FindAll(item => item.packageAlias == pictureSetAlias && item.index == indexInPictureSet);
			if ( saves.Count > 0 )
			{
				saves.ForEach( save => ListSaves.Remove(save) );
				saves.Clear();
				Save();
			}
		}

		private static void deleteSaveFile( string pictureSetAlias, int indexInPictureSet )
		{
			// Rescans the folder, so the deletion acts on the files present now.
			_listSaveFiles = SaveGameManager.LoadSavedGamesList().ToList<SavedGameFile>();

			if ( _listSaveFiles == null || _listSaveFiles.Count == 0 )
				return;

			var saves = _listSaveFiles.FindAll( save => save.packageCode == pictureSetAlias && save.image == indexInPictureSet);

			// SaveGameManager.Remove rebuilds each path from the descriptor's parsed fields.
			saves.ForEach( SaveGameManager.Remove );
			saves.Clear();
		}

		private static void deletePictureProgress( string pictureSetAlias, int indexInPictureSet )
		{
			// InfoAllCompletedGames is replaced with a freshly loaded state before the picture's
			// progress is removed from it.
			InfoAllCompletedGames = GameProgressState.Load();
			InfoAllCompletedGames.RemoveProgress(pictureSetAlias, indexInPictureSet );
		}

		private static void clearOldStatusAndRotation(Picture img)
		{
			if (img.Status != null)
				img.Status.Clear();
			
			if (img.PieceRotation != null)
				img.PieceRotation.Clear();
		}

		private static void setData( string alias, int index, int mode, bool rotation, bool completed )
		{
			var pic = DLC.Content.GetPictureByAliasAndIndex(alias, index);
			if ( pic != null)
			{
				// Pictures from the MyImages set are marked strictly free, and only when that
				// content set is loaded.
				if ( DLC.Content.MyImages != null &&  alias.Equals( "MyImages" ))
					pic.IsStrictlyFree = true;
				// The status is set for the mode and rotation pair of this particular file.
				if ( completed )
					pic.SetStatus( mode, rotation, PictureStatusState.COMPLETED );
				else
					pic.SetStatus( mode, rotation, PictureStatusState.STARTED );
			}
		}

		public static bool IsAnySaveForPictureExist(string pictureSetAlias, int index)
		{   
			return ListSaves.Find( item => item.packageAlias == pictureSetAlias && item.index == index) != null;
		}
	    
		public static SaveGameInfo Find( Picture picture, int mode, bool rotation ) => Find( picture.PictureSetAlias, picture.IndexInPictureSet, mode, rotation );
	    
		private static SaveGameInfo Find( string pictureSetAlias, int index, int mode, bool rotation )
		{
			// Returns the first entry that matches all four keys, or null.
			return ListSaves.Find( item => item.packageAlias == pictureSetAlias && item.index == index && item.mode == mode && item.rotation == rotation );
		}

		private static SaveGameInfo FindBySave( SavedGameFile save )
		{
			return Find( save.packageCode, save.image, save.difficulty, save.rotation );
		}
	}
}
