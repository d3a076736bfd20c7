/*
 * Keeps a set of time-limited special offers keyed by id, saves them as XML on the device, and
 * refreshes them from a downloaded JSON file. LoadJsonSpecialOffer first restores the saved offers
 * and then starts the download. When the download finishes, a successful file is parsed and its
 * offers are merged in by id and version. The highest-priority active offer is then picked into
 * ActiveOffer, and the whole list is written back. OnOfferJSONDownloaded fires after either
 * outcome, and callers reach the list and ActiveOffer through the one lazily created Instance.
 */
using System;
using System.IO;
using System.Linq;

using System.Xml.Serialization;
using SimpleJSON;

using DLC.Downloader;
using DLC.Marshalling;
using UnityEngine;
using Assets.Scripts.Shared;

namespace DLC
{
    public class ManagerSpecialOffer
    {
        /// <summary>
        /// Created by the Instance getter on first access and reused after that.
        /// </summary>
        private static ManagerSpecialOffer _instance;
        private string _localPath;
        /// <summary>
        /// Offers keyed by SpecialOffer.Id; this is exactly the object written to and read from the
        /// XML save file, and LoadInXml replaces it as a whole.
        /// </summary>
        public SerializableDictionary<string, SpecialOffer> SpecialOffersList = new SerializableDictionary<string, SpecialOffer>();
        /// <summary>
        /// Set only by SelectActiveSpecialOffer: left unchanged when the list is empty, and null
        /// when no offer is active.
        /// </summary>
        public SpecialOffer ActiveOffer;

        /// <summary>
        /// Invoked after every finished download, successful or not; on success it runs after
        /// parsing and selection, so listeners can read ActiveOffer then.
        /// </summary>
        public Action OnOfferJSONDownloaded;


        public static ManagerSpecialOffer Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ManagerSpecialOffer();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Restoring the saved offers before the download matters, because downloaded offers are
        /// merged into them by version, and offers whose version has not risen keep their saved
        /// state.
        /// </summary>
        public void LoadJsonSpecialOffer()
        {
            LoadInXml();

            // Remembered in a field because parseJson reads the downloaded file from this path
            // after the task completes.
            _localPath = Path.Combine(Location.Local, URLManager.GetPathSpecialOfferJson);
            Debug.Log("START_DOWNLOAD");
            var task = new DownloaderTask(URLManager.AddPrefix(URLManager.GetPathSpecialOfferJson), _localPath)
            {
                DownloadBeforeSuccess = false
            };
            task.taskFinished += OnJSONDownloaded;
            MonoDownloader.Instance.StartDownload(task);
        }

        /// <summary>
        /// When the save file exists, its contents replace SpecialOffersList entirely; when it
        /// doesn't, or can't be read, the current list, possibly empty, stays.
        /// </summary>
        private void LoadInXml()
        {

            if (File.Exists(URLManager.GetPathSavesOffer))
            {
                try
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(SerializableDictionary<string, SpecialOffer>));
                    using (Stream stream = new FileStream(URLManager.GetPathSavesOffer, FileMode.Open))
                    {
                        var loaded = xmlSerializer.Deserialize(stream) as SerializableDictionary<string, SpecialOffer>;
                        if (loaded != null)
                        {
                            SpecialOffersList = loaded;
                        }
                        stream.Close();
                    }
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }

        /// <summary>
        /// FileMode.Create truncates any earlier save, so the file holds exactly the current list,
        /// including state changed by UpdateActive or SetPeriodActive.
        /// </summary>
        public void SaveInXML()
        {
            
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(SerializableDictionary<string, SpecialOffer>));
            using (Stream stream = new FileStream(URLManager.GetPathSavesOffer, FileMode.Create))
            {
                xmlSerializer.Serialize(stream, SpecialOffersList);
            }
        }

        /// <summary>
        /// A failed download skips parsing and selection, so the saved offers and ActiveOffer stay
        /// as they were, but the callback still runs.
        /// </summary>
        private void OnJSONDownloaded(DownloaderTask task)
        {
            if (task.IsSuccesfull)
            {
                Debug.Log("SUCSESSFUL DOWNLOAD");
                parseJson();
            }
            if (OnOfferJSONDownloaded != null)
            {
                OnOfferJSONDownloaded();
            }
        }

        /// <summary>
        /// Any exception while reading or parsing is logged and swallowed, and
        /// SelectActiveSpecialOffer runs afterwards in every case, so offers restored from XML are
        /// still evaluated and saved even if the file is missing or malformed.
        /// </summary>
        private void parseJson()
        {
            
            try
            {
                if (File.Exists(_localPath))
                {
                    
                    JSONNode root = JSON.Parse(File.ReadAllText(_localPath));
                    JSONArray node = root["special_offers"].AsArray;
                    Debug.Log("START PARSING");
                    foreach (JSONNode item in node)
                    {
                        checkHardwareID(item);
                    }
                }
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
            SelectActiveSpecialOffer();
        }


        private void checkHardwareID(JSONNode node)
        {
            createSpecialOffer(node);
        }

        /// <summary>
        /// Builds an offer from one JSON entry and merges it through AddSpecialOffer, so the same
        /// id and version rules apply.
        /// </summary>
        private void createSpecialOffer(JSONNode jModel)
        {

            SpecialOffer specialOffer = new SpecialOffer(jModel);
            AddSpecialOffer(specialOffer);

        }

        /// <summary>
        /// Does nothing, not even saving, when no offers are stored; otherwise it refreshes states,
        /// chooses ActiveOffer by priority and persists the list.
        /// </summary>
        public void SelectActiveSpecialOffer()
        {


            if (SpecialOffersList.Count != 0)
            {
                // States must be refreshed first, because the filters below read isActive and
                // isSleep.
                updateStateAllOffers();
                var offersList = SpecialOffersList.Values.ToList();

                if (offersList.Count != 0)
                {
                    // The maximum is taken over active offers when any exist, so an inactive
                    // offer with a higher priority does not hide the active ones.
                    var maxPriority = offersList.Exists(item => item.isActive == true) ? offersList.Where(item => item.isActive == true).Max(item => item.Priority) : offersList.Max(item => item.Priority);


                    // First choice is an offer at the top priority that is active and awake; Find
                    // returns the first such match in the list's order.
                    if (offersList.Exists(item => item.isSleep == false && item.isActive == true && item.Priority == maxPriority))
                    {
                        ActiveOffer = offersList.Find(item => item.isSleep == false && item.isActive == true && item.Priority == maxPriority);
                    }
                    else
                    {
                        // Fallback: an active offer at the top priority that must be asleep, since
                        // an awake one would have matched above; null if none exists.
                        ActiveOffer = offersList.Find(item => item.Priority == maxPriority && item.isActive == true);
                        if (ActiveOffer != null)
                        {
                            // Starts a new show period for the chosen sleeping offer, which is why
                            // this happens only on the fallback path.
                            ActiveOffer.SetPeriodActive();
                            Debug.Log("START " + ActiveOffer.StartShow);
                            Debug.Log("END " + ActiveOffer.EndShow);
                            Debug.Log("TIME ACTIVE: " + ActiveOffer.ActiveTime);
                        }
                    }
                }

                // Saved whenever the list is non-empty, so state changed by UpdateActive and
                // SetPeriodActive survives a restart.
                SaveInXML();

            }


        }

        private void updateStateAllOffers()
        {
            foreach (var item in SpecialOffersList)
            {
                item.Value.UpdateActive();
            }
        }

        /// <summary>
        /// Null is ignored. A new id is added as given. A known id is updated in place only when
        /// the incoming version is strictly higher: stored 2 and incoming 3 updates, while incoming
        /// 2 or 1 is dropped. The stored object is kept rather than replaced, so anything
        /// UpdateOffer doesn't change stays.
        /// </summary>
        public void AddSpecialOffer(SpecialOffer specialOffer)
        {
            if (specialOffer != null)
            {
                if (!SpecialOffersList.ContainsKey(specialOffer.Id))
                {
                    Debug.Log("NEW OFFER");
                    SpecialOffersList.Add(specialOffer.Id,specialOffer);
                }
                else if (specialOffer.version > SpecialOffersList[specialOffer.Id].version)
                {
                    Debug.Log("UPDATE OFFER");
                    SpecialOffersList[specialOffer.Id].UpdateOffer(specialOffer);
                }
            }
        }

        public bool isSpecialOfferExistInServer()
        {

            return false;

        }

    }
}
