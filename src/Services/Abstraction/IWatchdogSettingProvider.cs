/*
 * Contract for reading and updating the watchdog on or off setting.
 */
namespace DeviceProxy.Services.Abstraction
{
    public interface IWatchdogSettingProvider
    {
        bool Get();

        void Update(bool value);
    }
}
