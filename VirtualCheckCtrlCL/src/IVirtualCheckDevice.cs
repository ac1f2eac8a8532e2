using System;

namespace VirtualCheckCtrlCL
{
    /// <summary>
    /// Contract for check scanner devices; callers prepare and capture a read through it, and each
    /// operation returns an int status code.
    /// </summary>
    public interface IVirtualCheckDevice
    {
        int BeforeCaptureData(string args);
        int CaptureData(string args);
        int AfterCaptureData(ref string args);

        string DeviceID { get; }
        string DeviceName { get; }
        string Data { get; }
        string RoutingNumber { get; }
        string AccountNumber { get; }
        string Message { get; }
        string LogData { get; }

        bool EnableLogging { set; }
    }
}
