// Stand-in for the Unity engine's WWW (UnityEngine): http(s) through HttpClient on a background task,
// file:// and plain paths read from disk.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		volatile int received;
		long total;
		byte[] data = new byte[0];
		string failure;

		public WWW(string url)
		{
			// Requests over http and https block this constructor for up to ten seconds, unlike
			// Unity's WWW, which returns at once and downloads in the background. A request still
			// unfinished after that keeps running, and isDone turns true later.
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				// Frames run faster than real time: wait for the answer, so game-time timeouts don't expire first.
				Task.Run(() => Fetch(url)).Wait(TimeSpan.FromSeconds(10));
				return;
			}
			var path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
			while (path.StartsWith("//"))
				path = path.Substring(1);
			try
			{
				data = File.ReadAllBytes(path);
				received = data.Length;
			}
			catch (Exception)
			{
				failure = "Couldn't open file " + path;
			}
			done = true;
		}

		async Task Fetch(string url)
		{
			try
			{
				using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
				{
					total = response.Content.Headers.ContentLength ?? 0;
					using (var stream = await response.Content.ReadAsStreamAsync(cancel.Token))
					using (var buffer = new MemoryStream())
					{
						var chunk = new byte[81920];
						int n;
						while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0)
						{
							buffer.Write(chunk, 0, n);
							received += n;
						}
						data = buffer.ToArray();
					}
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			done = true;
		}

		public override bool keepWaiting
		{
			get { return !done; }
		}

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get { return done ? 1f : total > 0 ? Math.Min(0.99f, received / (float)total) : 0f; }
		}

		public int bytesDownloaded
		{
			get { return received; }
		}

		public string error
		{
			get { return done ? failure : null; }
		}

		public byte[] bytes
		{
			get { return done ? data : new byte[0]; }
		}

		public string text
		{
			get { return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); }
		}

		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public Texture2D textureNonReadable
		{
			// This gives the same readable texture as texture, unlike Unity, where this texture's
			// pixels cannot be read back.
			get { return texture; }
		}

		public void Dispose()
		{
			cancel.Cancel();
		}
	}
}
