/*
 * Wraps another IRemoteServerApi and adds logging. Ping logs the outgoing status, forwards it to
 * the wrapped API, then logs the response as indented JSON and returns it unchanged. If the
 * wrapped call throws, the exception passes through and no response is logged.
 */
using DeviceProxy.RemoteServer.Models;
using DeviceProxy.Services.Abstraction;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Refit;
using System;
using System.Threading.Tasks;

namespace DeviceProxy.RemoteServer
{
    public class VerboseRemoteServerApi : IRemoteServerApi
    {
        private readonly IRemoteServerApi _remoteServerApi;
        private readonly ILogger<VerboseRemoteServerApi> _logger;

        public VerboseRemoteServerApi(IRemoteServerApi remoteServerApi, ILogger<VerboseRemoteServerApi> logger)
        {
            _remoteServerApi = remoteServerApi;
            _logger = logger;
        }
        public async Task<PingResponse> Ping([Body(true)] DeviceStatus deviceStatus)
        {
            _logger.LogInformation("Sending data to server: {0}", deviceStatus);
            var response = await _remoteServerApi.Ping(deviceStatus);
            _logger.LogInformation("Server Response: {0}", JsonConvert.SerializeObject(response, Formatting.Indented));
            return response;
        }
    }
}
