/*
 * Maps the MODULE_RESULTS codes to fixed upper-case messages through a static lookup.
 */
namespace CommonCL
{
    public class ModuleResult
    {
		/// <summary>
		/// Message texts returned by ToString; callers see these texts, not the constant names.
		/// </summary>
		private const string SUCCESS = "SUCCESS";
		private const string INVALID_REQUEST_DATA = "INVALID OR EMPTY REQUEST DATA";
		private const string INVALID_RESPONSE_DATA = "INVALID OR EMPTY RESPONSE DATA";
		private const string COMMINICATION_STARTUP_ERROR = "COMMUNICATION STARTUP ERROR";
		private const string COMMINICATION_ERROR = "COMMUNICATION ERROR";
		private const string USER_CANCELED = "USER CANCELED";
		private const string TIMEOUT = "TIMEOUT";
		private const string INTERNET_CONENCTION_ERROR = "INTERNET CONNECTION ERROR";
		private const string UNKNOWN_ERROR = "UNKNOWN ERROR";
        private const string REMOTE_DATA_ACCESS_ERROR = "REMOTE DATA ACCESS ERROR";
        private const string UPDATE_IN_PROGRESS = "UPDATE IN PROGRESS";
        private const string TERMINAL_ERROR = "TERMINAL ERROR";

        /// <summary>
        /// The explicit hex values run from 0 through 13 with no gaps.
        /// </summary>
        public enum MODULE_RESULTS
		{
			Success = 0x00,
			InvalidRequestData = 0x01,
			CommuniciatonStartupError = 0x02,
			CommunicationError = 0x03,
			ModuleConfigurationNotFound = 0x04,
			ComminucationRecoveryError = 0x05,
			UserCancel = 0x06,
			Timeout = 0x07,
			InternetConnectionError = 0x08,
			UnknownError = 0x09,
            RemoteDataAccessError = 0x0A,
            UpdateinProgress = 0x0B,
            InvalidResponseData = 0x0C,
            TerminalError = 0x0D
        };

		/// <summary>
		/// A static overload, not an override: result.ToString() on the enum still returns the
		/// member name, so call ModuleResult.ToString(result) to get the message.
		/// </summary>
		public static string ToString(MODULE_RESULTS result)
		{
			// Stays empty for codes without a case (ModuleConfigurationNotFound and
			// ComminucationRecoveryError) and for any integer cast outside the enum.
			string s = "";

			switch (result)
			{
				case MODULE_RESULTS.Success:
					s = SUCCESS;
					break;
				case MODULE_RESULTS.InvalidRequestData:
					s = INVALID_REQUEST_DATA;
					break;
				case MODULE_RESULTS.InvalidResponseData:
					s = INVALID_RESPONSE_DATA;
					break;
				case MODULE_RESULTS.CommuniciatonStartupError:
					s = COMMINICATION_STARTUP_ERROR;
					break;
				case MODULE_RESULTS.CommunicationError:
					s = COMMINICATION_ERROR;
					break;
				case MODULE_RESULTS.UserCancel:
					s = USER_CANCELED;
					break;
				// For example, MODULE_RESULTS.Timeout, 0x07, gives "TIMEOUT".
				case MODULE_RESULTS.Timeout:
					s = TIMEOUT;
					break;
				case MODULE_RESULTS.InternetConnectionError:
					s = INTERNET_CONENCTION_ERROR;
					break;
				case MODULE_RESULTS.UnknownError:
					s = UNKNOWN_ERROR;
					break;
                case MODULE_RESULTS.RemoteDataAccessError:
                    s = REMOTE_DATA_ACCESS_ERROR;
                    break;
                case MODULE_RESULTS.UpdateinProgress:
                    s = UPDATE_IN_PROGRESS;
                    break;
                case MODULE_RESULTS.TerminalError:
                    s = TERMINAL_ERROR;
                    break;
            }

			return s;
		}
    }
}
