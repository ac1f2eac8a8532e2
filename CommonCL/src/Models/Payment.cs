using SpsXmlCL.Client.Request_v1;
using SpsXmlCL.VAN.VanRequest_v1;

namespace CommonCL.Models
{
    /// <summary>
    /// One payment of a multi-payment: what the client asked for and what went to the gateway.
    /// </summary>
    public class Payment
    {
        public string Id { get; set; }
        public PaymentType ClientPaymentRequest { get; set; }
        public CreditCardPaymentType ServerCreditCardPaymentRequest { get; set; }
        public VirtualCheckPaymentType ServerVirtualCheckPaymentRequest { get; set; }
    }
}
