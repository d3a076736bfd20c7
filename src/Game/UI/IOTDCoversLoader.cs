/*
 * Lazily loads cover textures for the daily-puzzle screens from Resources, through paths built by
 * URLManager.GetPathIOTDCover, and caches them in static fields. It also hands out a fixed color
 * per month. Dispose unloads and clears every cached texture, so the next request loads it again.
 */
using System.Linq;
using DLC;
using UnityEngine;

namespace Game.UI
{
	public static class IOTDCoversLoader
	{
		private const string DefaultPageBgName = "Regular";
		private const string DefaultIOTDBgName = "White";
		private static Texture _defaultPageBg;
		private static Texture _defaultIOTDBg;

		/// <summary>
		/// Thirteen slots, indexed like _monthColors; DisposeTexture only unloads textures found
		/// here.
		/// </summary>
		private static Texture[] _loadedMonthCovers = new Texture[13];
		/// <summary>
		/// Entry 0 is white and entries 1 to 12 follow in order. GetMonthColor indexes this array
		/// directly, so a month outside 0..12 throws IndexOutOfRangeException.
		/// </summary>
		private static Color[] _monthColors = new Color[] 
		{
			Color.white,
			new Color(76, 123, 177, 255),
			new Color(93, 176, 204, 255),
			new Color(89, 157, 108, 255),
			new Color(148, 186, 83, 255),
			new Color(194, 205, 66, 255),
			new Color(234, 193, 65, 255),
			new Color(215, 128, 57, 255),
			new Color(216, 68, 40, 255),
			new Color(187, 1, 64, 255),
			new Color(128, 26, 102, 255),
			new Color(107, 61, 133, 255),
			new Color(60, 83, 151, 255)
		};

		public static Texture DefaultPageBg
		{
			get
			{
				if (_defaultPageBg == null)
				{
					_defaultPageBg = Resources.Load<Sprite>(URLManager.GetPathIOTDCover(DefaultPageBgName)).texture;
				}

				return _defaultPageBg;
			}
		}

		public static Texture GetMonthCover(int month)
		{
			if(_defaultIOTDBg == null)
			{
				_defaultIOTDBg = Resources.Load<Sprite>(URLManager.GetPathIOTDCover(DefaultIOTDBgName)).texture;
			}

			return _defaultIOTDBg;
		}

		public static Color GetMonthColor(int month)
		{
			return _monthColors[month].Color255To1();
		}

		/// <summary>
		/// Returns false and unloads nothing when t is not stored in _loadedMonthCovers. A matched
		/// slot keeps its reference after the unload.
		/// </summary>
		public static bool DisposeTexture(Texture t)
		{
			if (_loadedMonthCovers.Contains(t))
			{
				Resources.UnloadAsset(_loadedMonthCovers[System.Array.IndexOf(_loadedMonthCovers, t)]);
				return true;
			}
			else
			{
				return false;
			}
		}

		public static void Dispose()
		{
			Resources.UnloadAsset(_defaultPageBg);
			Resources.UnloadAsset(_defaultIOTDBg);
			_defaultPageBg = null;
			_defaultIOTDBg = null;

			for(var i = 0; i < _loadedMonthCovers.Length; ++i)
			{
				// Empty slots are skipped so UnloadAsset only receives loaded textures.
				if(_loadedMonthCovers[i] == null)
				{
					continue;
				}

				Resources.UnloadAsset(_loadedMonthCovers[i]);
				_loadedMonthCovers[i] = null;
			}
		}
	}
}
