// Stands in for the cloud service client: the message handler that lets the caller react to a failed request.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace JalvoVel.Client
{
    public class RetryHandler : DelegatingHandler
    {
        private const int MaxAttempts = 3;

        /// <summary>
        /// Called with each failed answer; returning true sends the request again (at most
        /// MaxAttempts times in all), false hands the failure to the caller.
        /// </summary>
        public Func<HttpResponseMessage, HttpRequestMessage, CancellationToken, Task<bool>> OnFailed { get; set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            for (int attempt = 1; ; attempt++)
            {
                HttpResponseMessage response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                if (response.IsSuccessStatusCode || this.OnFailed == null || attempt == MaxAttempts
                    || !await this.OnFailed(response, request, cancellationToken).ConfigureAwait(false))
                {
                    return response;
                }
            }
        }
    }
}
