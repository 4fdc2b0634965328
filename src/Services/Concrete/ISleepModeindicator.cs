/*
 * Contract that reports whether sleep mode is active.
 */
namespace DeviceProxy.Services.Concrete
{
    public interface ISleepModeindicator
    {
        bool IsInSleepMode { get; }
    }
}
