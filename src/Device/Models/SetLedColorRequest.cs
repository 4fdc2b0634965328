/*
 * Request body for an LED colour; Color is serialized as the colour's string form through
 * StringColourConverter.
 */
using DeviceProxy.Infrastructure.Converters;
using DeviceProxy.Models;
using Newtonsoft.Json;

namespace DeviceProxy.Device.Models
{
    public class SetLedColorRequest
    {
        public SetLedColorRequest(Colour color)
        {
            Color = color;
        }

        [JsonConverter(typeof(StringColourConverter))]
        public Colour Color { get; }
    }
}
