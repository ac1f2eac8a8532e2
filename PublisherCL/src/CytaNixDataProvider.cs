using System;
using System.IO;
using System.ServiceModel;
using CommonCL;
using RemoteObjectCL;

namespace PublisherCL
{
    /// <summary>
    /// One data extension run by its own SEHost32 process beside the console, reached over WCF.
    /// </summary>
    public class CytaNixDataProvider
    {
        const int START_TIMEOUT = 30000;

        WcfClientProcess<IDataProvider, Container> _process;

        public DataExtensionSetting DataExtensionSetting { get; set; }
        public string AccessToken { get; set; }
        public string ModuleId { get; set; }
        public bool Tracing { get; set; }
        public IEventLog EventLog { get; set; }

        /// <summary>
        /// The console's end of the host's pings; they are answered off the UI thread, which may
        /// be waiting in Configure.
        /// </summary>
        [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
        public class Container : IDataProviderContainer
        {
            public void Ping()
            {
            }
        }

        /// <summary>
        /// Starts SEHost32 with its five arguments, waits until its server is up and registers as
        /// its container; throws when the host does not come up.
        /// </summary>
        public void Start()
        {
            // The host serves net.pipe://localhost/{host}/{host}, one name per data extension.
            string host = "DataExtension" + DataExtensionSetting.Id;
            var client = new WcfClient<IDataProvider, Container>("localhost", host, host, new Container(), START_TIMEOUT);
            _process = new WcfClientProcess<IDataProvider, Container>(client,
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SEHost32.exe"),
                string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\" {4}", ModuleId, AccessToken, DataExtensionSetting.Id, host, Tracing));
            _process.Start(START_TIMEOUT);
            _process.Object.RegisterContainer();
            EventLog.WriteEntry(string.Format("Data extension host started, {0}", DataExtensionSetting.Id));
        }

        public int Configure()
        {
            return _process.Object.Configure();
        }

        public int Initialize()
        {
            return _process.Object.Initialize();
        }

        public int StartPublishing()
        {
            return _process.Object.StartPublishing();
        }

        /// <summary>
        /// Shuts the plug-in down and ends its host, if it was started.
        /// </summary>
        public void Stop()
        {
            if (_process != null)
            {
                _process.Object.Shutdown();
                _process.Stop();
            }
        }
    }
}
