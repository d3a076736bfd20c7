// Stand-in for the Unity engine's Application (UnityEngine): folders, network state and quitting on this machine.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		static string assetsRoot;

		public static bool isPlaying
		{
			get { return true; }
		}

		public static int targetFrameRate { get; set; } = 30;

		/// <summary>
		/// Fixed here; Unity returns the version set in the project's player settings.
		/// </summary>
		public static string version
		{
			get { return "1.0"; }
		}

		public static string identifier
		{
			get { return "com.example.puzzle"; }
		}

		/// <summary>
		/// Always local-network reachable here, whatever the machine's connection; Unity reports
		/// the device's actual reachability.
		/// </summary>
		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static string persistentDataPath
		{
			get { return Folder(Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "data")); }
		}

		public static string temporaryCachePath
		{
			get { return Folder(Path.Combine(persistentDataPath, "cache")); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(Path.GetDirectoryName(ResourcesRoot), "StreamingAssets"); }
		}

		public static string LastOpenedURL { get; private set; }

		public static void OpenURL(string url)
		{
			LastOpenedURL = url;
			Console.Error.WriteLine("OpenURL " + url);
		}

		public static void Quit()
		{
			Host.RequestQuit();
		}

		internal static string ResourcesRoot
		{
			get
			{
				var env = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
				if (!string.IsNullOrEmpty(env))
					return Path.GetFullPath(env).TrimEnd('/', '\\');
				return Path.Combine(assetsRoot ??= FindAssets(AppContext.BaseDirectory) ?? FindAssets(Directory.GetCurrentDirectory()) ?? Path.GetFullPath(Path.Combine("src", "Assets")), "Resources");
			}
		}

		static string FindAssets(string dir)
		{
			for (; dir != null; dir = Path.GetDirectoryName(dir))
				if (Directory.Exists(Path.Combine(dir, "src", "Assets", "Resources")))
					return Path.Combine(dir, "src", "Assets");
			return null;
		}

		static string Folder(string path)
		{
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
