/*
 * Prunes a fixed set of picture packs from the saved content list and from disk, and separately
 * deletes stored music. ClearBadPackagesFromXml loads Content_v2.xml, prunes it and saves it, in
 * that order, using one shared XmlSerializer for both reading and writing. Each listed pack's
 * PictureSets entry and its folder under URLManager.PicturesRoot are removed independently, so a
 * folder is deleted even when the XML has no entry for it. If the file is missing or cannot be
 * read, the newly constructed Content is what gets pruned and written back.
 */
using DLC;
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;


public class UserXMLFixer : MonoBehaviour {
	/// <summary>
	/// Names are matched exactly, both as PictureSets keys and as folder names under the pictures
	/// root.
	/// </summary>
	private static readonly HashSet<string> searchedPackages = new HashSet<string>() {
		"December16",
		"IOTDDecember16",
		"IOTDDecember2016",
		"DefaultImageOfTheDay"
	};

	private static string userXmlPath = FileUtils.CombinePath(Location.Local, "Content_v2.xml");
	private static XmlSerializer serializer = new XmlSerializer(typeof(Content));

	public static void ClearBadPackagesFromXml() {
		processXml(userXmlPath);
	}

	private static void processXml(string xmlFileName) {
		var content = new Content();
		loadFile(xmlFileName, ref content);
		deleteBadPackageInfo(ref content);
		saveGameFile(xmlFileName, ref content);
	}

	private static void deleteBadPackageInfo(ref Content content) {
		foreach (var badPack in searchedPackages)
		{
			removeBadPackage(ref content, badPack);
			tryDeleteFolder(badPack);
		}
	}

	private static void removeBadPackage(ref Content content, string packName) {
		if (content.PictureSets.ContainsKey(packName)) {
			Debug.Log("Package removed " + packName);
			content.PictureSets.Remove(packName);
		}
	}

	private static void tryDeleteFolder(string packName) {
		var folder = FileUtils.CombinePath(URLManager.PicturesRoot,
			packName);
		if (Directory.Exists(folder)) {
			Debug.Log("Exist and removed" + packName);
			// Directory.Delete without the recursive flag removes only an empty directory, so the
			// folder is cleared first.
			FileUtils.ClearFolder(folder);
			Directory.Delete(folder);
		} else {
			Debug.Log("Directory not found " + folder);
		}
	}

	private static void loadFile(string xmlFileName, ref Content content) {
		if (File.Exists(xmlFileName))
		{
			try {
				using (Stream stream = new FileStream(xmlFileName, FileMode.Open)) {
					content = serializer.Deserialize(stream) as Content;
					stream.Close();
				}
			} catch (Exception exception) {
				Debug.LogException(exception);
			}
		} else {
			Debug.LogError("File not exist " + xmlFileName);
		}
	}

	private static void saveGameFile(string xmlFileName, ref Content content) {
		if (Directory.Exists(Location.Local))
		{
			try {
				// FileMode.Create truncates any existing file, so the whole XML is rewritten from
				// the pruned Content.
				using (Stream stream = new FileStream(xmlFileName, FileMode.Create)) {
					var xmlwriter = new XmlTextWriter(stream, Encoding.UTF8);
					xmlwriter.Formatting = Formatting.Indented;
					serializer.Serialize(xmlwriter, content, null);
				}
			} catch (Exception) {
				Debug.Log("Error saving corrected content");
			}
		}
	}

    public static void DeleteOldMusic() {
        int deletedCount = 0;
        if (Directory.Exists(Location.Local))
        {
            try
            {
                List<string> list = new List<string>();
                // Only top-level files of Location.Local are listed; subfolders are not searched.
                list.AddRange(Directory.GetFiles(Location.Local));
                foreach (string current in list)
                {
                    // The match is on ".mp3" anywhere in the path, so a name like song.mp3.part is
                    // deleted too.
                    if (current.Contains(".mp3"))
                    {
                        File.Delete(current);
                        deletedCount++;
                    }
                }

                Debug.Log("Deleted songs: " + deletedCount);
            }
            catch (Exception e)
            {
                Debug.Log("Error deleting old music " + e);
            }
        }
    }
}
