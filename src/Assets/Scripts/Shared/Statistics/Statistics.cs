/*
 * Static front end for game tracking, backed by a GameObject that is created on first use and kept
 * across scene loads, holding this component and a GameTime. Update turns frame time into
 * whole-second events, plus a minute event every sixtieth second, and GameTime counts on the
 * second event. The Track methods and the pause and resume calls drive GameTime, while gameRunning
 * keeps TimerResume from restarting counting after a game has completed or ended. The duration
 * getters read the stored seconds and format them.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Shared.Statistics
{
	// The game timer and game events: ticks every second and minute, keeps the time of each game on GameTime.
	public class Statistics : MonoBehaviour
	{
		public static event Action OnTimerSecondTick;
		public static event Action OnTimerMinuteTick;
		public static event Action<CompleteGameEventArgs> OnGameComplete;

		private static Statistics instance;
		private static GameTime gameTime;
		private static bool gameRunning;
		private float secondTime;
		private int seconds;

		/// <summary>
		/// The first access of any static method creates the object, so no tick events fire before
		/// then.
		/// </summary>
		private static GameTime Timer
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject("Statistics");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<Statistics>();
					gameTime = go.AddComponent<GameTime>();
					gameTime.Init();
				}
				return gameTime;
			}
		}

		private void Update()
		{
			// Emits one tick per whole second and carries the fraction over: with 0.8 carried and
			// a 2.3 s frame, it fires 3 ticks and leaves 0.1.
			for (secondTime += Time.deltaTime; secondTime >= 1f; secondTime -= 1f)
			{
				OnTimerSecondTick?.Invoke();
				// Counts ticks since creation, so minute events fire at 60, 120 and so on, not
				// aligned to a game's start.
				if (++seconds % 60 == 0)
					OnTimerMinuteTick?.Invoke();
			}
		}

		private void OnDestroy()
		{
			// Removes the GameTime subscription and clears gameRunning so a later TimerResume does
			// not resume counting.
			gameTime.Dispose();
			gameRunning = false;
		}

		public static void TrackGameStart(bool isNewGame, string pictureSetAlias, GameFieldSize fieldSize, int pictureIndex, bool rotation)
		{
			// fieldSize.TotalCount serves as the difficulty part of the GameTime key.
			if (isNewGame)
				Timer.StartNewTimer(pictureSetAlias, pictureIndex, fieldSize.TotalCount, rotation);
			else
				Timer.StartContinueGameTimer(pictureSetAlias, pictureIndex, fieldSize.TotalCount, rotation);
			gameRunning = true;
		}

		public static void TrackGameComplete(string pictureSetAlias, int mode, int pictureIndex, bool rotation)
		{
			// Pauses rather than stops, keeping the key, so GetGameDuration still returns the
			// final time after completion.
			Timer.PauseTimer();
			gameRunning = false;
			OnGameComplete?.Invoke(new CompleteGameEventArgs { alias = pictureSetAlias, index = pictureIndex, difficulty = mode, rotation = rotation });
		}

		public static void TrackGameEnd()
		{
			// Stopping clears the key, so durations read as 0 afterwards.
			Timer.StopTimer();
			gameRunning = false;
		}

		public static void TimerPaused()
		{
			Timer.PauseTimer();
		}

		public static void TimerResume()
		{
			// Ignored after completion or end, so an app resume does not restart a finished game's
			// clock.
			if (gameRunning)
				Timer.ResumeTimer();
		}

		public static int GetGameDuration()
		{
			return Timer.GetCurrentTime();
		}

		public static string GetGameDurationFormatted()
		{
			return FormatDuration(GetGameDuration(), ":");
		}

		public static string GetGameDurationWithSpaces()
		{
			return FormatDuration(GetGameDuration(), " : ");
		}

		public static string GetTimeForPictureFormatted(string pictureSetAlias, int pictureIndex, int piecesCount, bool rotation)
		{
			return FormatDuration(Timer.GetTimeForPicture(pictureSetAlias, pictureIndex, piecesCount, rotation), ":");
		}

		/// <summary>
		/// Minutes and seconds are the 0–59 components, and hours are added only from one hour on:
		/// 75 gives "01:15", 3725 gives "1:02:05", 90000 gives "25:00:00", and with " : " 75 gives
		/// "01 : 15".
		/// </summary>
		private static string FormatDuration(int totalSeconds, string separator)
		{
			var time = TimeSpan.FromSeconds(totalSeconds);
			string minutesAndSeconds = time.Minutes.ToString("00") + separator + time.Seconds.ToString("00");
			return time.TotalHours >= 1 ? (int)time.TotalHours + separator + minutesAndSeconds : minutesAndSeconds;
		}
	}
}
