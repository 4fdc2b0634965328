using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Setting
{
    /// <summary>
    /// Whether the server's commands reach the board, stored as "True" or "False" under
    /// "enableRemoteCommand".
    /// </summary>
    public class SettingBasedRemoteCommandStatusProvider : IRemoteCommandStatusProvider
    {
        private const string _key = "enableRemoteCommand";
        private readonly ISettingService _settingService;

        public SettingBasedRemoteCommandStatusProvider(ISettingService settingService)
        {
            _settingService = settingService;
        }

        public bool Get() => bool.Parse(_settingService.Get(_key));

        public void Update(bool isEnabled) => _settingService.AddOrUpdate(_key, isEnabled.ToString());
    }
}
