/*
 * Keeps a list of house adverts, filled from a cached copy on disk and refreshed from a server
 * whose URL picks the format: JSON when it contains "json", XML otherwise. Create sets the cache
 * folder and forces a download. Each parse merges adverts by slot ID, and each finished fetch
 * clears the slot groups that GetAdsWithSlotID builds lazily. Update then loads or downloads one
 * missing image at a time, saving PNGs under the cache folder. Listeners hear of new data, images
 * and finished fetches through advertDataUpdated, advertImageDownloaded and OnAdsFetched.
 */
using System.Text;
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

public partial class PluginInterface
{
    public class AVHouseAdManager : MonoBehaviour
    {
        /// <summary>
        /// JsonUtility fills these by field name, so each name must match its key in the downloaded
        /// JSON exactly.
        /// </summary>
        [Serializable]
        public class HouseAdJsonSlot
        {
            public string slotid;               // The slot ID this ad belongs to
            public int updatetime;             // The last time the ad was updated
            public bool active;                 // Is the ad active or not
            public string adurl;                // The AdURL

            public string imgurl;               // The ImageURL

            public string hd;                   // HightDefinition or Standard. This are the Android assets.

            public int x;                       // the x position of the ad in the banner
            public int y;                       // the y position of the ad in the banner
        }

        [Serializable]
        public class HouseAdJsonContainer
        {
        }

        [Serializable]
        public class HouseAdJson
        {
            public List<HouseAdJsonSlot> slots;
            public List<HouseAdJsonContainer> containers;
        }

        public class HouseAdUrls
        {
            public static string GetUrlForCurrentPlatform()
            {
                return PluginInterface.GetKey("HouseAds/AndroidLink");
            }
        }

        /// <summary>
        /// Invoked after every server fetch attempt ends, including ones whose download failed.
        /// </summary>
        public Action OnAdsFetched;

        public event EventAdData advertDataUpdated;
        public event EventAdImage advertImageDownloaded;
        /// <summary>
        /// Refresh interval for both the JSON and XML paths, which also share one timestamp key in
        /// PlayerPrefs.
        /// </summary>
        private const int MINUTES_BEFORE_XML_REFRESH = 60;

        /// <summary>
        /// These flags stop a second fetch of the same kind from starting. They also keep Update
        /// from starting image work while any fetch or image load is running.
        /// </summary>
        private bool m_IsDownloadingNewJson = false;
        private bool m_IsDownloadingNewXML = false;                     // Whether is downloading new XMl or not
        private bool m_IsDownloadingImage = false;                      // Whether we are currently downloading an image or not

        /// <summary>
        /// Adverts are merged in by slot ID and never removed, so one that vanishes from the server
        /// data stays in the list.
        /// </summary>
        private List<AVHouseAd> m_AdvertList = new List<AVHouseAd>();       // A list of all the adverts

        private string m_XmlSrc = string.Empty;                         // The raw XML downloaded from the website
        private string m_JsonSrc = string.Empty;                        // The raw Json downloaded from the website
        private string cachePath;

        private AVHouseAd m_CurrentAdvert;
        private AVHouseAd m_CurrentFullscreenAdvert;

        public bool HasHouseAds
        {
            get { return m_AdvertList != null && m_AdvertList.Count > 0; }
        }

        protected virtual void AdvertDataUpdated()
        {
            if (advertDataUpdated != null)
                advertDataUpdated();
        }

        protected virtual void AdvertImageDownloaded(string slotId)
        {
            if(advertImageDownloaded != null)
                advertImageDownloaded(slotId);
        }

        public bool HouseAdsLoaded
        {
            get
            {
                // True once any advert is active, whether or not its image has loaded.
                return m_AdvertList.Where(ad => ad.active).Count() > 0;
            }
        }

        public int houseAdTypeCountActive(string key)
        {
            // Matches by substring, so a key of "Banner" also counts an active "BannerFallBack".
            return m_AdvertList.Where(ad => ad.slotId.Contains(key) && ad.active).Count();
        }

        public void GetAdsFromServer(bool force)
        {
            // With no URL configured, only the XML cache is read and nothing is downloaded.
            if (HouseAdUrls.GetUrlForCurrentPlatform() != string.Empty)
            {
                if (HouseAdUrls.GetUrlForCurrentPlatform().Contains("json"))
                {
                    // The cache is read first so adverts are usable before the network answers;
                    // this also sets the file path the download later writes to.
                    LoadJsonFromCache();
                    // Groups as force || (needs update && URL set), so force always downloads.
                    if (force || RequiresJsonUpdate() && HouseAdUrls.GetUrlForCurrentPlatform() != string.Empty)
                    {
                        StartCoroutine(DownloadJsonFromServer());
                    }
                }
                else
                {
                    LoadXmlFromCache();
                    if (force || RequiresXmlUpdate() && HouseAdUrls.GetUrlForCurrentPlatform() != string.Empty)
                    {
                        StartCoroutine(DownloadXmlFromServer());
                    }
                }
            }
            else
            {
                LoadXmlFromCache();
            }
        }

        public void Create()
        {
            if (cachePath == null)
            {
                cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
            }
            // Forcing means every Create fetches fresh data regardless of the refresh interval.
            GetAdsFromServer(true);
        }

        void Update()
        {
            // Only when all operations are completed do we check for new images

            if (!m_IsDownloadingNewXML
                && !m_IsDownloadingImage
                && !m_IsDownloadingNewJson
                && m_AdvertList != null)
            {
                // Only check for new image when we have all the other info
                // Look through the found adverts, download any images that need downloading
                for (int i = 0; i < m_AdvertList.Count; ++i)
                {
                    // Starts work for the first active advert without an image and stops, so at
                    // most one is handled per frame. The coroutine raises m_IsDownloadingImage
                    // before its first yield, which holds off later frames until it ends. An
                    // advert whose download fails keeps a null image and is picked again on a
                    // later frame.
                    if (m_AdvertList[i].active && m_AdvertList[i].image == null)
                    {
                        StartCoroutine(DownloadImageForAdvert(m_AdvertList[i]));
                        break;
                    }
                }
            }
        }

        private List<AVHouseAdSlot> m_AdSlots;      // Slot items

        public AVHouseAd GetAdFromSlot(string slot)
        {
            AVHouseAdSlot advertSlot = GetAdsWithSlotID(slot);
            return advertSlot.GetNextAdvert();
        }

        /// <summary>
        /// Returns the cached group with this exact name, or builds one from adverts whose ID
        /// contains the name. IDs containing "fallback" in any case join only when the name does
        /// too: "Banner" takes "Banner1" but not "BannerFallBack", while "BannerFallBack" takes
        /// that one. A default-flagged advert becomes the group's default instead of a member, with
        /// the last one found winning. The group stays cached until the next fetch clears the list.
        /// </summary>
        AVHouseAdSlot GetAdsWithSlotID(string slot)
        {
            AVHouseAdSlot newSlot = new AVHouseAdSlot();
            newSlot.Name = slot;
            if (m_AdSlots != null)
            {
                foreach (var a in m_AdSlots)
                {
                    if (a.Name == slot)
                    {
                        return a;
                    }
                }

                if (m_AdvertList != null)
                {
                    foreach (var ad in m_AdvertList)    // Search for slots with the same name
                    {
                        if (ad.slotId.Contains(slot))
                        {
                            if ((slot.ToLower().Contains("FallBack".ToLower()) ||
                                !ad.slotId.ToLower().Contains("FallBack".ToLower())))
                            {

                                if (ad.defaultAd)
                                {
                                    newSlot.DefaultAdvert = ad;
                                }
                                else
                                {
                                    // Add slot to new items
                                    newSlot.AddAdvert(ad);
                                }
                            }
                        }
                    }
                }
                newSlot.Reverse();
                m_AdSlots.Add(newSlot);                 // Add it to the list
            }
            else
            {
                // On first use the list is created and the call repeats, so the group is built by
                // the branch above.
                m_AdSlots = new List<AVHouseAdSlot>();
                return GetAdsWithSlotID(slot);
            }

            return newSlot;
        }

        public AVHouseAd GetAdvertAtSlot(string slot)
        {
            return GetAdvertAtSlot(slot, false);
        }

        //Looks through all the adverts for the one that fits in the specified slot (Banner in game, etc)
        public AVHouseAd GetAdvertAtSlot(string slot, bool allowNullImage)
        {
            if (m_AdvertList != null)
            {
                foreach (var a in m_AdvertList)
                {
                    if (a.slotId.Contains(slot))
                    {
                        if (!allowNullImage && a.image == null)
                        {
                            Debug.Log("AVHouseAdManager: AVHouseAd slot found for id '" + slot + "' but no image has downloaded yet.");
                            return null;
                        }
                        return a;
                    }
                }
                Debug.Log("AVHouseManager: Failed to find a matching AVHouseAd slot for Id '" + slot + "'.");
            }

            return null;
        }

        private IEnumerator DownloadImageForAdvert(AVHouseAd advert)
        {
            if (m_IsDownloadingImage || !advert.active || advert.image != null)
            {
                yield break;
            }
            m_IsDownloadingImage = true;
            // Cache names join slot ID and update time: slot "Banner1" at time 1500 gives
            // "Banner11500.png". A changed update time therefore skips the old file and forces a
            // fresh download.
            string name = advert.slotId + advert.updateTime + ".png";
            string path = string.Empty;
            if (cachePath == null)
            {
                cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
            }
            path = Path.Combine(cachePath, name);
            // A cached PNG avoids the network; the download runs only when none loads, and the
            // flag is cleared after either path.
            advert.image = GetLocalImage(path);
            if (advert.image == null)
            {
                yield return StartCoroutine(DownloadImageToAdvert(advert, path));
            }
            m_IsDownloadingImage = false;
            yield break;
        }

        private Texture2D GetLocalImage(string path)
        {
            if (File.Exists(path))
            {
                byte[] fileData = File.ReadAllBytes(path);
                // The 1x1 size is replaced by the decoded image's own size.
                Texture2D image = new Texture2D(1, 1, TextureFormat.RGBA32, false);
                image.LoadImage(fileData);
                // Anything 20 pixels or smaller on a side is rejected, so a failed or tiny decode
                // is logged and treated as not cached.
                if (image != null && image.width > 20 && image.height > 20)
                {
                    return image;
                }
                else
                {
                    Debug.LogError("AVHouseAdManager.GetLocalImage() - Error loading image: " + path);
                }
            }
            return null;
        }

        private IEnumerator DownloadImageToAdvert(AVHouseAd advert, string savePath)
        {
            WWW imageDownload = new WWW(advert.imageURL);

            yield return imageDownload;

            // On error the advert's image stays null, no file is written and no event fires.
            if (!string.IsNullOrEmpty(imageDownload.error))
            {
                Debug.LogError("Image Download error: " + imageDownload.error);
            }
            else
            {
                Texture2D localImage = new Texture2D(0, 0, TextureFormat.RGBA32, false);
                imageDownload.LoadImageIntoTexture(localImage);
                advert.image = localImage;

                Directory.CreateDirectory(cachePath);

                // Saves the image re-encoded as PNG under the name the caller built, overwriting
                // any file already there.
                var saveFile = new FileStream(savePath, FileMode.Create);
                var writer = new BinaryWriter(saveFile);
                writer.Write(advert.image.EncodeToPNG());
                writer.Close();
                saveFile.Close();

                AdvertImageDownloaded(advert.slotId);
            }

            imageDownload.Dispose();
            imageDownload = null;

            // A full garbage collection runs after every image attempt, success or failure.
            System.GC.Collect();

            yield break;
        }

        #region Json

        private bool RequiresJsonUpdate()
        {
            // A missing key reads as an empty string, so the first run always downloads.
            string lastUpdatedTime = PlayerPrefs.GetString("TimeOfLastAdvertUpdate");
            if (lastUpdatedTime == string.Empty)
            {
                // Download only if we have not saved an Json String,
                // otherwise there would no need to download as it will not have changed
                return true;
            }

            if (m_JsonSrc == null)
            {
                return true;
            }

            // Parses back the local time DownloadJson or DownloadXML wrote: saved at 10:00 and
            // checked at 11:00 gives 60 minutes, enough to refresh.
            DateTime date = DateTime.Parse(lastUpdatedTime);
            if ((DateTime.Now - date).TotalMinutes >= MINUTES_BEFORE_XML_REFRESH)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Set by LoadJsonFromCache and used by DownloadJson to save the file, so a cache load must
        /// come before the first download.
        /// </summary>
        private string jsonCacheFilePath;

        private void LoadJsonFromCache()
        {
            if (cachePath == null)
            {
                cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
            }
            jsonCacheFilePath = Path.Combine(cachePath, "advertCache.json");
            if (File.Exists(jsonCacheFilePath))
            {
                // If no file exists, whatever m_JsonSrc already held is kept and parsed again.
                m_JsonSrc = File.ReadAllText(jsonCacheFilePath);
            }

            if (m_JsonSrc == string.Empty)
            {
                Debug.Log("AVHouseAdManager: JSON Cache Not Found.");
            }
            else
            {
                // The cache is parsed before advertDataUpdated fires, so listeners see the cached
                // adverts.
                ParseJsonFile();
                AdvertDataUpdated();
                if (cachePath == null)
                {
                    cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
                }
                // Restores images from PNGs saved earlier, raising an image event for each one
                // found; adverts still without one are left for Update.
                for (int i = 0; i < m_AdvertList.Count; ++i)
                {
                    AVHouseAd advert = m_AdvertList[i];
                    string name = advert.slotId + advert.updateTime + ".png";
                    string path = Path.Combine(cachePath, name);

                    advert.image = GetLocalImage(path);
                    if (advert.image != null)
                        AdvertImageDownloaded(advert.slotId);
                }
            }
        }

        private IEnumerator DownloadJsonFromServer()
        {
            if (m_IsDownloadingNewJson)
                yield break;

            // Set before the two-second realtime wait, so a second call during the wait exits at
            // once.
            m_IsDownloadingNewJson = true;

            // Wait a small delay first
            yield return new WaitForSecondsRealtime(2);

            // Download and parse
            yield return StartCoroutine(DownloadJson(HouseAdUrls.GetUrlForCurrentPlatform() + "/true"));
            // After a failed download m_JsonSrc still holds the earlier text, so this re-merges
            // unchanged data rather than emptying the adverts.
            if (m_JsonSrc != string.Empty)
            {
                ParseJsonFile();
            }
            else
            {
                Debug.LogError("Advert Json source was empty! From link: " + (HouseAdUrls.GetUrlForCurrentPlatform() + "/true"));
            }

            // Clear slots
            if (m_AdSlots != null)
            {
                // Clearing the groups makes GetAdsWithSlotID rebuild them from the merged list on
                // next use.
                m_AdSlots.Clear();
            }
            else
            {
                // Create new data instances
                m_AdSlots = new List<AVHouseAdSlot>();
            }

            m_IsDownloadingNewJson = false;

            if (OnAdsFetched != null)
            {
                OnAdsFetched();
            }
        }

        private void ParseJsonFile()
        {
            var stringReader = new StringReader(m_JsonSrc);
            HouseAdJson adWrapper = JsonUtility.FromJson<HouseAdJson>(m_JsonSrc);

            if (m_AdvertList == null)
            {
                m_AdvertList = new List<AVHouseAd>();
            }

            // Entries merge in list order, so a duplicate slot ID in one file replaces the earlier
            // entry only when its update time differs.
            foreach(var ad in adWrapper.slots)
            {
                AVHouseAd nextAd = GetAdFromCurrentNode(ad);
                if (nextAd == null) { continue; }

                bool adAlreadyInList = false;

                if (m_AdvertList == null)
                {
                    m_AdvertList = new List<AVHouseAd>();
                }

                for (int i = 0; i < m_AdvertList.Count; i++)
                {
                    // The same update time keeps the existing object and its loaded image. A
                    // different time swaps in the new object, whose null image sends it back
                    // through Update. Setting i to Count then ends the search.
                    if (m_AdvertList[i].slotId == nextAd.slotId)
                    {
                        adAlreadyInList = true;
                        if (m_AdvertList[i].updateTime != nextAd.updateTime)
                        {
                            m_AdvertList[i] = nextAd;
                            i = m_AdvertList.Count;
                        }
                    }
                }

                if (!adAlreadyInList)
                {
                    // If we get to the end of the search and no banner with that slot Id has been found, we must add a new one.
                    m_AdvertList.Add(nextAd);
                }
            }
        }

        private IEnumerator DownloadJson(string jsonUrl)
        {
            // A URL of just "/true" means the configured base URL was empty.
            if (jsonUrl != string.Empty && jsonUrl != "/true")
            {
                WWW JsonDownload = new WWW(jsonUrl);
                yield return JsonDownload;

                // On error nothing is stored or timestamped, so the refresh timer is not reset.
                if (!string.IsNullOrEmpty(JsonDownload.error))
                {
                    Debug.LogError("Json Download Error(" + jsonUrl + "): " + JsonDownload.error);
                }
                else
                {
                    m_JsonSrc = Encoding.UTF8.GetString(JsonDownload.bytes, 0, JsonDownload.bytes.Length);
                    // Written in the current culture's default format and read back by
                    // DateTime.Parse in the update checks.
                    PlayerPrefs.SetString("TimeOfLastAdvertUpdate", DateTime.Now.ToString());
                    PlayerPrefs.Save();

                    Debug.Log("AVHouseAdManager json = " + m_JsonSrc);
                    PlayerPrefs.SetString("HOUSEADJSON", m_JsonSrc);
                    Directory.CreateDirectory(cachePath);
                    // Writes to the path LoadJsonFromCache set; the text is also kept in
                    // PlayerPrefs under its own key.
                    File.WriteAllText(jsonCacheFilePath, m_JsonSrc);

                    AdvertDataUpdated();
                }
            }
            else
            {
                Debug.LogError("AVHouseAdManager: Xml download string was empty");
            }
        }

        private AVHouseAd GetAdFromCurrentNode(HouseAdJsonSlot slot)
        {
            // Fields not set here keep their defaults, so image starts null and Update will fetch
            // it; hd counts as HD only when it is the text "true".
            AVHouseAd ad = new AVHouseAd()
            {
                updateTime = slot.updatetime,
                slotId = slot.slotid,
                adURL = slot.adurl,
                imageURL = slot.imgurl,
                HD = slot.hd == "true",
                x = slot.x,
                y = slot.y,
                active = slot.active
            };
            return ad;
        }
        #endregion

        #region Xml

        /// <summary>
        /// Set by LoadXmlFromCache and used by DownloadXML when saving, like its JSON counterpart.
        /// </summary>
        private string xmlCacheFilePath;                                // Where we store the xml file

        private void LoadXmlFromCache()
        {
            if (cachePath == null)
            {
                cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
            }
            xmlCacheFilePath = Path.Combine(cachePath, "advertCache.xml");
            if (File.Exists(xmlCacheFilePath))
            {
                m_XmlSrc = File.ReadAllText(xmlCacheFilePath);
            }

            if (m_XmlSrc == string.Empty)
            {
                Debug.Log("AVHouseAdManager: XML Cache Not Found.");
            }
            else
            {
                ParseXmlFile();
                AdvertDataUpdated();
                if (cachePath == null)
                {
                    cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
                }
                // Same image restore as the JSON path, including one event per image found.
                for (int i = 0; i < m_AdvertList.Count; ++i)
                {
                    AVHouseAd advert = m_AdvertList[i];
                    string name = advert.slotId + advert.updateTime + ".png";
                    string path = Path.Combine(cachePath, name);

                    advert.image = GetLocalImage(path);
                    if (advert.image != null)
                        AdvertImageDownloaded(advert.slotId);
                }
            }
        }

        private bool RequiresXmlUpdate()
        {
            string lastUpdatedTime = PlayerPrefs.GetString("TimeOfLastAdvertUpdate");
            if (lastUpdatedTime == string.Empty)
            {
                // Download only if we have not saved an Xmlstring,
                // otherwise there would no need to download as it will not have changed
                return true;
            }

            if (m_XmlSrc == null)
            {
                return true;
            }

            // The timestamp key is shared with the JSON path, so a fetch of either format resets
            // the timer for both.
            DateTime date = DateTime.Parse(lastUpdatedTime);
            if ((DateTime.Now - date).TotalMinutes >= MINUTES_BEFORE_XML_REFRESH)
            {
                return true;
            }

            return false;
        }

        private IEnumerator DownloadXmlFromServer()
        {
            if (m_IsDownloadingNewXML)
                yield break;

            m_IsDownloadingNewXML = true;

            // Wait a small delay first
            yield return new WaitForSecondsRealtime(2);

            // Download and parse
            yield return StartCoroutine(DownloadXML(HouseAdUrls.GetUrlForCurrentPlatform() + "/true"));
            // As with JSON, a failed download leaves the earlier cached XML to be parsed again.
            if (m_XmlSrc != string.Empty)
            {
                ParseXmlFile();
            }
            else
            {
                Debug.LogError("Advert XML source was empty! From link: " + (HouseAdUrls.GetUrlForCurrentPlatform() + "/true"));
            }

            // Clear slots
            if (m_AdSlots != null)
            {
                m_AdSlots.Clear();
            }
            else
            {
                // Create new data instances
                m_AdSlots = new List<AVHouseAdSlot>();
            }

            m_IsDownloadingNewXML = false;

            if (OnAdsFetched != null)
            {
                OnAdsFetched();
            }
        }

        private void ParseXmlFile()
        {
            var stringReader = new StringReader(m_XmlSrc);
            var reader = XmlReader.Create(stringReader);                        // XmlReader which reads in the string we were given

            // Walks every element in document order; only ad elements create adverts, merged by
            // the same rules as ParseJsonFile.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)                     // If we find an element (tag)
                {
                    // Container elements are read but produce nothing.
                    if (reader.Name == "container")                             // If this element is a container,
                    {
                        string slotId = reader.GetAttribute("slotid");
                        if (slotId == "showingHouseAds")
                        {
                        }
                    }

                    if (reader.Name == "ad")                                    // If the element is an advert
                    {
                        // Get all the data from the xml
                        AVHouseAd nextAd = GetAdFromCurrentNode(reader);

                        bool adAlreadyInList = false;

                        if (m_AdvertList == null)
                        {
                            m_AdvertList = new List<AVHouseAd>();
                        }

                        for (int i = 0; i < m_AdvertList.Count; i++)
                        {
                            if (m_AdvertList[i].slotId == nextAd.slotId)
                            {
                                adAlreadyInList = true;
                                if (m_AdvertList[i].updateTime != nextAd.updateTime)
                                {
                                    m_AdvertList[i] = nextAd;
                                    i = m_AdvertList.Count;
                                }
                            }
                        }

                        if (!adAlreadyInList)
                        {
                            // If we get to the end of the search and no banner with that slot Id has been found, we must add a new one.
                            m_AdvertList.Add(nextAd);
                        }
                    }
                }
            }
        }

        private AVHouseAd GetAdFromCurrentNode(XmlReader reader)
        {
            AVHouseAd newAd = new AVHouseAd();

            // Which time this advert was last updated
            string val = reader.GetAttribute("updatetime");
            if (!string.IsNullOrEmpty(val))
            {
                // A missing or empty updatetime leaves 0; a non-numeric one throws from
                // Int32.Parse.
                newAd.updateTime = Int32.Parse(val);
            }

            newAd.slotId = reader.GetAttribute("slotid");
            newAd.adURL = reader.GetAttribute("adurl");
            newAd.imageURL = reader.GetAttribute("imgurl");

            // Check for standard definition or higher definition
            val = reader.GetAttribute("hd");
            // Unlike JSON, these flags are attribute strings: hd must be "true" and active must be
            // "1". Anything else, or no attribute, leaves them false.
            if (val == "true") { newAd.HD = true; }

            // Static appear position
            val = reader.GetAttribute("x");
            if (!string.IsNullOrEmpty(val))
            {
                // Missing coordinates keep their default values.
                newAd.x = float.Parse(val);
            }
            val = reader.GetAttribute("y");
            if (!string.IsNullOrEmpty(val))
            {
                newAd.y = float.Parse(val);
            }

            // Active advert
            val = reader.GetAttribute("active");
            if (val == "1") { newAd.active = true; }

            return newAd;
        }

        private IEnumerator DownloadXML(string xmlURL)
        {
            if (xmlURL != string.Empty && xmlURL != "/true")
            {
                WWW xmlDownload = new WWW(xmlURL);

                yield return xmlDownload;

                if (!string.IsNullOrEmpty(xmlDownload.error))
                {
                    Debug.LogError("Xml Download Error(" + xmlURL + "): " + xmlDownload.error);
                }
                else
                {
                    // Changed to UTF8 encoding to allow symbols and alternative languages.
                    m_XmlSrc = Encoding.UTF8.GetString(xmlDownload.bytes, 0, xmlDownload.bytes.Length);
                    // The same shared timestamp, PlayerPrefs copy and cache write as DownloadJson,
                    // for the XML file.
                    PlayerPrefs.SetString("TimeOfLastAdvertUpdate", DateTime.Now.ToString());
                    PlayerPrefs.Save();

                    Debug.Log("AVHouseAdManager xml = " + m_XmlSrc);
                    PlayerPrefs.SetString("HOUSEADXML", m_XmlSrc);
                    Directory.CreateDirectory(cachePath);
                    File.WriteAllText(xmlCacheFilePath, m_XmlSrc);

                    AdvertDataUpdated();
                }
            }
            else
            {
                Debug.LogError("AVHouseAdManager: Xml download string was empty");
            }
        }
        #endregion
    }

}
