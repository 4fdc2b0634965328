/*
 * Keeps device text that matched no known response and returns it unchanged from ToString.
 */
namespace DeviceProxy.Device.Models.Responses
{
    public class UnknownResponse : IResponse
    {
        public UnknownResponse(string rawMessage)
        {
            RawMessage = rawMessage;
        }

        public override string ToString()
        {
            return RawMessage;
        }

        public string RawMessage { get; }
    }
}
