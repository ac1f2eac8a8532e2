/*
 * Captures a card swipe from a reader that types its track data as keystrokes, by showing a modal
 * entry form and parsing the text it returns. Only CaptureData does real work: it opens
 * frmKeyboardCardSwipe, takes the typed text, hands it to TrackData.TryParse and copies name,
 * number and expiration date into fields read through the properties. The EventLog setter must be
 * called before CaptureData, which writes to the log with no null check. Connect, Disconnect,
 * Cancel and the before/after hooks do nothing and return 0.
 */
using System.Windows.Forms;
using System.Diagnostics;
using CommonCL;
using CreditCardCtrlCL;

namespace GenericKeyboardSwipeReaderCL
{
    public class GenericKeyboardSwipeReader : ICreditCardDevice
    {
        /// <summary>
        /// Set only when a swipe fails and never cleared, so after a success it can still hold the
        /// text from an earlier failure.
        /// </summary>
        string _message;
        string _data;
        string _cardnumber;
        bool _logging;
        string _expdate;
        string _logdata;
        string _name;
        IEventLog _eventLog;

        public GenericKeyboardSwipeReader()
        {
            
        }

        public string DeviceID
        {
            get { return "1"; }
        }

        public string DeviceName
        {
            get { return GlobalMessages.DeviceName; }
        }

        /// <summary>
        /// Raw text typed by the reader, kept even when parsing fails.
        /// </summary>
        public string Data
        {
            get { return _data; }
        }

        public string CardNumber
        {
            get { return _cardnumber; }
        }

        public string ExpirationDate
        {
            get { return _expdate; }
        }

        public string CardholderName
        {
            get { return _name; }
        }

        public string Message
        {
            get { return _message; }
        }

        public int BeforeCaptureData(string args)
        {
            return 0;
        }

        public int AfterCaptureData(ref string args)
        {
            return 0;
        }

        public int CaptureData(string args)
        {
            // Result codes are 0 for a parsed swipe, 1 for a user cancel and 2 for an invalid
            // swipe or an unexpected dialog result.
            int result = 1;
            _eventLog.WriteEntry("Prompting for swipe");

            using (frmKeyboardCardSwipe frm = new frmKeyboardCardSwipe())
            {
                switch (frm.ShowDialog())
                {
                case DialogResult.OK:
                    _data = frm.KeyboardData;
                    // A null KeyboardData gets the same invalid-swipe handling as text that fails
                    // to parse.
                    if (_data != null)
                    {
                        _eventLog.WriteEntry("Parsing track data");
                        TrackData td;
                        // If parsing fails, the name, number and date fields keep whatever an
                        // earlier capture stored in them.
                        if (TrackData.TryParse(_data, out td))
                        {
                            _name = td.Name;
                            _cardnumber = td.CardNumber;
                            _expdate = td.ExpirationDate;
                            result = 0;
                            _eventLog.WriteEntry("Parsed track data");
                        }
                        else
                        {
                            _message = GlobalMessages.InvalidSwipe;
                            result = 2;
                            _eventLog.WriteEntry("Invalid swipe");
                        }
                    }
                    else
                    {
                        _message = GlobalMessages.InvalidSwipe;
                        result = 2;
                        _eventLog.WriteEntry("Invalid swipe");
                    }

                    break;
                case DialogResult.Cancel:
                    _eventLog.WriteEntry("User canceled swipe");
                    result = 1;
                    break;
                // Any dialog result other than OK or Cancel returns 2 rather than the cancel code
                // 1, even though it logs a cancel.
                default:
                    _eventLog.WriteEntry("User canceled swipe");
                    result = 2;
                    break;
                }
            }

            return result;
        }

        public int Cancel()
        {
            return 0;
        }

        public int Connect()
        {
            return 0;
        }

        public int Disconnect()
        {
            return 0;
        }

        public IEventLog EventLog
        {
            set { _eventLog = value; }
        }
    }
}
