/*
 * Defines contracts only, with no implementation: loading a device proxy by assembly name, writing
 * event and log text, a payment wizard that maps client request and UI types to a van-side card
 * request, and a controller that processes and submits requests, voids and reversals.
 */
using SpsXmlCL.Client.Request_v1;
using SpsXmlCL.Client.Response_v1;
using SpsXmlCL.VAN.VanRequest_v1;
using SpsXmlCL.VAN.VanResponse_v1;
using System;

namespace CommonCL
{
    public interface IDeviceProxy
    {
        #region Methods
        void CreateInstance(string assembly);
        #endregion
    }

    public interface IEventLog
    {
        #region Methods
        void WriteEntry(string message);
        #endregion
    }

    public interface ILogWriter
    {
        #region Methods
        void WriteLine(String s);
        #endregion
    }

    public interface IPaymentWizard
    {
        #region Methods
        void ShowBusy(bool busy);
        /// <summary>
        /// The int return carries the outcome, and C# requires implementers to assign the out van
        /// request before any normal return.
        /// </summary>
        int GetCreditCardData(PaymentType clientRequest, SinglePaymentUIType clientUI, out CreditCardPaymentType vanRequest);
        int GetCreditCardVaultData(VaultOperationType clientRequest, VaultOperationUIType clientUI, out CreditCardPaymentType vanRequest);
        int GetPaymentType(out PAYMENT_TYPE paymentType);
        int ShowVaultData(VaultOperationType clientRequest, VaultOperationUIType clientUI);
        #endregion

        #region Properties
        /// <summary>
        /// Set-only, so callers can hand the wizard these values but never read them back through
        /// this interface.
        /// </summary>
        ApplicationProfileResposeType ApplicationProfile { set; }
        string SupportUrl { set; }
        #endregion
    }

    public interface  ICytaNixController
    {
        #region Methods
        void ProcessRequest();
        void SubmitRequest();
        void SubmitAvsCvvVoids(PaymentResponseType[] voids);
        void SubmitMacReversal(PaymentResponseType creditCardResponse);
        #endregion
    }
}
