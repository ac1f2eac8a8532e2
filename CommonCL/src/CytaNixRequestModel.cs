/*
 * Holds one request string behind the ICytaNixRequestModel interface.
 */
namespace CommonCL
{
    public class CytaNixRequestModel : ICytaNixRequestModel
    {
        public string Request { get; set; }
    }
}
