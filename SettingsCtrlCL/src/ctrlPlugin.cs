/*
 * A user control that stands for one data extension in a list and lets the user install, remove,
 * enable, disable and configure it. Load chooses the mode from whether DataExtensionSetting is
 * set: null shows only Install, non-null shows Remove, the toggle and Options. Enabling goes
 * through Configure, which saves the setting to a file, reuses the provider already in Publishing
 * or starts a new one through ConfigureDoWork behind a progress dialog, then calls the provider's
 * Configure. The return code decides whether the new provider joins Publishing or is stopped
 * again. Install runs a PluginInstaller behind a progress dialog; removal checks for connections,
 * removes the extension from the cloud and from Publishing, then raises OnRemovingPlugin.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using PublisherCL;
using CommonCL;
using CommonCtrl;

namespace SettingsCtrlCL
{
    public partial class ctrlPlugin : UserControl
    {  
        /// <summary>
        /// Raised through RemovingPlugin with the Id of the setting being removed, so the host can
        /// drop this control.
        /// </summary>
        public delegate void RemovingPluginHandler(object sender, RemovingPluginEventArgs a);        
        /// <summary>
        /// Lets EnablePlugin re-invoke itself on the control's thread.
        /// </summary>
        private delegate void EnablePluginMethod();
        /// <summary>
        /// Lets UpdateStatus re-invoke itself on the control's thread with its argument.
        /// </summary>
        private delegate void UpdateStatusMethod(bool enabled);

        /// <summary>
        /// Shared between ConfigureDoWork, which creates and starts it, and Configure, which reads
        /// it after the progress dialog closes; null there means starting failed.
        /// </summary>
        private CytaNixDataProvider _dataProvider;
        /// <summary>
        /// Progress dialog of the current install, closed by m_installer_InstallCompleted.
        /// </summary>
        private frmProgress m_frmProgress;
        private PluginInstaller m_installer;
        
        public ctrlPlugin()
        {
            InitializeComponent();
        }

        public event EventHandler Installed;
        public event EventHandler Configured;

        /// <summary>
        /// Null means the extension is not installed; Load and btnInstall_Click branch on this.
        /// </summary>
        public DataExtensionSetting DataExtensionSetting { get; set; }
        public PluginLibraryCtrl.DataExtensionInformation DataExtensionInformation { get; set; }
        public CytaNixPublisher Publishing { get; set; }
        public string ExtensionPath { get; set; }
        /// <summary>
        /// Hides the inherited Control.Enabled, so it holds only the extension's enabled state;
        /// setting it does not disable the control itself.
        /// </summary>
        public bool Enabled { get; set; }
        public string Settings { get; set; }
        /// <summary>
        /// Load reads AllowPublishing when DataExtensionSetting is set, so this must be assigned
        /// before the control loads.
        /// </summary>
        public CommonCL.Settings CytaNixSettings { get; set; }
        public IEventLog Log { get; set; }
        

        private void ctrlPlugin_Load(object sender, EventArgs e)
        {
            // DataExtensionInformation must be set before Load, since its Name is read
            // unconditionally.
            lblName.Text = DataExtensionInformation.Name;
            btnMore.Text = Buttons.More;
            if (DataExtensionSetting != null)
            {
                btnInstall.Text = Buttons.Remove;
                btnToggle.Text = Enabled ? Buttons.Disable : Buttons.Enable;
                btnOptions.Enabled = Enabled;
                btnOptions.Text = Buttons.Options;
                // With publishing not allowed, both the toggle and Options stay disabled whatever
                // the enabled state.
                if (CytaNixSettings.AllowPublishing == false)
                {
                     btnOptions.Enabled = false;
                     btnToggle.Enabled = false;
                }
            }
            else
            {
                btnInstall.Text = Buttons.Install;
                btnToggle.Visible = false;
                btnOptions.Visible = false;
            }
        }

        private void btnOptions_Click(object sender, EventArgs e)
        {
            // The return code is ignored here; the result is read back from Publishing instead.
            Configure();
            // A provider that failed while configuring was taken out of publishing.
            if (Publishing.GetDataProvider(DataExtensionSetting.Id) == null)
            {
                DataExtensionSetting.Enabled = false;
                UpdateStatus(false);
            }
        }
        private void btnToggle_Click(object sender, EventArgs e)
        {                                 
            // Stays disabled until UpdateStatus re-enables it, so a second click cannot start
            // another Configure meanwhile.
            btnToggle.Enabled = false;
            if (Enabled == false)
            {
                // Only 0 counts as success; 1 (left by the provider) and 2 (failure) both leave
                // the extension disabled.
                int result = Configure();
                if (result == 0)
                {
                    DataExtensionSetting.Enabled = true;
                    UpdateStatus(true);
                }
                else
                {
                    UpdateStatus(false);
                }               
            }
            else
            {
                // Disabling only takes the provider out of Publishing; the setting object stays
                // and Configured tells the host to persist it.
                Publishing.Remove(DataExtensionSetting.Id);
                DataExtensionSetting.Enabled = false;
                UpdateStatus(false);
                if (Configured != null)
                {
                    OnConfigured(new EventArgs());
                }
            }            
        }

        /// <summary>
        /// Does the same as enabling through the toggle, but may be called from any thread: Invoke
        /// marshals the call to the control's thread and waits for it.
        /// </summary>
        public void EnablePlugin()
        {
            if (this.InvokeRequired)
            {
                EnablePluginMethod d = new EnablePluginMethod(EnablePlugin);
                this.Invoke(d);
            }
            else
            {
                btnToggle.Enabled = false;
                int result = Configure();
                if (result == 0)
                {
                    DataExtensionSetting.Enabled = true;
                    UpdateStatus(true);
                }
                else
                {
                    UpdateStatus(false);
                }
            }
        }

        

        /// <summary>
        /// Marshals to the control's thread when needed, then syncs the stored state, the toggle
        /// text and Options, and re-enables the toggle.
        /// </summary>
        public void UpdateStatus(bool enabled)
        {
            if (this.InvokeRequired)
            {
                UpdateStatusMethod d = new UpdateStatusMethod(UpdateStatus);
                this.Invoke(d, enabled);
            }
            else
            {
                Enabled = enabled;
                btnToggle.Text = Enabled ? Buttons.Disable : Buttons.Enable;
                btnOptions.Enabled = Enabled;
                btnToggle.Enabled = true;
            }
        }

        /// <summary>
        /// Re-syncs the toggle text with Enabled before repainting.
        /// </summary>
        public override void Refresh()
        {
            btnToggle.Text = Enabled ? Buttons.Disable : Buttons.Enable;
            base.Refresh();
        }

        /// <summary>
        /// Returns the provider's configure code: 0 success, 1 left as is, anything else failure; 2
        /// also covers a failed settings write, a provider that did not start or a provider whose
        /// Configure threw.
        /// </summary>
        private int Configure()
        {
            // Stays 2 unless the provider's Configure returns, so every early exit and exception
            // path reports failure.
            int rt = 2;

            // Blocks until the wait handle is signaled, so configuration never begins before it.
            GlobalVariables._evtRegistered.WaitOne();

            this.Cursor = Cursors.WaitCursor;

            // Save the temporary route setting

            string settingsFile = AppDomain.CurrentDomain.BaseDirectory + DataExtensionSetting.Id + ".SETTINGS";
            
            try
            {
                // For example Id "abc" with base directory "C:\app\" writes "C:\app\abc.SETTINGS";
                // the same file is read back in case 0.
                File.WriteAllText(settingsFile, Serializer<DataExtensionSetting>.ToString(DataExtensionSetting));            
            }
            catch (Exception exc)
            {
                Log.WriteEntry(string.Format("Writing data extension settings failed, {0}, {1}", DataExtensionSetting.Id, exc.Message));
                MessageBox.Show("Unable to configure plugin.");
                this.Cursor = Cursors.Default;
                // The cursor is reset here because this path leaves before the reset at the end.
                return rt;
            }

            // Try to retrieve existing instance of chosen data provider
            
            _dataProvider = Publishing.GetDataProvider(DataExtensionSetting.Id);
            //dentro elenco data provider cerca quello che interessa
            bool NewProvider = false;
            // Only a provider not yet in Publishing is created here; NewProvider remembers this
            // for adding or stopping it later.
            if (_dataProvider == null)
            {
                NewProvider = true;
                using (frmProgress frm = new frmProgress(ConfigureDoWork))
                {
                    // Abort: the work threw before the provider was started.
                    if (frm.ShowDialog() == DialogResult.Abort)
                        _dataProvider = null;
                }
            }

            if (_dataProvider != null)
            {
                Log.WriteEntry(string.Format("Configuring data extension, {0}", DataExtensionSetting.Id));
                try
                {
                    // A throw leaves rt at 2, so the default branch below also shows the failure
                    // message.
                    rt = _dataProvider.Configure();
                    Log.WriteEntry(string.Format("Configured data extension, {0}, {1}", DataExtensionSetting.Id, rt));
                }
                catch (Exception exc)
                {
                    Log.WriteEntry(string.Format("Configuring data extension failed removing from publishing, {0}, {1}", DataExtensionSetting.Id, exc.Message));
                    // Removing an existing provider here is what btnOptions_Click detects through
                    // a null lookup.
                    Publishing.Remove(DataExtensionSetting.Id);
                    Log.WriteEntry(string.Format("Removed data extension, {0}", DataExtensionSetting.Id));
                }

                switch (rt)
                {
                    case 0:                        

                        if (File.Exists(settingsFile))
                        {
                            // Replaces DataExtensionSetting with the file contents, so changes
                            // written to the file during configuration are picked up and Settings
                            // mirrors them.
                            DataExtensionSetting = Serializer<DataExtensionSetting>.FromString(File.ReadAllText(settingsFile));
                             
                            Settings = DataExtensionSetting.Settings;

                            // An existing provider is already in Publishing; only a newly started
                            // one is added.
                            if (NewProvider == true)
                            {
                                Log.WriteEntry(string.Format("Adding newly configured data extension to publishing, {0}", DataExtensionSetting.Id));
                                Publishing.Add(_dataProvider);
                            }
                            // If the file is gone, nothing is added and Configured is not raised,
                            // yet 0 is still returned.
                            OnConfigured(new EventArgs());
                        }

                        break;

                    case 1:

                        break;

                    default:
                        MessageBox.Show("Unable to configure plugin.");
                        break;

                }

                // A provider started here that did not join publishing is stopped again.
                if (NewProvider == true && Publishing.GetDataProvider(DataExtensionSetting.Id) != _dataProvider)
                {
                    try
                    {
                        // Stop failures are only logged; rt is returned unchanged.
                        _dataProvider.Stop();
                    }
                    catch (Exception exc)
                    {
                        Log.WriteEntry(string.Format("Stopping data extension failed, {0}, {1}", DataExtensionSetting.Id, exc.Message));
                    }
                }
            }
            else
            {
                MessageBox.Show("Unable to start plugin.");
            }

            this.Cursor = Cursors.Default;

            return rt;
        }

        private void OnConfigured(EventArgs e)
        {
            if (Configured != null)
            {                
                Configured(this, e);
            }
        }
        
        private void btnMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the extension's details page for its Id through the system shell.
            System.Diagnostics.Process.Start(string.Format("https://www.plugins.example/install/frmDataExtensionDetail.aspx?ID={0}", DataExtensionInformation.Id));
        }
        

        private void btnInstall_Click(object sender, EventArgs e)
        {
            // The mode comes from the button text set in Load: Install text means not installed,
            // otherwise removal.
            if (btnInstall.Text == Buttons.Install)
            {           
                this.Cursor = Cursors.WaitCursor;

                // All publishing is stopped before installing; nothing in this method starts it
                // again.
                Publishing.Stop();

                m_frmProgress = new frmProgress();                

                m_installer = new PluginInstaller();
                // For Id "42" this gives "<server>/install/data extensions/42/42.xml.gz"; the Id
                // fills both path segments.
                m_installer.DownloadURL = string.Format("{1}/install/data extensions/{0}/{0}.xml.gz", DataExtensionInformation.Id, PluginLibraryCtrl.PluginServerUrl);
                m_installer.InstallPath = ExtensionPath;
                m_installer.Id = DataExtensionInformation.Id;              
                m_installer.InstallProgressChanged += new PluginInstaller.InstallProgressChangedHandler(m_installer_InstallProgressChanged);
                m_installer.InstallCompleted += new PluginInstaller.InstallCompletedHandler(m_installer_InstallCompleted);
                m_installer.InstallAsync();

                // Modal until m_installer_InstallCompleted closes it; the form is disposed right
                // after.
                m_frmProgress.ShowDialog();
                m_frmProgress.Dispose();
                
            }
            else
            {

                bool hasRoutes = false;
                try
                {
                    Log.WriteEntry("Checking if Plugin has connections");
                    this.Cursor = Cursors.WaitCursor;
                    PluginFactoryConfiguration pf = new PluginFactoryConfiguration();
                    pf.Settings = Settings;
                    pf.AccessToken = CytaNixSettings.AccessToken;
                    pf.DataProviderIdentifier = DataExtensionSetting.Id;
                    pf.Identifier = CytaNixSettings.ModuleID;
                    // For ExtensionPath "C:\ext" and Id "abc" this is "C:\ext\abc".
                    pf.Path = ExtensionPath + "\\" + pf.DataProviderIdentifier;
                    pf.GetMessages();
                  
                    this.Cursor = Cursors.Default;
                    hasRoutes = pf.HasRoutes();
                    Log.WriteEntry(string.Format("Plugin connections: {0}", hasRoutes));
                }
                catch(Exception exc)
                {
                    Log.WriteEntry(string.Format("Unable to verify Plugin connections, <{0}>", exc.Message));
                    this.Cursor = Cursors.Default;
                    // A failed check is treated as having connections, so the user is always asked
                    // before removal then.
                    hasRoutes = true;
                }
                if (hasRoutes == true)
                {
                    // Answering No leaves everything installed and raises nothing.
                    if(MessageBox.Show("Connections may be using this plugin.  Are you sure you want to remove it?", "CytaNix", MessageBoxButtons.YesNo) == DialogResult.No)
                        return;
                }
                try
                {
                    Log.WriteEntry("Removing Plugin from cloud");
                    CytaNixPublisher.RemoveDataProviderFromCloud(CytaNixSettings.ModuleID, 
                                                                        CytaNixSettings.AccessToken, 
                                                                        DataExtensionSetting.Id);
                }
                catch (Exception exc)
                {
                    // A cloud failure is only logged; local removal continues.
                    Log.WriteEntry(string.Format("Unable to remove data provider from cloud, <{0}>", exc.Message));
                }
                
                Publishing.Remove(DataExtensionSetting.Id);
                this.RemovingPlugin();
            }
        }

        void m_installer_InstallCompleted(object sender, PluginInstaller.InstallCompletedEventArgs e)
        {
            this.Cursor = Cursors.Default;
            // Closing the dialog ends the ShowDialog call in btnInstall_Click.
            m_frmProgress.Close();
            if (e.Error == null)
            {
                OnInstalled(new EventArgs());
            }
            else
            {
                // On error no event is raised, so the control stays in install mode.
                MessageBox.Show(e.Error.Message, "CytaNix");
            }
        }
       
        /// <summary>
        /// Copies each progress report into the open install dialog.
        /// </summary>
        void m_installer_InstallProgressChanged(PluginInstaller.InstallProgressChangedEventArgs e)
        {
            m_frmProgress.SetProgressMaximum(e.Maximum);
            m_frmProgress.SetProgessValue(e.ProgressPercentage);
            m_frmProgress.SetStatusText(e.Status);
        }

        protected virtual void OnInstalled(EventArgs e)
        {
            if (Installed != null)
            {
                Installed(this, e);
            }
        }

        public class RemovingPluginEventArgs : EventArgs
        {
            private string m_id;
            public RemovingPluginEventArgs(string id) { m_id = id; }
            public string Id
            {
                get { return m_id; }
            }
        }

        /// <summary>
        /// Runs as the progress dialog's work: creates a provider from this control's setting and
        /// global settings and starts it, leaving _dataProvider null if Start throws.
        /// </summary>
        public void ConfigureDoWork(frmProgress frm)
        {
            frm.SetProgressMaximum(100);

            frm.SetProgessValue(0);
            frm.SetStatusText("Initializing plugin...");
            // Together with the pause at the end, the dialog stays up for at least about a second.
            System.Threading.Thread.Sleep(500);
            _dataProvider = new CytaNixDataProvider();            
            _dataProvider.DataExtensionSetting = this.DataExtensionSetting;                        
            _dataProvider.AccessToken = CytaNixSettings.AccessToken;            
            _dataProvider.ModuleId = CytaNixSettings.ModuleID;
            _dataProvider.Tracing = CytaNixSettings.Trace; 
            _dataProvider.EventLog = Log;
            try
            {
                frm.SetProgessValue(50);
                frm.SetStatusText("Starting plugin...");
                Log.WriteEntry(string.Format("Starting data extension, {0}", DataExtensionSetting.Id));
                _dataProvider.Start();
                Log.WriteEntry(string.Format("Started data extension, {0}", DataExtensionSetting.Id));
                frm.SetProgessValue(100);
                frm.SetStatusText("Plugin started");
            }
            catch (Exception exc)
            {
                Log.WriteEntry(string.Format("Starting data extension failed, {0}, {1}", DataExtensionSetting.Id, exc.Message));
                // Null here makes Configure show "Unable to start plugin." and return 2.
                _dataProvider = null;
                frm.SetProgessValue(100);
                frm.SetStatusText("Plugin failed to start");
            }
            System.Threading.Thread.Sleep(500);
        }

        public event RemovingPluginHandler OnRemovingPlugin;
        protected virtual void RemovingPlugin()
        {
            if (OnRemovingPlugin != null)
            {
                // DataExtensionSetting must still be set, as its Id is read here.
                OnRemovingPlugin(this, new RemovingPluginEventArgs(DataExtensionSetting.Id));
            }
        }
        

    }
}
