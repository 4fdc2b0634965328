/*
 * Keeps the preferred LED colour as nine-digit text in the setting service and parses it back on
 * each read.
 */
using DeviceProxy.Models;
using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Setting
{
    /// <summary>
    /// The LED colour, stored in its text form under "lcdColour".
    /// </summary>
    public class SettingBasedPreferredColourProvider : IPreferredColourService
    {
        private const string _key = "lcdColour";
        private readonly ISettingService _settingService;

        public SettingBasedPreferredColourProvider(ISettingService settingService)
        {
            _settingService = settingService;
        }

        /// <summary>
        /// Colour.Parse throws if the stored text is not nine digits or if a channel is above 255.
        /// </summary>
        public Colour Get() => Colour.Parse(_settingService.Get(_key));

        /// <summary>
        /// ToString pads each channel to three digits, so (0, 50, 100) is stored as 000050100 and
        /// parses back unchanged.
        /// </summary>
        public void Update(Colour colour) => _settingService.AddOrUpdate(_key, colour.ToString());
    }
}
