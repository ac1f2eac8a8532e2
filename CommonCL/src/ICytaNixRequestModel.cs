/*
 * Holds the request text as one settable string property.
 */
namespace CommonCL
{
    public interface ICytaNixRequestModel
    {
        string Request { get; set; }
    }
}
