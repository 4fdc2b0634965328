/*
 * Response holding a plain message; ToString returns the message unchanged, so logs show exactly
 * the received text.
 */
namespace DeviceProxy.Device.Models.Responses
{
    public class PingResponse : IResponse
    {
        public PingResponse(string message)
        {
            Message = message;
        }
        
        public string Message { get; }
        
        public override string ToString()
        {
            return Message;
        }
    }
}
