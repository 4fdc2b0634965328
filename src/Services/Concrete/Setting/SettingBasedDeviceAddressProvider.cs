/*
 * Hands SettingProviderBase the setting key deviceAddress. The class declares no members of its
 * own.
 */
using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Setting
{
    public class SettingBasedDeviceAddressProvider : SettingProviderBase, IDeviceAddressProvider
    {
        private const string _key = "deviceAddress";

        public SettingBasedDeviceAddressProvider(ISettingService settingService) : base(settingService, _key)
        {
        }
    }
}
