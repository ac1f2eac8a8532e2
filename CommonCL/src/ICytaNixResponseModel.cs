/*
 * Pairs the response text with an integer return value, both settable.
 */
namespace CommonCL
{
    public interface ICytaNixResponseModel
    {
        string Response { get; set; }

        int ReturnValue { get; set; }
    }
}
