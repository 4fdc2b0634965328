/*
 * Contract for switching sleep mode on and off.
 */
namespace DeviceProxy.Services.Concrete
{
    public interface ISleepModeService
    {
        void DisableSleepMode();

        void EnableSleepMode();
    }
}
