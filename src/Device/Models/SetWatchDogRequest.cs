/*
 * Request body carrying a single boolean status for the watchdog setting.
 */
namespace DeviceProxy.Device.Models
{
    public class SetWatchDogRequest
    {
        public SetWatchDogRequest(bool status)
        {
            Status = status;
        }
        
        public bool Status { get; }
    }
}
