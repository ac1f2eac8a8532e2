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
        /// Raised with the installed plug-in's name as sender.
        /// </summary>
        public event EventHandler PluginInstalled;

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

            foreach (DataRow row in list.Tables["DataExtension"].Rows)
            {
                ctrlPlugin tile = new ctrlPlugin();
                tile.DataExtensionInformation = new DataExtensionInformation { Id = (string)row["Id"], Name = (string)row["Name"] };
                tile.DataExtensionSetting = PluginsCtrl.InstalledSetting(ExtensionPath, tile.DataExtensionInformation.Id);
                tile.Enabled = tile.DataExtensionSetting != null && tile.DataExtensionSetting.Enabled;
                tile.Publishing = Publishing;
                tile.ExtensionPath = ExtensionPath;
                tile.CytaNixSettings = Settings;
                tile.Log = Log;
                tile.Installed += new EventHandler(tile_Installed);
                flowLayoutPanel1.Controls.Add(tile);
            }
        }

        void tile_Installed(object sender, EventArgs e)
        {
            if (PluginInstalled != null)
            {
                PluginInstalled(((ctrlPlugin)sender).DataExtensionInformation.Name, e);
            }
        }
    }
}
