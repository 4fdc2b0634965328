/*
 * Exposes the enableWatchDog setting as a bool through the setting service.
 */
using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Setting
{
    public class FileBasedWatchdogSettingProvider : IWatchdogSettingProvider
    {
        private const string _key = "enableWatchDog";
        private readonly ISettingService _settingService;

        public FileBasedWatchdogSettingProvider(ISettingService settingService)
        {
            _settingService = settingService;
        }

        /// <summary>
        /// bool.Parse accepts True or False in any letter case and throws FormatException on
        /// anything else. Update writes True or False, which parses back cleanly.
        /// </summary>
        public bool Get() => bool.Parse(_settingService.Get(_key));

        public void Update(bool value) => _settingService.AddOrUpdate(_key, value.ToString());
    }
}
