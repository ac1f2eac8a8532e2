/*
 * Forwards every IVirtualCheckDevice call and property to a device object that CreateInstance
 * loads from an assembly path. Because it derives from MarshalByRefObject, callers in another
 * application domain reach it by reference rather than receiving a copy. CreateInstance must run
 * before any other member, since each one reads _device.
 */
using System;
using CommonCL;

namespace VirtualCheckCtrlCL
{
    public class VirtualCheckDeviceProxy : MarshalByRefObject, IVirtualCheckDevice, IDeviceProxy
    {
        #region Variables Declaration
        /// <summary>
        /// Set only by CreateInstance; calling it again replaces the device it holds.
        /// </summary>
        private IVirtualCheckDevice _device;
        #endregion

        #region Contructor
        public VirtualCheckDeviceProxy()
		{

        }
        #endregion

        #region Public methods
        public void CreateInstance(string assembly)
        {
            var loader = new DeviceLoader<IVirtualCheckDevice>(assembly);
            _device = loader.CreateObject();
        }

        public int BeforeCaptureData(string args)
        {
            return _device.BeforeCaptureData(args);
        }

        public int CaptureData(string args)
        {
            return _device.CaptureData(args);
        }

        public int AfterCaptureData(ref string args)
        {
            return _device.AfterCaptureData(ref args);
        }

        public string DeviceID
        {
            get { return _device.DeviceID; }
        }

        public string DeviceName
        {
            get { return _device.DeviceName; }
        }

        public string Data
        {
            get { return _device.Data; }
        }

        public string RoutingNumber
        {
            get { return _device.RoutingNumber; }
        }

        public string AccountNumber
        {
            get { return _device.AccountNumber; }
        }

        public string Message
        {
            get { return _device.Message; }
        }

        public string LogData
        {
            get { return _device.LogData; }
        }

        public bool EnableLogging
        {
            set { _device.EnableLogging = value; }
        }
        #endregion
    }
}
