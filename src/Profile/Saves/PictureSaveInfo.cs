/*
 * JsonUtility does not write Dictionary fields. Before writing, both dictionaries are therefore
 * flattened into the serialized saves list. After reading, they are rebuilt from that list, each
 * save placed by its own Rotation and Mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DLC;
using UnityEngine;

namespace Profile.Saves
{
	// The saved games of one picture, by mode, with and without rotation; JsonUtility writes them as one list.
	[Serializable]
	public class PictureSaveInfo : ISerializationCallbackReceiver
	{
		public Dictionary<int, SaveInfo> withRotation = new Dictionary<int, SaveInfo>();
		public Dictionary<int, SaveInfo> withOutRotation = new Dictionary<int, SaveInfo>();
		[SerializeField] private List<SaveInfo> saves = new List<SaveInfo>();

		public PictureSaveInfo()
		{
		}

		/// <summary>
		/// Starts with the one given save.
		/// </summary>
		public PictureSaveInfo(Picture picture, SaveGameInfo info)
		{
			Update(info);
		}

		/// <summary>
		/// True when any save with rotation is not completed; false when there are no saves with
		/// rotation.
		/// </summary>
		public bool HasStartedGamesWithRot
		{
			get { return withRotation.Values.Any(save => !save.Completed); }
		}

		public bool HasStartedGamesWithOutRot
		{
			get { return withOutRotation.Values.Any(save => !save.Completed); }
		}

		/// <summary>
		/// A later save for the same mode and rotation replaces the earlier one.
		/// </summary>
		public void Update(SaveGameInfo info)
		{
			(info.rotation ? withRotation : withOutRotation)[info.mode] = info;
		}

		public void OnBeforeSerialize()
		{
			saves = withRotation.Values.Concat(withOutRotation.Values).ToList();
		}

		public void OnAfterDeserialize()
		{
			withRotation = new Dictionary<int, SaveInfo>();
			withOutRotation = new Dictionary<int, SaveInfo>();
			// If the list holds two saves with the same mode and rotation, the last one read wins.
			foreach (SaveInfo save in saves)
				(save.Rotation ? withRotation : withOutRotation)[save.Mode] = save;
		}
	}
}
