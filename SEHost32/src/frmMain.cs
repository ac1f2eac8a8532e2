/*
 * Hosts one data extension in a hidden form. Startup reads five command-line values, loads the
 * extension into a separate AppDomain through a factory proxy, and starts a WCF host on a
 * background worker so a container can drive it through DataProviderHost. Configure, Initialize,
 * StartPublishing and Shutdown run on the UI thread and return the shared Result property, where 3
 * marks a caught exception. Once publishing starts, a ten-second timer asks the publisher service
 * for subscription messages and hands each one to the extension. A mutex keeps these polls apart
 * from configure, start and shutdown, and closing the form tears everything down in order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using System.Threading;
using System.Windows.Forms;

using RemoteObjectCL;

using PublisherCL;
using PublisherCL.PublisherService;

using CommonCL;

namespace SEHost32
{
    public partial class frmMain : Form
    {
        #region Constants

        /// <summary>
        /// Counts the values after the program path: module id, token, data extension id, host
        /// value and tracing flag.
        /// </summary>
        private const int NUMBER_OF_REQUIRED_ARGUMENTS = 5;
        /// <summary>
        /// Milliseconds between publisher polls once publishing has started.
        /// </summary>
        private const int TIMER_INTERVAL = 10000;

        #endregion

        #region Constructor

        public frmMain()
        {
            InitializeComponent();
        }

        #endregion

        #region wcf host

        /// <summary>
        /// Its stopping event closes the form.
        /// </summary>
        private WcfHostProcess<DataProviderHost, IDataProvider> _hostProcess;

        #endregion

        #region list of containers

        private List<IDataProviderContainer> _containers;

        #endregion

        #region DataProviderHost instance

        private DataProviderHost _dataProviderHost;

        #endregion

        #region timer and mutex

        private System.Threading.Timer _timer;
        /// <summary>
        /// Each WaitOne is paired with ReleaseMutex on the same thread, as a mutex requires: the UI
        /// thread in the IDataProvider methods, a pool thread in TimerElapsed.
        /// </summary>
        private Mutex _busy;

        #endregion

        #region Proxy

        /// <summary>
        /// Reaches into the extension's AppDomain; it is disposed before that domain is unloaded.
        /// </summary>
        private DataExtensionFactoryProxy _dataExtensionFactoryProxy;

        #endregion

        #region AppDomain instance

        private AppDomain _appDomain;

        #endregion

        #region State

        /// <summary>
        /// Set only when Initialize returns 0; it decides whether closing the form calls Shutdown.
        /// </summary>
        private bool _initialized;

        #endregion

        #region IDataProvider Implementation

        /// <summary>
        /// The body runs on the UI thread through InvokeIfRequired, and the call returns only after
        /// it finishes, so Result is already set when it is returned.
        /// </summary>
        public int Configure()
        {
            this.InvokeIfRequired(c =>
            {
                WriteEntry("Configuring data extension");

                WriteEntry("Waiting for pending processing");
                // Blocks until any running poll finishes, so settings are not rewritten while
                // messages are processed.
                _busy.WaitOne();

                try
                {
                    c.Activate();

                    // Reloads the settings file, if present, so configuration starts from the
                    // saved values.
                    ReadSettings();


                    // Updated 12/08/2014 - start - part of request to update configuration control functionality
                    //      populate messages for use in the ui if the ui was originally loaded by the designer
                    //      to deffer web service coalls to the publisher load other package contents will fail design, install, and view
                    WriteEntry("Requesting CytaNix Portal data");
                    PluginFactoryConfiguration pluginFactoryConfiguration = new PluginFactoryConfiguration();
                    pluginFactoryConfiguration.Settings = DataExtensionSetting.Settings;
                    pluginFactoryConfiguration.AccessToken = Token;
                    pluginFactoryConfiguration.DataProviderIdentifier = DataExtensionSetting.Id;
                    pluginFactoryConfiguration.Identifier = ModuleId;
                    // Example: provider id "abc" gives "<base directory>DataExtensions\abc".
                    pluginFactoryConfiguration.Path = string.Format("{0}{1}\\{2}", System.AppDomain.CurrentDomain.BaseDirectory, @"DataExtensions", pluginFactoryConfiguration.DataProviderIdentifier);
                    pluginFactoryConfiguration.Log = this.EventLog;
                    // Runs before the proxy call so the extension receives the messages together
                    // with the rest of the configuration.
                    pluginFactoryConfiguration.GetMessages();
                    WriteEntry("Requested CytaNix Portal data");
                    // Updated 12/08/2014 - end - part of request to update configuration control functionality

                    Result = _dataExtensionFactoryProxy.Configure(pluginFactoryConfiguration);

                    // 0 = OK
                    // 1 = Cancel
                    switch (Result)
                    {
                        // On save, the extension's edited settings replace the stored ones, the
                        // provider is enabled and the result is persisted to the .SETTINGS file.
                        case 0:

                            c.WriteEntry("User saved configuration");

                            // Enable the datat provider
                            c.DataExtensionSetting.Enabled = true;

                            // Settings updated by extension
                            c.DataExtensionSetting.Settings = pluginFactoryConfiguration.Settings;

                            WriteSettings();

                            break;
                        case 1:
                            c.WriteEntry("User canceled configuration");

                            // Do nothing
                            break;
                        // Any other code becomes an exception, so the catch below logs it and
                        // reports 3.
                        default:
                            throw new Exception(string.Format("Data Extension failure result, {0}", Result));
                    }
                }
                catch (Exception ex)
                {
                    c.WriteEntry(string.Format("Configuring data extension failed, {0}", ex.Message));

                    // The catch does not rethrow, so the mutex below is still released.
                    Result = 3;
                }

                _busy.ReleaseMutex();

                c.WriteEntry("Configured data extension");
            });

            return Result;
        }

        /// <summary>
        /// Not guarded by the mutex; polling only begins with StartPublishing.
        /// </summary>
        public int Initialize()
        {
            this.InvokeIfRequired(c =>
            {
                try
                {
                    WriteEntry("Initializing data extension");

                    // The extension gets the stored settings; any non-zero result is passed back
                    // unchanged and leaves _initialized false.
                    Result = _dataExtensionFactoryProxy.Initialize(DataExtensionSetting.Settings);

                    _initialized = Result == 0;

                    WriteEntry(string.Format("Initialized data extension, {0}", Result));
                }
                catch (Exception ex)
                {
                    WriteEntry(string.Format("Failed initializing data extension, {0}", ex));

                    // 3 marks an exception, as in Configure.
                    Result = 3;
                }
            });

            return Result;
        }

        /// <summary>
        /// Polling starts here whether or not Initialize succeeded.
        /// </summary>
        public int StartPublishing()
        {
            this.InvokeIfRequired(c =>
            {
                _busy.WaitOne();

                WriteEntry("Starting listening service");

                // The first tick fires at once on a pool thread; while this lambda still holds the
                // mutex, that tick gives up after 1 ms and the next comes TIMER_INTERVAL later.
                _timer = new System.Threading.Timer(new TimerCallback(TimerElapsed), null, 0, TIMER_INTERVAL);

                Result = 0;

                WriteEntry("Started listening service");

                _busy.ReleaseMutex();
            });

            return Result;
        }

        /// <summary>
        /// Also called from FormClosing when the extension is initialized.
        /// </summary>
        public int Shutdown()
        {

            this.InvokeIfRequired(c =>
            {
                WriteEntry("Shtuting down data extension");

                WriteEntry("Waiting for pending processing");
                // Waits for a running poll so the extension is not shut down mid-message.
                _busy.WaitOne();

                WriteEntry("Stopping listening service");
                // The using statement captures the timer before the field is cleared and disposes
                // it, ending the polls; a null timer is skipped.
                using (_timer)
                {
                    _timer = null;
                }

                try
                {
                    Result = _dataExtensionFactoryProxy.Shutdown();
                }
                catch (Exception ex)
                {
                    WriteEntry(string.Format("Failed shutting down data extension, {0}", ex));
                    Result = 3;
                }

                // Cleared even when the extension's shutdown failed, so closing the form does not
                // call it again.
                _initialized = false;

                _busy.ReleaseMutex();

                WriteEntry(string.Format("Shut down data extension, {0}", Result));
            });

            return Result;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Prefixes every entry with the extension id, e.g. id "7" and "Read settings" give "7:Read
        /// settings".
        /// </summary>
        public void WriteEntry(string entry)
        {
            EventLog.WriteEntry(string.Format("{0}:{1}", DataExtensionId, entry));
        }

        private void LoadDataExtension()
        {
            WriteEntry("Loading data extension");

            ReadSettings();

            // The settings path is relative to the base directory; a missing file stops startup
            // through the caller's catch.
            string _path = System.AppDomain.CurrentDomain.BaseDirectory + DataExtensionSetting.Path;

            if (!File.Exists(_path)) throw new Exception("Unable to locate data Extension file");

            AppDomainSetup _appDomainSetup = new AppDomainSetup();
            _appDomainSetup.ApplicationBase = System.AppDomain.CurrentDomain.BaseDirectory;
            // The extension's own folder becomes the private probing path so its dependent
            // assemblies resolve there.
            _appDomainSetup.PrivateBinPath = Path.GetDirectoryName(_path);

            PermissionSet _permissionSet = new PermissionSet(PermissionState.Unrestricted);

            // A new GUID names the domain; it gets the unrestricted permission set and an empty
            // full-trust list.
            _appDomain = System.AppDomain.CreateDomain(Guid.NewGuid().ToString(), null, _appDomainSetup, _permissionSet, new StrongName[] { });

            // Load the proxy from the others side of the fence, we need it in the main host data extension
            _dataExtensionFactoryProxy = DataExtensionFactoryProxy.Create(_appDomain, _path);

            // Used only for the version written to the log.
            FileVersionInfo _fileVersionInfo = FileVersionInfo.GetVersionInfo(_path);

            WriteEntry(string.Format("Loaded data extension, {0}", _fileVersionInfo.FileVersion));
        }

        /// <summary>
        /// Called from FormClosing after the proxy has been disposed.
        /// </summary>
        private void UnloadDataExtension()
        {
            WriteEntry("Unloading data extension");


            // Unload the secondary appdomain
            System.AppDomain.Unload(_appDomain);


            WriteEntry("Unloaded data extension");
        }

        private void ReadSettings()
        {
            WriteEntry("Reading settings");

            // Example: id "abc" reads "<base directory>abc.SETTINGS".
            string _file = string.Format("{0}{1}.SETTINGS", System.AppDomain.CurrentDomain.BaseDirectory, DataExtensionId);

            // A missing file leaves DataExtensionSetting as it was.
            if (File.Exists(_file))
            {
                DataExtensionSetting = Serializer<DataExtensionSetting>.FromString(File.ReadAllText(_file));

                WriteEntry("Read settings");
            }
        }

        private void WriteSettings()
        {
            WriteEntry("Writing settings");

            string _file = string.Format("{0}{1}.SETTINGS", System.AppDomain.CurrentDomain.BaseDirectory, DataExtensionId);

            // Overwrites the whole file with the current settings, under the same name
            // ReadSettings uses.
            File.WriteAllText(_file, Serializer<DataExtensionSetting>.ToString(DataExtensionSetting));

            WriteEntry("Wrote settings");
        }

        #endregion

        #region My Properties

        public string ModuleId
        {
            get;
            set;
        }

        public string Token
        {
            get;
            set;
        }

        public string DataExtensionId
        {
            get;
            set;
        }

        public DataExtensionSetting DataExtensionSetting
        {
            get;
            set;
        }

        public bool Tracing
        {
            get;
            set;
        }

        public CommonCL.EventLog EventLog
        {
            get;
            set;
        }

        public int Result
        {
            get;
            set;
        }

        #endregion

        #region Form Load Events

        /// <summary>
        /// The form is hidden at once; it either closes on a wrong argument count or loads the
        /// extension and starts hosting.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            ShowInTaskbar = false;
            WindowState = FormWindowState.Minimized;

            Hide();

            // Do not bother start up the host
            string[] _arguments = Environment.GetCommandLineArgs();
            // GetCommandLineArgs puts the program path at index 0, so six entries are needed.
            if (_arguments.Length != NUMBER_OF_REQUIRED_ARGUMENTS + 1)
            {
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                // It not worth while
                Close();
            }
            else
            {
                string host;
                // Echoes each argument into the hidden text box.
                foreach (string s in _arguments)
                {
                    textBox1.AppendText(s + "\r\n");
                }

                ModuleId = _arguments[1];
                Token = _arguments[2];
                DataExtensionId = _arguments[3];
                host = _arguments[4];
                // Convert.ToBoolean accepts "True" or "False" in any letter case.
                Tracing = Convert.ToBoolean(_arguments[5]);

                _containers = new List<IDataProviderContainer>();
                // Must exist before the first WriteEntry, which writes through it.
                EventLog = new CommonCL.EventLog(System.AppDomain.CurrentDomain.BaseDirectory, Tracing);
                // The form is passed in so the WCF service forwards its calls here.
                _dataProviderHost = new DataProviderHost(this);
                // Created unowned, so the first WaitOne by any thread succeeds.
                _busy = new Mutex(false);

                // Load host
                WriteEntry("Loading host");
                try
                {
                    LoadDataExtension();

                    // Built only after the extension has loaded, so a load failure closes the form
                    // before any service exists.
                    _hostProcess = new WcfHostProcess<DataProviderHost, IDataProvider>( new WcfHost<DataProviderHost, IDataProvider>(_dataProviderHost, "localhost", host, host));
                    _hostProcess.OnHostStopping += new WcfHostProcess<DataProviderHost, IDataProvider>.HostStoppingHandler(_hostProcess_OnHostStopping);

                    // Starts the host off the UI thread so Load can return and the message loop
                    // can run the calls InvokeIfRequired marshals onto it.
                    backgroundWorker1.RunWorkerAsync();
                }
                catch (Exception ex)
                {
                    
                    WriteEntry(string.Format("Failing loading host, {0}", ex.ToString()));
                    // Any load or host failure ends the process through a cancelled close.
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    Close();
                }
            }
        }

        // Stopped before main host
        private void _hostProcess_OnHostStopping(object sender, WcfHostProcess<DataProviderHost, IDataProvider>.HostStoppingEventArgs e)
        {
            WriteEntry(string.Format("Data extension server stopped, {0}", e.Reason));

            DialogResult = System.Windows.Forms.DialogResult.Cancel;

            Close();
        }

        /// <summary>
        /// Tear-down order matters: shut down an initialized extension, dispose the proxy, unload
        /// the AppDomain it lives in, then release the timer and mutex. The null checks cover a
        /// close after a failed load.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_dataExtensionFactoryProxy != null)
            {
                // Shutdown takes the mutex, so closing waits for a running poll.
                if (_initialized) Shutdown();

                using (_dataExtensionFactoryProxy)
                {
                    _dataExtensionFactoryProxy = null;
                }
            }

            if (_appDomain != null)
            {
                UnloadDataExtension();

                _appDomain = null;
            }

            // Publishing may have started without initializing, so no shutdown stopped the polls.
            using (_timer)
            {
                _timer = null;
            }

            if (_busy != null)
            {
                using (_busy)
                {
                    _busy = null;
                }
            }

        }

        private void _hostProcess_OnHostStopping(object sender, EventArgs e)
        {
            WriteEntry("Data extension server stopped");

            DialogResult = System.Windows.Forms.DialogResult.Cancel;

            Close();
        }

        #endregion

        #region Background Worker

        /// <summary>
        /// Runs on a worker thread; a start failure is only logged and the form stays open.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            WriteEntry("Starting data extension server");

            try
            {
                _hostProcess.Start();
            }
            catch (Exception ex)
            {
                WriteEntry(string.Format("Starting data extension server failed, {0}", ex.Message));
            }
        }

        #endregion

        #region Data Extension Thread

        // Execute data requests for data extension
        public void TimerElapsed(object state)
        {
            // Waits 1 ms for the mutex; if configure, start, shutdown or the previous poll holds
            // it, this tick is skipped, not queued.
            if (_busy.WaitOne(1))
            {
                // Do Work

                PublisherService.PublisherServiceClient proxy = null;

                bool _closed = false;

                try
                {
                    // A new client is built from the endpoint configuration on every tick.
                    proxy = new PublisherService.PublisherServiceClient();

                    // Logging
                    WriteEntry("Requesting subscriber messages");

                    // Build request
                    PublisherGetSubscriptionsRequestModel _request = new PublisherGetSubscriptionsRequestModel();
                    // Pairs the command-line token and module id with a fixed key.
                    _request.Authentication = new PublisherAuthenticationModel()
                    {
                        Token = this.Token,
                        Identifier = this.ModuleId,
                        Key = "PUBLISHER_AUTHENTICATION_KEY"
                    };
                    _request.DataProvider = new DataProviderModel() { Identifier = DataExtensionSetting.Id };

                    // Response
                    PublisherGetSubscriptionsResponseModel _response = proxy.GetSubscriptions(_request);

                    // Closed before any message is processed, so the connection is not held during
                    // extension work.
                    proxy.Close();

                    // Tells the catch not to abort a client that is already closed.
                    _closed = true;

                    // Check the  response
                    if (_response.Response.StatusCode == 200)
                    {
                        // Null or Zero
                        if (_response.Messages != null && _response.Messages.Count() > 0)
                        {
                            // Null and empty message lists both skip processing.
                            WriteEntry(string.Format("Processing {0} subscriber message(s)", _response.Messages.Count()));

                            // Messages are handled one by one on this thread while the mutex is
                            // held, so a slow extension delays the next poll instead of
                            // overlapping it.
                            foreach (MessageModel message in _response.Messages)
                            {
                                DataProviderWorkItem _workItem = new DataProviderWorkItem()
                                {
                                    Complete = new ManualResetEvent(false),
                                    Message = message,
                                    Identifier = this.ModuleId,
                                    AccessToken = this.Token,
                                    ExtensionFactory = _dataExtensionFactoryProxy, 
                                    EventLog = this.EventLog
                                };

                                // Update the message
                                DataProviderWorkItem.DoWork(_workItem);
                            }
                        }
                    }
                    else
                    {
                        // Any status other than 200 is only logged with the service's message.
                        WriteEntry(string.Format("Error when requesting subscriber messages, {0}", _response.Response.Message));
                    }
                }
                catch (Exception ex)
                {
                    // Failures in the request or in processing land here; the rest of this tick's
                    // messages are not processed.
                    WriteEntry(string.Format("Exception when requesting subscriber messages, {0}", ex.Message));

                    // Abort if neccessary
                    if (proxy != null && !_closed) proxy.Abort();
                }

                // Released on the same pool thread that took it, also after an exception.
                _busy.ReleaseMutex();
            }
        }

        #endregion
    }
}
