/*
 * Reboot service whose Reboot does nothing and returns at once.
 */
using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete
{
    public class DummySystemRebootService : ISystemRebootService
    {
        public void Reboot() { }
    }
}
