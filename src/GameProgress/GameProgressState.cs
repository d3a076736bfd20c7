/*
 * Load reads progress.xml or starts empty; CheckTheCorrectnessProgress adds completed saves
 * missing from it and RemoveProgress drops a picture's entries, each writing the file back only
 * when the list changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DLC;
using UnityEngine;

namespace GameProgress
{
	// progress.xml: every game completed, by picture, mode and rotation.
	public class GameProgressState
	{
		/// <summary>
		/// One serializer for the type, built once, since creating an XmlSerializer is costly.
		/// </summary>
		private static XmlSerializer serializer = new XmlSerializer(typeof(GameProgressState));

		public List<SaveGameInfo> CompletedGames = new List<SaveGameInfo>();

		public static GameProgressState Load()
		{
			if (File.Exists(URLManager.ProgressStoragePath))
			{
				try
				{
					using (Stream stream = File.OpenRead(URLManager.ProgressStoragePath))
						return (GameProgressState)serializer.Deserialize(stream);
				}
				catch (Exception e)
				{
					// A bad file gives an empty state; it is overwritten at the next Save.
					Debug.LogWarning("progress.xml unreadable: " + e.Message);
				}
			}
			return new GameProgressState();
		}

		public void CheckTheCorrectnessProgress(List<SaveGameInfo> saves)
		{
			int count = CompletedGames.Count;
			foreach (SaveGameInfo save in saves)
			{
				// Matched on set alias, index, mode and rotation; a save listed twice is added
				// once, as Exists sees the first copy.
				if (save.completed && !CompletedGames.Exists(game => game.packageAlias == save.packageAlias && game.index == save.index && game.mode == save.mode && game.rotation == save.rotation))
					CompletedGames.Add(new SaveGameInfo { packageAlias = save.packageAlias, index = save.index, mode = save.mode, rotation = save.rotation, completed = true, progress = 1f });
			}
			if (CompletedGames.Count != count)
				Save();
		}

		public void RemoveProgress(string pictureSetAlias, int index)
		{
			// Removes every mode and rotation of that picture.
			if (CompletedGames.RemoveAll(game => game.packageAlias == pictureSetAlias && game.index == index) > 0)
				Save();
		}

		private void Save()
		{
			using (Stream stream = new FileStream(URLManager.ProgressStoragePath, FileMode.Create))
				serializer.Serialize(stream, this);
		}
	}
}
