using SpsXmlCL.Client.Request_v1;

namespace CommonCtrl
{
    /// <summary>
    /// A wizard step or field that can put the input focus on its first field.
    /// </summary>
    public interface IFocusControl
    {
        void SetFormFieldFocus();
    }

    /// <summary>
    /// A wizard step or field that checks its input and shows its own errors.
    /// </summary>
    public interface ISupportsValidation
    {
        bool IsValid();
    }

    /// <summary>
    /// A step that knows the payment's total, as the text of its total field.
    /// </summary>
    public interface ITotalAmount
    {
        string TotalAmount { get; }
    }

    /// <summary>
    /// The billing step, as the payment controls see it.
    /// </summary>
    public interface IBillingInformation
    {
        bool Optional { get; set; }
        PersonType Customer { get; set; }
    }
}
