/*
 * Device API implementation that never contacts a device. Every call returns an already-completed
 * task, with fixed data for status, version and LCD commands, and request arguments are ignored.
 */
using System.Threading.Tasks;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models;
using DeviceProxy.Models;
using Refit;

namespace DeviceProxy.Device.Concrete
{
    public class DummyDeviceApi : IDeviceApi
    {
        public Task<DeviceStatus> GetStatus()
        {
            // Arguments follow the DeviceStatus constructor order: auth, boot, colour, fans, MAC,
            // tag count 3, humidity 20.3, temperature 10.5, acceleration, sequence 2, door,
            // version "10.1", rgb1, rgb2, ldr1 5, ldr2 6, swiped card. The fans are named "1" and
            // "2" because HttpBasedDeviceInfoResponseProvider looks up speeds by those names,
            // which yields 1000 and 2000.
            return Task.FromResult(new DeviceStatus(
                true,
                true,
                Maybe<Colour>.FromValue(new Colour(0x00, 50, 100)),
                new[] {new Fan("1", 1000), new Fan("2", 2000) },
                "fakeDevice",
                3,
                20.3f,
                10.5f,
                new Acceleration(0.1f, -0.1f, -9.8f),
                2,
                true,
                "10.1",
                Maybe<Colour>.FromValue(new Colour(0x00, 50, 100)),
                Maybe<Colour>.FromValue(new Colour(0x00, 50, 100)),
                5,
                6, "1234567890"
            ));
        }

        public Task<string> GetVersion()
        {
            return Task.FromResult("10.1");
        }

        public Task HardReset()
        {
            return Task.CompletedTask;
        }

        public Task OpenDoor()
        {
            return Task.CompletedTask;
        }

        public Task RebootModem()
        {
            return Task.CompletedTask;
        }

        public Task SayHello()
        {
            return Task.CompletedTask;
        }

        public Task<SendLcdCommandResponse> SendLcdCommand([Body(true)] SendLcdCommandRequest request)
        {
            // Returns the same text for every request; the LCD number and command are never read.
            return Task.FromResult(new SendLcdCommandResponse("h 01 OK50x"));
        }

        public Task SetAllowedTags([Body(true)] SetAllowedTagsRequest request)
        {
            return Task.CompletedTask;
        }

        public Task SetLedColor([Body(true)] SetLedColorRequest request)
        {
            return Task.CompletedTask;
        }

        public Task SetSequenceID([Body(true)] SetSequenceIdRequest request)
        {
            return Task.CompletedTask;
        }

        public Task SetWatchDog([Body(true)] SetWatchDogRequest request)
        {
            return Task.CompletedTask;
        }

        public Task SoftReset()
        {
            return Task.CompletedTask;
        }

        public Task Update(FileInfoPart file)
        {
            return Task.CompletedTask;
        }
    }
}
