/*
 * Logs each outgoing HTTP request and the response that comes back, then passes the response on.
 * It sits in the client's handler chain and forwards to the inner handler between the two log
 * calls. Each log line shows the method or status code, the URI and the body text.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Infrastructure
{
    /// <summary>
    /// Logs each request of the T client and its response, and passes both on unchanged.
    /// </summary>
    public class VerboseHttpMessageHandler<T> : DelegatingHandler
    {
        private readonly ILogger<VerboseHttpMessageHandler<T>> _logger;

        public VerboseHttpMessageHandler(ILogger<VerboseHttpMessageHandler<T>> logger)
        {
            _logger = logger;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // A request without content logs an empty body instead of dereferencing a null
            // Content.
            var requestBody = request.Content == null ? string.Empty : await request.Content.ReadAsStringAsync(cancellationToken);
            _logger.LogInformation("Request: {0} {1} {2}", request.Method, request.RequestUri, requestBody);
            // The inner handler does the real send; the response goes back to the caller as it
            // came, after its body has been read for the log.
            var response = await base.SendAsync(request, cancellationToken);
            var responseBody = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync(cancellationToken);
            // The status is cast to int so the log shows the number, for example 404, rather than
            // the enum name.
            _logger.LogInformation("Response: {0} {1} {2}", (int)response.StatusCode, request.RequestUri, responseBody);
            return response;
        }
    }
}
