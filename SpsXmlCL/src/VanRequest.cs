using System.Collections.Generic;
using SpsXmlCL.Client.Request_v1;

namespace SpsXmlCL.VAN.VanRequest_v1
{
    /// <summary>
    /// A request to the payment gateway ("VAN").
    /// </summary>
    public class VanRequest_v1
    {
        public ApplicationProfileType ApplicationProfile { get; set; }
        public ReceiptQueryType EMVReceiptQuery { get; set; }
        /// <summary>
        /// The module that registers itself with this request.
        /// </summary>
        public CytaNixModuleType CytaNixModule { get; set; }

        public class ApplicationProfileType
        {
        }
    }

    /// <summary>
    /// The console module and the application it belongs to, as sent for registration.
    /// </summary>
    public class CytaNixModuleType
    {
        public string ModuleID { get; set; }
        public string ApplicationName { get; set; }
        public string ApplicationKey { get; set; }
    }

    public class CreditCardPaymentType
    {
        public string CardNumber { get; set; }
        public string CardExpirationDate { get; set; }
        public string CVV { get; set; }
        public ExternalDeviceType ExternalDevice { get; set; }
        public Level2Type Level2 { get; set; }
        public Level3Type Level3 { get; set; }
        public bool Level3ForReporting { get; set; }
        public TransactionBaseType TransactionBase { get; set; }
        public MerchantType Merchant { get; set; }
    }

    /// <summary>
    /// What a card reader or check scanner read, as its driver reports it.
    /// </summary>
    public class ExternalDeviceType
    {
        public string DeviceID { get; set; }
        public string Data { get; set; }
    }

    public class VaultProcessType
    {
        public string Data { get; set; }
    }

    public class VirtualCheckPaymentType
    {
        public string AccountNumber { get; set; }
        public string RoutingNumber { get; set; }
        public string AccountType { get; set; }
        public string ClassCode { get; set; }
        public TransactionBaseType TransactionBase { get; set; }
        public ExternalDeviceType ExternalDevice { get; set; }

        public class OriginatorType
        {
        }

        public delegate void OriginatorsUpdatedEventHandler(List<OriginatorType> originators);
    }
}
