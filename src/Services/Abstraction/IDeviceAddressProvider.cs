/*
 * Contract for reading a device address and replacing it with a given port value.
 */
namespace DeviceProxy.Services.Abstraction
{
    public interface IDeviceAddressProvider
    {
        string Get();

        void Update(string port);
    }
}
