/*
 * Declares a single Get that returns the LCD turn-off schedule as a string.
 */
namespace DeviceProxy.Services.Abstraction
{
    public interface ILcdTurnOffSchedueProvider
    {
        string Get();
    }
}
