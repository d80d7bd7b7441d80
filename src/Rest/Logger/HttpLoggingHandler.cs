using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Norvezo.Rest.Logger
{
    /// <summary>
    /// Logs each request and its response, and forwards them. Built with a null inner handler,
    /// it sends through a plain HttpClientHandler.
    /// </summary>
    public class HttpLoggingHandler : DelegatingHandler
    {
        public HttpLoggingHandler(HttpMessageHandler innerHandler)
            : base(innerHandler ?? new HttpClientHandler())
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Debug.WriteLine($"Request: {request.Method} {request.RequestUri}");
            var response = await base.SendAsync(request, cancellationToken);
            Debug.WriteLine($"Response: {(int)response.StatusCode} {request.Method} {request.RequestUri}");
            return response;
        }
    }
}
