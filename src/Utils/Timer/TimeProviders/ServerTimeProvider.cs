using System;
using System.Net.Http;
using System.Threading.Tasks;
using DLC;
using UnityEngine;

namespace Utils.Timer.TimeProviders
{
	// The clock of the game's server: the Date of its answer, kept as an offset from the local clock.
	// Not ready until the server has answered; after a failure it asks again a few seconds later.
	public class ServerTimeProvider : AbstractSingleton<ServerTimeProvider>, ITimeProvider
	{
		private const float RetrySeconds = 5f;
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		private Task<TimeSpan?> _request;
		private float _failedAt = float.NegativeInfinity;
		private TimeSpan? _offset;

		public TimeProviderState State
		{
			get
			{
				if (_offset == null)
				{
					askServer();
				}
				return _offset == null ? TimeProviderState.NOT_READY : TimeProviderState.READY;
			}
		}

		public DateTime Now
		{
			get { return _offset == null ? DateTime.Now : DateTime.Now + _offset.Value; }
		}

		private void askServer()
		{
			if (_request == null)
			{
				if (Time.realtimeSinceStartup - _failedAt >= RetrySeconds)
				{
					_request = Task.Run(() => serverOffset());
				}
			}
			else if (_request.IsCompleted)
			{
				_offset = _request.Result;
				if (_offset == null)
				{
					_failedAt = Time.realtimeSinceStartup;
				}
				_request = null;
			}
		}

		private static TimeSpan? serverOffset()
		{
			try
			{
				using (var response = client.Send(new HttpRequestMessage(HttpMethod.Head, Location.Server)))
				{
					if (response.Headers.Date.HasValue)
					{
						return response.Headers.Date.Value.LocalDateTime - DateTime.Now;
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("No time from " + Location.Server + ": " + e.Message);
			}
			return null;
		}
	}
}
