/*
 * Contract for storing a new device identifier value.
 */
namespace DeviceProxy.Services.Abstraction
{
    public interface IDeviceIdUpdater
    {
        void Update(string value);
    }
}
