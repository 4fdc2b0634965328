/*
 * Hands SettingProviderBase the deviceId key. The members for both implemented interfaces come
 * from that base class.
 */
using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Setting
{
    public class SettingBasedDeviceIdProvider : SettingProviderBase, IDeviceIdProvider, IDeviceIdUpdater
    {
        private const string _key = "deviceId";

        public SettingBasedDeviceIdProvider(ISettingService settingService) : base(settingService, _key)
        {
        }
    }
}
