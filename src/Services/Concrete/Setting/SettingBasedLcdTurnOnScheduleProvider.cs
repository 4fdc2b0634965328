using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Setting
{
    /// <summary>
    /// Setting-backed value under the "LcdTurnOnSchedule" key for the screen turn-on schedule.
    /// </summary>
    public class SettingBasedLcdTurnOnScheduleProvider : SettingProviderBase, ILcdTurnOnScheduleProvider
    {
        public SettingBasedLcdTurnOnScheduleProvider(ISettingService settingService) : base(settingService, "LcdTurnOnSchedule")
        {
        }
    }
}
