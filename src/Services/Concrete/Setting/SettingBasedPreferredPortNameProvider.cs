using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Setting
{
    /// <summary>
    /// The main board's serial port, under the "portName" setting.
    /// </summary>
    public class SettingBasedPreferredPortNameProvider : SettingProviderBase, IPreferredPortNameProvider
    {
        public SettingBasedPreferredPortNameProvider(ISettingService settingService) : base(settingService, "portName")
        {
        }
    }
}
