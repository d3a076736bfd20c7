/*
 * Keeps the per-language localization XML files listed in Content.Instance.LocalizationFiles on
 * disk, and appends the one for the currently loaded culture to SmartLocalization's
 * LanguageManager. UpdateLocalization runs a pass now and on every language change. Each pass
 * downloads, through MonoDownloader, the entries that are new, expired or missing locally, and
 * loads the rest at once. OnLangDownloaded loads each finished file and then calls
 * ContentLoader.Save. isTranslated is reset at the start of a pass and lets only one file be
 * appended per pass.
 */
using System.IO;
using System.Xml.Serialization;
using Assets.Scripts.Shared;
using DLC;
using DLC.Downloader;
using Game;
using SimpleJSON;
using UnityEngine;
using SmartLocalization;
using System.Text;
using DLC.Marshalling;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace DLC.Localization
{
    public class LocalizationLanguage
    {
        public enum STATUS
        {
            UNDEFINED,
            DOWNLOADED,
            DOWNLOADING,
            EXPIRED
        }

        public LocalizationLanguage.STATUS DownloadingStatus;
        public string Name;
        public bool download = true;
        public int version;
        public string path;

        public LocalizationLanguage()
        {
        }

        public LocalizationLanguage(JSONNode node)
        {
            this.Name = node["name"];
            download = node["download"].AsBool;
            version = node["version"].AsInt;
            // The server path is placed under releases/ and the app version, so each app version
            // reads its own files.
            this.path = Path.Combine("releases/" + AppVersionSaver.AppSettings.Version, node["path"]);
        }
        
        public string URL_PATH
        {
            get
            {
                return URLManager.AddPrefix(this.path);
            }
        }

        /// <summary>
        /// Example: Name en gives Language.en.xml in a Localization folder under
        /// persistentDataPath.
        /// </summary>
        public string LOCAL_PATH
        {
            get
            {
                string filename = "Language." + this.Name + ".xml";
                return FileUtils.CombinePath(Application.persistentDataPath, "Localization", filename);
            }
        }

        /// <summary>
        /// Only a higher version is taken. It replaces every field and marks the entry EXPIRED, so
        /// the next pass downloads it again.
        /// </summary>
        public void Update(LocalizationLanguage lang)
        {
            if (this.version < lang.version)
            {
                this.DownloadingStatus = STATUS.EXPIRED;
                this.Name = lang.Name;
                this.download = lang.download;
                this.version = lang.version;
                this.path = lang.path;
            }
        }
    }

    public static class SmartLocalizationManager
    {
        private static bool isTranslated = false;


        /// <summary>
        /// The first read stores the device culture when it is supported, else en; later reads
        /// return the stored code.
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                if (!SettingsManager.HasKey("current_language"))
                {
                    SmartCultureInfo infoLang = LanguageManager.Instance.GetDeviceCultureIfSupported();
                    if (infoLang == null || !LanguageManager.Instance.IsCultureSupported(infoLang))
                        SettingsManager.SetString("current_language", "en");
                    else
                        SettingsManager.SetString("current_language", infoLang.languageCode );
                    
                }

                return SettingsManager.GetString("current_language", string.Empty);
            }
            set { SettingsManager.SetString("current_language", value); }
        }

		public static System.Action<LanguageManager> OnLanguageUpdated = null;

        public static void ChangeSystemLanguage()
        {
            LanguageManager.SetDontDestroyOnLoad();
            LanguageManager.Instance.ChangeLanguage(CurrentLanguage);
        }

        public static void UpdateLocalization()
        {
            // Removing before adding leaves a single subscription however often this is called.
            LanguageManager.Instance.OnChangeLanguage -= DownloadLocalizationFiles;
            LanguageManager.Instance.OnChangeLanguage += DownloadLocalizationFiles;

            DownloadLocalizationFiles(null);
        }

        private static void DownloadLocalizationFiles(LanguageManager lanManager)
        {
            isTranslated = false;

            foreach (LocalizationLanguage lang in Content.Instance.LocalizationFiles.Values)
            {
                // && binds tighter than ||, so a file missing on disk is downloaded even when
                // download is false. Example: download true, status DOWNLOADED and the file
                // present give no download, and the file is loaded.
                bool downloading = lang.download && (lang.DownloadingStatus == LocalizationLanguage.STATUS.UNDEFINED || lang.DownloadingStatus == LocalizationLanguage.STATUS.EXPIRED) || !File.Exists(lang.LOCAL_PATH);

                if (downloading)
                {
                    MonoDownloader.Instance.StartDownload(lang.URL_PATH, lang.LOCAL_PATH, OnLangDownloaded);
                }
                else
                {
                    LoadLanguageToGame(lang);
                }
            }
        }

        private static void OnLangDownloaded(DownloaderTask task)
        {
            if (task.IsSuccesfull)
            {
                // Matched by URL, since the task carries only From and To.
                var curlang = Content.Instance.LocalizationFiles.Values.ToList().Find((LocalizationLanguage item) => item.URL_PATH.Equals(task.From));
                if (curlang            != null        &&
                    File.Exists(curlang.LOCAL_PATH))
                {
                    curlang.DownloadingStatus = LocalizationLanguage.STATUS.DOWNLOADED;
                    LoadLanguageToGame(curlang);
                    ContentLoader.Save();
                }
            }
        }

        private static void LoadLanguageToGame(LocalizationLanguage lan)
        {
            // Only the entry named after the currently loaded culture code is appended.
            string currentLangName = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
            
            

            if (lan != null              &&
                Content.Instance.LocalizationFiles.ContainsKey(currentLangName) &&
                lan.Name.Equals(currentLangName) &&
                !isTranslated            &&
                File.Exists(lan.LOCAL_PATH))
            {
                isTranslated = true;
                var data = File.ReadAllText(lan.LOCAL_PATH);


                // A failure to append is logged, and OnLanguageUpdated is still raised.
                try
                {
                    LanguageManager.Instance.AppendLanguageWithTextData(data);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }

                if (OnLanguageUpdated != null)
                    OnLanguageUpdated(null);
            }
        }
    }
}
