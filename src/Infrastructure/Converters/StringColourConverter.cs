/*
 * Json.NET converter that stores a Colour as a string. Reading passes the token's value text to
 * Colour.Parse, and writing emits Colour.ToString, so the two must agree for a round trip. It
 * claims only the Colour type.
 */
using System;
using DeviceProxy.Models;
using Newtonsoft.Json;

namespace DeviceProxy.Infrastructure.Converters
{
    public class StringColourConverter : JsonConverter
    {
        public override bool CanWrite => true;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return Colour.Parse(reader.Value.ToString());
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((Colour)value).ToString());
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Colour);
        }
    }
}
