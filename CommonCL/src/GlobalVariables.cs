/*
 * Holds process-wide static state shared across the program: application profile, module data,
 * credentials, settings, the chosen device and update-check results. Setting Originators raises
 * OriginatorsUpdatedEvent with the new list. IsEMV depends only on whether cardPresentEMVService
 * has been assigned. SEDGlobalPolicyConfig reads the config file again on every access.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SPS.CardPresent.API;
using SpsXmlCL.VAN.VanRequest_v1;
using SpsXmlCL.VAN.VanResponse_v1;
using System.IO;

namespace CommonCL
{
    public class GlobalVariables
    {
        public static VanRequest_v1.ApplicationProfileType _applicationProfile;
        public const string APPLICATION_NAME = "Fenrerix Connect Desktop";
        public const string APPLICATION_KEY = "00000000-0000-0000-0000-000000000000";
        public static CytaNixModuleFeeatureType[] _moduleFeatures;
        public static CytaNixModuleType _module;
        public static CardPresentService cardPresentEMVService;
        public static Settings _settings;
        /// <summary>
        /// Starts unsignaled and is shared by every caller, so one Set releases all threads waiting
        /// on it.
        /// </summary>
        public static ManualResetEvent _evtRegistered = new ManualResetEvent(false);
        public static string ClientID;
        public static string ClientKey;
        public static string MerchantID;
        public static string MerchantKey;
        public static int KeyboardEmulatorWaitTime;

        /// <summary>
        /// Values combine as bits, so P2PEDevice | SREDKey gives 3, and Undefined (0) means no bit
        /// is set.
        /// </summary>
        [Flags]
        public enum enumDeviceType
        {
            Undefined = 0,
            P2PEDevice = 1,
            SREDKey = 2
        }

        public static string EMV_Devices = string.Empty;

        public static string MonerisIPP320Name = "Moneris IPP320";
        public static string IPP320P2PEName = "Ingenico iPP320 – PCI Listed P2PE";
        public static string IPP320StandardName = "Ingenico iPP320 – Standard";
        public static string IDTechAugustaName = "IDTech Augusta";
        public static string PAXS300Name = "PAX S300";

        public static bool SemiIntegrated = false;
        /// <summary>
        /// Stays Undefined until assigned, and as a flags value it may hold both device bits at
        /// once.
        /// </summary>
        public static enumDeviceType DeviceType = enumDeviceType.Undefined;

        static private List<VirtualCheckPaymentType.OriginatorType> _originators;
        static public List<VirtualCheckPaymentType.OriginatorType> Originators
        {
            get { return _originators; }
            set
            {
                _originators = value;
                // An event with no subscribers is null, so raising it without this check would
                // throw. Handlers get the new list, which may itself be null.
                if (OriginatorsUpdatedEvent != null)
                    OriginatorsUpdatedEvent(value);
            }
        }

        public static event VirtualCheckPaymentType.OriginatorsUpdatedEventHandler OriginatorsUpdatedEvent;

        public static bool IsEMV
        {
            get
            {
                // This is true as soon as the service object is assigned, whatever state the
                // service is in.
                return cardPresentEMVService != null;
            }
        }

        #region SED/App/GP Update variables

        /// <summary>
        /// returns the settings deserialized from the SEDGP txt text
        /// </summary>
        public static SEDGPSettings SEDGlobalPolicyConfig
        {
            get
            {
                // Stays null when the file is missing. Nothing is cached, so each get reads and
                // deserializes the current file, and read or parse errors reach the caller.
                SEDGPSettings output = null;
                if (File.Exists(DirectoryUtilities.SEDGPConfigFilePath))
                {
                    output = Serializer<SEDGPSettings>.FromString(File.ReadAllText(DirectoryUtilities.SEDGPConfigFilePath));
                }

                return output;
            }
        }

        /// <summary>
        /// These are plain auto-properties with no logic, so each holds only what was last
        /// assigned: null for the strings and response, false for the flags.
        /// </summary>
        public static string AvailableAppDeployVersion { get; set; }
        public static string AvailableSEDVersion { get; set; }
        public static string RequestedTokenizedVersion { get; set; }
        public static AppDeployWebServiceResponse AppDeployWebserviceVersions { get; set; }
        public static bool IsNewAppDeployAvailable { get; set; }
        public static bool IsNewSEDAvailable { get; set; }
        public static bool IsTokenizedUpdate { get; set; }
        #endregion SED/App/GP Update variables
    }
}
