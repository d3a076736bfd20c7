/*
 * Keeps the downloadable content catalogue in Content.Instance. Load and Save move it between
 * memory and an XML file in local storage. Fetch downloads the remote JSON content list through
 * MonoDownloader, and OnJSONDownloaded parses it into a new Content that replaces the cached one,
 * then queues covers, banners and autoload picture sets. All state is static, so every caller
 * shares one fetch flag, one last-update time and one table of pending picture tasks.
 * RequestPictureSet links each file task to a PackageRequest, so OnPictureDownloaded can report
 * progress and mark the set AVAILABLE.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Shared;
using DLC.Downloader;
using DLC.Marshalling;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using DLC.Localization;
using System.Linq;
using Utils;

namespace DLC
{
    public class ContentLoader
    {
        public delegate void CallbackContentListFetched(bool isCompleted);

        /// <summary>
        /// Raised after each content-list download finishes, whether or not it succeeded, just
        /// before OnFetchCompleted.
        /// </summary>
        public static Action OnStoreInitialized;

        /// <summary>
        /// Receives task.IsSuccesfull, so a download that succeeds but whose JSON fails the parser
        /// check still reports true.
        /// </summary>
        public static event CallbackContentListFetched OnFetchCompleted;

        /// <summary>
        /// Receives the local cover path, either at once when the file is already on disk or after
        /// its download callback.
        /// </summary>
        public static event Action<string> OnCoverReady;

        /// <summary>
        /// Seconds, compared against Time.time by DownloaderTask. Only the content-list task gets
        /// it; picture tasks keep Timeout 0, which turns the timeout check off.
        /// </summary>
        private const float DownloadJsonTimeout = 10f;

        /// <summary>
        /// Fetch sets this after the download is queued, and OnJSONDownloaded clears it first
        /// thing. While it is true, further Fetch calls do nothing. A timed-out list download also
        /// raises taskFinished, so the flag is cleared then too.
        /// </summary>
        private static bool _fetchRequested = false;
        private static bool eventRequested = false;
        private static bool _initialized = false;

        /// <summary>
        /// Starts 25 hours back, so the time tests in IsExpired report expired until the first
        /// successful fetch sets it.
        /// </summary>
        private static DateTime _lastUpdated = DateTime.Now.AddDays(-1).AddHours(-1);

        /// <summary>
        /// One serializer for the Content root type, shared by Save and Load.
        /// </summary>
        private static XmlSerializer serializer = new XmlSerializer(typeof(Content));

        private static ContentLoader _instance;

        private Content fetchedUpdate = new Content();

        private static Action onEventPackageReady;

        /// <summary>
        /// The set last looked up by RequestPictureSet; each call overwrites it, including with
        /// null for an unknown alias.
        /// </summary>
        private static PictureSet downloadingPackage;

        /// <summary>
        /// Progress for one RequestPictureSet call: Total is the number of files queued, and
        /// Completed counts the successful downloads credited to it.
        /// </summary>
        private class PackageRequest
        {
            public PictureSet Package;
            public int Completed;
            public int Total;
            public Action<float> OnProgress;
            public Action<bool> OnReady;
        }

        /// <summary>
        /// Non-null only while RequestPictureSet is queuing files, so startDownloadPicture knows
        /// which request to attach; a download started any other way attaches none.
        /// </summary>
        private static PackageRequest currentRequest;

        /// <summary>
        /// Maps each running download task to every request waiting on it, so sets that share a
        /// source URL are all credited by one download. An entry is removed when its task finishes
        /// successfully.
        /// </summary>
        private static Dictionary<DownloaderTask, List<PackageRequest>> taskRequests = new Dictionary<DownloaderTask, List<PackageRequest>>();

        private static void triggerCoverDownloaded(string path)
        {
            if (OnCoverReady != null)
            {
                OnCoverReady(path);
            }
        }

        public static bool IsFetching
        {
            get { return _fetchRequested; }
        }

        /// <summary>
        /// First access creates the loader and runs Load, so Content.Instance is read from disk
        /// before Fetch uses it.
        /// </summary>
        public static ContentLoader Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ContentLoader();
                    Load();
                }

                return _instance;
            }
        }

        /// <summary>
        /// True when the last successful fetch is more than an hour old, falls before yesterday's
        /// date, or the server reports a Last-Modified date newer than the stored one. Any
        /// exception gives false. Example: fetched at 10:00 today with the server date unchanged
        /// gives false at 10:30 and true at 11:01.
        /// </summary>
        [XmlIgnore]
        public static bool IsExpired
        {
            get
            {
                try
                {
                    bool needToReload = false;

                    ServerUtils.DateGetterFromServer dfs = new ServerUtils.DateGetterFromServer(URLManager.ExternalContentListURL);
                    if (dfs.WebResponseSuccess)
                    {
                        DateTime newTime = dfs.LastModifiedFileDate;
                        // With no stored date the default is the current time, so on a first check
                        // the server date counts as newer only if it lies in the future.
                        DateTime oldTime = DateTime.Parse(SettingsManager.GetString("json_last_date_modified", DateTime.Now.ToString()));
                        
                        needToReload = DateTime.Compare(newTime, oldTime) > 0;

                        // The server date is stored on every answer, so the next call compares
                        // against this check, not against the last fetch.
                        SettingsManager.SetString("json_last_date_modified", newTime.ToString());
                    }

                    return _lastUpdated.AddHours(1) < DateTime.Now
                           || _lastUpdated.Date.AddDays(1) < DateTime.Now.Date
                           || needToReload;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    return false;
                }
            }
        }

        /// <summary>
        /// Runs once per process. Load comes first because the localization pass reads
        /// Content.Instance.LocalizationFiles.
        /// </summary>
        public static void Init()
        {
            if (!_initialized)
            {
                _initialized = true;
                Load();
                SmartLocalizationManager.UpdateLocalization();
                ManagerInGameAlert.Instance.RequestAllAlert();
                ManagerSpecialOffer.Instance.LoadJsonSpecialOffer();
            }
        }

        public static string GetStoragePath()
        {
            return FileUtils.CombinePath(Location.Local, "Content_v2.xml");
        }

        /// <summary>
        /// Writes the static Content.Instance; FileMode.Create truncates any earlier file.
        /// </summary>
        public static void Save()
        {
            string path = GetStoragePath();

            using (Stream file = new FileStream(path, FileMode.Create))
            {
                serializer.Serialize(new XmlTextWriter(file, Encoding.UTF8) {Formatting = Formatting.Indented},
                    Content.Instance);
            }
        }

        /// <summary>
        /// A missing or unreadable file is replaced by an empty Content that is saved at once.
        /// </summary>
        public static void Load()
        {
            string path = GetStoragePath();
            if (File.Exists(path))
            {
                try
                {
                    using (Stream fs = new FileStream(path, FileMode.Open))
                    {
                        Content.Instance = serializer.Deserialize(fs) as Content;

                        fs.Close();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    CreateNewContent();
                }
            }
            else
            {
                CreateNewContent();
            }
        }

        private static void CreateNewContent()
        {
            Content.Instance = new Content();
            Save();
        }

        /// <summary>
        /// With isDownloadOnlyJson true, the list is parsed and saved but no covers, banners or
        /// sets are queued. MonoDownloader starts tasks only from its Update, so the flag is raised
        /// before OnJSONDownloaded can clear it.
        /// </summary>
        public static void Fetch(bool isDownloadOnlyJson = false)
        {
            if (!_fetchRequested)
            {
                Instance.fetchUpdates(isDownloadOnlyJson);
                _fetchRequested = true;
            }
        }

        private void fetchUpdates(bool isDownloadOnlyJson = false)
        {
            FetchJson(URLManager.ExternalContentListURL, URLManager.LocalContentListURL, OnJSONDownloaded, isDownloadOnlyJson);
        }

        private void FetchJson(string ExternalContentListURL, string LocalContentListURL, Action<DownloaderTask> OnDownloadFinished, bool isDownloadOnlyJson = false)
        {
            // After this, the local list exists only if the new download succeeds and is written.
            if (File.Exists(LocalContentListURL))
            {
                File.Delete(LocalContentListURL);
            }
            
            // DownloadBeforeSuccess false keeps MonoDownloader's Complete from putting a failed
            // list in its retry set. The download_only_json key is added only when the flag is
            // set; OnJSONDownloaded tests for the key, not its value.
            var task = new DownloaderTask(ExternalContentListURL, LocalContentListURL)
            {
                DownloadBeforeSuccess = false,
                Parameters =
                {
                    {isDownloadOnlyJson ? "download_only_json" : string.Empty, null}
                }
            };
            task.Timeout = DownloadJsonTimeout;
            task.taskFinished += OnDownloadFinished;

            MonoDownloader.Instance.StartDownload(task);
        }

        /// <summary>
        /// Order: OnStoreInitialized, then OnFetchCompleted, then a localization pass only on
        /// success.
        /// </summary>
        private void OnFetchJsonCompleted(DownloaderTask task)
        {
            if (OnStoreInitialized != null)
                OnStoreInitialized();

            if(OnFetchCompleted != null)
                OnFetchCompleted(task.IsSuccesfull);

            if (task.IsSuccesfull)
            {
                SmartLocalizationManager.UpdateLocalization();
            }
        }

        /// <summary>
        /// Runs inside the task's taskFinished, before MonoDownloader disposes the task, so
        /// Parameters and Thread.text are still readable.
        /// </summary>
        private void OnJSONDownloaded(DownloaderTask task)
        {
            _fetchRequested = false;
            bool downloadedOnlyJson = task.Parameters.ContainsKey("download_only_json");

            // Needs both a successful download and a parse that passes isJsonLoadedSuccess.
            // Otherwise the cached content, the file on disk and _lastUpdated stay as they were,
            // and only the completion events fire.
            if (task.IsSuccesfull && ContentStoreParser.isJsonLoadedSuccess(SimpleJSON.JSON.Parse(task.Thread.text)))
            {
                string content = task.Thread.text;

                if (Content.Instance == null)
                {
                    Content.Instance = new Content();
                }

                // The list is parsed into a fresh Content, which replaces Content.Instance whole.
                Content fetchedUpdate = new Content();

                fetchedUpdate = ContentStoreParser.Parse(content, fetchedUpdate);

                int cachedSetsCount = 0;
                int fetchedSetsCount = 0;

                foreach(KeyValuePair<string, PictureSet> set in Content.Instance.PictureSets)
                {
                    if (set.Value.Availability)
                    {
                        ++cachedSetsCount;
                    }
                }

                foreach(KeyValuePair<string, PictureSet> set in fetchedUpdate.PictureSets)
                {
                    if (set.Value.Availability)
                    {
                        ++fetchedSetsCount;
                    }
                }
                    
                Content.Instance = fetchedUpdate;

                Debug.Log("DOWNLOAD_ONLY_JSON contsins " + downloadedOnlyJson);
                if (!downloadedOnlyJson)
                {
                    RequestAllPictureSetsCovers();
                    RequestAllBanners(Content.Instance.StoreBanners.Values.ToList());
                    foreach (PictureSet @set in Content.Regular.Values)
                    {
                        // Status is refreshed only for autoload sets. Those that are then
                        // AVAILABLE, OBSOLETE or NOT_UNPACKED are not requested again.
                        if(@set.Autoload)
                            @set.UpdateStatus();
                        if (@set.Autoload &&
                            @set.Status != PictureSetStatus.OBSOLETE &&
                            @set.Status != PictureSetStatus.NOT_UNPACKED &&
                            @set.Status != PictureSetStatus.AVAILABLE)
                        {
                            // No callbacks are passed: progress is still tracked in taskRequests,
                            // but nobody is told.
                            RequestPictureSet(@set.Alias, null, null);
                        }
                    }
                }
                
                // _lastUpdated moves only here, so after a failed fetch IsExpired keeps reporting
                // expired.
                Save();

                _lastUpdated = DateTime.Now;

                if(!eventRequested)
                {
                    eventRequested = true;
                }
            }

            OnFetchJsonCompleted(task);
        }

        /// <summary>
        /// Files already on disk are skipped, and the fullscreen image is fetched only when
        /// FullScreenURL is set.
        /// </summary>
        public static void RequestAllBanners(List<StoreBanner> bannersList)
        {
            foreach (StoreBanner banner in bannersList)
            {
                if (!File.Exists(banner.LocalImagePath))
                    MonoDownloader.Instance.StartDownload(banner.ServerImageURL, banner.LocalImagePath);

                if (!string.IsNullOrEmpty(banner.FullScreenURL))
                {
                    if (!File.Exists(banner.LocalFullscreenImagePath))
                        MonoDownloader.Instance.StartDownload(banner.ServerFullscreenImageUrl, banner.LocalFullscreenImagePath);
                }
            }
        }

        /// <summary>
        /// Queues a main cover only for sets whose isCoverAvailable is false.
        /// </summary>
        public static void RequestAllPictureSetsCovers()
        {
            foreach (PictureSet @set in Content.Regular.Values)
            {
                if (!@set.isCoverAvailable)
                    RequestMainCover(@set);
            }
        }

        public static void RequestMainCover(PictureSet set)
        {
            loadCover(set.ExternalCoverPath, set.CoverPath);
        }

        /// <summary>
        /// Walks the first set.Size entries of Pictures, so Pictures must hold at least that many.
        /// </summary>
        public static void RequestAllCovers(PictureSet set)
        {
            for (int i = 0; i < set.Size; i++)
            {
                loadCover(set.Pictures[i].ExternalCoverPath, set.Pictures[i].CoverPath);
            }
        }

        /// <summary>
        /// When the file exists, OnCoverReady fires synchronously. Otherwise OnCoverDownloaded runs
        /// through taskFinishedSucsess, whose firing rules are in DownloaderTask.
        /// </summary>
        private static void loadCover(string ExternalCoverPath, string CoverPath)
        {
            if (!File.Exists(CoverPath))
            {
                MonoDownloader.Instance.StartDownload(ExternalCoverPath, CoverPath, OnCoverDownloaded);
            }
            else
            {
                triggerCoverDownloaded(CoverPath);
            }
        }      

        /// <summary>
        /// Queues every texture of the set and every cover that is not yet on disk or tracked, and
        /// returns the tasks created here. Where MonoDownloader already tracks a URL, the created
        /// task is never scheduled and the request waits on the existing one. Example: 10 pictures
        /// with 4 covers to fetch give Total 14, and 7 successes report progress 0.5. An unknown
        /// alias returns an empty list and fires no callback.
        /// </summary>
        public static List<DownloaderTask> RequestPictureSet(string alias, Action<float> OnProgressChanges, Action<bool> OnPackageReady)
        {
            List<DownloaderTask> listTask = new List<DownloaderTask>();

            downloadingPackage = Content.GetPictureSet(alias);
            currentRequest = new PackageRequest { Package = downloadingPackage, OnProgress = OnProgressChanges, OnReady = OnPackageReady };

            if (downloadingPackage != null)
            {
                // Stays DOWNLOADING until OnPictureDownloaded sets AVAILABLE.
                downloadingPackage.Status = PictureSetStatus.DOWNLOADING;

                currentRequest.Total = downloadingPackage.Size;

                foreach (Picture picture in downloadingPackage.Pictures)
                {
                    // Textures are queued whether or not the file is already on disk.
                    startDownloadPicture(picture.ExternalTexturePath, picture.TexturePath, listTask);

					// Дополнительно ставим на загрузку cover'ы
					if(!File.Exists(picture.CoverPath) && !(MonoDownloader.Instance.HasTask(picture.ExternalCoverPath)))
					{
						startDownloadPicture(picture.ExternalCoverPath, picture.CoverPath, listTask);
                        currentRequest.Total++;
					}
                }
            }

            // Cleared so that downloads started outside this method attach to no request.
            currentRequest = null;
            return listTask;
        }

        /// <summary>
        /// Failed tasks are ignored, so Completed counts only successes, and a failed file keeps
        /// the request below Total unless the package reports FilesFound. Every request waiting on
        /// the task gets one increment.
        /// </summary>
        private static void OnPictureDownloaded(DownloaderTask downloadedTask)
        {
            if (!downloadedTask.IsSuccesfull)
                return;
            List<PackageRequest> requests;
            if (!taskRequests.TryGetValue(downloadedTask, out requests))
                return;
            taskRequests.Remove(downloadedTask);

            foreach (PackageRequest request in requests)
            {
                ++request.Completed;

                if (request.OnProgress != null)
                {
                    // Fraction of Total done; for example, 3 of 12 gives 0.25.
                    float progress = (1.0f / request.Total) * request.Completed;
                    request.OnProgress(progress);
                }

                if (request.Completed == request.Total || request.Package.FilesFound)
                {
                    request.Package.Status = PictureSetStatus.AVAILABLE;

                    if (request.OnReady != null)
                    {
                        request.OnReady(true);
                    }
                }
            }
        }

        /// <summary>
        /// StartDownload returns this task for a new URL, the already tracked task for a known one,
        /// or null for an empty path. OnPictureDownloaded is added to a tracked task only when it
        /// first enters taskRequests, because our own task already carries it.
        /// </summary>
        private static void startDownloadPicture(string externalPath, string internalPath, List<DownloaderTask> listTask)
        {
            DownloaderTask task = new DownloaderTask(externalPath, internalPath);
            task.taskFinished += OnPictureDownloaded;
            listTask.Add(task);
            // A source already queued or running hands back its own task; this request waits on that one.
            DownloaderTask runningTask = MonoDownloader.Instance.StartDownload(task);
            if (runningTask == null || currentRequest == null)
                return;
            List<PackageRequest> requests;
            if (!taskRequests.TryGetValue(runningTask, out requests))
            {
                if (runningTask != task)
                    runningTask.taskFinished += OnPictureDownloaded;
                taskRequests[runningTask] = requests = new List<PackageRequest>();
            }
            requests.Add(currentRequest);
        }

        /// <summary>
        /// Passes the local path the file was saved to.
        /// </summary>
        private static void OnCoverDownloaded(DownloaderTask task)
        {
            triggerCoverDownloaded(task.To);
        }

        /// <summary>
        /// Progress of every download in MonoDownloader, not just one set.
        /// </summary>
        public float GetProgress()
        {
            return MonoDownloader.Instance.OverallProgress;
        }

        public void LoadAllContentSpecialEvent(Action contentEventDownloaded)
        {
        }

        private static void OnPictureEventDownloaded(DownloaderTask downloadedTask)
        {
        }
    }
}
