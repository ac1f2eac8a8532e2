/*
 * Plain data classes that describe what a client asks of the payment host: a customer, a payment,
 * merchant credentials and a receipt query. Beside them run parallel UI types, which hold one
 * UIField per data field and say whether that field is shown and editable. None of the classes has
 * logic. Unset properties keep their defaults: null for objects and strings, 0 for amounts, false
 * for flags and Unspecified for CustomerType.
 */
namespace SpsXmlCL.Client.Request_v1
{
    /// <summary>
    /// A customer: name, address and company.
    /// </summary>
    public class PersonType
    {
        public NameType Name { get; set; }
        public AddressType Address { get; set; }
        public CompanyType Company { get; set; }
    }

    public class NameType
    {
        public string FirstName { get; set; }
        public string MI { get; set; }
        public string LastName { get; set; }
    }

    public class AddressType
    {
        public string AddressLine1 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public string Telephone { get; set; }
        public string Fax { get; set; }
        public string EmailAddress { get; set; }
    }

    public class CompanyType
    {
    }

    /// <summary>
    /// Whether one field of the payment screen is shown and may be edited.
    /// </summary>
    public class UIField
    {
        /// <summary>
        /// Both flags default to false, so a UIField created without setting them is hidden and
        /// read-only; the examples set both to true through Shown().
        /// </summary>
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
    }

    /// <summary>
    /// Mirrors PersonType's Name and Address one field at a time, but has nothing for Company.
    /// </summary>
    public class UIPersonType
    {
        public UINameType Name { get; set; }
        public UIAddressType Address { get; set; }
    }

    public class UINameType
    {
        public UIField FirstName { get; set; }
        public UIField MI { get; set; }
        public UIField LastName { get; set; }
    }

    public class UIAddressType
    {
        public UIField AddressLine1 { get; set; }
        public UIField City { get; set; }
        public UIField State { get; set; }
        public UIField ZipCode { get; set; }
        public UIField Country { get; set; }
        public UIField Telephone { get; set; }
        public UIField Fax { get; set; }
        public UIField EmailAddress { get; set; }
    }

    /// <summary>
    /// Gathers flags for fields that sit in three data types: Reference1 and Amount in
    /// TransactionBaseType, TaxAmount and CustomerNumber in Level2Type, and ShippingAmount in
    /// Level3Type.
    /// </summary>
    public class UITransactionBaseType
    {
        public UIField Reference1 { get; set; }
        public UIField Amount { get; set; }
        public UIField TaxAmount { get; set; }
        public UIField ShippingAmount { get; set; }
        public UIField CustomerNumber { get; set; }
    }

    public enum CustomerType
    {
        /// <summary>
        /// This is the first member, so a new TransactionBaseType has this CustomerType until it is
        /// set.
        /// </summary>
        Unspecified,
        Fixed,
        New,
        One_Time
    }

    public class TransactionBaseType
    {
        public double Amount { get; set; }
        public string Reference1 { get; set; }
        public string AuthCode { get; set; }
        public string TransactionType { get; set; }
        public CustomerType CustomerType { get; set; }
    }

    public class Level2Type
    {
        public double TaxAmount { get; set; }
        public string CustomerNumber { get; set; }
    }

    public class Level3Type
    {
        /// <summary>
        /// Level 3 data nests the level 2 fields rather than repeating them, so its tax amount is
        /// read as Level2.TaxAmount, and Level2 may be null.
        /// </summary>
        public Level2Type Level2 { get; set; }
        public double ShippingAmount { get; set; }
    }

    /// <summary>
    /// A payment as the client asks for it.
    /// </summary>
    public class PaymentType
    {
        public TransactionBaseType TransactionBase { get; set; }
        public PersonType Customer { get; set; }
    }

    public class SinglePaymentUIType
    {
        public UITransactionBaseType TransactionBase { get; set; }
        /// <summary>
        /// Defaults to false, so the account can be edited only when a caller sets this.
        /// </summary>
        public bool CanEditAccount { get; set; }
    }

    public class VaultOperationType
    {
    }

    public class VaultOperationUIType
    {
        public UIField AccountNumber { get; set; }
    }

    public class MerchantType
    {
        public string MerchantID { get; set; }
        public string MerchantKey { get; set; }
    }

    public class ReceiptQueryType
    {
        /// <summary>
        /// A receipt is looked up by the transaction's reference, and the query carries its own
        /// merchant credentials.
        /// </summary>
        public string TransactionReference { get; set; }
        public MerchantType Merchant { get; set; }
    }
}
