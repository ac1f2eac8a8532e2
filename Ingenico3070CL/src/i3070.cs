/*
 * Drives a card terminal through a native library to collect card data for a payment.
 * BeforeCaptureData connects, fetches session keys from the Van service and loads them into the
 * device, then waits for a swipe and confirms the amount. For cards whose service code marks them
 * as debit, it also collects an account type and a PIN block. CaptureData then appends a MAC and
 * key details to the captured track text, and AfterCaptureData checks the host's response MAC and
 * shows the result. Native callbacks store connection state and track data in static fields and
 * release the waiting caller through static AutoResetEvents. The three capture calls share
 * instance state such as the debit flag, amount, account type and PIN block, so they must run in
 * that order.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using CommonCL;
using SpsXmlCL.Client.Response_v1;
using CreditCardCtrlCL;

namespace Ingenico3070CL
{
    /// <summary>
    /// Implements ICreditCardDevice on top of the native entry points below. Connection state,
    /// session keys, key index, serial number and swipe data are static, so every instance shares
    /// one device connection and one key set.
    /// </summary>
    public class i3070 : ICreditCardDevice
    {
        #region Constants
        public const int CPX_LOGGER_OFF = 0;      // logger is off
        /// <summary>
        /// Connection states reported through the connection state callback and kept in
        /// _connectionState; only CPX_CONNECT_STATE_OK releases the wait in ConnectToDevice.
        /// </summary>
        public const int CPX_CONNECT_STATE_COM_PORT_CLOSED = -1;
        public const int CPX_CONNECT_STATE_OK = 0;
        public const int CPX_CONNECT_STATE_DISCONNECTED = 1;
        public const int CPX_CONNECT_STATE_PENDING = 2;
        public const int CPX_CONNECT_STATE_POWER_UP_DETECTED = 3;
        public const int CPX_STRING_SIZE_PIN_BLOCK = 17;     // *PIN block len(16)+1
        #endregion

        #region Delegates
        /// <summary>
        /// These signatures must match what the native library calls back with. The instances
        /// passed to it are held in static fields, because a delegate handed to native code stays
        /// valid only while managed code still references it.
        /// </summary>
        public delegate void ConnectionStateCallBack(int state);
        public delegate void MsrWithDispCallBack(int status, string track1, string track2, char keypressed);
        public delegate void PowerUpCallBack();
        #endregion

        #region Fields
        /// <summary>
        /// Set only by myConnectionStateCallback on an OK state. Being auto-reset, each Set
        /// releases one WaitOne and then the event closes again.
        /// </summary>
        private static AutoResetEvent _evtConnected = new AutoResetEvent(false);
        /// <summary>
        /// Set by myMSRCallBack after every swipe attempt, including failed reads, so a woken
        /// waiter must still check m_trackdata.
        /// </summary>
        private static AutoResetEvent _evtCardSwiped = new AutoResetEvent(false);
        /// <summary>
        /// Starts as disconnected so the first BeforeCaptureData call goes through ConnectToDevice;
        /// Disconnect puts it back to this value.
        /// </summary>
        private static int _connectionState = CPX_CONNECT_STATE_DISCONNECTED;
        /// <summary>
        /// Session PIN and MAC keys from GetSessionKeys, replaced in AfterCaptureData when the host
        /// reports a new key index; static, so they carry over between transactions and instances.
        /// </summary>
        private static string m_tpk = "";
        private static string m_tak = "";
        /// <summary>
        /// Key index last reported by the key service or host response; AfterCaptureData compares
        /// it as text with the EK value.
        /// </summary>
        private static int m_keyindex = 1;
        private static PowerUpCallBack _powerUpCallBack;
        private static ConnectionStateCallBack _connectionStateCallBack;
        private static MsrWithDispCallBack _msrCallBack;

        /// <summary>
        /// Separator placed before each debit field that CaptureData appends to _data.
        /// </summary>
        private const string pad = "|SAGE|";
        /// <summary>
        /// Fixed six-character value used both in the request MAC sequence and as the trace number
        /// in the response MAC sequence, so the two stay in step.
        /// </summary>
        private const string m_sequencenumber = "000001";
        string _message;
        string _data;
        string _cardnumber;
        string _name;
        string _expdate;
        IEventLog _eventLog;
        #endregion

        #region Properties
        /// <summary>
        /// Read from the device at the start of every BeforeCaptureData; passed to the key service,
        /// to key loading and to reversals.
        /// </summary>
        static string m_serialnumber;
        string m_pinblock;
        string m_macvalue;
        string m_amount;
        /// <summary>
        /// Filled by Van.GetCanadaDebitSessionKey through a ref argument and used as the leading
        /// part of the request MAC sequence.
        /// </summary>
        string m_macsequence;
        string m_accounttype;
        string m_transactioncode;
        /// <summary>
        /// True only when the track 2 service code is 120 or 220; it gates account selection, PIN
        /// entry and both MAC steps.
        /// </summary>
        bool m_debit;
        string m_languageid = "EN";
        string m_merchantid;
        string m_merchantkey;
        /// <summary>
        /// Static because the static MSR callback writes it; holds the track text in
        /// "%track1?;track2?" form, or empty after a failed read.
        /// </summary>
        static string m_trackdata;
        #endregion

        #region Dll Import
        /// <summary>
        /// The int-returning entry points are treated as succeeding only when they return 0; other
        /// codes are turned into text through cpxGetErrorString where the code reports them.
        /// </summary>
        [DllImport("IngenicoCPX", EntryPoint = "cpxLoadMasterSessionKey")]
        public static extern int cpxLoadMasterSessionKey(int keyIndicator, int keyType, string MSKey, string checkValue, string SK_SerNo, int overridevalue);

        [DllImport("IngenicoCPX", EntryPoint = "cpxAmountConfirmationWait")]
        public static extern int cpxAmountConfirmationWait(int lineNo, int amount, string prompt, ref char keypressed);

        [DllImport("IngenicoCPX", EntryPoint = "cpxGetSerialNumber")]
        public static extern int cpxGetSerialNumber(StringBuilder info);

        [DllImport("IngenicoCPX", EntryPoint = "cpxBeep")]
        public static extern int cpxBeep(int duration);

        /// <summary>
        /// The swipe result arrives later through cb; callers wait on _evtCardSwiped instead of
        /// using the return value.
        /// </summary>
        [DllImport("IngenicoCPX", EntryPoint = "cpxMsrWithDisplayHandlingReq")]
        public static extern int cpxMsrWithDisplayHandlingReq(int trackNo,
                                                              int timeout,
                                                              int funKeyActive,
                                                              int lines,
                                                              int lineNo,
                                                              string prompt1,
                                                              string prompt2,
                                                              string prompt3,
                                                              string prompt4,
                                                              MsrWithDispCallBack cb);

        [DllImport("IngenicoCPX", EntryPoint = "cpxDisplay")]
        public static extern int cpxDisplay(string message1,
                                            string message2,
                                            string message3,
                                            string message4);

        [DllImport("IngenicoCPX", EntryPoint = "cpxCancel")]
        public static extern int cpxCancel();

        [DllImport("IngenicoCPX", EntryPoint = "cpxClose")]
        public static extern void cpxClose();

        [DllImport("IngenicoCPX", EntryPoint = "cpxClearDisplay")]
        public static extern int cpxClearDisplay();

        [DllImport("IngenicoCPX", EntryPoint = "cpxSetPowerUpCallback")]
        public static extern void cpxSetPowerUpCallback(PowerUpCallBack powerUpCallback);

        [DllImport("IngenicoCPX", EntryPoint = "cpxSetConnectionStateCallback")]
        public static extern void cpxSetConnectionStateCallback(ConnectionStateCallBack connectionStateCallback);

        [DllImport("IngenicoCPX", EntryPoint = "cpxInit")]
        public static extern int cpxInit(string portName, string logFileName, int logLevel);

        /// <summary>
        /// The resulting PIN block is written into the pinBlock buffer.
        /// </summary>
        [DllImport("IngenicoCPX", EntryPoint = "cpxMSPinWithDisplayWait")]
        public static extern int cpxMSPinWithDisplayWait(int interDigitTimeout,
                                                        int pinEntryLineNo,
                                                        int keyIndicator,
                                                        string accountNo,
                                                        int keyLen,
                                                        string SK,
                                                        string checkValue,
                                                        string prompt,
                                                        int lines,
                                                        int promptLineNo,
                                                        int promptIndex,
                                                        string prompt1,
                                                        string prompt2,
                                                        string prompt3,
                                                        int totalTimeout,
                                                        StringBuilder pinBlock);

        [DllImport("IngenicoCPX", EntryPoint = "cpxFunctionKeyPromptWait")]
        public static extern int cpxFunctionKeyPromptWait(string message1,
                                                          string message2,
                                                          string message3,
                                                          string message4,
                                                          StringBuilder keypressed);

        [DllImport("IngenicoCPX", EntryPoint = "cpxMacCalculationAsciiVarMode")]
        public static extern int cpxMacCalculationAsciiVarMode(int keyIndicator,
                                                                    int keyLen,
                                                                    string sk,
                                                                    string checkValue,
                                                                    string data,
                                                                    StringBuilder inputResult);

        /// <summary>
        /// Returns a pointer to an ANSI string, read with Marshal.PtrToStringAnsi.
        /// </summary>
        [DllImport("IngenicoCPX", EntryPoint = "cpxGetErrorString")]
        public static extern IntPtr cpxGetErrorString(int errorNo);

        #endregion

        #region ICreditCardDevice
        public i3070()
        {

        }

        public string DeviceID
        {
            get
            {
                return "2";
            }
        }

        public string DeviceName
        {
            get
            {
                return GlobalMessages.DeviceName;
            }
        }

        /// <summary>
        /// Raw track text after BeforeCaptureData; for debit cards CaptureData extends it with the
        /// PIN block, MAC, serial number, key index and account type.
        /// </summary>
        public string Data
        {
            get
            {
                return _data;
            }
        }

        public string CardNumber
        {
            get
            {
                return _cardnumber;
            }
        }

        public string ExpirationDate
        {
            get
            {
                return _expdate;
            }
        }

        public string CardholderName
        {
            get
            {
                return _name;
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
        }

        /// <summary>
        /// Expects args as "amount|transactionCode|merchantId|merchantKey". It returns 0 when the
        /// card is read and any debit prompts are done. Other results are 1 for a bad amount or a
        /// cancel, 2 for connection or device errors, 3 for serial number, key or PIN failures, 4
        /// for a swipe timeout and 5 for unusable track data, with _message set for most failures.
        /// </summary>
        public int BeforeCaptureData(string args)
        {
            // Clears the per-transaction values so nothing from an earlier card or amount carries
            // into this one; the static track data and serial number are cleared too.
            m_trackdata = "";
            m_pinblock = "";
            m_macvalue = "";
            m_amount = "";
            m_serialnumber = "";
            m_macsequence = "";
            m_accounttype = "";
            m_transactioncode = "";
            m_debit = false;
            m_languageid = "EN";
            m_merchantid = "";
            m_merchantkey = "";
            _expdate = "";
            _cardnumber = "";

            int iStatus;

            // Fewer than four fields throws an IndexOutOfRangeException at the first missing
            // index; nothing here catches it.
            string[] ieargs = args.Split('|');

            m_amount = ieargs[0];                                                       //Amount
            m_transactioncode = ieargs[1];                                              //Transaction type

            // The amount is made into an integer by deleting the decimal point, so "12.50" becomes
            // 1250. The number of decimals in the text sets the scale, and non-numeric text throws
            // a FormatException.
            int amount = Convert.ToInt32(m_amount.Replace(".", ""));
            if (amount <= 0)
            {
                _message = GlobalMessages.AmountError;
                return 1;
            }

            // Connects only when the last reported state is not OK; an existing connection is
            // reset instead, which cancels any leftover request and shows the idle text.
            if (_connectionState != CPX_CONNECT_STATE_OK)
            {
                if (!ConnectToDevice())
                {
                    _message = GlobalMessages.ConnectionError;
                    return 2;
                }
            }
            else
            {
                ResetDevice();
            }

            m_merchantid = ieargs[2];                                                   //Credit Card Merchant Id
            m_merchantkey = ieargs[3];                                                  //Credit Card Merchant Password

            // The serial number has to come first, because both the key service and key loading
            // need it.
            if (!GetSerialNumber(ref m_serialnumber))
            {
                ResetDevice();
                _message = GlobalMessages.SerialNumber;
                return 3;
            }

            // GetSessionKeys updates the static m_tpk and m_tak, which LoadSessionKeys then pushes
            // to the device.
            if (!GetSessionKeys(m_merchantid, m_merchantkey, m_serialnumber))
            {
                ResetDevice();
                _message = GlobalMessages.PullSessionKeyError;
                return 3;
            }

            if (!LoadSessionKeys(m_tpk, m_tak, m_serialnumber))
            {
                ResetDevice();
                _message = GlobalMessages.LoadSessionKeyError;
                return 3;
            }

            Thread.Sleep(1000);

            cpxBeep(1);

            // The delegate is kept in a static field so it stays reachable while the native
            // library holds it for the pending swipe.
            _msrCallBack = new MsrWithDispCallBack(myMSRCallBack);
            AddLogEntry("Prompt for card swipe");
            // Requests a swipe with four display lines, showing text on the first and fourth; the
            // return value is not checked, because the outcome comes through myMSRCallBack.
            iStatus = cpxMsrWithDisplayHandlingReq(3,
                                                   15,
                                                   0,
                                                   4,
                                                   0,
                                                   "Welcome/Bonjour",
                                                   "",
                                                   "",
                                                   " Nova  Checkout",
                                                   _msrCallBack);

            // Waits up to 60000 ms. A timeout resets the device, which cancels the outstanding
            // swipe request, and returns 4.
            if (!_evtCardSwiped.WaitOne(60000))
            {
                AddLogEntry("Swipe timeout");
                ResetDevice();
                _message = GlobalMessages.CardSwipeError;
                return 4;
            }

            _data = m_trackdata;
            AddLogEntry("Captured data length: " + _data.Length.ToString());

            //check the received track data to make sure not invalid swipe
            TrackData track;
            // A failed read leaves m_trackdata empty, so it ends up here. Debit handling and the
            // checks below need track 2, so a card without it is rejected as well.
            if (!TrackData.TryParse(_data, out track) || track.Track2 == null)
            {
                AddLogEntry("Invalid capture data");
                _message = GlobalMessages.CardSwipeError;
                AddLogEntry(_message);
                ResetDevice();
                return 5;
            }

            // At least seven characters must follow '=' so that the service code can be read three
            // characters starting five after it. For "…=2512120…", '=' is followed by "2512" and
            // then the service code "120".
            if (track.Track2.IndexOf("=") + 8 > track.Track2.Length)
            {
                AddLogEntry("Invalid capture data");
                _message = GlobalMessages.CardSwipeError;
                AddLogEntry(_message);
                ResetDevice();
                return 5;
            }

            _name = track.Name;
            _cardnumber = track.CardNumber;
            _expdate = track.ExpirationDate;
            cpxBeep(1);

            // Reads the language from the last two track 2 characters and the service code from
            // just after the four characters that follow '='. A track 2 ending "=251212000001"
            // gives service code "120" and language "01", which is English.
            string languagechunk = track.Track2.Substring(track.Track2.Length - 2, 2);
            string servicecodechunk = track.Track2.Substring(track.Track2.IndexOf("=") + 5, 3);

            AddLogEntry("Language Chunk: " + languagechunk);
            AddLogEntry("Service Chunk: " + servicecodechunk);

            // Any language code other than 01 or 02 keeps the English default set at the top.
            switch (languagechunk)
            {
                case "01":
                    m_languageid = "EN";
                    break;
                case "02":
                    m_languageid = "FR-CA";
                    break;
                default:
                    break;
            }

            // Only service codes 120 and 220 select the debit path; every other card skips account
            // selection, PIN entry and MAC handling.
            switch (servicecodechunk)
            {
                case "120":
                case "220":
                    m_debit = true;
                    break;
                default:
                    m_debit = false;
                    break;
            }

            if (m_debit)
            {
                // For debit cards the incoming transaction code is replaced: 16 or 17 become 29,
                // and any other code becomes 27.
                switch (m_transactioncode)
                {
                    case "16":
                    case "17":
                        m_transactioncode = "29";
                        //Prompt Refund
                        AddLogEntry("Prompt refund");
                        cpxDisplay("Refund...", "", "", "");
                        break;
                    default:
                        //Prompt Purchase
                        AddLogEntry("Prompt purchase");
                        cpxDisplay("Purchase...", "", "", "");
                        m_transactioncode = "27";
                        break;
                }
            }

            Thread.Sleep(1000);

            char keypressed = ' ';

            cpxClearDisplay();

            AddLogEntry("Confirm amount...");
            // The amount goes to the device in the same integer form, for example 1250 for
            // "12.50"; the key the customer pressed comes back through keypressed.
            Int32 amtConfResult = cpxAmountConfirmationWait(1, amount, "OK?", ref keypressed);
            AddLogEntry("Key Pressed:" + keypressed.ToString());
            AddLogEntry("Result:" + amtConfResult.ToString());

            // 'D' and 'E' both cancel; 'F' and every other key go ahead. A non-zero device result
            // returns 2 with the library's error text, without resetting the device.
            if (amtConfResult == 0)
            {
                switch (keypressed)
                {
                    // user entered ok do nothing
                    case 'F':
                        break;
                    case 'D': // Cancel
                        UserCancelled();
                        return 1;
                    case 'E': // Clear
                        UserCancelled();
                        return 1;
                    default:
                        break; // user entered ok do nothing
                }
            }
            else
            {
                string errorMsg = Marshal.PtrToStringAnsi(cpxGetErrorString(amtConfResult));
                _message = errorMsg;
                AddLogEntry("Result Message:" + _message.ToString());
                AddLogEntry("Error Code:" + errorMsg.ToString());
                return 2;
            }

            cpxClearDisplay();

            try
            {
                if (m_debit)
                {
                    //Prompt for account
                    StringBuilder acctType = new System.Text.StringBuilder(1);
                    Boolean validEntry = true;

                    // Loops until A or B is pressed; other keys clear, beep twice and prompt
                    // again, while any non-zero device status ends the transaction with code 2.
                    while (validEntry == true)
                    {
                        AddLogEntry("Prompt account type...");
                        if (m_languageid == "FR-CA")
                            iStatus = cpxFunctionKeyPromptWait("Quel compte?", "", "", "", acctType);
                        else
                            iStatus = cpxFunctionKeyPromptWait("Select account", "", "", "", acctType);

                        AddLogEntry("Key Pressed: " + acctType.ToString());
                        AddLogEntry("Function Result Code: " + iStatus.ToString());

                        if (iStatus == 0)
                        {
                            // An empty key buffer makes Substring throw; the catch below turns
                            // that into code 2 with a device reset. A maps to "C" and B to "S";
                            // CaptureData later turns "C" into 1 and anything else into 2.
                            switch (acctType.ToString().Substring(0, 1).ToUpper())
                            {
                                case "A":
                                    m_accounttype = "C";
                                    validEntry = false;
                                    break;
                                case "B":
                                    m_accounttype = "S";
                                    validEntry = false;
                                    break;
                                case "D": //Cancel
                                    UserCancelled();
                                    return 1;
                                case "E":// Clear
                                    UserCancelled();
                                    return 1;
                                default:
                                    cpxClearDisplay();
                                    cpxBeep(2);
                                    validEntry = true;
                                    break;
                            }
                        }
                        else
                        {
                            cpxClearDisplay();
                            cpxBeep(2);
                            _message = Marshal.PtrToStringAnsi(cpxGetErrorString(iStatus));
                            return 2;
                        }
                    }

                    cpxClearDisplay();

                    //Pin Entry
                    int keyindicator = 255;
                    string prompt = "ENTER PIN AND OK";
                    if (m_languageid == "FR-CA")
                        prompt = "COMPOSEZ NIP +OK";
                    // Builds the 16-character account field used for the PIN block: drop the last
                    // digit, keep the rightmost 12 and left-pad to 16 with zeros.
                    // "4500123456789012" becomes "450012345678901", then "012345678901", then
                    // "0000012345678901". An empty card number throws here and is caught below.
                    string accnt = CardNumber;
                    accnt = accnt.Substring(0, accnt.Length - 1);
                    accnt = accnt.PadLeft(12, '0');
                    accnt = accnt.Substring(accnt.Length - 12, 12);
                    accnt = accnt.PadLeft(16, '0');
                    StringBuilder pinblock = new StringBuilder();

                    AddLogEntry("Prompt for Pin Entry...");
                    // Enters the PIN with no key or check value passed; the native call fills
                    // pinblock, which is kept even if the call fails.
                    iStatus = cpxMSPinWithDisplayWait(10, 4, 0, accnt, 0, null, null, "PIN=", 1, 1, keyindicator, prompt, null, null, 12, pinblock);

                    m_pinblock = pinblock.ToString();
                    AddLogEntry("Result: " + iStatus.ToString());

                    // Any non-zero PIN result is treated as a customer cancel and returns 3.
                    if (iStatus != 0)
                    {
                        UserCancelled();
                        return 3;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the debit prompts ends the transaction as a swipe error with
                // code 2 and a device reset.
                AddLogEntry("Error processing debit commands");
                AddLogEntry(ex.ToString());
                _message = GlobalMessages.CardSwipeError;
                ResetDevice();
                return 2;
            }

            // Leaves a wait message on screen in the card's language; it stays until
            // AfterCaptureData shows the host result.
            AddLogEntry("Prompt to wait...");
            cpxClearDisplay();
            if (m_languageid == "FR-CA")
                cpxDisplay("Un moment S.V.P.", "", "", "");
            else
                cpxDisplay("Please wait", "", "", "");

            return 0;
        }

        /// <summary>
        /// Takes the host response in args and shows its message on the device. For an approved
        /// debit response whose MAC does not match, it asks for a reversal and rewrites args as an
        /// error response. Returns 0, or 1 after an exception; the finally block always clears the
        /// track data and card number.
        /// </summary>
        public int AfterCaptureData(ref string args)
        {
            string message1 = "ERROR";
            string message2 = "";
            string message3 = "";
            string message4 = "";

            PaymentResponseType responseData = null;

            try
            {
                AddLogEntry("After Capture Data");
                AddLogEntry("Response Data Size: " + args.Length.ToString());

                // Only text starting with "<?xml" after leading whitespace, in any case, is
                // parsed; anything else leaves the display text as "ERROR".
                if (args.TrimStart().ToLower().StartsWith("<?xml"))
                {
                    responseData = PaymentResponseType.FromXml(args);
                }
                if (responseData != null)
                {
                    AddLogEntry("Valid XML Response");
                    // The response MAC is checked only for debit transactions whose response
                    // carries auxiliary data.
                    if (responseData.TransactionResponse.AuxiliaryData != null && m_debit)
                    {
                        AddLogEntry("Parsing Auxiliary Data");

                        bool macValid = false;
                        try
                        {
                            string rrn = "";
                            // The trace number is the fixed sequence number that CaptureData also
                            // put into the request MAC.
                            string traceno = m_sequencenumber;
                            string responsecode = responseData.Response.ResponseCode;
                            string eod = "";
                            string tpk = "";
                            string tak = "";
                            string ek = "";
                            string mac = "";
                            string key_index = m_keyindex.ToString();
                            // Values missing from the auxiliary data stay empty, and a missing EK
                            // keeps the current key index, so no key change is detected.
                            Dictionary<string, string> auxData = ParseAuxiliaryData(responseData.TransactionResponse.AuxiliaryData);
                            if (auxData.ContainsKey("MAC"))
                            {
                                mac = auxData["MAC"];
                            }
                            if (auxData.ContainsKey("RRN"))
                            {
                                rrn = auxData["RRN"];
                            }
                            if (auxData.ContainsKey("TN"))
                            {
                                eod = auxData["TN"];
                            }
                            if (auxData.ContainsKey("TPK"))
                            {
                                tpk = auxData["TPK"];
                            }
                            if (auxData.ContainsKey("TAK"))
                            {
                                tak = auxData["TAK"];
                            }
                            if (auxData.ContainsKey("EK"))
                            {
                                key_index = auxData["EK"];
                            }

                            // A different key index means the host issued new keys. They are
                            // loaded into the device and stored in the static fields, with the
                            // index parsed as an integer; non-numeric text throws and leaves
                            // macValid false.
                            if (key_index != m_keyindex.ToString())
                            {
                                AddLogEntry("Response indicates key index change");
                                LoadSessionKeys(tpk, tak, m_serialnumber);
                                m_tak = tak;
                                m_tpk = tpk;
                                m_keyindex = Convert.ToInt32(key_index);
                            }

                            AddLogEntry("Creating response MAC Sequence");
                            // Builds a fixed 60-character sequence from fields of 8, 6, 6, 8, 16
                            // and 16 characters. Each field is padded with spaces on the right and
                            // cut to width, so response code "00" becomes "00    ".
                            StringBuilder mactext = new System.Text.StringBuilder(51);
                            string responseMacSequence = "";
                            responseMacSequence += rrn.PadRight(8,' ').Substring(0, 8);
                            responseMacSequence += traceno.PadRight(6, ' ').Substring(0, 6);
                            responseMacSequence += responsecode.PadRight(6, ' ').Substring(0, 6);
                            responseMacSequence += eod.PadRight(8, ' ').Substring(0, 8);
                            responseMacSequence += tpk.PadRight(16, ' ').Substring(0, 16);
                            responseMacSequence += tak.PadRight(16, ' ').Substring(0, 16);
                            AddLogEntry("Creating MAC Value...");
                            // Uses key indicator 1, the slot LoadSessionKeys filled with the TAK,
                            // so the result depends on which keys were loaded last.
                            int iresult = cpxMacCalculationAsciiVarMode(1,
                                                                1,
                                                                         "1111111111111111",
                                                                         null,
                                                                         responseMacSequence,
                                                                         mactext);
                            AddLogEntry("Result: " + iresult.ToString());

                            AddLogEntry("Validating response MAC value");
                            // Requires an exact, case-sensitive match with the host's MAC; any
                            // exception above leaves macValid false.
                            macValid = mactext.ToString() == mac;
                        }
                        catch (Exception ex)
                        {
                            AddLogEntry("Error validating response MAC value");
                            AddLogEntry(ex.ToString());
                        }

                        // After a MAC mismatch only approved responses, with indicator "A", are
                        // changed. Declined responses pass through as they are.
                        if (!macValid)
                        {
                            AddLogEntry("Invalid response MAC value");
                            if (responseData.Response.ResponseIndicator == "A")
                            {
                                AddLogEntry("Reversing approved transaction...");
                                // ParseTrackData passes only the track 2 body. The response is
                                // rewritten below whatever the reversal call returns.
                                if (Van.CanadaDebitMacReversal(m_merchantid, m_merchantkey, ParseTrackData(m_trackdata), m_pinblock, m_keyindex.ToString(), m_accounttype, m_serialnumber, responseData.TransactionResponse.VANReference, m_amount))
                                {
                                    AddLogEntry("Transaction reversed");
                                }
                                // Replaces the approval with error code "499   " and indicator
                                // "E", then reserializes it into args so the caller sees the
                                // rejection.
                                responseData.Response.ResponseMessage = "INVALID HOST MAC";
                                responseData.Response.ResponseCode = "499   ";
                                responseData.Response.ResponseIndicator = "E";
                                args = responseData.ToXml();
                            }
                        }
                    }

                    // The displayed text is the host's message, or "INVALID HOST MAC" after a
                    // rewrite.
                    message1 = responseData.Response.ResponseMessage;
                }

                // display final message...
                AddLogEntry("Display transaction results");
                cpxBeep(1);
                cpxDisplay(message1, message2, message3, message4);
                // Keeps the result on screen for three seconds before going back to the idle text.
                Thread.Sleep(3000);
                ResetDevice();
            }
            catch (Exception ex)
            {
                AddLogEntry(ex.ToString());
                _message = ex.Message;
                ResetDevice();
                return 1;
            }
            finally
            {
                // Runs after success, failure or an exception alike, so track data and the card
                // number never survive past this call.
                m_trackdata = string.Empty;
                _cardnumber = string.Empty;
            }

            return 0;
        }

        /// <summary>
        /// Must follow a successful BeforeCaptureData, because it relies on m_debit, the amount,
        /// the account type, the PIN block and the MAC sequence set there. Credit cards leave _data
        /// as the raw track text. It always returns 0, even when the MAC call fails.
        /// </summary>
        public int CaptureData(string args)
        {
            AddLogEntry("CaptureData");

            if (m_debit)
            {
                AddLogEntry("Debit transaction");
                //build transaction mac sequencs
                int acctype = 1;
                if (m_accounttype == "C")
                {
                    acctype = 1;
                }
                else
                {
                    acctype = 2;
                }
                AddLogEntry("Creating MAC Sequence...");
                StringBuilder mactext = new StringBuilder(51);
                int iresult;
                // Field order and widths must match what the host uses to check the MAC. The
                // amount is the text from args left-padded with zeros, so "1250" becomes
                // "00001250"; PadLeft and PadRight never shorten longer values.
                string macsequence = m_macsequence//Transaction sequence from server
                                     + m_transactioncode                             //Transaction Type
                                     + this.CardNumber.PadRight(19, ' ')  //Card Number
                                     + m_amount.PadLeft(8, '0')                      //Transaction Amount
                                     + m_sequencenumber                              //Ingenico Transaction Sequence
                                     + acctype.ToString() //Determine the account type
                                     ;
                AddLogEntry("MAC Sequence Length: " + macsequence.Length.ToString());
                AddLogEntry("Calculating MAC...");
                iresult = cpxMacCalculationAsciiVarMode(1,
                                                        1,
                                                         "1111111111111111",
                                                         null,
                                                         macsequence,
                                                         mactext);
                m_macvalue = mactext.ToString();
                AddLogEntry("Result: " + iresult.ToString());

                AddLogEntry("Assemble debit capture data");
                // Order is track text, PIN block, MAC, serial number, key index and account type,
                // each preceded by the separator; whatever reads _data depends on this order.
                _data = _data
                        + pad + m_pinblock         //Pin Block
                        + pad + m_macvalue//Transaction Mac
                        + pad + m_serialnumber          //Device Serial Number
                        + pad + m_keyindex              //Key Index
                        + pad + m_accounttype;          //Account Type
            }

            return 0;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// EventLog must be assigned before any capture method runs, since every step logs through
        /// it.
        /// </summary>
        private void AddLogEntry(string message)
        {
            _eventLog.WriteEntry(message);
        }

        /// <summary>
        /// Registers both callbacks before cpxInit so no early state report is missed, and passes
        /// "AUTO" as the port name. It then waits up to 10000 ms for an OK state and closes the
        /// library on a timeout.
        /// </summary>
        private bool ConnectToDevice()
        {
            string COMport = "AUTO";
            _powerUpCallBack = new PowerUpCallBack(myPowerUpCallback);
            cpxSetPowerUpCallback(_powerUpCallBack);
            _connectionStateCallBack = new ConnectionStateCallBack(myConnectionStateCallback);
            cpxSetConnectionStateCallback(_connectionStateCallBack);
            //Initialize COM port
            AddLogEntry("Initialize COM port...");
            int iStatus = cpxInit(COMport, null, CPX_LOGGER_OFF);

            AddLogEntry("Result: " + iStatus.ToString());
            if (iStatus != 0)
            {
                return false;
            }

            if (!_evtConnected.WaitOne(10000))
            {
                AddLogEntry("Connection timeout");
                cpxClose();
                return false;
            }

            // Checks the state again because the callback may have reported another state after
            // signaling OK.
            if (_connectionState == CPX_CONNECT_STATE_OK)
            {
                AddLogEntry("Displying weclome message...");
                cpxDisplay("",
                            "",
                            "",
                            " Nova  Checkout");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Cancels whatever request is outstanding, such as a pending swipe, then clears the screen
        /// and shows the idle text; most failure paths call it.
        /// </summary>
        private void ResetDevice()
        {
            cpxCancel();
            cpxClearDisplay();
            cpxDisplay("",
                    "",
                    "",
                    " Nova  Checkout");
        }

        /// <summary>
        /// On failure serialNumber is left unchanged and false is returned.
        /// </summary>
        private bool GetSerialNumber(ref string serialNumber)
        {
            int iStatus;
            StringBuilder serialno = new StringBuilder();

            AddLogEntry("Reading serial number...");
            iStatus = cpxGetSerialNumber(serialno);

            AddLogEntry("Result: " + iStatus.ToString());

            if (iStatus != 0)
            {
                return false;
            }

            serialNumber = serialno.ToString();

            return true;
        }

        /// <summary>
        /// Van.GetCanadaDebitSessionKey fills the PIN key, MAC key, MAC sequence and key index
        /// through ref arguments. Changes are logged before the static fields are overwritten, with
        /// key lengths logged rather than values. A non-numeric key index throws and is not caught
        /// here.
        /// </summary>
        private bool GetSessionKeys(string merchantId,String merchantKey, String serialNumber)
        {
            string keyIndex = "1";
            string pinKey = "" ;
            string macKey = "";

            AddLogEntry("Query session keys...");
            if (!Van.GetCanadaDebitSessionKey(merchantId,merchantKey, serialNumber, ref pinKey, ref macKey, ref m_macsequence, ref keyIndex))
            {
                AddLogEntry("Faild to get session keys");
                return false;
            }

            if (m_keyindex != Convert.ToInt32(keyIndex))
            {
                AddLogEntry("New Key Index");
            }

            m_keyindex = Convert.ToInt32(keyIndex);

            if (m_tpk != pinKey)
            {
                AddLogEntry("New Pin Key");
            }

            m_tpk = pinKey;

            if (macKey != m_tak)
            {
                AddLogEntry("New MAC Key");
            }

            m_tak = macKey;

            AddLogEntry("TPK Length: " +m_tpk.Length);
            AddLogEntry("TAK Length: " +m_tak.Length);
            AddLogEntry("Key Index: " + m_keyindex.ToString());

            return true;
        }

        /// <summary>
        /// Loads the PIN key with indicator and type 0, then the MAC key with indicator 1 and type
        /// 2. It stops once the first load fails, and an exception makes it return false.
        /// </summary>
        private bool LoadSessionKeys(string tpk, string tak, string serialNumber)
        {
            int iStatus;
            bool ret = false;
            StringBuilder num = new StringBuilder();

            try
            {
                AddLogEntry("Loading TPK PIN Key...");
                // tpk
                iStatus = cpxLoadMasterSessionKey(0, 0, tpk, null, serialNumber, 1);

                AddLogEntry("Result: " + iStatus.ToString());
                if (iStatus != 0)
                    return false;

                // tak
                AddLogEntry("Load TAK MAC Key...");
                iStatus = cpxLoadMasterSessionKey(1, 2, tak, null, serialNumber, 1);

                AddLogEntry("Result: " +iStatus.ToString());

                ret = iStatus == 0;
            }
            catch (Exception ex)
            {
                AddLogEntry("Exception loading session keys");
                AddLogEntry(ex.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Beeps twice, sets the cancel message and resets the device; the caller picks the return
        /// code.
        /// </summary>
        private void UserCancelled()
        {
            cpxBeep(2);
            _message = GlobalMessages.UserCanceled;
            ResetDevice();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Splits on '#' and uses the first four characters of each part, trimmed, as the key and
        /// the rest as the value. "MAC ABCD#RRN 12345678" gives MAC=ABCD and RRN=12345678. A later
        /// duplicate key overwrites an earlier one, and a part shorter than four characters throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private Dictionary<string,string> ParseAuxiliaryData(string data)
        {            
            Dictionary<string, string> auxData = new Dictionary<string, string>();
            string[] keyValue = data.Split('#');

            foreach (string dataPair in keyValue)
            {
                auxData[dataPair.Substring(0, 4).Trim()] = dataPair.Substring(4);
            }

            return auxData;
        }

        /// <summary>
        /// Returns the text between the first ';' and the next '?', so "%B1^N^2512?;4500=2512?"
        /// gives "4500=2512", or empty when either mark is missing.
        /// </summary>
        private string ParseTrackData(string data)
        {
            int start = data.IndexOf(';');
    
            if (start > -1)
            {
                int end = data.IndexOf('?', start);

                if (end > -1)
                {
                    return data.Substring(start + 1, end - (start + 1));
                }
            }

            return "";
        }
        #endregion

        #region CallBack Methods
        /// <summary>
        /// Runs on a library thread. It records every reported state, but only an OK state signals
        /// the waiting ConnectToDevice.
        /// </summary>
        private static void myConnectionStateCallback(int cbStatus)
        {
            _connectionState = cbStatus;
            switch (cbStatus)
            {
                case CPX_CONNECT_STATE_OK:
                    _evtConnected.Set();
                    break;
                case CPX_CONNECT_STATE_DISCONNECTED:
                    break;
                case CPX_CONNECT_STATE_PENDING:
                    break;
                case CPX_CONNECT_STATE_POWER_UP_DETECTED:
                    break;
                case CPX_CONNECT_STATE_COM_PORT_CLOSED:
                    break;
            }
        }

        /// <summary>
        /// Builds track text only when the status is 0 and the key is '0'. Track 1 "B1^N^2512" and
        /// track 2 "4500=2512" give "%B1^N^2512?;4500=2512?", and any other outcome leaves it
        /// empty. The swipe event is always signaled.
        /// </summary>
        private static void myMSRCallBack(int i, string t1, string t2, char c)
        {
            m_trackdata = "";
            if (i == 0 && c == '0')
            {
                if (t1 != null && t1.Length > 0)
                {
                    m_trackdata = m_trackdata + '%' + t1 + '?';
                }

                if (t2 != null && t2.Length > 0)
                {
                    m_trackdata = m_trackdata + ';' + t2 + '?';
                }
            }
            _evtCardSwiped.Set();
        }

        /// <summary>
        /// Beeps twice when the device reports a power-up.
        /// </summary>
        static void myPowerUpCallback()
        {
            cpxBeep(2);
        }
        #endregion

        /// <summary>
        /// Does nothing and returns 0.
        /// </summary>
        public int Cancel()
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 without connecting; the connection is made when BeforeCaptureData finds the
        /// state is not OK.
        /// </summary>
        public int Connect()
        {
            return 0;
        }

        /// <summary>
        /// Marks the state as disconnected so the next BeforeCaptureData reconnects.
        /// </summary>
        public int Disconnect()
        {
            cpxClose();
            _connectionState = CPX_CONNECT_STATE_DISCONNECTED;
            return 0;
        }

        /// <summary>
        /// Write-only; it has to be set before capture begins, because AddLogEntry uses it without
        /// a null check.
        /// </summary>
        public IEventLog EventLog
        {
            set { _eventLog = value; }
        }
    }
}
