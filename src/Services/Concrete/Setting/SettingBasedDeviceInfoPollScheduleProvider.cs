/*
 * Hands SettingProviderBase the DeviceInfoPollerScheduler key and the setting service. It declares
 * no members of its own.
 */
using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Setting
{
    public class SettingBasedDeviceInfoPollScheduleProvider : SettingProviderBase, IDeviceInfoPollScheduleProvider
    {
        private const string _key = "DeviceInfoPollerScheduler";

        public SettingBasedDeviceInfoPollScheduleProvider(ISettingService settingService) : base(settingService, _key)
        {
        }
    }
}
