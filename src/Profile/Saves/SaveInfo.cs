/*
 * Serializable summary of one saved game: picture, mode, rotation flag, last update time, progress
 * and pieces on the field. It can be built directly, from a package alias and index resolved
 * through Content, or implicitly from a SaveGameInfo.
 */
using System;
using DLC;
using UnityEngine;

namespace Profile.Saves
{
	[Serializable]
	public class SaveInfo
	{
		/// <summary>
		/// These short field names are the keys Unity's serializer writes for the values.
		/// </summary>
		[SerializeField] private Picture p;
		[SerializeField] private int m;
		[SerializeField] private bool r;
		[SerializeField] private DateTime T;
		[SerializeField] private float pr;
		[SerializeField] private int pof;

		public SaveInfo(Picture picture, int mode, bool rotation, DateTime lastUpdated, float progress,
			int piecesOnField)
		{
			p = picture;
			m = mode;
			r = rotation;
			LastUpdated = lastUpdated;
			Progress = progress;
			pof = piecesOnField;
		}

		public SaveInfo(string alias, int index, int mode, bool rotation, DateTime lastUpdated, float progress,
			int piecesOnField)
		{
			p = Content.GetPictureByAliasAndIndex(alias, index);
			m = mode;
			r = rotation;
			LastUpdated = lastUpdated;
			Progress = progress;
			pof = piecesOnField;
		}

		/// <summary>
		/// The date is not taken from the SaveGameInfo; it starts as the default DateTime.
		/// </summary>
		public SaveInfo(SaveGameInfo info)
			: this(info.packageAlias, info.index, info.mode, info.rotation, new DateTime(), info.progress,
				info.piecesOnField)
		{
		}

		public Picture Picture
		{
			get { return p; }
		}

		public int Mode
		{
			get { return m; }
		}

		public bool Rotation
		{
			get { return r; }
		}

		public DateTime LastUpdated
		{
			get { return T; }
			set { T = value; }
		}

		public float Progress
		{
			get { return pr; }
			set { pr = value; }
		}

		public int PiecesOnField
		{
			get { return pof; }
			set { pof = value; }
		}

		public bool Completed
		{
			// Counts as completed when progress is approximately 1.
			get { return Mathf.Approximately(Progress, 1f); }
		}

		public static implicit operator SaveInfo(SaveGameInfo info)
		{
			return new SaveInfo(info);
		}
	}
}
