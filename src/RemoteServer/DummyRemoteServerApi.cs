using System.Threading.Tasks;
using DeviceProxy.Models;
using DeviceProxy.RemoteServer.Models;
using DeviceProxy.Services.Abstraction;
using Refit;

namespace DeviceProxy.RemoteServer
{
    /// <summary>
    /// Answers every ping at once with no commands: the sequence it was sent, displays on.
    /// </summary>
    public class DummyRemoteServerApi : IRemoteServerApi
    {
        public Task<PingResponse> Ping([Body(true)] DeviceStatus deviceStatus)
        {
            return Task.FromResult(new PingResponse(null, Maybe<Colour>.Empty<Colour>(), deviceStatus.Sequence, null, null, null, true, false));
        }
    }
}
