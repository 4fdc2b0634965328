using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Setting
{
    /// <summary>
    /// The daughter board's serial port, under the "daughterBoardPortName" setting.
    /// </summary>
    public class SettingBasedPreferredDaughterboardPortNameProvider : SettingProviderBase, IPreferredDaughterBoardPortNameProvider
    {
        public SettingBasedPreferredDaughterboardPortNameProvider(ISettingService settingService) : base(settingService, "daughterBoardPortName")
        {
        }
    }
}
