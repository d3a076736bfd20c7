/*
 * Keeps a lazily loaded registry of save summaries, one entry per picture, stored as JSON at
 * URLManager.SavesInfoPath. Unity's JsonUtility does not serialize dictionaries, so the entries
 * are copied into parallel key and value lists before serialization and rebuilt from them
 * afterwards. Pictures are converted to and from PictureKey along the way. Static helpers update
 * entries from a SaveGameInfo, look up summaries by rotation and mode, and write the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DLC;
using UnityEngine;

namespace Profile.Saves
{
	[Serializable]
	public class SaveInfoRegistry : Dictionary<Picture, PictureSaveInfo>, ISerializationCallbackReceiver
	{
		private static SaveInfoRegistry instance;

		[SerializeField] private List<PictureKey> keys = new List<PictureKey>();
		[SerializeField] private List<PictureSaveInfo> values = new List<PictureSaveInfo>();

		public static SaveInfoRegistry Instance
		{
			get
			{
				if (instance == null)
					Load();
				return instance;
			}
		}

		private static string Path
		{
			get { return URLManager.SavesInfoPath; }
		}

		public void OnBeforeSerialize()
		{
			keys.Clear();
			values.Clear();
			foreach (var pair in this)
			{
				keys.Add((PictureKey) pair.Key);
				values.Add(pair.Value);
			}
		}

		public void OnAfterDeserialize()
		{
			Clear();
			// keys and values must have the same length and order; a repeated key would make Add
			// throw.
			for (int i = 0; i < keys.Count; i++)
				Add((Picture) keys[i], values[i]);
		}

		public static void UpdateAndSave(SaveGameInfo info)
		{
			Update(info);
			Save();
		}

		public static void Update(SaveGameInfo info)
		{
			var picture = Content.GetPictureByAliasAndIndex(info.packageAlias, info.index);
			// Saves whose picture cannot be resolved are ignored.
			if (picture != null)
			{
				if (Instance.ContainsKey(picture))
				{
					Instance[picture].Update(info);
				}
				else
				{
					Instance.Add(picture, new PictureSaveInfo(picture, info));
				}
			}
		}

		public static SaveInfo FindSaveInfo(Picture picture, bool rotation, int mode)
		{
			if (Instance.ContainsKey(picture))
			{
				// Rotated and unrotated games are stored separately, each keyed by mode; a missing
				// picture or mode yields null.
				if (rotation)
				{
					if (Instance[picture].withRotation.ContainsKey(mode))
						return Instance[picture].withRotation[mode];
					return null;
				}
				else
				{
					if (Instance[picture].withOutRotation.ContainsKey(mode))
						return Instance[picture].withOutRotation[mode];
					return null;
				}
			}
			return null;
		}

		public static bool HasStartedGame(Picture picture, bool rotation)
		{
			if (Instance.ContainsKey(picture))
			{
				if (rotation)
				{
					return Instance[picture].HasStartedGamesWithRot;
				}
				return Instance[picture].HasStartedGamesWithOutRot;
			}
			return false;
		}

		public static bool IsAnySaveForPictureExist(Picture picture)
		{
			return Instance.ContainsKey(picture);
		}

		public static void Load()
		{
			// A missing file, or one that fails to parse, leaves an empty registry; a parse error
			// is logged.
			if (File.Exists(Path))
			try {
				instance = JsonUtility.FromJson<SaveInfoRegistry>(File.ReadAllText(Path));
			} catch (Exception e) {
				Debug.LogError(e);
				instance = new SaveInfoRegistry();
			} else {
				instance = new SaveInfoRegistry();
			}
		}

		public static void Save()
		{
			try
			{
				// Writes indented JSON; write failures are logged, not thrown.
				var text = JsonUtility.ToJson(Instance, true);
				File.WriteAllText(Path, text);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
