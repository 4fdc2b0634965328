/*
 * Contract for one polling pass that gathers information from the device.
 */
namespace DeviceProxy.Device.Abstract
{
    public interface IDeviceInfoPoller
    {
        void Poll();
    }
}
