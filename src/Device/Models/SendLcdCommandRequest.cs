/*
 * Request body naming the target LCD by number and the command text to send to it.
 */
namespace DeviceProxy.Device.Models
{
    public class SendLcdCommandRequest
    {
        public SendLcdCommandRequest(int lcd, string command)
        {
            Lcd = lcd;
            Command = command;
        }


        public int Lcd { get; }
        public string Command { get; }
    }
}
