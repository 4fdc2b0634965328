using System;
using Newtonsoft.Json;

namespace DeviceProxy.Infrastructure.Converters
{
    /// <summary>
    /// Reads a bool sent as text, "1"/"0" from the board's info line or "true"/"false" from its HTTP
    /// status; any other text throws.
    /// </summary>
    public class StringBoolConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var str = reader.Value?.ToString();
            if (str == "1" || string.Equals(str, "true", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            if (str == "0" || string.Equals(str, "false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            throw new JsonSerializationException($"'{str}' is not a bool.");
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((bool)value ? "1" : "0");
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(bool);
        }
    }
}
