// Stand-in for the Unity engine's Resources (UnityEngine): assets read from src/Assets/Resources
// (prefab descriptions, images as Texture2D, any other file as TextAsset), each loaded once per file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] images = { ".png", ".jpg", ".jpeg" };

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (var file in Files(path))
			{
				var asset = Asset(file);
				if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
					return go.GetComponent(systemTypeInstance);
				if (asset is Texture2D tex && systemTypeInstance == typeof(Sprite))
					return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				if (systemTypeInstance.IsInstanceOfType(asset))
					return asset;
			}
			return null;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var key in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList())
				cache.Remove(key);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// This stub frees nothing and returns an operation that is already done, unlike Unity,
			// which unloads unreferenced assets asynchronously.
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		internal static void ClearCache()
		{
			cache.Clear();
		}

		static IEnumerable<string> Files(string path)
		{
			var parts = path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries);
			var dir = Application.ResourcesRoot;
			for (int i = 0; i < parts.Length - 1 && dir != null; i++)
				dir = Directory.Exists(dir) ? Directory.EnumerateDirectories(dir).FirstOrDefault(d => Same(Path.GetFileName(d), parts[i])) : null;
			if (parts.Length == 0 || dir == null || !Directory.Exists(dir))
				return Enumerable.Empty<string>();
			return Directory.EnumerateFiles(dir).Where(f => Same(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1]))
				.OrderBy(f => Path.GetExtension(f).ToLowerInvariant() == ".prefab" ? 0 : images.Contains(Path.GetExtension(f).ToLowerInvariant()) ? 1 : 2).ThenBy(f => f, StringComparer.Ordinal);
		}

		static bool Same(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		static Object Asset(string file)
		{
			if (cache.TryGetValue(file, out var asset))
				return asset;
			var name = Path.GetFileNameWithoutExtension(file);
			var ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".prefab")
			{
				var root = GameObject.CreatePrefabAsset(name);
				cache[file] = root;
				PrefabDescription.Build(root, file);
				return root;
			}
			if (images.Contains(ext))
			{
				var tex = new Texture2D(2, 2) { name = name };
				tex.LoadImage(File.ReadAllBytes(file));
				return cache[file] = tex;
			}
			return cache[file] = new TextAsset(File.ReadAllText(file)) { name = name };
		}
	}
}
