/*
 * Runs one card payment on the device through the CPX object, with calls made in this order:
 * Connect, then BeforeCaptureData, CaptureData and AfterCaptureData for each transaction, then
 * Disconnect. CPX event handlers feed wait handles that BeforeCaptureData blocks on: a connection
 * state of 0 opens m_connected, and a swipe fills m_trackdata and sets m_swiped. BeforeCaptureData
 * loads session keys, reads the card and, for debit, gets account type and PIN; CaptureData
 * appends a MAC; AfterCaptureData checks the host MAC, then reverses the payment or rotates keys
 * as needed. All transaction state lives in shared instance fields, so an instance handles one
 * transaction at a time.
 */
#region

using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Threading;
using System.Diagnostics;
using CommonCL;
using CreditCardCtrlCL;
using SpsXmlCL.Client.Response_v1;
using Math = System.Math;

#endregion

namespace iPP320CL
{
    public class iPP320 : ICreditCardDevice
    {
    	/// <summary>
    	/// Fixed sequence value that goes into both the outgoing MAC input and the response MAC
    	/// input, so both sides use the same six characters.
    	/// </summary>
    	const string SEQUENCE_NUMBER = "000001";
    	/// <summary>
    	/// Separator placed between the fields that CaptureData appends to m_data for debit cards.
    	/// </summary>
    	const string PAD = "|SAGE|";


        public enum AccountType
        {
			CHECKING = 0,
			SAVINGS = 1
		}

		/// <summary>
		/// Created only by Connect and set to null by Disconnect or a failed connect, so every
		/// other method needs Connect to have succeeded first.
		/// </summary>
		private IngenicoCPXObject m_cpx;
		/// <summary>
		/// Process ID of the CPX server, kept so Disconnect and a failed Init can kill exactly that
		/// process; 0 means none is tracked.
		/// </summary>
		private int m_pid;

        /// <summary>
        /// Signals when the CPX object should be connected to the IPP320.
        /// </summary>
        private ManualResetEvent m_connected; 
        
        /// <summary>
        /// Signals that a card has been swiped.
        /// </summary>
        private AutoResetEvent m_swiped; 

        /// <summary>
        /// Signals that a user has pressed cancel.
        /// </summary>
        private AutoResetEvent m_cancel; 

        /// <summary>
        /// Merchant ID that has been passed to the CPX object.
        /// </summary>
        private string m_merchantid; 

        /// <summary>
        /// Merchant key that has been passed to the CPX object.
        /// </summary>
        private string m_merchantkey; 

        /// <summary>
        /// The serial number of the IPP320 device that is connected to the CPX object.
        /// </summary>
        private string m_serialnumber;

        /// <summary>
        /// The key index that is currently loaded.
        /// </summary>
        private int m_keyindex;

        /// <summary>
        /// The mac sequence thats is used to create mac values.
        /// </summary>
        private string m_macsequence;
        
        /// <summary>
        /// The triple pin key that is loaded in the IPP320 and used to encrypt pin blocks.
        /// </summary>
        private string m_tpk; 

        /// <summary>
        /// The triple atuh key that is loaded in the IPP320 and used to calculate MAC values.
        /// </summary>
        private string m_tak; 

        /// <summary>
        /// The raw track data that is returned from the IPP320.
        /// </summary>
        private string m_trackdata;

        /// <summary>
        /// Last key code reported by the device; overwritten by the swipe event, amount
        /// confirmation and account-type prompts in turn.
        /// </summary>
        private string m_keypressed;
        
        /// <summary>
        /// The name that is returned from the IPP320.
        /// </summary>
        private string m_name;

        /// <summary>
        /// The card number that is returned from the IPP320.
        /// </summary>
        private string m_cardnumber;

        /// <summary>
        /// The expiration date that is returned from the IPP320.
        /// </summary>
        private string m_expdate;
        
        /// <summary>
        /// Prompt language, reset to "EN" for each transaction and switched to "FR-CA" only by the
        /// language code read from track 2.
        /// </summary>
        private string m_languageid; 

        /// <summary>
        /// True if the current swipe is a debit card; otherwise, false.
        /// </summary>
        private bool m_debit;

        /// <summary>
        /// Amount string exactly as passed in args; it is used both for the integer check and,
        /// left-padded to 8 characters, in the outgoing MAC input.
        /// </summary>
        private string m_amount;

        /// <summary>
        /// Caller's transaction code; for debit cards BeforeCaptureData replaces it with 27 or 29
        /// before it goes into the MAC input.
        /// </summary>
        private string m_transactioncode;
        
        /// <summary>
        /// The generated debit pin block.
        /// </summary>
        private string m_pinblock;

        /// <summary>
        /// Payload exposed through Data: the raw track data, plus PIN block, MAC, serial number,
        /// key index and account letter for debit cards.
        /// </summary>
        private string m_data;
        
        /// <summary>
        /// Set only by the debit account prompt; CaptureData maps it to account code 1 or 2 and to
        /// the letter C or S.
        /// </summary>
        private AccountType m_accountType;

        private string m_macvalue;

        /// <summary>
        /// Error text for the caller, set to a GlobalMessages value on each failure return and
        /// cleared to "" when a transaction starts.
        /// </summary>
        private string m_message;

        /// <summary>
        /// Must be assigned through EventLog before any other call, because AddLogEntry
        /// dereferences it with no null check.
        /// </summary>
        private IEventLog _eventLog;

        /// <summary>
        /// Initial entry point for capturing transaction information from the IPP320.
        /// </summary>
        /// <param name="args">The amount|transactionCode|merchantId|merchantKey</param>
        public int BeforeCaptureData(string args)
        {

            AddLogEntry("Parsing arguments");
            // Expects at least four '|'-separated parts; fewer makes the indexing below throw, and
            // the exception leaves this method before any field is reset.
            String[] argList = args.Split('|');
            int res = 0;



            // Parse arguments
            m_amount = argList[0];
            m_transactioncode = argList[1];
            m_merchantid = argList[2];
            m_merchantkey = argList[3];
            m_trackdata = null;
            m_macsequence = null;
            m_serialnumber = null;
            m_keypressed = null;
            m_name = null;
            m_cardnumber = null;
            m_pinblock = null;
            m_expdate = null;
            m_languageid = "EN";
            m_debit = false;
            m_data = null;
            m_macvalue = null;
            m_message = "";
            


            // Validate amount
            AddLogEntry("Verifying amount");
            // Removes the decimal point and parses the rest, so "12.34" becomes 1234; a zero or
            // negative result returns 1, and non-numeric text makes Convert.ToInt32 throw.
            Int32 tmpamount = Convert.ToInt32(m_amount.Replace(".", ""));
            if (tmpamount <= 0)
            {
                m_message = GlobalMessages.AmountError;
                return 1;
            }

            // Wait for IPP320 communication
            AddLogEntry("Waiting for connection");
            // Blocks up to 10 seconds for m_cpx_OnConnectionState to report state 0. On timeout it
            // disposes the CPX object and sets it to null, so Connect must run again before
            // another transaction.
            if (!m_connected.WaitOne(10000))
            {
                AddLogEntry("Connection timeout");
                Reset();
                m_connected.Close();
                m_connected = null;

                m_cpx.Dispose();
                m_cpx = null;

                m_message = GlobalMessages.ConnectionError; 
                return 2;
            }



            // Get Serial Number
            AddLogEntry("Reading serial number");
            // Serial number is needed for the session-key request, for loading keys and for the
            // debit payload; a nonzero result returns 3.
            if (m_cpx.GetSerialNumber(out m_serialnumber) != 0)
            {
                Reset();
                m_message = GlobalMessages.SerialNumber;
                return 3;
            }
            AddLogEntry("SN: " + m_serialnumber);



            // Download session keys
            AddLogEntry("Requesting session keys");
            // Fills m_tpk, m_tak, m_macsequence and m_keyindex, and these must be set before
            // LoadSessionKeys is called on the next step.
            if (!GetMerchantAccountSessionKeys(m_merchantid, m_merchantkey, m_serialnumber))
            {
                Reset();
                m_message = GlobalMessages.PullSessionKeyError;
                return 3;
            }



            // Load session keys to IPP320
            AddLogEntry("Loading session keys");
            if (LoadSessionKeys(m_tpk, m_tak, m_serialnumber) != 0)
            {
                Reset();
                m_message = GlobalMessages.LoadSessionKeyError;
                return 3; 
            }


            Thread.Sleep(1000);



            // Prompt for card swipe
            {
                m_cpx.Beep(1);
                AddLogEntry("Starting swipe");
				// Because || short-circuits, the 60-second wait on m_swiped starts only when the
				// swipe request returned 0. A timeout or a rejected request returns 4.
				// AutoResetEvent clears itself after a successful wait, so each transaction needs
				// a fresh swipe event.
				if (m_cpx.MsrWithDisplayHandlingReq(3, 15, 0, 4, 0, "Welcome/Bonjour", "", "", " Sage  Exchange") != 0 || !m_swiped.WaitOne(60000)) // Users has 1 min to swipe card
                {
                    Reset();
					m_message = GlobalMessages.CardSwipeError;
                    return 4;
                }
            }



            // Process swipe data
            AddLogEntry("Awaiting swipe");

            // Validate track data
            AddLogEntry("Validate swipe data");
            // m_cpx_OnMsrDisp sets m_trackdata to "" rather than null on a failed read, so this
            // check only catches the case where no swipe event has filled it.
            if (m_trackdata == null)
            {
                Reset();
                m_message = GlobalMessages.CardSwipeError; 
                return 5;
            }

	        TrackData trackData;
	        if (!TrackData.TryParse(m_trackdata, out trackData) || trackData.Track2 == null)
            {
                Reset();
                m_message = GlobalMessages.CardSwipeError; 
                return 5;
            }

            // Makes sure track 2 has at least 8 characters starting at '=', so the card-type read
            // further down stays in range. With '=' at index 16, the length must be at least 24,
            // and characters 21 to 23 are then read.
            if (trackData.Track2.IndexOf("=") + 8 > trackData.Track2.Length)
            {
                Reset();
                m_message = GlobalMessages.CardSwipeError; 
                return 5;
            }



            

            m_data = m_trackdata;
            m_name = trackData.Name;
            m_cardnumber = trackData.CardNumber;
            m_expdate = trackData.ExpirationDate;

            m_cpx.Beep(1);

            // Language code is the two characters before the last one of track 2: a track ending
            // in "017" gives "01", which selects EN. Unknown codes keep the "EN" set at the start.
            var lang = trackData.Track2.Substring(trackData.Track2.Length - 3, 2);
            var cardtype = trackData.Track2.Substring(trackData.Track2.IndexOf("=") + 5, 3);



            switch (lang)
            {
                case "01":
                    m_languageid = "EN";
                    break;
                case "02":
                    m_languageid = "FR-CA";
                    break;
            }

            // Only the card-type values "220" and "120" mark a debit card; every other value takes
            // the credit path and skips the account and PIN steps.
            switch (cardtype)
            {
                case "220":
                case "120":
                    m_debit = true;
                    break;
                default:
                    m_debit = false;
                    break;
            }



            string tmpmsg = "";



            if (m_debit)
            {
                AddLogEntry("Debit transaction");

                // Check for refund (16) or void refund (17)
                switch (m_transactioncode)
                {
                    case "16":
                    case "17":
                        m_transactioncode = "29"; // Debit Refund
                        AddLogEntry("Prompt refund");
                        m_cpx.Display("Refund...", "", "", "");
                        break;
                    default:
                        AddLogEntry("Prompt purchase");
                        m_cpx.Display("Purchase...", "", "", "");
                        m_transactioncode = "27"; // Debit Purchase
                        break;
                }
            }



            // Prompt for amount confirmation
            AddLogEntry("Confirm amount");
			Thread.Sleep(1000);
            // The first character of the reply must be 'F'. A nonzero result or any other key
            // counts as a user cancel and returns 2.
            if (m_cpx.AmountConfirmationWait(1, tmpamount, "OK?", out m_keypressed) != 0 || m_keypressed[0] != 'F')
            {
                Reset();
                m_message = GlobalMessages.UserCanceled; 
                return 2;
            }



            if (m_debit)
            {

                AddLogEntry("Prompt for account type");

                // Prompt for debit card account type
                bool inLoop = true;
                bool isCanceled = false;
                // Repeats the prompt until A, C or D is pressed; any other key beeps and prompts
                // again, and a null reply prompts again without a beep.
                while (inLoop)
                {
                    tmpmsg = m_languageid == "FR-CA" ? "Quel compte?" : "Select account";
                    m_cpx.FunctionKeyPromptWait(tmpmsg, "", "",  "CHK" + "          " + "SAV", out m_keypressed);
                    if (m_keypressed != null)
                        switch (m_keypressed[0])
                        {
                            case 'A': // Checking
                                inLoop = false;
                                m_accountType = AccountType.CHECKING;
                                break;
                            case 'C': // Savings
                                inLoop = false;
                                m_accountType = AccountType.SAVINGS;
                                break;
                            case 'D': // Cancel
                                Reset(); 
                                inLoop = false;
                                isCanceled = true;
                                break;
                            default:
                                m_cpx.Beep(2);
                                break;

                        }

                }

                if (isCanceled)
                {
                    Reset();
                    m_message = GlobalMessages.UserCanceled; 
                    return 2;
                }



                // Perform PIN Block

                string accountNumber = CardNumber;
                // Worked example for card 1234567890123456: dropping the last digit gives
                // 123456789012345, keeping the last 12 gives 456789012345, and padding to 16 gives
                // 0000456789012345. Numbers shorter than 12 digits are zero-padded first.
                accountNumber = accountNumber.Substring(0, accountNumber.Length - 1); // Exclude check digit
                accountNumber = accountNumber.PadLeft(12, '0');
                accountNumber = accountNumber.Substring(accountNumber.Length - 12, 12); // Exclude first 3
                // Set bit length
                accountNumber = accountNumber.PadLeft(16, '0');

                AddLogEntry("Get PIN Block");

                tmpmsg = m_languageid == "FR-CA" ? "COMPOSEZ NIP +OK" : "ENTER PIN AND OK";
                // The PIN block is written to m_pinblock, which CaptureData and the MAC reversal
                // in AfterCaptureData later read. A nonzero result is logged and returns 2.
                if ((res = m_cpx.MSPinWithDisplayWait(10, 4, 0, accountNumber, 1, "B11D5052F2489D38", null, "PIN=", 1, 1, 255, tmpmsg, null, null, 12, out m_pinblock)) != 0)
                {
                    Reset();
                    AddLogEntry(String.Format("Failed, {0}", res));
                    m_message = GlobalMessages.UserCanceled; 
                    return 2;
                }

            }

            AddLogEntry("Prompt busy");
            tmpmsg = m_languageid == "FR-CA" ? "Un moment S.V.P." : "Please wait"; 
            m_cpx.Display(tmpmsg, "", "", "");

            
            return 0; 
        }

        /// <summary>
        /// Appends the debit mac value to the data packet for debit cards.
        /// </summary>
        /// <param name="args">Ignored.</param>
        /// <returns>Value of 0.</returns>
        public int CaptureData(string args)
        {
            AddLogEntry("CaptureData");

           
            // For credit cards m_data keeps only the raw track data set in BeforeCaptureData.
            if (m_debit)
            {
                AddLogEntry("Debit transaction");

                // Calculate TAK Debit Mac Value

				int accountCode = (m_accountType == AccountType.CHECKING) ? 1 : 2;

                AddLogEntry("Creating MAC Sequence...");
                // MAC input is the downloaded MAC sequence, transaction code, card number
                // space-padded to 19, amount zero-padded to 8, the fixed sequence number, and
                // account code 1 (checking) or 2 (savings).
                var input = m_macsequence
                        + m_transactioncode
                        + CardNumber.PadRight(19, ' ')
                        + m_amount.PadLeft(8, '0')
                        + SEQUENCE_NUMBER
						+ accountCode;

                m_cpx.MacCalculationAsciiVarMode(1, 1, "1111111111111111", null, input, out m_macvalue);

                // Builds the debit payload by appending PAD-separated fields to the track data:
                // PIN block, MAC, serial number, key index, then C or S. Example: the track data
                // followed by PAD, the PIN block, PAD, the MAC, and so on, ending with PAD and C.
                m_data = String.Format("{0}{1}{2}{1}{3}{1}{4}{1}{5}{1}{6}", m_data, PAD, m_pinblock, m_macvalue, m_serialnumber, m_keyindex, m_accountType == AccountType.CHECKING ? 'C' : 'S');
            }



            return 0;
        }

        /// <summary>
        /// Displays the transaction response.
        /// </summary>
        /// <param name="args">The response from VAR.</param>
        public int AfterCaptureData(ref string args)
        {
            // When args is not XML, response stays null and the device shows this default "ERROR".
            string message1 = "ERROR";
            string message2 = "";
            string message3 = "";
            string message4 = "";
            try
            {
                AddLogEntry("After Capture Data");
                AddLogEntry("Response Data Size: " + args.Length.ToString());

                PaymentResponseType response = null;
                // Only text that starts with "<?xml", after leading whitespace and in any letter
                // case, is parsed into a response object.
                if (args.TrimStart().ToLower().StartsWith("<?xml"))
                {
                    response = PaymentResponseType.FromXml(args);
                }

                    if (response != null)
                    {
                        AddLogEntry("Valid XML Response");
                        // Check debit mac value
						if (response.TransactionResponse.AuxiliaryData != null && m_debit)
                        {
                            AddLogEntry("Parsing Auxiliary Data");
                            string rr = "";
                            string sn = SEQUENCE_NUMBER;
                            string rc = response.Response.ResponseCode;
                            string tn = "";
                            string tpk = "";
                            string tak = "";
                            string rmac = "";
                            // Defaults to the current index, so a missing EK entry counts as no
                            // key change.
                            string newKeyIndex = m_keyindex.ToString();

                            var auxData = ParseAuxiliaryData(response.TransactionResponse.AuxiliaryData);
                            
							if (auxData.ContainsKey("MAC"))
							{
								rmac = auxData["MAC"];
							}
							if (auxData.ContainsKey("RRN"))
							{
								rr = auxData["RRN"];
							}
							if (auxData.ContainsKey("TN"))
							{
								tn = auxData["TN"];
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
								newKeyIndex = auxData["EK"];
							}

							// Compares the values as strings, so a current index of 1 and an EK of
							// "01" count as a change, while an EK of "1" does not.
							bool keyIndexChanged = newKeyIndex != m_keyindex.ToString();
							if (keyIndexChanged)
							{
								AddLogEntry("Response indicates key index change");
							}


                            AddLogEntry("Creating response MAC Sequence");
                            string input = "";
                            // Each field is space-padded and then cut to a fixed width (8, 6, 6,
                            // 8, 16 and 16), giving a 60-character input. For example, an RRN of
                            // "1234" becomes "1234" followed by four spaces, and missing fields
                            // become all spaces.
                            input += ((rr).PadRight(8, ' ')).Substring(0, 8);
                            input += ((sn).PadRight(6, ' ')).Substring(0, 6);
                            input += ((rc).PadRight(6, ' ')).Substring(0, 6);
                            input += ((tn).PadRight(8, ' ')).Substring(0, 8);
                            input += ((tpk).PadRight(16, ' ')).Substring(0, 16);
                            input += ((tak).PadRight(16, ' ')).Substring(0, 16);

                            AddLogEntry("Creating MAC Value...");
                            string dmac;
                            var macres = m_cpx.MacCalculationAsciiVarMode(1, 1, "1111111111111111", null, input, out dmac);
                            AddLogEntry("Result: " + macres);

                            AddLogEntry("Validating response MAC value");
                            // On a MAC mismatch, only an approved ("A") response is reversed and
                            // rewritten. Any other response passes through unchanged, and the key
                            // change is not applied in either case.
                            if (dmac != rmac)
                            {
                                AddLogEntry("Invalid response MAC value");
                                if (response.Response.ResponseIndicator == "A")
                                {
                                    AddLogEntry("Reversing approved transaction...");
									if (CommonCL.Van.CanadaDebitMacReversal(m_merchantid, m_merchantkey,
																		   ParseTrackData(m_trackdata), m_pinblock, m_keyindex.ToString(),
																		   m_accountType == AccountType.CHECKING ? "C" : "S", m_serialnumber,
																		   response.TransactionResponse.VANReference,
																		   m_amount))
                                    {
                                        AddLogEntry("Transaction reversed");
                                    }
                                    // The response is rewritten to an error and written back into
                                    // args whether or not the reversal succeeded; the reversal
                                    // result is only logged.
                                    response.Response.ResponseMessage = "INVALID HOST MAC";
                                    response.Response.ResponseCode = "499   ";
                                    response.Response.ResponseIndicator = "E";
                                    args = response.ToXml();
                                }
                            }
                            else if (keyIndexChanged)
                            {
                                // New keys are loaded onto the device and stored only after the
                                // host MAC matched, so the fields stay in step with the keys the
                                // device holds.
                                LoadSessionKeys(tpk, tak, m_serialnumber);
                                m_tak = tak;
                                m_tpk = tpk;
                                m_keyindex = Convert.ToInt32(newKeyIndex);
                            }
                        }
                        // Shows the response message, which is the rewritten "INVALID HOST MAC"
                        // text when a mismatch forced a reversal.
                        message1 = response.Response.ResponseMessage;
                    }

                AddLogEntry("Display transaction results");

                m_cpx.Beep(1);

                m_cpx.Display(message1, message2, message3, message4);

                // Keeps the result on screen for 3 seconds before Reset clears the display.
                Thread.Sleep(3000);



                Reset(); 



            }
            catch (Exception ex)
            {
                // Any exception in parsing, MAC handling or display, including malformed auxiliary
                // data, ends up here and returns 1 with the exception text in Message.
                AddLogEntry(ex.Message);
                m_message = ex.Message;
                return 1;
            }
            finally
            {
                // Runs on both success and exception, blanking the stored track data, card number
                // and PIN block after each transaction.
                m_trackdata = String.Empty;
                m_cardnumber = String.Empty;
                m_pinblock = String.Empty;
            }

            return 0;
        }

        /// <summary>
        /// Cancels a pending user tansaction.
        /// </summary>
        public int Cancel()
        {
            // Signals m_cancel and then stops the device operation; Reset needs m_cpx to exist, so
            // Connect must have succeeded before this is called.
            m_cancel.Set();
            Reset();
            return 0;
        }



        /// <summary>
        /// Establishes a connection to the Ingenico IPP320 device.
        /// </summary>
        /// <returns>0 if the connection succedded, 1 if the connection failed.</returns>
        public int Connect()
        {
            AddLogEntry("Connecting");

            // Kills every running process whose name contains the CPX server name before a new
            // object is created, so Init starts against a fresh server.
            KillCPXServers();
            

            // Connection and status events
            if (m_cpx == null)
            {
                // Obtain COM port COM port
                string comPort = null;
                try
                {
                    comPort = GetComPort();
                }
                catch (Exception ex)
                {
                    comPort = null;
                    AddLogEntry(String.Format("COM Port error, <{0}>", ex.Message));
                }
                // Returns 1 when no port is found; no wait handles or CPX object are created in
                // that case.
                if (comPort == null) return 1;

                // Connected event
                m_connected = new ManualResetEvent(false);

                // Swiped event
                m_swiped = new AutoResetEvent(false);

                // Cancelled event
                m_cancel = new AutoResetEvent(false);

                // CPX Init
                m_cpx = new IngenicoCPXObject();

                m_cpx.OnConnectionState += m_cpx_OnConnectionState;
                m_cpx.OnMsrDisp += m_cpx_OnMsrDisp;
                m_cpx.OnPowerUp += m_cpx_OnPowerUp;
                // The server PID is read right after creation, so it can still be killed if Init
                // fails.
                m_pid = m_cpx.GetProcessID(); // Need to retain process for proper exit
                AddLogEntry(String.Format("Found at {0}", comPort));
                AddLogEntry(String.Format("CPX {0}", m_pid));

                int res = 0;
                // On Init failure it closes m_connected, disposes the object, kills the server by
                // the stored PID and returns 1, leaving m_cpx null so a later Connect starts over.
                if ((res = m_cpx.Init(comPort, "", 0)) != 0)
                {
                    // Init failed
                    m_connected.Close();
                    m_connected = null;
                    m_cpx.Dispose();
                    m_cpx = null;
                    AddLogEntry(String.Format("CPX Init failed, <{0}>.", res));

                    Process cpxp = Process.GetProcessById(m_pid);
                    if (cpxp != null && cpxp.ProcessName.Contains("IngenicoCPXServer"))
                    {
                        cpxp.Kill();
                    }

                    m_pid = 0;

                    return 1;
                }
            }



            // Also returns 0 without doing anything more when m_cpx already exists.
            return 0;
        }


        /// <summary>
        /// Disconnects from the IPP320 device and ends the CPX server process.
        /// </summary>
        public int Disconnect()
        {
            AddLogEntry("Diconnecting");
            if (m_cpx != null)
            {
                // Errors from disposal are swallowed so that the server process is still killed
                // below.
                try
                {
                    m_cpx.Dispose();
                    
                }
                catch (Exception)
                {
                    
                }
                    m_cpx = null;
            }

            try
            {

                // Kills only the process with the stored PID, and only if its name matches the
                // server name; all exceptions are ignored, and m_pid is cleared either way.
                Process cpxp = Process.GetProcessById(m_pid);
                if (cpxp != null && cpxp.ProcessName.Contains("IngenicoCPXServer"))
                {
                    cpxp.Kill();
                }
            }
            catch (Exception)
            {
            }
            m_pid = 0;
            return 0;
        }


        private void KillCPXServers()
        {
	        try
	        {
		        // Exceptions stop the scan and are swallowed, so any matching processes after the
		        // failing one stay running.
		        var ps = Process.GetProcesses();
		        foreach (var p in ps)
		        {
			        if (p.ProcessName.Contains("IngenicoCPXServer"))
			        {
				        p.Kill();
			        }
		        }
	        }
	        catch (Exception)
	        {}
        }



        /// <summary>
        /// Uses the ManagementObjectSearcher class to obtain the name of the COM Port that the Ingenico IPP320 is attached to. 
        /// </summary>
        /// <returns>The port name the device is attached to; throws if no device is found.</returns>
        private string GetComPort()
        {
            string portName = "";

            // Get all active COM Ports
            string[] ports = SerialPort.GetPortNames();
            // Throws when no ports exist; Connect catches this and returns 1.
            if (ports.Length == 0)
            {
                throw new Exception("No active COM Ports");

            }

            // Service portion of WMI query to get the PNPDeviceID that matches the caption of the device.
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM WIN32_SerialPort"))
            {
                // Joins the port names from SerialPort with WMI serial ports whose DeviceID
                // matches, then picks the first port whose caption contains the fixed device text.
                // If no port matches, it throws.
                List<ManagementBaseObject> mo = mos.Get().Cast<ManagementBaseObject>().ToList();

                var portCaption =
                    (from n in ports
                             join p in mo
                                 on n equals (p["DeviceID"].ToString())
                             select new { PortName = n, Name = p["Caption"].ToString() }).ToList();

                var foundPortIPP320 = from t in portCaption where t.Name.Contains("Telium") select t;

                if (foundPortIPP320.Count() == 0)
                {
                    throw new Exception("No active Telium device");
                }

                portName = foundPortIPP320.First().PortName;
            }
            return portName;
        }
        


        /// <summary>
        /// Gets a merchant session key for the specified merchant id and key.
        /// </summary>
        private bool GetMerchantAccountSessionKeys(string merchantId, string merchantKey, String serialNumber)
        {
			string newKeyIndex = "1";
			string xtpk = "";
			string xtak = "";
			// The key index starts at "1" and is passed by reference along with the TPK, TAK and
			// MAC sequence; whatever index the call leaves is parsed into m_keyindex.
			if (!CommonCL.Van.GetCanadaDebitSessionKey(merchantId, merchantKey, serialNumber, ref xtpk, ref xtak, ref m_macsequence, ref newKeyIndex))
			{
				AddLogEntry("Failed to download session keys");
				return false;
			}
			if (m_keyindex != Convert.ToInt32(newKeyIndex))
			{
				AddLogEntry("New Key Index");
			}
			m_keyindex = Convert.ToInt32(newKeyIndex);
			// Changed keys are only logged, and the new values are always stored once the download
			// succeeds.
			if (m_tpk != xtpk)
			{
				AddLogEntry("New TPK");
			}
			m_tpk = xtpk;
			if (xtak != m_tak)
			{
				AddLogEntry("New TAK");
			}
			m_tak = xtak;
			AddLogEntry("Key Index: " + m_keyindex);
			AddLogEntry("TPK received");
			AddLogEntry("TAK received");
			return true;
        }

        /// <summary>
        /// Cancels the current transaction and clears IPP320 display.
        /// </summary>
        private void Reset()
        {

                // Dereferences m_cpx with no null check, so it must not run after the connection
                // teardown has set the object to null.
                m_cpx.Cancel();
                m_cpx.ClearDisplay();
        }




        /// <summary>
        /// Appends the specified message to the event log.
        /// </summary>
        /// <param name="message">The value that will be appended to the log entry</param>
        private void AddLogEntry(string message)
        {
            _eventLog.WriteEntry(String.Format("{0}: {1}", DeviceName, message)); 
        }


        Dictionary<string, string> ParseAuxiliaryData(string data)
		{
		    var auxData = new Dictionary<string, string>();
            // Each '#'-separated entry holds a 4-character key, trimmed, followed by its value:
            // "MAC ABCD#TN  12" gives MAC=ABCD and TN=12. A repeated key keeps the last value, and
            // an entry shorter than 4 characters throws.
            string[] pairs = data.Split('#');
		    foreach (string a in pairs)
		    {
		        auxData[a.Substring(0, 4).Trim()] = a.Substring(4);
		    }
		    return auxData;
		}

		private int LoadSessionKeys(string tpk, string tak, string serialNumber)
		{
			int res = 0;

			AddLogEntry("Loading TPK PIN key");
			// The TPK is loaded before the TAK, and the first nonzero result is returned at once,
			// so a failed TPK load leaves the TAK not loaded. The serial number comes from
			// m_serialnumber.
			if ((res = m_cpx.LoadMasterSessionKey(0, 0, tpk, null, m_serialnumber, 0)) != 0)
			{
				AddLogEntry(String.Format("Failed loading TPK PIN key, <{0}>", res));
				return res;
			}

			AddLogEntry("Loading TAK MAC Key");
			if ((res = m_cpx.LoadMasterSessionKey(1, 2, tak, null, m_serialnumber, 0)) != 0)
			{
				AddLogEntry(String.Format("Failed loading TAK MAC key, <{0}>", res));
				return res;
			}

			return 0;
		}

		private string ParseTrackData(string data)
		{
			// Returns the text between the first ';' and the next '?', which is the track 2 body
			// as m_cpx_OnMsrDisp stores it: "%A?;123=45?" gives "123=45". If either marker is
			// missing, it returns "".
			int start = data.IndexOf(';');
			if (start > -1)
			{
				int end = data.IndexOf('?', start);
				if (end > -1)
				{
					return data.Substring(start + 1, (end - start) - 1);
				}
			}
			return "";
		}



        #region CPX Event Handeling

        private void m_cpx_OnPowerUp()
        {
            m_cpx.Beep(1);
        }


        private void m_cpx_OnMsrDisp(int Status, string Track1, string Track2, string KeyPressed)
        {
            // Clears the previous track data first, so a nonzero status leaves it as "" even
            // though m_swiped is still set.
            m_trackdata = "";
            m_keypressed = KeyPressed;
            if (Status == 0)
            {
                if (Track1 != null && Track1.Length > 0)
                {
                    // Rebuilds the tracks with sentinels: "%track1?" followed by ";track2?".
                    // TrackData.TryParse and ParseTrackData read this layout.
                    m_trackdata = m_trackdata + "%" + Track1 + "?";
                }
                if (Track2 != null && Track2.Length > 0)
                {
                    m_trackdata = m_trackdata + ";" + Track2 + "?";
                }
            }
            m_swiped.Set();
        }


        private void m_cpx_OnConnectionState(int ConnectState)
        {
            AddLogEntry(String.Format("Connection state {0}", ConnectState));

            // Only state 0 opens m_connected. Since it is a ManualResetEvent, it stays open across
            // transactions until another state value resets it.
            switch (ConnectState)
            {
                case 0: // ACTIVE
                    m_connected.Set();
                    break;
                default: // LOST or DENIED
                    m_connected.Reset();
                    break;
            }
        }
        #endregion
        #region ICreditCardDevice implementation
        public string DeviceID
        {
            get { return "3"; }
        }

        public string DeviceName
        {
            get { return GlobalMessages.DeviceName; }
        }

        public string Data
        {
            get { return m_data; }
        }

        public string ExpirationDate
        {
            get { return m_expdate; }
        }

        public string CardNumber
        {
            get { return m_cardnumber; }
        }

        public string CardholderName
        {
            get { return m_name; }
        }

        public string Message
        {
            get { return m_message; }
        }

        public IEventLog EventLog
        {
            // Write-only; assign this before calling any method, since every method logs through
            // it.
            set { _eventLog = value; }
        }

#endregion

    }

}
