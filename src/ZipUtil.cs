/*
 * Builds a password-protected zip of the given files, skipping any that don't exist.
 */
using System.IO;
using Ionic.Zip;
using UnityEngine;

public class ZipUtil
{
	public static void Zip(string zipFileName, string passwd, params string[] files)
	{

		string dirName = Path.GetDirectoryName(zipFileName);
		// The archive's parent folder is created first so Save can write there.
		Directory.CreateDirectory(dirName);

		using (ZipFile zip = new ZipFile())
		{
			zip.Password = passwd;
            foreach (string file in files)
            {
                if (!File.Exists(file))
                    continue;
                FileInfo info = new FileInfo(file);
                // Each entry keeps only the part of its folder path below the persistent data and
                // cache roots, so the archive mirrors the app's own folder layout.
                string dirToAdd = info.DirectoryName.Replace(Application.persistentDataPath,string.Empty).Replace(Application.temporaryCachePath, string.Empty);
                zip.AddFile(file, dirToAdd);
            }
			
			zip.Save(zipFileName);
		}
	}
}
