/*
 * Holds a response string and an integer return value for ICytaNixResponseModel.
 */
namespace CommonCL
{
    public class CytaNixResponseModel : ICytaNixResponseModel
    {
        public string Response { get; set; }

        public int ReturnValue { get; set; }
    }
}
