// Stands in for the cloud service client: an error answer of the service, with its HTTP status and error code.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalvoVel.Client
{
    public class InvalidServiceOperationException : Exception
    {
        public InvalidServiceOperationException(int statusCode, string errorCode, string message)
            : base(message)
        {
            this.StatusCode = statusCode;
            this.ErrorCode = errorCode;
        }

        /// <summary>The service's error code, e.g. "API_INVALID_ACCESS_TOKEN" or "UNAUTHORIZED_LICENSE".</summary>
        public string ErrorCode { get; private set; }

        /// <summary>The HTTP status code of the answer, e.g. 403 or 404.</summary>
        public int StatusCode { get; private set; }

        /// <summary>Reads the error code and message from the JSON body of a failed answer.</summary>
        public static async Task<InvalidServiceOperationException> FromResponse(HttpResponseMessage response)
        {
            string body = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            JObject error = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body);
            return new InvalidServiceOperationException(
                (int)response.StatusCode,
                (string)error["errorcode"],
                (string)error["message"] ?? response.ReasonPhrase);
        }

        internal HttpResponseMessage ToResponse(HttpRequestMessage request)
        {
            string body = JsonConvert.SerializeObject(new { errorcode = this.ErrorCode, message = this.Message });
            return new HttpResponseMessage((HttpStatusCode)this.StatusCode)
            {
                RequestMessage = request,
                Content = new StringContent(body, Encoding.UTF8, "application/json")
            };
        }
    }
}
