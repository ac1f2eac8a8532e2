/*
 * Shows each data extension installed as a subfolder of ExtensionPath as a ctrlPlugin tile, and
 * keeps each one's state in an "<id>.SETTINGS" file in the application base directory. On load,
 * every folder becomes a tile carrying its setting and the shared Settings, Log and Publishing
 * objects, so those properties must be set before the control loads. Tile events are relayed as
 * Updating and Removing pairs, and a removal also deletes the folder and settings file.
 * PluginManifest and Save read back whatever tiles are in the panel at that moment.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonCL;
using PublisherCL;

namespace SettingsCtrlCL
{
    /// <summary>
    /// My plug-ins: one tile per data extension installed under ExtensionPath, one folder per id.
    /// </summary>
    public partial class PluginsCtrl : UserControl
    {
        public PluginsCtrl()
        {
            InitializeComponent();
        }

        public string ExtensionPath { get; set; }

        public Settings Settings { get; set; }

        public IEventLog Log { get; set; }

        public CytaNixPublisher Publishing { get; set; }

        public event EventHandler OnRemovingPlugin;
        public event EventHandler OnRemovingPluginComplete;
        public event EventHandler OnUpdatingPlugin;
        public event EventHandler OnUpdatingPluginComplete;

        /// <summary>
        /// The setting of an installed data extension: read from "&lt;base dir&gt;&lt;id&gt;.SETTINGS"
        /// when present, else a new one naming the first DLL of its folder; null when the data
        /// extension is not installed.
        /// </summary>
        internal static DataExtensionSetting InstalledSetting(string extensionPath, string id)
        {
            string folder = string.Format("{0}\\{1}", extensionPath, id);
            if (!Directory.Exists(folder))
            {
                return null;
            }

            string file = AppDomain.CurrentDomain.BaseDirectory + id + ".SETTINGS";
            if (File.Exists(file))
            {
                return Serializer<DataExtensionSetting>.FromString(File.ReadAllText(file));
            }

            // Sorting makes the chosen DLL independent of file-system order. With no DLL, dll is
            // null, string.Format writes it as empty, and Path ends in a backslash.
            string dll = Directory.GetFiles(folder, "*.dll").OrderBy(f => f).Select(Path.GetFileName).FirstOrDefault();
            return new DataExtensionSetting { Id = id, Path = string.Format("DataExtensions\\{0}\\{1}", id, dll) };
        }

        private void PluginsCtrl_Load(object sender, EventArgs e)
        {
            // With no extension folder, the control shows no tiles, so PluginManifest is empty and
            // Save writes nothing.
            if (!Directory.Exists(ExtensionPath))
            {
                return;
            }

            // Sorting the full paths puts the tiles in alphabetical order of id.
            foreach (string folder in Directory.GetDirectories(ExtensionPath).OrderBy(f => f))
            {
                string id = Path.GetFileName(folder);
                // The folder was just listed, so InstalledSetting finds it and returns a setting
                // rather than null.
                DataExtensionSetting setting = InstalledSetting(ExtensionPath, id);
                ctrlPlugin tile = new ctrlPlugin();
                // Name is set to the folder id, so EnablePlugin matches these tiles by their
                // folder name.
                tile.DataExtensionInformation = new PluginLibraryCtrl.DataExtensionInformation { Id = id, Name = id };
                tile.DataExtensionSetting = setting;
                tile.Enabled = setting.Enabled;
                tile.Settings = setting.Settings;
                tile.Publishing = Publishing;
                tile.ExtensionPath = ExtensionPath;
                tile.CytaNixSettings = Settings;
                tile.Log = Log;
                tile.Configured += new EventHandler(tile_Configured);
                tile.OnRemovingPlugin += new ctrlPlugin.RemovingPluginHandler(tile_OnRemovingPlugin);
                flowLayoutPanel1.Controls.Add(tile);
            }
        }

        private ctrlPlugin[] Tiles
        {
            // The tiles are copied into an array, so callers can remove a tile from the panel
            // while looping over the result.
            get { return flowLayoutPanel1.Controls.OfType<ctrlPlugin>().ToArray(); }
        }

        void tile_Configured(object sender, EventArgs e)
        {
            // Both events fire back to back, pass the tile's event args through, and name this
            // control as the sender instead of the tile.
            if (OnUpdatingPlugin != null)
            {
                OnUpdatingPlugin(this, e);
            }
            if (OnUpdatingPluginComplete != null)
            {
                OnUpdatingPluginComplete(this, e);
            }
        }

        /// <summary>
        /// The tile has left publishing; its folder and settings file go with it.
        /// </summary>
        void tile_OnRemovingPlugin(object sender, ctrlPlugin.RemovingPluginEventArgs a)
        {
            // OnRemovingPlugin fires while the tile and its files still exist.
            // OnRemovingPluginComplete fires only after both are gone.
            if (OnRemovingPlugin != null)
            {
                OnRemovingPlugin(this, EventArgs.Empty);
            }

            flowLayoutPanel1.Controls.Remove((ctrlPlugin)sender);
            // If deleting the folder throws, the exception leaves this handler and
            // OnRemovingPluginComplete is not raised.
            Uninstall(ExtensionPath, a.Id);

            if (OnRemovingPluginComplete != null)
            {
                OnRemovingPluginComplete(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Deletes the data extension's folder and its settings file.
        /// </summary>
        internal static void Uninstall(string extensionPath, string id)
        {
            // The recursive delete removes everything under the id's folder. File.Delete does
            // nothing when there is no settings file.
            Directory.Delete(string.Format("{0}\\{1}", extensionPath, id), true);
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + id + ".SETTINGS");
        }

        /// <summary>
        /// Enables and configures the installed plug-in of that name.
        /// </summary>
        public void EnablePlugin(string name)
        {
            // Every tile with that name is enabled, and none when nothing matches.
            foreach (ctrlPlugin tile in Tiles.Where(t => t.DataExtensionInformation.Name == name))
            {
                tile.EnablePlugin();
            }
        }

        /// <summary>
        /// The installed plug-ins: table DataExtension with Id, Name, Path, Enabled and Settings.
        /// </summary>
        public DataSet PluginManifest
        {
            get
            {
                DataSet manifest = new DataSet("PluginManifest");
                DataTable table = manifest.Tables.Add("DataExtension");
                table.Columns.Add("Id");
                table.Columns.Add("Name");
                table.Columns.Add("Path");
                // Enabled is the only typed column; the others hold strings.
                table.Columns.Add("Enabled", typeof(bool));
                table.Columns.Add("Settings");
                foreach (ctrlPlugin tile in Tiles)
                {
                    // Enabled and Settings come from the tile's current state, so changes not yet
                    // saved appear here.
                    table.Rows.Add(tile.DataExtensionSetting.Id, tile.DataExtensionInformation.Name, tile.DataExtensionSetting.Path, tile.Enabled, tile.Settings);
                }
                return manifest;
            }
        }

        /// <summary>
        /// Keeps each plug-in's state in its settings file.
        /// </summary>
        public void Save()
        {
            foreach (ctrlPlugin tile in Tiles)
            {
                // The tile's current state is copied into its setting before serializing, so the
                // file matches what is on screen. A tile whose setting was made up from its DLL
                // gets its first settings file here, and existing files are overwritten.
                tile.DataExtensionSetting.Enabled = tile.Enabled;
                tile.DataExtensionSetting.Settings = tile.Settings;
                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + tile.DataExtensionSetting.Id + ".SETTINGS", Serializer<DataExtensionSetting>.ToString(tile.DataExtensionSetting));
            }
        }
    }
}
