using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Setting
{
    /// <summary>
    /// Reads and writes one setting, under the key given by the derived provider.
    /// </summary>
    public abstract class SettingProviderBase
    {
        private readonly ISettingService _settingService;
        private readonly string _key;

        protected SettingProviderBase(ISettingService settingService, string key)
        {
            _settingService = settingService;
            _key = key;
        }

        public string Get() => _settingService.Get(_key);

        public void Update(string value) => _settingService.AddOrUpdate(_key, value);
    }
}
