/*
 * Sends HTTP requests through WebRequest in two styles. The static helpers build one request per
 * call, write the parameters as an ASCII body with the length set before the stream opens, and
 * return the response text. The instance form is set up through its properties and then calls
 * Send, which uses a UTF-8 body and fills the response properties. Errors from the platform,
 * including error statuses that GetResponse raises as WebException, pass to the caller. The URL
 * helpers wrap HttpUtility.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Net.Security;
using System.Collections.Generic;
using System.Web;
using System.Xml.Serialization;
using System.Collections.Specialized;

namespace CommonCL
{
    public class Http
    {
        /// <summary>
        /// Adds a handler to the process-wide ServicePointManager callback that accepts a
        /// certificate only when the platform reports no policy errors. It affects every later
        /// request in the process, and each call adds another handler.
        /// </summary>
        public static void IgnoreSSLErrors()
        {
            // accept certificates that pass the platform's chain and host name checks
            ServicePointManager.ServerCertificateValidationCallback +=
                (sender, cert, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
        }

        public static string UrlEncode(string s)
        {
            return HttpUtility.UrlEncode(s);
        }

		public static string UrlDecode(string s)
		{
			return HttpUtility.UrlDecode(s);
		}

		public static string Post(string url, string parameters, int timeoutMilliseconds)
		{
			var request = WebRequest.Create(url);
			request.ContentType = "application/x-www-form-urlencoded";
			request.Method = "POST";
			request.Timeout = timeoutMilliseconds;

			// ASCII encoding turns any non-ASCII character into '?', so parameters are expected to
			// be URL-encoded already, for example with UrlEncode.
			var requestBytes = Encoding.ASCII.GetBytes(parameters);
			// ContentLength must be set before GetRequestStream; it is a byte count, which for
			// ASCII equals the character count.
			request.ContentLength = requestBytes.Length;

			using (var requestStream = request.GetRequestStream())
			{
				requestStream.Write(requestBytes, 0, requestBytes.Length);
			}

			using (var response = request.GetResponse())
			{
				using (var sr = new StreamReader(response.GetResponseStream()))
				{
					return sr.ReadToEnd();
				}
			}

		}

		/// <summary>
		/// Same as the form-encoded Post, but it uses the caller's content type; the body is still
		/// ASCII.
		/// </summary>
		public static string Post(string url, string parameters, string contentType, int timeoutMilliseconds)
		{
			var request = WebRequest.Create(url);
			request.ContentType = contentType;
			request.Method = "POST";
			request.Timeout = timeoutMilliseconds;

			var requestBytes = Encoding.ASCII.GetBytes(parameters);
			request.ContentLength = requestBytes.Length;

			using (var requestStream = request.GetRequestStream())
			{
				requestStream.Write(requestBytes, 0, requestBytes.Length);
			}

			using (var response = request.GetResponse())
			{
				using (var sr = new StreamReader(response.GetResponseStream()))
				{
					return sr.ReadToEnd();
				}
			}

		}

		/// <summary>
		/// Like Post, but returns the status code in an HttpResponse. Any status other than 200,
		/// including other 2xx codes, throws with the status description; error statuses usually
		/// surface earlier as a WebException from GetResponse.
		/// </summary>
		public static HttpResponse PostEx(string url, string parameters, int timeoutMilliseconds)
		{
			var httpResponse = new HttpResponse();

			var request = WebRequest.Create(url);
			request.ContentType = "application/x-www-form-urlencoded";
			request.Method = "POST";
			request.Timeout = timeoutMilliseconds;

			var requestBytes = Encoding.ASCII.GetBytes(parameters);
			request.ContentLength = requestBytes.Length;

			using (var requestStream = request.GetRequestStream())
			{
				requestStream.Write(requestBytes, 0, requestBytes.Length);
			}

			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			{
				httpResponse.StatusCode = (int)response.StatusCode;
				if (httpResponse.StatusCode == 200)
				{
					using (var sr = new StreamReader(response.GetResponseStream()))
					{
						httpResponse.Response = sr.ReadToEnd();
					}
				}
				else
				{
					throw new Exception(response.StatusDescription);
				}
			}

			return httpResponse;
		}

		/// <summary>
		/// Sends no body, so neither a content type nor a length is set; the timeout covers the
		/// wait for the response.
		/// </summary>
		public static string Get(string url, int timeoutMilliseconds)
		{
			var request = WebRequest.Create(url);
			request.Method = "GET";
			request.Timeout = timeoutMilliseconds;

			using (var response = request.GetResponse())
			{
				using (var sr = new StreamReader(response.GetResponseStream()))
				{
					return sr.ReadToEnd();
				}
			}

		}

		public static string Put(string url, string parameters, int timeoutMilliseconds)
		{
			var request = WebRequest.Create(url);
			request.ContentType = "application/x-www-form-urlencoded";
			request.Method = "PUT";
			request.Timeout = timeoutMilliseconds;

			var requestBytes = Encoding.ASCII.GetBytes(parameters);
			request.ContentLength = requestBytes.Length;

			using (var requestStream = request.GetRequestStream())
			{
				requestStream.Write(requestBytes, 0, requestBytes.Length);
			}

			using (var response = request.GetResponse())
			{
				using (var sr = new StreamReader(response.GetResponseStream()))
				{
					return sr.ReadToEnd();
				}
			}

		}

		public static string Put(string url, string parameters, string contentType, int timeoutMilliseconds)
		{
			var request = WebRequest.Create(url);
			request.ContentType = contentType;
			request.Method = "PUT";
			request.Timeout = timeoutMilliseconds;

			var requestBytes = Encoding.ASCII.GetBytes(parameters);
			request.ContentLength = requestBytes.Length;

			using (var requestStream = request.GetRequestStream())
			{
				requestStream.Write(requestBytes, 0, requestBytes.Length);
			}

			using (var response = request.GetResponse())
			{
				using (var sr = new StreamReader(response.GetResponseStream()))
				{
					return sr.ReadToEnd();
				}
			}

		}

		/// <summary>
		/// Returns the response text of the DELETE; no body is written.
		/// </summary>
		public static string Delete(string url, int timeoutMilliseconds)
		{
			var request = WebRequest.Create(url);
			request.ContentType = "application/x-www-form-urlencoded";
			request.Method = "DELETE";
			request.Timeout = timeoutMilliseconds;

			using (var response = request.GetResponse())
			{
				using (var sr = new StreamReader(response.GetResponseStream()))
				{
					return sr.ReadToEnd();
				}
			}
		} 

        /// <summary>
        /// Request settings read by Send. Method and URL must be set first, and Timeout is in
        /// milliseconds.
        /// </summary>
        public string Method { get; set; }
        public int Timeout { get; set; }
        public string URL { get; set; }
        public Dictionary<string, string> RequestHeaders { get; set; }
        public Dictionary<string, string> ResponseHeaders { get; set; }
        public string ResponseMessageBody { get; set; }
        public string RequestMessageBody { get; set; }
        public string RequestContentType { get; set; }
        public string ResponseContentType { get; set; }

        /// <summary>
        /// Starts with an empty header dictionary and a 60000 ms timeout; ResponseHeaders stays
        /// null until the first Send.
        /// </summary>
        public Http()
        {
            RequestHeaders = new Dictionary<string, string>();
            Timeout = 60000;
        }

        /// <summary>
        /// Returns the HTTP status code. ResponseHeaders, ResponseMessageBody and
        /// ResponseContentType are reset on every call, and the body values are set unless the
        /// response declares a length of 0.
        /// </summary>
        public int Send()
        {
            var result = 500;
            ResponseHeaders = new Dictionary<string, string>();
            ResponseMessageBody = ResponseContentType = null;
            
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(URL);
            httpWebRequest.Method = Method;
            httpWebRequest.Timeout = Timeout;
			// Accept goes through its property because HttpWebRequest rejects it as a restricted
			// header in Headers.Add; other restricted names, such as Content-Type, would throw
			// here.
			foreach (var header in RequestHeaders.Keys)
			{
				if (header == "Accept")
					httpWebRequest.Accept = RequestHeaders[header];
				else
					httpWebRequest.Headers.Add(header, RequestHeaders[header]);
			}
            // A body is sent only when RequestMessageBody is not null; an empty string still sends
            // a zero-length body with RequestContentType.
            if (RequestMessageBody != null)
            {
                httpWebRequest.ContentType = RequestContentType;

                // Uses UTF-8 here, unlike the ASCII static helpers, so ContentLength is the byte
                // count: "é" counts as two bytes.
                var requestBytes = Encoding.UTF8.GetBytes(RequestMessageBody);
                httpWebRequest.ContentLength = requestBytes.Length;

                using (var requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(requestBytes, 0, requestBytes.Length);
                }
            }

            using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                result = (int)httpWebResponse.StatusCode;
                // Chunked responses or responses of unknown length report -1 and are read too.
                if (httpWebResponse.ContentLength != 0)
                {
                    // Headers are copied only in this branch, so a response that declares a length
                    // of 0 leaves ResponseHeaders empty.
                    foreach (var header in httpWebResponse.Headers.AllKeys)
                    {
                        ResponseHeaders.Add(header, httpWebResponse.Headers[header]);
                    }

                    using (var sr = new StreamReader(httpWebResponse.GetResponseStream()))
                    {
                        ResponseMessageBody =  sr.ReadToEnd();
                        ResponseContentType = httpWebResponse.ContentType;
                        // Returning inside the using blocks still disposes the reader and the
                        // response.
                        return result;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Parses a query string into a collection whose values are URL-decoded.
        /// </summary>
        public static NameValueCollection ParseQueryString(string s)
        {
            return HttpUtility.ParseQueryString(s);
        }
    }
}
