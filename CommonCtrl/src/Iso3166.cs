/*
 * Loads a table of countries and their subdivisions, with names in three languages, and answers
 * lookups by name or code. CreateInstance builds an instance at once from a cached XML file
 * written in the last 30 minutes. Otherwise it starts IsoCountryWorker in the background. Its
 * completion handler saves a returned result to that cache, or falls back to the cache at any age
 * and then to the embedded resource, before it fills the lists. Every lookup waits on _evtComplete
 * until the lists are filled, so callers may query right after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Reflection;

using CommonCL;

namespace CommonCtrl
{
    public class Iso3166
    {
        /// <summary>
        /// Holds one name for each of the three supported UI cultures, filled from the same-named
        /// data columns in PopulateData.
        /// </summary>
        public class Name
        {
            public string en_US { get; set; }
            public string fr_CA { get; set; }
            public string es_PR { get; set; }
        }

        public class Country
        {
            internal Name _name = new Name();
            public string Name
            {
                get
                {
                    // The name is chosen by the current thread's UI culture at each read, so
                    // sorting and matching follow the caller's thread. Any culture other than
                    // fr-CA or es-PR, including plain fr, gets en_US.
                    if (Thread.CurrentThread.CurrentUICulture.Name.ToLower() == "fr-ca")
                        return _name.fr_CA;
                    else if (Thread.CurrentThread.CurrentUICulture.Name.ToLower() == "es-pr")
                        return _name.es_PR;
                    else
                        return _name.en_US;
                }
            }
            public string Code { get; set; }
        }

        public class CountrySubdivision
        {
            internal Name _name = new Name();

            public string Name
            {
                get
                {
                    if (Thread.CurrentThread.CurrentUICulture.Name.ToLower() == "fr-ca")
                        return _name.fr_CA;
                    else if (Thread.CurrentThread.CurrentUICulture.Name.ToLower() == "es-pr")
                        return _name.es_PR;
                    else
                        return _name.en_US;
                }
            }
            public string Code { get; set; }
            /// <summary>
            /// Prefix of the subdivision's code; it is compared with Country.Code to tie a
            /// subdivision to its country.
            /// </summary>
            public string CountryCode { get; set; }
        }

        /// <summary>
        /// Set once the background load has filled both lists. It stays null for instances built
        /// from a DataSet, whose lists are ready as soon as they are constructed.
        /// </summary>
        ManualResetEvent _evtComplete;
        IsoCountryWorker _isoWorker;

        List<Country> _countries;
        List<CountrySubdivision> _subdivisions;

        public Iso3166()
        {
            _evtComplete = new ManualResetEvent(false);
            _isoWorker = new IsoCountryWorker();
            _isoWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(_isoWorker_RunWorkerCompleted);
            
            // The completion sets the event that the accessors wait on. Posted back to a UI thread
            // that is waiting in an accessor, it would never run, so it runs on a pool thread.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            _isoWorker.RunWorkerAsync();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>
        /// Runs when the worker finishes and decides which data to use. It takes the worker's
        /// DataSet if it returned one, else the cached file whatever its age, else the copy
        /// embedded in the assembly.
        /// </summary>
        void _isoWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string iso3166Folder = Path.Combine(appDataFolder, @"Fabrikam Billing\Fabrikam Terminal");
            DataSet ds = _isoWorker.Result;

            if (ds == null)
            {
                if (File.Exists(iso3166Folder + @"\iso_3166.xml"))
                {
                    try
                    {
                        ds = new DataSet();
                        ds.ReadXml(iso3166Folder + @"\iso_3166.xml");
                    }
                    catch (Exception)
                    {
                        // An unreadable cache falls through to the embedded resource below.
                        ds = null;
                    }
                }

                if (ds == null)
                {
                    ds = new DataSet();
                    // Last resort, used when there is neither a worker result nor a readable
                    // cache.
                    Assembly assembly = Assembly.GetAssembly(typeof(Iso3166));
                    using (StreamReader reader = new StreamReader(
                        assembly.GetManifestResourceStream("CommonCtrl.data.iso_3166.xml")))
                    {
                        ds.ReadXml(reader);
                    }
                }
            }
            else
            {
                // Rewriting the file also renews its write time, which CreateInstance compares
                // against its 30-minute window. A failed write leaves the cache as it was.
                try
                {
                    ds.WriteXml(iso3166Folder + @"\iso_3166.xml");
                }
                catch (Exception)
                {
                }
            }

            PopulateData(ds);

            // Set only after both lists are assigned, which releases every accessor blocked in
            // WaitOne. A manual-reset event stays signalled, so later calls pass straight through.
            _evtComplete.Set();

            sender = null;
        }

        /// <summary>
        /// Used by CreateInstance when the cache is fresh. It leaves _evtComplete null, so no
        /// accessor waits.
        /// </summary>
        private Iso3166(DataSet ds)
        {            
            PopulateData(ds);
        }

        /// <summary>
        /// Rebuilds both lists from the Country and Subdivision tables, each of which has en-US,
        /// fr-CA, es-PR and code columns.
        /// </summary>
        private void PopulateData(DataSet ds)
        {
            string part = null;
            _countries = new List<Country>();
            Country c;
            foreach (DataRow dr in ds.Tables["Country"].Rows)
            {
                c = new Country();
                c._name.en_US = dr["en-US"].ToString();
                c._name.fr_CA = dr["fr-CA"].ToString();
                c._name.es_PR = dr["es-PR"].ToString();
                c.Code = dr["code"].ToString();

                _countries.Add(c);
            }

            CountrySubdivision s;
            _subdivisions = new List<CountrySubdivision>();
            foreach (DataRow dr in ds.Tables["Subdivision"].Rows)
            {
                s = new CountrySubdivision();
                s._name.en_US = dr["en-US"].ToString();
                s._name.fr_CA = dr["fr-CA"].ToString();
                s._name.es_PR = dr["es-PR"].ToString();

                // Subdivision codes carry their country as a hyphenated prefix, so "US-CA" gives
                // CountryCode "US" and Code "CA". A code without a hyphen makes index 1 out of
                // range.
                part = dr["code"].ToString();
                s.Code = part.Split('-')[1];
                s.CountryCode = part.Split('-')[0];

                _subdivisions.Add(s);
            }
        }

        public List<CountrySubdivision> Subdivisions
        {
            get
            {
                // Blocks the caller until the background load completes. On the cached path
                // _evtComplete is null and the list is returned at once.
                if (_evtComplete != null)
                    _evtComplete.WaitOne();
                return _subdivisions;
            }
        }

        public List<Country> Countries
        {
            get
            {
                if (_evtComplete != null)
                    _evtComplete.WaitOne();
                return _countries;
            }
        }

        /// <summary>
        /// Return a list of sub divisions for a single country.
        /// </summary>
        public List<CountrySubdivision> GetCountrySubdivisions(string countryCode)
        {
            if (_evtComplete != null)
                _evtComplete.WaitOne();

            // Exact, case-sensitive match on the country prefix, sorted by the name for the
            // current UI culture.
            return (from p in _subdivisions
                    where p.CountryCode == countryCode
                    orderby p.Name ascending
                    select p).ToList();
        }

        /// <summary>
        /// Get the subdivision names of the country matched by name or code
        /// </summary>
        public List<string> GetCountrySubdivisionNames(string match)
        {
            if (_evtComplete != null)
                _evtComplete.WaitOne();

            // Only the first country that matches by name or code is used, and the result is empty
            // when nothing matches.
            List<Country> countries = GetCountry(match);
            if (countries.Count == 0)
                return new List<string>();

            var query = from p in _subdivisions
                        where p.CountryCode == countries[0].Code
                        orderby p.Name ascending
                        select p.Name;

            return query.ToList();
        }

        public List<Country> GetCountryByName(string name)
        {
            if (_evtComplete != null)
                _evtComplete.WaitOne();

            // Case-insensitive match against the name in the current UI culture only; names in the
            // other two languages are not searched.
            var query = from p in _countries
                        where string.Compare(p.Name, name, true) == 0
                        select p;

            return query.ToList();
        }

        /// <summary>
        /// Get a country by it's name or 3 digit code
        /// </summary>
        public List<Country> GetCountry(string country)
        {
            if (_evtComplete != null)
                _evtComplete.WaitOne();

            if (country != null)
                country = country.Trim();

            // The trimmed input is compared case-insensitively with both the localized name and
            // the code, so either form works. A null input matches no country, since every stored
            // name and code comes from ToString.
            var query = from p in _countries
                        where (string.Compare(p.Name, country, true) == 0) ||
                              (string.Compare(p.Code, country, true) == 0)
                        select p;

            return query.ToList();
        }

        /// <summary>
        /// Get a state by it's name or 2 digit code
        /// </summary>
        public List<CountrySubdivision> GetSubdivision(string country, string state)
        {
            if (_evtComplete != null)
                _evtComplete.WaitOne();

            if (country != null)
                country = country.Trim();
            if (state != null)
                state = state.Trim();

            var countries = GetCountry(country);
            if (countries.Count == 0)
                return new List<CountrySubdivision>();

            // The state must match by localized name or code, case-insensitively, and must belong
            // to the first country that GetCountry finds for the country argument.
            var query = from p in _subdivisions
                        where ((string.Compare(p.Name, state, true) == 0) ||
                              (string.Compare(p.Code, state, true) == 0)) &&
                              p.CountryCode == countries[0].Code
                        select p;

            return query.ToList();
        }

        public List<Country> GetCountryByCode(string code)
        {
            if (_evtComplete != null)
                _evtComplete.WaitOne();

            if (code != null)
                code = code.Trim();

            // Unlike GetCountry, this match is case-sensitive and names are not tried.
            var query = from p in _countries
                        where (p.Code == code)
                        select p;

            return query.ToList();
        }

        /// <summary>
        /// Get only the list of names ordered alphabetically and based upon the 
        /// current language.
        /// </summary>
        public List<string> GetCountryNames()
        {
            if (_evtComplete != null)
                _evtComplete.WaitOne();
            // The order depends on the calling thread's UI culture, since Name is resolved during
            // the sort.
            var query = from p in _countries
                        orderby p.Name
                        select p.Name;
            return query.ToList();
        }

        /// <summary>
        /// Factory pattern.  Uses the cached XML file when it is less than
        /// 30 minutes old, otherwise loads the data in the background.
        /// </summary>
        public static Iso3166 CreateInstance()
        {
            Iso3166 iso = null;

            string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string iso3166Folder = Path.Combine(appDataFolder, @"Fabrikam Billing\Fabrikam Terminal");
            // Created up front so the completion handler's later write of the cache has a folder
            // to go to.
            if (!Directory.Exists(iso3166Folder))
                Directory.CreateDirectory(iso3166Folder);

            DataSet ds = null;

            if (File.Exists(iso3166Folder + @"\iso_3166.xml"))
            {
                try
                {
                    DateTime dtLast = File.GetLastWriteTime(iso3166Folder + @"\iso_3166.xml");
                    // The cache is used only if it was written within the last 30 minutes. A file
                    // written 20 minutes ago is used; one written 40 minutes ago is not.
                    if (dtLast.CompareTo(DateTime.Now.AddMinutes(-30)) > 0)
                    {
                        ds = new DataSet();
                        ds.ReadXml(iso3166Folder + @"\iso_3166.xml");
                    }
                }
                catch (Exception)
                {
                    // A failed read is treated like a stale file, so the background load starts
                    // instead.
                    ds = null;
                }
            }

            if (ds == null)
                iso = new Iso3166();
            else
                iso = new Iso3166(ds);

            return iso;
        }
    }
}
