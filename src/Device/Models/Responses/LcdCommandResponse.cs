/*
 * Immutable pairing of an LCD identifier with the response text it returned; no parsing happens
 * here.
 */
namespace DeviceProxy.Device.Models.Responses
{
    public class LcdCommandResponse: IResponse
    {
        public LcdCommandResponse(int lcdId, string response)
        {
            LcdId = lcdId;
            Response = response;
        }

        public int LcdId { get; }
        public string Response { get; }
    }
}
