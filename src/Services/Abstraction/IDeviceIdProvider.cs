/*
 * Contract that returns the device identifier as a string.
 */
namespace DeviceProxy.Services.Abstraction
{
    public interface IDeviceIdProvider
    {
        string Get();
    }
}
