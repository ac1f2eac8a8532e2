/*
 * Holds an HTTP status code and response body as public fields.
 */
namespace CommonCL
{
    public class HttpResponse
    {
        public int StatusCode;
        public string Response;
    }
}
