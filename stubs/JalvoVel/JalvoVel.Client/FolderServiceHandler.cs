// Stands in for the cloud service client: answers the client's requests from the service folder on this machine (no network).
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace JalvoVel.Client
{
    /// <summary>
    /// The innermost handler: runs the work the client attached to the request against the
    /// folder and turns an InvalidServiceOperationException into an error answer.
    /// </summary>
    internal class FolderServiceHandler : HttpMessageHandler
    {
        internal const string OperationKey = "JalvoVel.Operation";
        internal const string ResultKey = "JalvoVel.Result";

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var operation = (Func<object>)request.Properties[OperationKey];
            try
            {
                request.Properties[ResultKey] = operation();
                return Task.FromResult(new HttpResponseMessage(System.Net.HttpStatusCode.OK) { RequestMessage = request });
            }
            catch (InvalidServiceOperationException error)
            {
                return Task.FromResult(error.ToResponse(request));
            }
        }
    }
}
