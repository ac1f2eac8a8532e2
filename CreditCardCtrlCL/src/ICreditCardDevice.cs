/*
 * Declares the members a credit card device implementation exposes: connecting, capturing in three
 * steps, cancelling, and read-only card fields.
 */
using System;
using CommonCL;
using CommonCtrl;

namespace CreditCardCtrlCL
{
    public interface ICreditCardDevice
    {
        int BeforeCaptureData(String args);
        int CaptureData(String args);
        /// <summary>
        /// Passed by ref, so the implementation can replace the caller's string.
        /// </summary>
        int AfterCaptureData(ref String args);
        int Cancel();
        int Connect();
        int Disconnect();

        string DeviceID { get; }
        string DeviceName { get; }
        string Data { get; }
        string ExpirationDate { get; }
        string CardNumber { get; }
        string CardholderName { get; }
        string Message { get; }

        /// <summary>
        /// Write-only: callers can assign a log but cannot read it back through this interface.
        /// </summary>
        IEventLog EventLog { set; }
    }
}
