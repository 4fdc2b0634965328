/*
 * Contract for rebooting the system.
 */
namespace DeviceProxy.Services.Abstraction
{
    public interface ISystemRebootService
    {
        void Reboot();
    }
}
