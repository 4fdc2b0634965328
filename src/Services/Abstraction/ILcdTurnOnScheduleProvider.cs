/*
 * Contract that returns the LCD turn-on schedule as a string.
 */
namespace DeviceProxy.Services.Abstraction
{
    public interface ILcdTurnOnScheduleProvider
    {
        string Get();
    }
}
