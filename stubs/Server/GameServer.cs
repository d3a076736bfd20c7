// Stand-in for the game's server: serves the files of content/ (copied beside the program) on 127.0.0.1; social requests go to Social.cs.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
	public partial class GameServer
	{
		static readonly string contentRoot = Path.Combine(AppContext.BaseDirectory, "content");
		readonly HttpListener listener = new HttpListener();
		int listRequests;

		// How long the first request of a content list waits before its answer (a slow network).
		public TimeSpan SlowFirstList { get; set; }

		// The content list answers without `success: true` (the server's refusal, a harmless mistake).
		public bool ListWithoutSuccess { get; set; }

		public static void Main(string[] args)
		{
			int index = Array.IndexOf(args, "--port");
			int port = index >= 0 && index + 1 < args.Length ? int.Parse(args[index + 1]) : 5055;
			int slow = Array.IndexOf(args, "--slow-first-list");
			new GameServer { SlowFirstList = slow >= 0 ? TimeSpan.FromSeconds(double.Parse(args[slow + 1], CultureInfo.InvariantCulture)) : TimeSpan.Zero, ListWithoutSuccess = Array.IndexOf(args, "--list-without-success") >= 0 }.Start(port);
			Console.Error.WriteLine("Serving " + contentRoot + " on http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start(int port)
		{
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(Listen);
		}

		public void Stop()
		{
			listener.Close();
		}

		async Task Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Answer(context));
			}
		}

		void Answer(HttpListenerContext context)
		{
			try
			{
				if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath.EndsWith(".json") && context.Request.Url.AbsolutePath.StartsWith("/releases/") && Interlocked.Increment(ref listRequests) == 1)
					Thread.Sleep(SlowFirstList);
				if (ListWithoutSuccess && context.Request.Url.AbsolutePath.StartsWith("/releases/") && context.Request.Url.AbsolutePath.EndsWith(".json"))
				{
					byte[] refused = System.Text.Encoding.UTF8.GetBytes("{ \"success\": false }");
					context.Response.OutputStream.Write(refused, 0, refused.Length);
					return;
				}
				if (!Handle(context))
					ServeFile(context.Request, context.Response);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				context.Response.StatusCode = 500;
			}
			finally
			{
				context.Response.Close();
			}
		}

		static void ServeFile(HttpListenerRequest request, HttpListenerResponse response)
		{
			string path = Path.GetFullPath(Path.Combine(contentRoot, Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/')));
			if (request.HttpMethod != "GET" && request.HttpMethod != "HEAD")
			{
				response.StatusCode = 405;
				return;
			}
			if (!path.StartsWith(contentRoot + Path.DirectorySeparatorChar) || !File.Exists(path))
			{
				response.StatusCode = 404;
				return;
			}
			byte[] bytes = File.ReadAllBytes(path);
			response.Headers.Set(HttpResponseHeader.LastModified, File.GetLastWriteTimeUtc(path).ToString("r", CultureInfo.InvariantCulture));
			response.ContentLength64 = bytes.Length;
			if (request.HttpMethod == "GET")
				response.OutputStream.Write(bytes, 0, bytes.Length);
		}
	}
}
