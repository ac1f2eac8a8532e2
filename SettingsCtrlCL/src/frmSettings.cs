/*
 * A settings dialog that, on load, builds a navigation tree from the Settings object, the active
 * module features and the stored access token. Selecting a node shows one editor control in the
 * panel. Each editor is created on its first selection, kept in a field and reused after that. OK
 * saves every editor created so far, then Settings, and sets Restart when a device assembly path
 * changed. Plugin remove and update events are passed on through the form's own public events.
 * Settings, ModuleFeatures and the other properties must be set before the form loads, because
 * Load and the selection handler read them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonCL;
using System.Data;
using SpsXmlCL.VAN.VanResponse_v1;
using SpsXmlCL.VAN.VanRequest_v1;
using SpsXmlCL;
using CommonCtrl;
using System.Diagnostics;
using System.Threading;
using PublisherCL;
using VanRequest_v1 = SpsXmlCL.VAN.VanRequest_v1;
using VanResponse_v1 = SpsXmlCL.VAN.VanResponse_v1;


namespace SettingsCtrlCL
{
    public partial class frmSettings : Form
    {
        /// <summary>
        /// Each editor field stays null until its node is first selected; after that the same
        /// instance is re-added, so its edits survive switching nodes until OK saves them.
        /// </summary>
        CreditCardCtrlCL.CreditCardDevicesCtrl _creditCardDevices;
        VirtualCheckCtrlCL.VirtualCheckDevicesCtrl _virtualCheckDevices;
        RegisterCtrl _register;
        PluginsCtrl _plugins;
        ctrlGatewayAccounts _accounts;
        PluginLibraryCtrl _pluginLibrary;
        /// <summary>
        /// Device assembly paths captured at Load; OK compares them with Settings after saving to
        /// decide whether a restart is needed.
        /// </summary>
        string _creditCardDevicePath;
        string _checkDevicePath;
        /// <summary>
        /// Kept so that registration completion can add plugin child nodes under it later.
        /// </summary>
        TreeNode _dataExtensions;

        public frmSettings()
        {
            InitializeComponent();

            // Replaces the title set in the designer.
            this.Text = WindowTitles.Settings;
        }

        /// <summary>
        /// Every tree node's Tag holds one of these values; AfterSelect casts the Tag back to
        /// choose the editor, and each parent node shows the same editor as its first child.
        /// </summary>
        public enum TreeNodes
        {
            HARDWARE,
            CREDITCARD_DEVICES,
            CHECK_DEVICES,
            DATA_EXTENSIONS,
            REGISTER,
            MYPLUGINS,
            GETPLUGINS,
            QUICK_TRANSACTION,
            GATEWAY_ACCOUNTS
        }

        /// <summary>
        /// Set to true by OK only when a device assembly path changed; the caller reads it after
        /// the dialog closes.
        /// </summary>
        public bool Restart { get; set; }

        public Image HelpImage { get; set; }

        public Settings Settings { get; set; }

        public VanRequest_v1.CytaNixModuleType CytaNixModule { get; set; }

        public VanResponse_v1.CytaNixModuleFeeatureType[] ModuleFeatures { get; set; }

        public IEventLog Log { get; set; }

        public DataSet PluginManifest { get; set; }

        public CytaNixPublisher Publishing { get; set; }

        /// <summary>
        /// True when ModuleFeatures holds at least one entry with FeatureID 1 and Active set to
        /// true; an empty array gives false. The query enumerates ModuleFeatures directly, so it
        /// must be non-null before this is read.
        /// </summary>
        public bool HasVirtualCheck
        {
            get
            {
                IEnumerable<VanResponse_v1.CytaNixModuleFeeatureType> result =
                    from p in this.ModuleFeatures
                    where
                        p.FeatureID == 1
                        && p.Active == true
                    select p;

                return result.ToArray<VanResponse_v1.CytaNixModuleFeeatureType>().Length > 0;
            }
        }

        /// <summary>
        /// Same test as HasVirtualCheck, for FeatureID 4.
        /// </summary>
        public bool HasDataExchange
        {
            get
            {
                IEnumerable<VanResponse_v1.CytaNixModuleFeeatureType> result =
                    from p in this.ModuleFeatures
                    where
                        p.FeatureID == 4
                        && p.Active == true
                    select p;

                return result.ToArray<VanResponse_v1.CytaNixModuleFeeatureType>().Length > 0;
            }
        }

        /// <summary>
        /// Same test, for FeatureID 5; Load uses it to decide whether the quick transaction branch
        /// appears.
        /// </summary>
        public bool HasQuickTransaction
        {
            get
            {
                IEnumerable<VanResponse_v1.CytaNixModuleFeeatureType> result =
                    from p in this.ModuleFeatures
                    where
                        p.FeatureID == 5
                        && p.Active == true
                    select p;

                return result.ToArray<VanResponse_v1.CytaNixModuleFeeatureType>().Length > 0;
            }
        }

        void frmSettings_Load(object sender, EventArgs e)
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            // The icon is read from a resource embedded in this assembly under that exact name.
            this.Icon = new Icon(asm.GetManifestResourceStream("SettingsCtrlCL.images.SPSNet32.ico"));

            this.pbHelp.Image = this.HelpImage;

            this.btnOk.Text = Buttons.OK;
            this.btnCancel.Text = Buttons.Cancel;

            //Hardware
            TreeNode tn = CreateTreeNode(TreeViewItems.Hardware, TreeNodes.HARDWARE);
            this.treeView1.Nodes.Add(tn);

            TreeNode ccDevices = CreateTreeNode(TreeViewItems.CreditCardDevices, TreeNodes.CREDITCARD_DEVICES);
            tn.Nodes.Add(ccDevices);
            if (HasVirtualCheck)
                tn.Nodes.Add(CreateTreeNode(TreeViewItems.CheckDevices, TreeNodes.CHECK_DEVICES));
            // Selecting a node here raises AfterSelect, so the credit card editor is created and
            // shown as soon as the form loads.
            treeView1.SelectedNode = ccDevices;

            //DataExtensions
            _dataExtensions = CreateTreeNode(TreeViewItems.DataExtensions, TreeNodes.DATA_EXTENSIONS);
            this.treeView1.Nodes.Add(_dataExtensions);

            // The Register node is always added; the two plugin nodes need a non-empty access
            // token here or are added later when registration completes.
            TreeNode pnRegister = CreateTreeNode(TreeViewItems.Register, TreeNodes.REGISTER);
            _dataExtensions.Nodes.Add(pnRegister);

            if (Settings.AccessToken != null
                && Settings.AccessToken.Length > 0)
            {
                TreeNode pn = CreateTreeNode(TreeViewItems.GetPlugins, TreeNodes.GETPLUGINS);
                _dataExtensions.Nodes.Add(pn);

                // The variable is reused for the My Plugins node; the Register node has already
                // been added.
                pnRegister = CreateTreeNode(TreeViewItems.PlugIns, TreeNodes.MYPLUGINS);
                _dataExtensions.Nodes.Add(pnRegister);
            }

            //QuickTransaction
            if (HasQuickTransaction)
            {
                TreeNode qt = CreateTreeNode(TreeViewItems.QuickTransaction, TreeNodes.QUICK_TRANSACTION);
                this.treeView1.Nodes.Add(qt);

                qt.Nodes.Add(CreateTreeNode(TreeViewItems.GatewayAccounts, TreeNodes.GATEWAY_ACCOUNTS));
            }

            // Snapshot for the restart check in btnOk_Click.
            _creditCardDevicePath = Settings.CreditCardDeviceAssemblyPath;
            _checkDevicePath = Settings.CheckDeviceAssemblyPath;
        }

        /// <summary>
        /// Text is also used as Name, so both Nodes.Find and HasChildTreeNode can locate a node by
        /// its displayed label.
        /// </summary>
        TreeNode CreateTreeNode(string text, Object tag)
        {
            return new TreeNode() { Text = text, Tag = tag, Name = text };
        }

        /// <summary>
        /// Parent and child share an editor (Hardware/CreditCard, DataExtensions/Register,
        /// QuickTransaction/GatewayAccounts). The panel is cleared first so that one editor is
        /// docked at a time; Clear only detaches controls, and the fields keep the instances.
        /// </summary>
        void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            switch ((TreeNodes)e.Node.Tag)
            {
                case TreeNodes.HARDWARE:
                case TreeNodes.CREDITCARD_DEVICES:
                    this.pnlSettings.Controls.Clear();
                    if (_creditCardDevices == null)
                    {
                        _creditCardDevices = new CreditCardCtrlCL.CreditCardDevicesCtrl();
                        _creditCardDevices.Dock = DockStyle.Fill;
                        // set device path
                        _creditCardDevices.DevicePath = AppDomain.CurrentDomain.BaseDirectory + @"Devices\CreditCard";
                        _creditCardDevices.Settings = this.Settings;
                    }
                    this.pnlSettings.Controls.Add(_creditCardDevices);
                    break;

                case TreeNodes.CHECK_DEVICES:
                    this.pnlSettings.Controls.Clear();
                    if (_virtualCheckDevices == null)
                    {
                        _virtualCheckDevices = new VirtualCheckCtrlCL.VirtualCheckDevicesCtrl();
                        _virtualCheckDevices.Dock = DockStyle.Fill;
                        // set device path
                        _virtualCheckDevices.DevicePath = AppDomain.CurrentDomain.BaseDirectory + @"Devices\Check";
                        _virtualCheckDevices.Settings = this.Settings;
                    }
                    this.pnlSettings.Controls.Add(_virtualCheckDevices);
                    break;

                case TreeNodes.DATA_EXTENSIONS:
                case TreeNodes.REGISTER:
                    this.pnlSettings.Controls.Clear();
                    if (_register == null)
                    {
                        _register = new RegisterCtrl();
                        _register.Dock = DockStyle.Fill;
                        _register.Settings = this.Settings;
                        _register.Publishing = this.Publishing;
                        _register.CytaNixModule = CytaNixModule;
                        _register.EventLog = Log;
                        // When registration finishes, the handler adds the plugin nodes.
                        _register.OnRegisterationComplete += new EventHandler(_register_OnRegisterationComplete);
                    }
                    this.pnlSettings.Controls.Add(_register);
                    break;

                case TreeNodes.MYPLUGINS:
                    this.pnlSettings.Controls.Clear();
                    if (_plugins == null)
                    {
                        _plugins = new PluginsCtrl();
                        _plugins.Dock = DockStyle.Fill;
                        _plugins.OnRemovingPlugin += new EventHandler(_plugins_OnRemovingPlugin);
                        _plugins.OnRemovingPluginComplete += new EventHandler(_plugins_OnRemovingPluginComplete);
                        _plugins.OnUpdatingPlugin += new EventHandler(_plugins_OnUpdatingPlugin);
                        _plugins.OnUpdatingPluginComplete += new EventHandler(_plugins_OnUpdatingPluginComplete);
                        // Plain string concatenation, so ApplicationPath needs a trailing
                        // separator for this to name a subfolder.
                        _plugins.ExtensionPath = this.Settings.ApplicationPath + "DataExtensions";
                        _plugins.Settings = this.Settings;
                        _plugins.Log = this.Log;
                        _plugins.Publishing = this.Publishing;
                    }

                    this.pnlSettings.Controls.Add(_plugins);
                    break;

                case TreeNodes.GETPLUGINS:
                    this.pnlSettings.Controls.Clear();
                    // Opening the library disposes the My Plugins editor and clears its field, so
                    // a later My Plugins selection or plugin install builds a new instance instead
                    // of reusing the old one.
                    if (_plugins != null)
                    {
                        _plugins.Dispose();
                        _plugins = null;
                    }

                    if (_pluginLibrary == null)
                    {
                        _pluginLibrary = new PluginLibraryCtrl();
                        _pluginLibrary.Dock = DockStyle.Fill;
                        _pluginLibrary.ExtensionPath = this.Settings.ApplicationPath + "DataExtensions";
                        _pluginLibrary.Log = this.Log;
                        _pluginLibrary.Settings = this.Settings;
                        _pluginLibrary.Publishing = this.Publishing;
                        _pluginLibrary.PluginInstalled += new EventHandler(_pluginLibrary_PluginInstalled);
                        // Library removals use the same handlers as My Plugins, so subscribers get
                        // one set of removal events from either editor.
                        _pluginLibrary.OnRemovingPlugin += new EventHandler(_plugins_OnRemovingPlugin);
                        _pluginLibrary.OnRemovingPluginComplete += new EventHandler(_plugins_OnRemovingPluginComplete);
                    }

                    this.pnlSettings.Controls.Add(_pluginLibrary);
                    break;

                case TreeNodes.QUICK_TRANSACTION:
                case TreeNodes.GATEWAY_ACCOUNTS:
                    this.pnlSettings.Controls.Clear();
                    if (_accounts == null)
                    {
                        _accounts = new ctrlGatewayAccounts();
                        _accounts.Dock = DockStyle.Fill;
                        _accounts.Settings = this.Settings;
                    }
                    this.pnlSettings.Controls.Add(_accounts);
                    break;
            }
        }

        /// <summary>
        /// The sender is cast to String, so PluginLibraryCtrl must raise PluginInstalled with the
        /// plugin name as sender. If needed, this builds the plugins editor with the same wiring as
        /// AfterSelect, switches to My Plugins and enables the new plugin there.
        /// </summary>
        void _pluginLibrary_PluginInstalled(object sender, EventArgs e)
        {
            if (_plugins == null)
            {
                _plugins = new PluginsCtrl();
                _plugins.Dock = DockStyle.Fill;
                _plugins.OnRemovingPlugin += new EventHandler(_plugins_OnRemovingPlugin);
                _plugins.OnRemovingPluginComplete += new EventHandler(_plugins_OnRemovingPluginComplete);
                _plugins.OnUpdatingPlugin += new EventHandler(_plugins_OnUpdatingPlugin);
                _plugins.OnUpdatingPluginComplete += new EventHandler(_plugins_OnUpdatingPluginComplete);
                _plugins.ExtensionPath = this.Settings.ApplicationPath + "DataExtensions";
                _plugins.Settings = this.Settings;
                _plugins.Log = this.Log;
                _plugins.Publishing = this.Publishing;
            }

            // _plugins is already set, so the AfterSelect raised here shows this instance rather
            // than creating another. Find with [0] needs a My Plugins node to exist, which the
            // access token or registration provides.
            treeView1.SelectedNode = treeView1.Nodes.Find(TreeViewItems.PlugIns, true)[0];
            _plugins.EnablePlugin((String)sender);
        }

        void _plugins_OnUpdatingPluginComplete(object sender, EventArgs e)
        {
            UpdatingPluginComplete();
        }

        void _plugins_OnUpdatingPlugin(object sender, EventArgs e)
        {
            UpdatingPlugin();
        }

        /// <summary>
        /// Settings are saved before the completion event is passed on.
        /// </summary>
        void _plugins_OnRemovingPluginComplete(object sender, EventArgs e)
        {
            this.Settings.Save();
            RemovingPluginComplete();
        }

        void _plugins_OnRemovingPlugin(object sender, EventArgs e)
        {
            RemovingPlugin();
        }

        /// <summary>
        /// Refreshes ModuleFeatures from the global copy, then adds each plugin node only if no
        /// child with that label exists, so repeated completions add no duplicates.
        /// </summary>
        void _register_OnRegisterationComplete(object sender, EventArgs e)
        {
            ModuleFeatures = GlobalVariables._moduleFeatures;
            if (!HasChildTreeNode(_dataExtensions, TreeViewItems.GetPlugins))
            {
                TreeNode pn = CreateTreeNode(TreeViewItems.GetPlugins, TreeNodes.GETPLUGINS);
                _dataExtensions.Nodes.Add(pn);
            }
            if (!HasChildTreeNode(_dataExtensions, TreeViewItems.PlugIns))
            {
                TreeNode pn = CreateTreeNode(TreeViewItems.PlugIns, TreeNodes.MYPLUGINS);
                _dataExtensions.Nodes.Add(pn);
            }
        }

        /// <summary>
        /// Checks direct children only, by exact Text match.
        /// </summary>
        bool HasChildTreeNode(TreeNode tn, String text)
        {
            foreach (TreeNode node in tn.Nodes)
                if (node.Text == text)
                    return true;

            return false;
        }

        /// <summary>
        /// Saves only editors that were created. For example, if only Register was opened, only the
        /// register editor and Settings are saved. The plugin manifest is copied out before the
        /// plugins editor saves.
        /// </summary>
        void btnOk_Click(object sender, EventArgs e)
        {
            if (_creditCardDevices != null)
                _creditCardDevices.Save();
            if (_virtualCheckDevices != null)
                _virtualCheckDevices.Save();
            if (_plugins != null)
            {
                this.PluginManifest = _plugins.PluginManifest;
                _plugins.Save();
            }
            if (_accounts != null)
                _accounts.Save();
            if (_register != null)
                _register.Save();

            // Runs after every editor's Save, so the shared Settings object handed to all of them
            // is saved last.
            this.Settings.Save();

            // For example, if the credit card path was "A" at Load and is now "B", the message is
            // shown and Restart becomes true.
            if (this.Settings.CheckDeviceAssemblyPath != this._checkDevicePath || this.Settings.CreditCardDeviceAssemblyPath != this._creditCardDevicePath)
            {
                MessageBox.Show(GlobalMessages.SettingsRestartRequired);
                this.Restart = true;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Cancel still copies the manifest and saves the plugins editor; the designer gives this
        /// button a Cancel DialogResult, so the dialog closes after this handler runs.
        /// </summary>
        void btnCancel_Click(object sender, EventArgs e)
        {
            if (_plugins != null)
            {
                this.PluginManifest = _plugins.PluginManifest;
                _plugins.Save();
            }
        }

        /// <summary>
        /// Opens the help page for the current UI culture name and the settings dialog. Any
        /// exception from starting the process is caught and ignored, so the dialog keeps running.
        /// </summary>
        void pbHelp_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start(String.Format("https://www.payments-help.example/install/help/default.aspx?language={0}&dialog={1}", Thread.CurrentThread.CurrentUICulture.Name, "settings"));
            }
            catch (Exception)
            {

            }
        }

        void pbHelp_MouseEnter(object sender, EventArgs e)
        {
            // Hand cursor while the pointer is over the help image; MouseLeave restores the
            // default.
            this.Cursor = Cursors.Hand;
        }

        void pbHelp_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// The public event forwards subscriptions to a private event that UpdatingPlugin raises;
        /// the other three events below follow the same pattern.
        /// </summary>
        public event EventHandler OnUpdatingPlugin
        {
            add { UpdatingPluginHandler += value; }
            remove { UpdatingPluginHandler -= value; }
        }

        private event EventHandler UpdatingPluginHandler;

        protected virtual void UpdatingPlugin()
        {
            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call cannot leave a null to invoke.
            EventHandler handler = UpdatingPluginHandler;
            if (handler != null)
            {
                // The sender is this form, not the plugins control that started the event.
                handler(this, new EventArgs());
            }
        }

        public event EventHandler OnUpdatingPluginComplete
        {
            add { UpdatingPluginCompleteHandler += value; }
            remove { UpdatingPluginCompleteHandler -= value; }
        }

        private event EventHandler UpdatingPluginCompleteHandler;

        protected virtual void UpdatingPluginComplete()
        {
            EventHandler handler = UpdatingPluginCompleteHandler;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        public event EventHandler OnRemovingPlugin
        {
            add { RemovingPluginHandler += value; }
            remove { RemovingPluginHandler -= value; }
        }

        private event EventHandler RemovingPluginHandler;

        protected virtual void RemovingPlugin()
        {
            // Raised when either the My Plugins editor or the library starts removing a plugin.
            EventHandler handler = RemovingPluginHandler;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        public event EventHandler OnRemovingPluginComplete
        {
            add { RemovingPluginCompleteHandler += value; }
            remove { RemovingPluginCompleteHandler -= value; }
        }

        private event EventHandler RemovingPluginCompleteHandler;

        /// <summary>
        /// Raised only after Settings has been saved by the removal-complete handler.
        /// </summary>
        protected virtual void RemovingPluginComplete()
        {
            EventHandler handler = RemovingPluginCompleteHandler;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }
}
