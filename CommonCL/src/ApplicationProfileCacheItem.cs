/*
 * Keeps application profiles fetched through Van in a process-wide dictionary keyed by application
 * ID. Each item is stamped with the local time it was loaded and counts as stale after 24 hours.
 * GetItem is the read path: it returns a fresh cached profile and otherwise refetches, storing the
 * result through AddItem. WriteToFile and ReadFromFile save and reload the whole dictionary. Every
 * access to the dictionary locks on the dictionary object itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;

using SpsXmlCL.VAN;
using SpsXmlCL.VAN.VanResponse_v1;

namespace CommonCL
{
    /// <summary>
    /// this class manages a cache of ApplicationProfiles
    /// It is thread safe.
    /// </summary>
    [Serializable]
    public class ApplicationProfileCacheItem
    {
        /// <summary>
        /// Shared by every caller and every thread; all reads and writes lock on this instance, so
        /// any new access must do the same.
        /// </summary>
        private static Dictionary<string, ApplicationProfileCacheItem> _applicationCache = new Dictionary<string, ApplicationProfileCacheItem>();

        public ApplicationProfileCacheItem(ApplicationProfileResposeType profile)
        {
            ApplicationProfile = profile;
            TimeLoaded = DateTime.Now.Ticks;
        }

        //parameterless ctor, used for deserialization.
        private ApplicationProfileCacheItem() { }

        public ApplicationProfileResposeType ApplicationProfile { get; set; }

        public long TimeLoaded { get; set; }

        public bool HasExpired
        {
            get
            {
                var age = new System.TimeSpan(DateTime.Now.Ticks - TimeLoaded);
                // Loaded at 09:00 and checked at 09:00 the next day gives exactly 24.0 hours,
                // which already counts as expired.
                if (age.TotalHours >= 24)
                { //more than 1 day old, reload
                    return true;
                }
                return false;
            }
        }

        public static ApplicationProfileResposeType GetItem(string applicationId)
        {
            ApplicationProfileCacheItem aci = null;

            //Check if logo has been cached, if not, get it from the van
            if (!GlobalVariables._settings.FenrerixLogoCached)
            {
                aci = GetProfileFromDatabase(applicationId, aci);

                //no need to keep checking in on each startup from this point on
                GlobalVariables._settings.FenrerixLogoCached = true;
            }
            else
            {
                lock (_applicationCache) //thread safe assessment and then maybe loading
                {
                    if (_applicationCache.ContainsKey(applicationId))
                    {
                        aci = _applicationCache[applicationId];
                    }
                }             

                // The lock is released before fetching, so concurrent callers can each fetch the
                // same ID; because AddItem overwrites, the last result stored wins.
                if (aci == null || aci.HasExpired)
                {
                    aci = GetProfileFromDatabase(applicationId, aci);
                }
            }

            if (aci != null)
            {
                return aci.ApplicationProfile;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Any exception from Van is swallowed and treated as no profile. When nothing comes back,
        /// the aci passed in is returned unchanged, so GetItem falls back to the expired cached
        /// item, or to null if there was none.
        /// </summary>
        private static ApplicationProfileCacheItem GetProfileFromDatabase(string applicationId, ApplicationProfileCacheItem aci)
        {
            //not in cache or has expired, get from the VAN
            ApplicationProfileResposeType profile = null;
            try
            {
                profile = Van.GetApplicationProfile(applicationId);
            }
            catch (Exception)
            {
                profile = null;
            }

            if (profile != null)
            {
                aci = new ApplicationProfileCacheItem(profile);
                AddItem(applicationId, aci);
            }

            return aci;
        }

        public static void AddItem(string applicationId, ApplicationProfileCacheItem aci)
        {
            lock (_applicationCache)
            {
                _applicationCache[applicationId] = aci;
            }
        }

        public static void WriteToFile(string fileName)
        {
            lock (_applicationCache)
            {
                using (StreamWriter fileWriter = new StreamWriter(fileName, false))
                {
                    // Only the values are written; ReadFromFile rebuilds the keys from each
                    // profile's ApplicationID.
                    ApplicationProfileCacheItem[] profiles = _applicationCache.Values.ToArray();

                    //Serialize will throw an exception if theres an error (eg Json tries to convert a numeric value to a string type)
                    try
                    {
                        // Serialization errors are swallowed; the writer was opened with append
                        // false, so the file has already been truncated and is left empty.
                        fileWriter.Write(Serializer<ApplicationProfileCacheItem[]>.ToString(profiles));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public static void ReadFromFile(string fileName)
        {
            if (!File.Exists(fileName)) { return; }

            lock (_applicationCache)
            {
                using (StreamReader fileReader = new StreamReader(fileName))
                {
                    try
                    {
                        ApplicationProfileCacheItem[] aciArray = Serializer<ApplicationProfileCacheItem[]>.FromString(fileReader.ReadToEnd());

                        foreach (ApplicationProfileCacheItem aci in aciArray)
                        {
                            // Expired items are skipped, so an old file never seeds the cache. Add
                            // throws on an ID already present, and the catch below then stops
                            // loading, keeping only the entries added before it.
                            if (aci.HasExpired == false)
                            {
                                    _applicationCache.Add(aci.ApplicationProfile.Application.ApplicationID, aci);
                            }
                        }
                    }
                    catch(Exception)
                    {
                        return;
                    }
                }
            }
        }

    }
}
