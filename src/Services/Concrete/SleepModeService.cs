/*
 * Holds the sleep flag in memory only. The flag starts false in each new instance, and the two
 * methods set or clear it.
 */
namespace DeviceProxy.Services.Concrete
{
    public class SleepModeService : ISleepModeService, ISleepModeindicator
    {
        public bool IsInSleepMode { get; private set; }

        public void EnableSleepMode() => IsInSleepMode = true;
        public void DisableSleepMode() => IsInSleepMode = false;
    }
}
