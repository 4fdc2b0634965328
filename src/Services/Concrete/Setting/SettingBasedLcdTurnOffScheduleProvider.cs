/*
 * Hands SettingProviderBase the LcdTurnOffSchedule key and the setting service. It adds no members
 * of its own.
 */
using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Setting
{
    public class SettingBasedLcdTurnOffScheduleProvider : SettingProviderBase, ILcdTurnOffScheduleProvider
    {
        private const string _key = "LcdTurnOffSchedule";

        public SettingBasedLcdTurnOffScheduleProvider(ISettingService settingService) : base(settingService, _key)
        {
        }
    }
}
