/*
 * Wraps text received from the device. Polished is the trimmed text, with null becoming empty, and
 * IsValid is false when nothing but whitespace remains. ToString reports both strings with their
 * lengths and counts a null Raw as 0.
 */
namespace DeviceProxy.Device.Models.Responses
{
    public class RawResponse
    {
        public RawResponse(string message)
        {
            Raw = message;
            Polished = Raw?.Trim() ?? string.Empty;
        }
        
        public string Raw { get; }
        public string Polished { get; }
        public bool IsValid => !string.IsNullOrWhiteSpace(Polished);

        public override string ToString()
        {
            return
                $"Raw: {Raw}[{Raw?.Length ?? 0}], Polished: {Polished}[{Polished.Length}], IsValid: {IsValid}";
        }
    }
}
