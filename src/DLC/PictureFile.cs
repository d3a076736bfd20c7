/*
 * Holds the three serialized fields that identify a picture file (set alias, slot index and image
 * index) and derives its file name and its remote and local paths from them. Remote paths are
 * rooted at Location.Server and local ones at URLManager.PicturesRoot. The local sprite path and
 * texture path name the same file.
 */
using System;
using System.Xml.Serialization;
using Assets.Scripts.Shared;
using SimpleJSON;
using UnityEngine;

namespace DLC
{
	public class PictureFile
	{
        [XmlElement("Index")]
        public int IndexInPictureSet;

        [XmlElement("Image")]
        public int ImageFileIndex;
		
		[XmlElement("Package")]
		public string PictureSetAlias = string.Empty;

		public PictureFile()
		{
		}

		public PictureFile(string alias, int index, int image)
		{
			PictureSetAlias = alias;
			IndexInPictureSet = index;
			ImageFileIndex = image;
		}

		[XmlIgnore]
		public string Filename { get { return PictureName + ".jpg"; } }

		[XmlIgnore]
		private string DirectoryNamePattern { get { return "1024x768"; } }
		
		[XmlIgnore]
		public string PictureName { get { return PictureSetAlias + "_" + (ImageFileIndex + 1); } }

		[XmlIgnore]
		public virtual string ExternalCoverPath
		{
			get
			{
				return
					FileUtils.CombinePath(Location.Server, "content", "pictures", 
					                      PictureSetAlias, "Covers", Filename);
			}
		}

		[XmlIgnore]
		public virtual string ExternalTexturePath
		{
			get
			{
				// Full-size images are read from a fixed 1024x768 folder next to the Covers folder
				// of the set.
				return
					FileUtils.CombinePath(Location.Server, "content", "pictures",
					                      PictureSetAlias, DirectoryNamePattern, Filename);
			}
		}

		[XmlIgnore]
		public string CoverPath { get { return FileUtils.CombinePath(URLManager.PicturesRoot, PictureSetAlias, "Covers", Filename); } }
		
		[XmlIgnore]
		public string SpritePath { get { return FileUtils.CombinePath(URLManager.PicturesRoot, PictureSetAlias, Filename); } }

		[XmlIgnore]
		public string TexturePath { get { return FileUtils.CombinePath(URLManager.PicturesRoot, PictureSetAlias, Filename); } }
	}
}
