/*
 * Contract for synchronising a cache of firmware for the named device.
 */
namespace DeviceProxy.Services.Abstraction
{
    public interface IFirmwareCacheServices
    {
        void Sync(string device);
    }
}
