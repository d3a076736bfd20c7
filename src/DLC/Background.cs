/*
 * Describes one downloadable background: its name, file name, remote folders and a version, read
 * from a JSON node or from XML. Update merges a newer copy into this entry. The path properties
 * build the remote and local file paths from those fields, and the availability checks look for
 * the local files on disk.
 */
using System.Xml.Serialization;

namespace DLC
{
    public class Background
    {
        private bool _UpdateCover;

        public string Name;
        public string FileName;
        public string Url;
        public string CoverUrl;
        public int Version;
        public bool IsActive;

        public Background()
        {
        }

        /// <summary>
        /// Fills the five catalog fields from the JSON keys shown; IsActive and UpdateCover keep
        /// their defaults.
        /// </summary>
        public Background(SimpleJSON.JSONNode node)
        {
            Name = node["name"];
            FileName = node["filename"];
            Url = node["url_location"];
            CoverUrl = node["cover_url_location"];
            Version = node["version"].AsInt;
        }

        public bool UpdateCover
        {
            get { return _UpdateCover; }
            set { _UpdateCover = value; }
        }

        /// <summary>
        /// Copies the incoming fields only when its version is strictly higher. For example, local
        /// 3 and incoming 3 changes nothing, while incoming 4 copies everything and sets
        /// UpdateCover so the cover is fetched again. IsActive is never copied.
        /// </summary>
        public void Update(Background background)
        {
            if (Version >= background.Version)
                return;
            _UpdateCover = true;
            FileName = background.FileName;
            Name = background.Name;
            Url = background.Url;
            CoverUrl = background.CoverUrl;
            Version = background.Version;
        }

        /// <summary>
        /// The derived paths are marked XmlIgnore so only the source fields are stored.
        /// </summary>
        [XmlIgnore]
        public string ExternalCoverPath { get { return FileUtils.CombinePath(Location.Server, CoverUrl, FileName); } }

        [XmlIgnore]
        public string ExternalBackgroundPath { get { return FileUtils.CombinePath(Location.Server, Url, FileName); } }

        [XmlIgnore]
        public string LocalCoverPath { get { return FileUtils.CombinePath(URLManager.BackgroundsRoot, "Covers", FileName); } }

        [XmlIgnore]
        public string LocalBackgroundPath { get { return FileUtils.CombinePath(URLManager.BackgroundsRoot, FileName); } }

        /// <summary>
        /// Each read checks the disk again, so the result follows files that are downloaded or
        /// deleted later.
        /// </summary>
        public bool isBackgroundAvailable { get { return System.IO.File.Exists(LocalBackgroundPath); } }
        public bool isCoverAvailable { get { return System.IO.File.Exists(LocalCoverPath); } }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
