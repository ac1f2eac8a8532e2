using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Windows.Forms;
using CommonCL;
using PublisherCL;

namespace SettingsCtrlCL
{
    /// <summary>
    /// Get plug-ins: one tile per plug-in that the plug-in server offers.
    /// </summary>
    public partial class PluginLibraryCtrl : UserControl
    {
        /// <summary>
        /// A plug-in as the plug-in server lists it.
        /// </summary>
        public class DataExtensionInformation
        {
            public string Id { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// The plug-in server's base address: the application setting PluginServerUrl.
        /// </summary>
        internal static string PluginServerUrl
        {
            get { return ConfigurationManager.AppSettings["PluginServerUrl"] ?? "https://www.plugins.example"; }
        }

        public PluginLibraryCtrl()
        {
            InitializeComponent();
        }

        public string ExtensionPath { get; set; }

        public IEventLog Log { get; set; }

        public Settings Settings { get; set; }

        public CytaNixPublisher Publishing { get; set; }

        /// <summary>
        /// Raised with the installed plug-in's id as sender: My plug-ins names its tiles by id.
        /// </summary>
        public event EventHandler PluginInstalled;
        public event EventHandler OnRemovingPlugin;
        public event EventHandler OnRemovingPluginComplete;

        /// <summary>
        /// The server lists its plug-ins at {PluginServerUrl}/install/data extensions/list.xml, a
        /// DataSet whose table DataExtension has the columns Id and Name.
        /// </summary>
        private void PluginLibraryCtrl_Load(object sender, EventArgs e)
        {
            DataSet list = new DataSet();
            try
            {
                list.ReadXml(new StringReader(Http.Get(PluginServerUrl + "/install/data extensions/list.xml", 30000)));
            }
            catch (Exception ex)
            {
                Log.WriteEntry(string.Format("Unable to list plug-ins, <{0}>", ex.Message));
                lblStatus.Text = "The plug-in server could not be reached.";
                return;
            }

            // An empty list reads back with no DataExtension table.
            if (!list.Tables.Contains("DataExtension"))
            {
                return;
            }

            foreach (DataRow row in list.Tables["DataExtension"].Rows)
            {
                flowLayoutPanel1.Controls.Add(Tile(new DataExtensionInformation { Id = (string)row["Id"], Name = (string)row["Name"] }));
            }
        }

        ctrlPlugin Tile(DataExtensionInformation information)
        {
            ctrlPlugin tile = new ctrlPlugin();
            tile.DataExtensionInformation = information;
            tile.DataExtensionSetting = PluginsCtrl.InstalledSetting(ExtensionPath, tile.DataExtensionInformation.Id);
            tile.Enabled = tile.DataExtensionSetting != null && tile.DataExtensionSetting.Enabled;
            tile.Publishing = Publishing;
            tile.ExtensionPath = ExtensionPath;
            tile.CytaNixSettings = Settings;
            tile.Log = Log;
            tile.Installed += new EventHandler(tile_Installed);
            tile.OnRemovingPlugin += new ctrlPlugin.RemovingPluginHandler(tile_OnRemovingPlugin);
            return tile;
        }

        void tile_Installed(object sender, EventArgs e)
        {
            if (PluginInstalled != null)
            {
                PluginInstalled(((ctrlPlugin)sender).DataExtensionInformation.Id, e);
            }
        }

        /// <summary>
        /// The tile has left publishing; its folder and settings file go with it, as on My
        /// plug-ins, and a new tile offers the install again.
        /// </summary>
        void tile_OnRemovingPlugin(object sender, ctrlPlugin.RemovingPluginEventArgs a)
        {
            if (OnRemovingPlugin != null)
            {
                OnRemovingPlugin(this, EventArgs.Empty);
            }

            ctrlPlugin tile = (ctrlPlugin)sender;
            PluginsCtrl.Uninstall(ExtensionPath, a.Id);
            ctrlPlugin fresh = Tile(tile.DataExtensionInformation);
            flowLayoutPanel1.Controls.Add(fresh);
            flowLayoutPanel1.Controls.SetChildIndex(fresh, flowLayoutPanel1.Controls.GetChildIndex(tile));
            flowLayoutPanel1.Controls.Remove(tile);

            if (OnRemovingPluginComplete != null)
            {
                OnRemovingPluginComplete(this, EventArgs.Empty);
            }
        }
    }
}
