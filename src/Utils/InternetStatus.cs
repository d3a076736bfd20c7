/*
 * The blocking property sends a HEAD request to the server only when the cached answer is more
 * than five seconds old. The async path runs the same request on a worker task. It then polls that
 * task each frame in a coroutine, and caches and reports the result on the main thread.
 */
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using DLC;
using UnityEngine;

namespace Utils
{
	// The internet counts as available when the game's server answers. The answer is kept for a few
	// seconds of game time, since timers ask every frame.
	public static class InternetStatus
	{
		private const float AnswerKeptSeconds = 5f;
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
		private static bool _isAvailable;
		/// <summary>
		/// NaN makes the range check fail, so the first read always asks the server; a stored time
		/// ahead of now also forces a new answer.
		/// </summary>
		private static float _answeredAt = float.NaN;

		public static bool IsInternetAvailable
		{
			get
			{
				float now = Time.realtimeSinceStartup;
				if (!(now >= _answeredAt && now - _answeredAt < AnswerKeptSeconds))
				{
					remember(serverAnswers());
				}
				return _isAvailable;
			}
		}

		public static bool IsAnyNetworkAvailable
		{
			get { return IsInternetAvailable; }
		}

		public static void IsInternetAvailableAsync(Action<bool> callback)
		{
			ServiceLocator.StartCoroutineFunc(waitAnswer(Task.Run(() => serverAnswers()), callback));
		}

		private static IEnumerator waitAnswer(Task<bool> answer, Action<bool> callback)
		{
			while (!answer.IsCompleted)
			{
				yield return null;
			}
			// Also refreshes the cache, so IsInternetAvailable reuses this answer for the next
			// five seconds.
			remember(answer.Result);
			callback(answer.Result);
		}

		private static void remember(bool isAvailable)
		{
			_isAvailable = isAvailable;
			_answeredAt = Time.realtimeSinceStartup;
		}

		private static bool serverAnswers()
		{
			try
			{
				using (client.Send(new HttpRequestMessage(HttpMethod.Head, Location.Server)))
				{
					// Any response counts as available, whatever its status code; only an
					// exception, such as a failed connection or the two-second timeout, gives
					// false.
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
