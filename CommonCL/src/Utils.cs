/*
 * Provides two static helpers: a property that returns a per-user folder under local application
 * data, creating it when missing, and a filter that keeps one ASCII character class and can
 * truncate the result. Neither keeps state between calls, and the folder path is rebuilt on every
 * read.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace CommonCL
{
    /// <summary>
    /// Utility class
    /// </summary>
    public class Utils
    {
        public static string UserDataDirectory
        {
            get
            {
                string strUserDataDirectory;

                // Two nested Combine calls append two fixed folder levels to the local application
                // data path.
                strUserDataDirectory = Path.Combine(
                                            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                            "Contoso Card Services"), "Contoso Terminal Client");

                // Creating the folder only when missing lets every read return a usable path;
                // CreateDirectory also builds any missing parent level.
                if (!Directory.Exists(strUserDataDirectory))
                {
                    Directory.CreateDirectory(strUserDataDirectory);
                }

                return strUserDataDirectory;
            }
        }

        public enum enStringFilteringMode
        {
            NotSet = 0,
            AlphaOnly = 1,
            NumericOnly = 2,
            AlphaNumeric = 3
        }

        /// <summary>
        /// Letter checks cover ASCII A-Z and a-z only, so accented letters are dropped; an
        /// iMaxStringLen of zero or less means no limit.
        /// </summary>
        public static string FilterString(string stringToFilter, enStringFilteringMode filteringMode, int iMaxStringLen = 0)
        {
            // Null or empty input comes back as is, so null stays null.
            if (string.IsNullOrEmpty(stringToFilter) == true)
            {
                return stringToFilter;
            }

            StringBuilder str = new StringBuilder();

            foreach (char chr in stringToFilter)
            {
                // NotSet, or any value outside the three cases, matches no branch, so every
                // character is dropped and the result is empty.
                switch (filteringMode)
                {
                    case enStringFilteringMode.AlphaNumeric:
                        // The period is kept here and in NumericOnly, so "12.5a" with NumericOnly
                        // gives "12.5".
                        if ((chr >= '0' && chr <= '9') || (chr >= 'A' && chr <= 'Z') ||
                            (chr >= 'a' && chr <= 'z') || (chr == '.'))
                        {
                            str.Append(chr);
                        }
                        break;
                    case enStringFilteringMode.AlphaOnly:
                        if ((chr >= 'A' && chr <= 'Z') || (chr >= 'a' && chr <= 'z'))
                        {
                            str.Append(chr);
                        }
                        break;
                    case enStringFilteringMode.NumericOnly:
                        if ((chr >= '0' && chr <= '9') || (chr == '.'))
                        {
                            str.Append(chr);
                        }
                        break;
                }
            }

            string stringFiltered = str.ToString();

            // Truncation runs after filtering, so the limit counts kept characters: "a-b-c" with
            // AlphaOnly and limit 2 gives "ab".
            if (iMaxStringLen > 0 && stringFiltered.Length > iMaxStringLen)
            {
                stringFiltered = stringFiltered.Substring(0, iMaxStringLen);
            }
            return stringFiltered;
        }

    }
}
