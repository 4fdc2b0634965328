/*
 * Contract that returns the device poll schedule as a string.
 */
namespace DeviceProxy.Services.Abstraction
{
    public interface IDeviceInfoPollScheduleProvider
    {
        string Get();
    }
}
