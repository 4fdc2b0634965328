using System;
using DeviceProxy.Models;
using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Setting
{
    /// <summary>
    /// Both preferred versions under "preferredVersions" as "mainboard;daughterboard"; an empty part
    /// means no preference. The HTTP board is the main board.
    /// </summary>
    public class SettingBasedPreferredVersionsProvider : IPreferredVersionsProvider
    {
        private const string _key = "preferredVersions";
        private readonly ISettingService _settingService;

        public SettingBasedPreferredVersionsProvider(ISettingService settingService)
        {
            _settingService = settingService;
        }

        public Version Get(Board board)
        {
            var part = _settingService.Get(_key).Split(';')[board == Board.DaughterBoard ? 1 : 0];
            return string.IsNullOrEmpty(part) ? null : Version.Parse(part);
        }

        public void Update(Version mainboard, Version daughterBoard) => _settingService.AddOrUpdate(_key, $"{mainboard};{daughterBoard}");
    }
}
