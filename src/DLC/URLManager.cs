/*
 * Builds every file, folder and URL path the game uses, as static members joined with
 * FileUtils.CombinePath. Local paths are rooted at Location.Local, remote ones at Location.Server,
 * and some are left relative with no root. Several getters and methods also create missing folders
 * as a side effect, so reading them touches the file system. CreatePath is the shared helper that
 * builds a path one folder at a time and creates each level.
 */
namespace DLC
{
    using System.IO;
    
    using UnityEngine;

	using Assets.Scripts.Shared;

    public class URLManager
    {
        public URLManager() { }
        
        /// <summary>
        /// One file name is shared by ExternalContentListURL and LocalContentListURL, so the server
        /// list and its local copy stay under the same name.
        /// </summary>
        private static string _platformJSONName
        {
            get { return "cats.free.jigsaw.puzzles.json"; }
        }

        public static string ProgressStoragePath
        {
            get { return  FileUtils.CombinePath(Location.Local, "progress.xml"); }
        }

        public static string SavedGamesInfoPath
        {
            get { return  FileUtils.CombinePath(Location.Local, "InfoSaves.xml"); }
        }

        public static string SavesInfoPath
        {
            get { return FileUtils.CombinePath(Location.Local, "SavesInfo.json"); }
        }

        public static string SavedGamesPath
        {
            get { return  FileUtils.CombinePath(Location.Local, "Saves"); }
        }

	    /// <summary>
	    /// Relative path with no Local or Server root.
	    /// </summary>
	    public static string StartingSetsConfigPath
	    {
            get { return "PictureSets/prepacked.sets"; }
	    }

        public static string GenericPicturesRoot
        {
            get { return FileUtils.CombinePath("Textures", "Packages"); }
        }

		public static string GenericBackgroundRoot
		{
			get { return FileUtils.CombinePath("Textures", "Backgrounds"); }
		}

		/// <summary>
		/// Returns the same path as GenericPicturesRoot, so ArchivesRoot and PicturesRoot point to
		/// one folder.
		/// </summary>
		public static string GenericArchivesRoot
		{
			get { return FileUtils.CombinePath("Textures", "Packages"); }
		}

        public static string PicturesRoot
        {
            get { return FileUtils.CombinePath(Location.Local, GenericPicturesRoot); }
        }

		public static string BackgroundsRoot
		{
			get { return FileUtils.CombinePath(Location.Local, GenericBackgroundRoot); }
		}

		public static string ArchivesRoot
		{
			get { return FileUtils.CombinePath(Location.Local, GenericArchivesRoot); }
		}

        public static string ExternalPackagesContentListUrl
        {
            get { string name = "list.json"; return FileUtils.CombinePath(Location.Server, "content", "pictures", name ); }
        }

        public static string LocalPackagesContentListUrl
        {
            get { string name = "list.json"; return FileUtils.CombinePath(Location.Local, "Textures", name); }
        }

        /// <summary>
        /// Logs the full URL, then builds it again for the return value. The release folder name
        /// includes AppVersionSaver.AppSettings.Version, so each app version reads its own content
        /// list.
        /// </summary>
        public static string ExternalContentListURL
        {
            get { 
                Debug.Log("SERVER = " + FileUtils.CombinePath(Location.Server, "releases/" + AppVersionSaver.AppSettings.Version, _platformJSONName)); 
                return FileUtils.CombinePath(Location.Server,
                    "releases/" + AppVersionSaver.AppSettings.Version, _platformJSONName);
            }
        }

        public static string LocalContentListURL
        {
            get { return FileUtils.CombinePath(Location.Local, "Textures", _platformJSONName); }
        }

        /// <summary>
        /// Roots any relative content path at the server location; banners and ribbons route their
        /// image paths through here.
        /// </summary>
        public static string AddPrefix(string path)
        {
            return FileUtils.CombinePath(Location.Server, path);
        }

        /// <summary>
        /// isDestination picks Application.persistentDataPath, otherwise
        /// Application.streamingAssetsPath. isCover inserts a Covers folder before the file name.
        /// Pictures sit under the folder named by their set alias.
        /// </summary>
        public static string GetPrepackagedPicturePath(Picture picture, bool isCover, bool isDestination)
        {
            return FileUtils.CombinePath(isDestination ? Application.persistentDataPath : Application.streamingAssetsPath, "Textures", "Packages", picture.PictureSetAlias, isCover ? "Covers" : string.Empty, picture.Filename);
        }

		public static string GetPrepackagedBackgroundPath(Background background, bool isCover, bool isDestination)
		{
			return FileUtils.CombinePath( isDestination ? Application.persistentDataPath : Application.streamingAssetsPath , "Textures", "Backgrounds", isCover ? "Covers" : string.Empty, background.FileName); 
		}

        public static string GetPathSound(string urlLocation, string name)
        {
            return FileUtils.CombinePath(Location.Server, urlLocation, name);
        }

        /// <summary>
        /// Relative path with no root; numberAvatar is appended after "avatar_", so "3" gives
        /// avatar_3.
        /// </summary>
        public static string GetPathIconUsersInResources(string numberAvatar)
        {
            return FileUtils.CombinePath("Textures", "Shared", "UserIcon", "avatar_" + numberAvatar);
        }

        public static string GetPathIOTDCover(string file)
        {
            return FileUtils.CombinePath("Textures", "Menu", "IOTDCovers", file);
        }

        #region Points from JSON
        /// <summary>
        /// Relative content path with no Location root, unlike the saved-offers path below it.
        /// </summary>
        public static string GetPathSpecialOfferJson
        {
            get
            {
                return FileUtils.CombinePath("content", "specialOffer", "SpecialOffers.json");
            }
        }
        
        public static string GetPathSavesOffer
        {
            get
            {
                return FileUtils.CombinePath(Location.Local, "content", "specialOffer", "savesOffers.xml");
            }
        }
 
        public static string GetExternalPathSpecialEvent
        {
            get
            {
                return FileUtils.CombinePath(Location.Server, "releases", "SpecialEvents.json");
            }
        }
        
        /// <summary>
        /// Each read creates content and then content/specialEvent under the local root if missing,
        /// before returning the save file path.
        /// </summary>
        public static string GetLocalPathSpecialEvent
        {
            get
            {
                string path = FileUtils.CombinePath(Location.Local, "content");
                if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);

                path = FileUtils.CombinePath(Location.Local, "content", "specialEvent");
                if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);


                return FileUtils.CombinePath(Location.Local, "content", "specialEvent", "savesEvents.xml");
            }
        }

        public static string LocalPathContentSpecialEvent(string contentPath)
        {
            return FileUtils.CombinePath(Location.Local, contentPath); 
        }

        public static string GetPathRewardSpecialEventInResources(string nameIMG)
        {
            return FileUtils.CombinePath("Textures", "SpecialEvents", "TableRecords", nameIMG);
        }
      
        /// <summary>
        /// The event id goes into the file name: idEvent 3 gives table_records_ev3.xml. This method
        /// creates no folder.
        /// </summary>
        public static string GetPathSavesTableRecordsSpecialEvents(int idEvent)
        {
            return FileUtils.CombinePath(Location.Local, "content", "specialEvent", "table_records_ev" + idEvent + ".xml");
        }
        #endregion

        

        /// <summary>
        /// Creates the Community folder if needed on every call, then returns the file path inside
        /// it.
        /// </summary>
        public static string LocalPathMsgCommunity()
        {
            string desFolder = FileUtils.CombinePath(Location.Local, "Community");
            if (!Directory.Exists(desFolder)) Directory.CreateDirectory(desFolder);

            return FileUtils.CombinePath(desFolder, "msg.xml");
        }

        public static string LocalPathMessages()
        {
            string desFolder = FileUtils.CombinePath(Location.Local, "Community");
            if (!Directory.Exists(desFolder)) Directory.CreateDirectory(desFolder);
            return FileUtils.CombinePath(desFolder, "messages.json");
        }

        /// <summary>
        /// Creates Community and then Community/Avatars as needed; the file is named image_
        /// followed by fbid and .jpg.
        /// </summary>
        public static string LocalPathFBAvatars(string fbid)
        {
            string desFolder = FileUtils.CombinePath(Location.Local, "Community");
            if (!Directory.Exists(desFolder)) Directory.CreateDirectory(desFolder);

            desFolder = FileUtils.CombinePath(Location.Local, "Community", "Avatars");
            if (!Directory.Exists(desFolder)) Directory.CreateDirectory(desFolder);

            return FileUtils.CombinePath(desFolder, "image_" + fbid + ".jpg");
        }

        public static string LocalPathCoverPostedPhoto(string hwid)
        {
            return CreatePath(Location.Local,"Community", "SharedContent", hwid, "Covers");
        }

        public static string ServerPathPostedPhoto(string name)
        {
            return FileUtils.CombinePath(Location.Server, "usercontent", name); 
        }

        /// <summary>
        /// Appends each folder in turn and creates it, so CreatePath(Location.Local, "Community",
        /// "SharedContent") creates Community, then Community/SharedContent, and returns the
        /// latter.
        /// </summary>
        private static string CreatePath(string existBegin, params string[] folders)
        {
            string path = existBegin;
            foreach (string folder in folders)
            {
                path = FileUtils.CombinePath(path, folder);
                FileUtils.CreateDirectory(path);
            }
            return path;
        }

        /// <summary>
        /// Creating the SharedContent folder first lets the returned XML file be written directly.
        /// </summary>
        public static string LocalPathInfoMySharingPhoto
        {
            get { return FileUtils.CombinePath(CreatePath(Location.Local, "Community", "SharedContent"), "InfoSharedPhotos.xml"); }
        }

        public static string LocalPathInfoSocialSharingPhoto
        {
            get { return FileUtils.CombinePath(CreatePath(Location.Local, "Community", "SharedContent"), "InfoSocialSharedPhotos.xml"); }
        }


        public static string PathCashCommunity()
        {
            return CreatePath(Location.Local, "Community", "SharedContent");
        }

        /// <summary>
        /// Rooted at Application.persistentDataPath directly rather than Location.Local; the folder
        /// chain is created on each call.
        /// </summary>
        public static string SocialPictureFolderPath()
        {
            return CreatePath(Application.persistentDataPath, "Textures", "Packages", "SocialPictures");
        }

        /// <summary>
        /// Builds on SocialPictureFolderPath, so both folder levels are ensured before Covers is
        /// created.
        /// </summary>
        public static string SocialPictureCoverFolderPath()
        {
            return  CreatePath(SocialPictureFolderPath(), "Covers");
        }

		/// <summary>
		/// Ensures the Achive folder exists under the local root and returns the achievements save
		/// file inside it.
		/// </summary>
		public static string PathSaveAchievements()
		{
			return FileUtils.CombinePath(CreatePath(Location.Local, "Achive"), "AchievementsSave.xml");
		}
    }
}
