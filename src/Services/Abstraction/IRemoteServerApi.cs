/*
 * Refit client contract for a remote server's ping call, which posts the device status as a
 * buffered JSON body to /ping.json.
 */
using DeviceProxy.RemoteServer.Models;
using Refit;
using System.Threading.Tasks;

namespace DeviceProxy.Services.Abstraction
{
    public interface IRemoteServerApi
    {
        /// <summary>
        /// The PingResponse returned here is deserialized by Refit from the server's reply.
        /// </summary>
        [Post("/ping.json")]
        Task<PingResponse> Ping([Body(true)] DeviceStatus deviceStatus);
    }
}
