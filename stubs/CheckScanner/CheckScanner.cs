// Stand-in for a check scanner's driver DLL (a device that reads the MICR line of a check). The
// "check in the feeder" is a text file named by the environment variable CHECK_SCANNER_FEEDER,
// holding the MICR line with T for the transit symbol and U for the on-us symbol, for example
//   T011000015T 1234567890U 1001        (routing, account, check number)
//   U001001U T011000015T 1234567890U    (check number first, as on business checks)
using System;
using System.IO;
using System.Text.RegularExpressions;
using VirtualCheckCtrlCL;

namespace CheckScanner
{
    public class CheckScannerDevice : IVirtualCheckDevice
    {
        static readonly Regex Micr = new Regex(
            @"^\s*(?:U(?<check>\d+)U\s*)?T(?<routing>\d{9})T\s*(?<account>\d[\d\- ]*?)\s*U\s*(?<check>\d+)?\s*$");

        string _data;
        string _routingNumber;
        string _accountNumber;
        string _message;
        string _logData = "";
        bool _logging;

        public int BeforeCaptureData(string args)
        {
            return 0;
        }

        /// <summary>
        /// Reads the check in the feeder: 0 when its MICR line parses, 2 with Message when there is
        /// no check or the line does not parse.
        /// </summary>
        public int CaptureData(string args)
        {
            string feeder = Environment.GetEnvironmentVariable("CHECK_SCANNER_FEEDER");
            if (string.IsNullOrEmpty(feeder) || !File.Exists(feeder))
            {
                _message = "There is no check in the scanner.";
                return 2;
            }

            _data = File.ReadAllText(feeder).Trim();
            Match line = Micr.Match(_data);
            if (!line.Success)
            {
                _message = "The check's MICR line could not be read.";
                return 2;
            }

            _routingNumber = line.Groups["routing"].Value;
            _accountNumber = line.Groups["account"].Value.Replace("-", "").Replace(" ", "");
            if (_logging)
            {
                _logData += string.Format("routing {0}, account {1}, check {2}{3}", _routingNumber, _accountNumber, line.Groups["check"].Value, Environment.NewLine);
            }
            return 0;
        }

        public int AfterCaptureData(ref string args)
        {
            return 0;
        }

        public string DeviceID
        {
            get { return "CS"; }
        }

        public string DeviceName
        {
            get { return "Check scanner"; }
        }

        public string Data
        {
            get { return _data; }
        }

        public string RoutingNumber
        {
            get { return _routingNumber; }
        }

        public string AccountNumber
        {
            get { return _accountNumber; }
        }

        public string Message
        {
            get { return _message; }
        }

        public string LogData
        {
            get { return _logData; }
        }

        public bool EnableLogging
        {
            set { _logging = value; }
        }
    }
}
