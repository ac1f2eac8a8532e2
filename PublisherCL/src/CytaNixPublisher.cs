using System.Collections.Generic;
using System.Linq;
using PublisherCL.PublisherService;

namespace PublisherCL
{
    /// <summary>
    /// The data providers the console runs, by data extension id.
    /// </summary>
    public class CytaNixPublisher
    {
        readonly Dictionary<string, CytaNixDataProvider> _dataProviders = new Dictionary<string, CytaNixDataProvider>();

        /// <summary>
        /// Keeps the data provider, then has its host initialize the plug-in and start publishing.
        /// </summary>
        public void Add(CytaNixDataProvider dataProvider)
        {
            lock (_dataProviders)
            {
                _dataProviders[dataProvider.DataExtensionSetting.Id] = dataProvider;
            }
            dataProvider.Initialize();
            dataProvider.StartPublishing();
        }

        /// <summary>
        /// Null when no data provider runs for the id.
        /// </summary>
        public CytaNixDataProvider GetDataProvider(string id)
        {
            lock (_dataProviders)
            {
                CytaNixDataProvider dataProvider;
                return _dataProviders.TryGetValue(id, out dataProvider) ? dataProvider : null;
            }
        }

        /// <summary>
        /// Stops the data provider and forgets it; an unknown id is ignored.
        /// </summary>
        public void Remove(string id)
        {
            CytaNixDataProvider dataProvider = GetDataProvider(id);
            if (dataProvider != null)
            {
                lock (_dataProviders)
                {
                    _dataProviders.Remove(id);
                }
                dataProvider.Stop();
            }
        }

        /// <summary>
        /// Stops every data provider.
        /// </summary>
        public void Stop()
        {
            string[] ids;
            lock (_dataProviders)
            {
                ids = _dataProviders.Keys.ToArray();
            }
            foreach (string id in ids)
            {
                Remove(id);
            }
        }

        /// <summary>
        /// Tells the publisher service that the module no longer offers the data provider; throws
        /// when the service refuses.
        /// </summary>
        public static void RemoveDataProviderFromCloud(string moduleId, string accessToken, string dataProviderId)
        {
            PublisherContent.Call(service => service.RemoveDataProvider(new PublisherRemoveDataProviderRequestModel
            {
                Authentication = PublisherContent.Authentication(accessToken, moduleId),
                DataProvider = new DataProviderModel { Identifier = dataProviderId }
            }));
        }
    }
}
