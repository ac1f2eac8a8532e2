using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using CommonCL;

namespace CreditCardCtrlCL
{
    /// <summary>
    /// Settings page that lists the card readers found one folder below DevicePath and saves the
    /// checked one in Settings.CreditCardDeviceAssemblyPath.
    /// </summary>
    public partial class CreditCardDevicesCtrl : UserControl, ISettings
    {
        public string DevicePath { get; set; }

        public Settings Settings { get; set; }

        // The DLL path of each listed reader, by device name.
        private Dictionary<string, string> _devices;

        public CreditCardDevicesCtrl()
        {
            InitializeComponent();
        }

        private void CreditCardDevicesCtrl_Load(object sender, EventArgs e)
        {
            if (!Directory.Exists(DevicePath))
            {
                Directory.CreateDirectory(DevicePath);
            }

            _devices = new Dictionary<string, string>();

            foreach (string dir in Directory.GetDirectories(DevicePath))
            {
                foreach (string file in Directory.GetFiles(dir, "*.dll"))
                {
                    // Any file that fails to load or create a reader is skipped without notice.
                    try
                    {
                        ICreditCardDevice device = new DeviceLoader().CreateObject(file);
                        if (device != null && !_devices.ContainsKey(device.DeviceName))
                        {
                            clbDevices.Items.Add(device.DeviceName);
                            _devices.Add(device.DeviceName, file);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            for (int i = 0; i < clbDevices.Items.Count; i++)
            {
                if (Settings.CreditCardDeviceAssemblyPath != null && RelativePath(_devices[(string)clbDevices.Items[i]]) == Settings.CreditCardDeviceAssemblyPath.ToLower())
                {
                    clbDevices.SetItemCheckState(i, CheckState.Checked);
                }
            }
        }

        /// <summary>
        /// Saves the checked reader; with none checked, the path is "".
        /// </summary>
        public void Save()
        {
            Settings.CreditCardDeviceAssemblyPath = "";

            foreach (object item in clbDevices.CheckedItems)
            {
                Settings.CreditCardDeviceAssemblyPath = RelativePath(_devices[(string)item]);
            }
        }

        /// <summary>
        /// Stored lower-case and relative to the application base directory, as for check devices.
        /// </summary>
        private static string RelativePath(string file)
        {
            return file.ToLower().Replace(AppDomain.CurrentDomain.BaseDirectory.ToLower(), "");
        }

        /// <summary>
        /// Unchecks every other item, so at most one reader stays checked.
        /// </summary>
        private void clbDevices_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            for (int i = 0; i < clbDevices.Items.Count; i++)
            {
                if (i != e.Index)
                {
                    clbDevices.SetItemCheckState(i, CheckState.Unchecked);
                }
            }
        }
    }
}
