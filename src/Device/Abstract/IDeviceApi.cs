/*
 * Refit client contract for a device's HTTP endpoints: version and status reads, door, LED, reset
 * and modem commands, LCD commands, watchdog setup and firmware upload. Refit generates the
 * implementation from the route attributes, and each method returns a Task that completes when the
 * HTTP call finishes.
 */
using System.Threading.Tasks;
using Refit;
using DeviceProxy.Device.Models;

namespace DeviceProxy.Device.Abstract
{
    public interface IDeviceApi
    {
        [Get("/getVersion")]
        Task<string> GetVersion();

        [Get("/getStatus/all")]
        Task<DeviceStatus> GetStatus();

        [Post("/openDoor")]
        Task OpenDoor();

        /// <summary>
        /// Body(true) asks Refit to buffer the serialized request body before sending it, rather
        /// than streaming it.
        /// </summary>
        [Post("/setLedColor")]
        Task SetLedColor([Body(true)]SetLedColorRequest request);

        [Post("/setSequenceID")]
        Task SetSequenceID([Body(true)]SetSequenceIdRequest request);

        [Post("/softReset")]
        Task SoftReset();

        [Post("/hardReset")]
        Task HardReset();

        [Post("/setAllowedTags")]
        Task SetAllowedTags([Body(true)]SetAllowedTagsRequest request);

        [Post("/sayHello")]
        Task SayHello();

        [Post("/rebootModem")]
        Task RebootModem();

        [Post("/sendLcdCommand")]
        Task<SendLcdCommandResponse> SendLcdCommand([Body(true)]SendLcdCommandRequest request);

        [Post("/setWatchDog")]
        Task SetWatchDog([Body(true)]SetWatchDogRequest request);

        /// <summary>
        /// The multipart form is sent with this fixed boundary string between its parts, and the
        /// file part carries the firmware file read from disk.
        /// </summary>
        [Multipart("----MyGreatBoundary")]
        [Post("/update")]
        Task Update(FileInfoPart file);
    }
}
