/*
 * Declares the payload sent with the game-complete event and a ScriptableObject of game flags.
 * Except for CompletedGameCount, its properties read and write persistent settings directly, so
 * every instance sees the same values and they outlive the app session.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Shared.Statistics
{
	/// <summary>
	/// Filled by Statistics.TrackGameComplete, where difficulty gets that method's mode argument.
	/// </summary>
	public class CompleteGameEventArgs : EventArgs
	{
		public string alias;
		public int index;
		public int difficulty;
        public bool rotation;
	}

	public class StatisticsData : ScriptableObject
	{
		/// <summary>
		/// Plain serialized field, unlike the other members, which are stored in settings.
		/// </summary>
		public int CompletedGameCount;
		public int StartedGameCount
		{
			// Defaults to 0 when the key has never been written.
			get	{ return SettingsManager.GetInt ("count_game", 0); }
			set	{ SettingsManager.SetInt ("count_game", value); }
		}

		public bool IsFirstGameRun
		{
			// Reads true until something sets it to false.
			get	{ return SettingsManager.GetBoolean (SettingsManager.IsFirstGameRun, true); }
			set	{ SettingsManager.SetBoolean (SettingsManager.IsFirstGameRun, value); }
		}

		public bool IsCoinsRewarded
		{
			get	{ return SettingsManager.GetBoolean (SettingsManager.IsCoinsRewarded, false); }
			set { SettingsManager.SetBoolean (SettingsManager.IsCoinsRewarded, value); }
		}

		public bool IsEmbededPackageOpen
		{
			get { return SettingsManager.GetBoolean (SettingsManager.IsEmbededPackageOpen, false); }
			set { SettingsManager.SetBoolean (SettingsManager.IsEmbededPackageOpen, value); }
		}
	}
}
