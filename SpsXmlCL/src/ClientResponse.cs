/*
 * Holds the payment host's answer, a response status plus the transaction details, and turns it to
 * and from XML with XmlSerializer. Each call builds a new serializer for the type. By default,
 * elements follow the property names.
 */
using System.IO;
using System.Xml.Serialization;

namespace SpsXmlCL.Client.Response_v1
{
    /// <summary>
    /// The payment host's answer to a payment, read from and written back to its XML text.
    /// </summary>
    public class PaymentResponseType
    {
        public ResponseType Response { get; set; }
        public TransactionResponseType TransactionResponse { get; set; }

        public static PaymentResponseType FromXml(string xml)
        {
            // A null string makes StringReader throw ArgumentNullException, and text that is not a
            // valid document for this type makes Deserialize throw InvalidOperationException.
            using (var reader = new StringReader(xml))
            {
                return (PaymentResponseType)new XmlSerializer(typeof(PaymentResponseType)).Deserialize(reader);
            }
        }

        public string ToXml()
        {
            // A StringWriter reports UTF-16, so the XML declaration written here names utf-16 as
            // the encoding.
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(PaymentResponseType)).Serialize(writer, this);
                return writer.ToString();
            }
        }
    }

    public class ResponseType
    {
        public string ResponseCode { get; set; }
        public string ResponseIndicator { get; set; }
        public string ResponseMessage { get; set; }
    }

    public class TransactionResponseType
    {
        public string AuxiliaryData { get; set; }
        public string VANReference { get; set; }
        public string PaymentDescription { get; set; }
        /// <summary>
        /// When the element is missing from the XML, Amount stays 0.
        /// </summary>
        public double Amount { get; set; }
        public string AVSResult { get; set; }
        public string CVVResult { get; set; }
    }

    public class ReceiptType
    {
    }
}
