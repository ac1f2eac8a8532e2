/*
 * Lists the check-scanning devices found as DLLs one folder below DevicePath and saves the user's
 * choice into Settings. On load, each DLL that DeviceLoader can turn into an IVirtualCheckDevice
 * is added to the list box and recorded with its file path in _devices. The stored path is then
 * matched back to a device name to restore the checked item. The ItemCheck handler keeps at most
 * one device checked, and Save stores that device's path relative to the application folder
 * together with the auto-start flag. DevicePath and Settings must be set before the control loads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using CommonCL;

namespace VirtualCheckCtrlCL
{
    public partial class VirtualCheckDevicesCtrl : UserControl, ISettings
    {
        /// <summary>
        /// Links a loaded device to the DLL it came from, so a list box name can be turned back
        /// into a file path.
        /// </summary>
        public class VirtualCheckDevice
        {
            public IVirtualCheckDevice IDevice { get; set; }
            public string FilePath { get; set; }
        }

        #region Public Properties
        public string DevicePath { get; set; }

        public Settings Settings { get; set; }
        #endregion

        #region Variables Declaration
        private List<VirtualCheckDevice> _devices;
        #endregion

        #region Constructor
        public VirtualCheckDevicesCtrl()
        {
            InitializeComponent();
        }
        #endregion

        #region Private Methods
        private void VirtualCheckDevicesCtrl_Load(object sender, EventArgs e)
        {
            this.groupBox1.Text = FieldNames.AvailableDevices;
            this.ckbAutoStart.Text = FieldNames.AutoStartDevice;

            //scan for devices

            if (!Directory.Exists(DevicePath))
            {
                Directory.CreateDirectory(DevicePath);
            }

            _devices = new List<VirtualCheckDevice>();

            // Only the direct subfolders are searched, and only DLLs sitting directly inside each
            // of them.
            string[] dirs = Directory.GetDirectories(DevicePath);

            foreach (string dir in dirs)
            {
                string[] files = Directory.GetFiles(dir, "*.dll");

                foreach (string file in files)
                {
                    // A DLL that fails to load or create a device is skipped, so one bad file does
                    // not stop the scan.
                    try
                    {
                        var loader = new DeviceLoader<IVirtualCheckDevice>(file);

                        var iObject = loader.CreateObject();
                        if (iObject != null)
                        {
                            VirtualCheckDevice device = new VirtualCheckDevice();

                            this.clbDevices.Items.Add(iObject.DeviceName);

                            device.IDevice = iObject;
                            device.FilePath = file;

                            _devices.Add(device);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

            }

      
            // The saved path is turned back into a device name, and the item with that name is
            // checked.
            if (Settings.CheckDeviceAssemblyPath != null)
            {
                CheckItem(GetDeviceName(Settings.CheckDeviceAssemblyPath));
            }

            this.ckbAutoStart.Checked = Settings.AutomaticallyStartCheckDevice;
        }

        public void Save()
        {
            // Starts from "" so that, when nothing is checked, the saved path ends up empty.
            Settings.CheckDeviceAssemblyPath = "";

            for (int i = 0; i < clbDevices.Items.Count; i++)
            {
                if (clbDevices.GetItemCheckState(i) == CheckState.Checked)

                {
                    Settings.CheckDeviceAssemblyPath = GetFilePath(clbDevices.GetItemText(clbDevices.Items[i]));
                    break;
                }
            }


            // Auto-start is saved as off when no device is chosen, whatever the check box shows.
            if (Settings.CheckDeviceAssemblyPath == "")
            {
                Settings.AutomaticallyStartCheckDevice = false;
            }
            else
            {
                Settings.AutomaticallyStartCheckDevice = this.ckbAutoStart.Checked;
            }
        }

        /// <summary>
        /// Any change to an item unchecks every other item, so the list acts like a single choice.
        /// </summary>
        private void clbDevices_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            for (int i = 0; i < clbDevices.Items.Count; i++ )
            {
                if (i != e.Index)
                {
                    this.clbDevices.SetItemCheckState(i, CheckState.Unchecked);
                }
            }
        }

        private string GetFilePath(string deviceName)
        {
            foreach (VirtualCheckDevice c in _devices)
            {
                if (c.IDevice.DeviceName == deviceName)
                {
                    // Lowercases the path and removes the application folder from it, for example
                    // base "c:\app\" and file "C:\App\Devices\Scan\Dev.dll" give
                    // "devices\scan\dev.dll".
                    return c.FilePath.ToLower().Replace(AppDomain.CurrentDomain.BaseDirectory.ToLower(), "");
                }
            }

            return "";
        }

        private string GetDeviceName(string filePath)
        {
            foreach (VirtualCheckDevice c in _devices)
            {
                // Compares without regard to case, using the same relative form that GetFilePath
                // saves.
                if (c.FilePath.ToLower().Replace(AppDomain.CurrentDomain.BaseDirectory.ToLower(), "") == filePath.ToLower())
                {
                    return c.IDevice.DeviceName;
                }
            }

            return "";
        }

        private void CheckItem(string deviceName)
        {
            for (int i = 0; i < clbDevices.Items.Count; i++)
            {
                if (clbDevices.GetItemText(clbDevices.Items[i]) == deviceName)
                {
                    // Only the first item with a matching name is checked.
                    this.clbDevices.SetItemCheckState(i, CheckState.Checked);
                    break;
                }
            }
        }

        #endregion


    }
}
