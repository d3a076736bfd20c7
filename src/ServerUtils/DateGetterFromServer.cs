/*
 * The constructor blocks on a HEAD request with a ten-second timeout. On any exception, both
 * results keep their defaults: false and DateTime.MinValue.
 */
using System;
using System.Net.Http;

namespace ServerUtils
{
	// Asks the server, at once, when the file at the URL last changed.
	public class DateGetterFromServer
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public bool WebResponseSuccess { get; private set; }
		public DateTime LastModifiedFileDate { get; private set; }

		public DateGetterFromServer(string url)
		{
			try
			{
				using (var response = client.Send(new HttpRequestMessage(HttpMethod.Head, url)))
				{
					WebResponseSuccess = response.IsSuccessStatusCode;
					var lastModified = response.Content.Headers.LastModified;
					// Last-Modified is converted to local time; without that header the date stays
					// DateTime.MinValue, even when the request succeeds.
					LastModifiedFileDate = lastModified.HasValue ? lastModified.Value.LocalDateTime : DateTime.MinValue;
				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning("No date from " + url + ": " + e.Message);
			}
		}
	}
}
