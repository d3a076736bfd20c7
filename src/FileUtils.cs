using System;
using System.IO;
using UnityEngine;

public static class FileUtils
{
	// Joins with '/', for folders and URLs alike; empty parts are skipped.
	public static string CombinePath(params string[] parts)
	{
		string result = string.Empty;
		foreach (string part in parts)
		{
			if (string.IsNullOrEmpty(part))
			{
				continue;
			}
			result = result.Length == 0 ? part : result.TrimEnd('/') + "/" + part.TrimStart('/');
		}
		return result;
	}

	public static bool IsURL(string path)
	{
		return path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
	}

	public static void CreateDirectory(string path)
	{
		Directory.CreateDirectory(path);
	}

	public static void CheckFilePathForWriting(string filePath)
	{
		CreateDirectory(Path.GetDirectoryName(filePath));
	}

	// Empties the folder: its files and its subfolders go.
	public static void ClearFolder(string path)
	{
		if (!Directory.Exists(path))
		{
			return;
		}
		foreach (string file in Directory.GetFiles(path))
		{
			File.Delete(file);
		}
		foreach (string folder in Directory.GetDirectories(path))
		{
			Directory.Delete(folder, true);
		}
	}

	// Deletes the files of the folder and of all folders below it; the folders stay.
	public static void ClearAllFolders(string path)
	{
		if (!Directory.Exists(path))
		{
			return;
		}
		foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
		{
			File.Delete(file);
		}
	}

	// PNG for a .png name, JPEG otherwise.
	public static void SaveTexture(Texture2D texture, string path)
	{
		CheckFilePathForWriting(path);
		bool isPng = Path.GetExtension(path).Equals(".png", StringComparison.OrdinalIgnoreCase);
		File.WriteAllBytes(path, isPng ? texture.EncodeToPNG() : texture.EncodeToJPG());
	}

	public static DateTime GetCreationDateTime(string path)
	{
		return File.GetCreationTime(path);
	}

	// Only iOS backs files up to the cloud; elsewhere there is no flag to set.
	public static void SetNoBackupFlag(string path)
	{
	}
}
