/*
 * Response body holding the result text returned for an LCD command.
 */
namespace DeviceProxy.Device.Models
{
    public class SendLcdCommandResponse
    {
        public SendLcdCommandResponse(string result)
        {
            Result = result;
        }

        public string Result { get; }
    }
}
