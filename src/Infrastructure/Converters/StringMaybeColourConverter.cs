/*
 * Extends the colour converter to Maybe<Colour>, using "NC" to represent a missing colour.
 */
using System;
using DeviceProxy.Models;
using Newtonsoft.Json;

namespace DeviceProxy.Infrastructure.Converters
{
    public class StringMaybeColourConverter : StringColourConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var str = reader.Value as string;
            
            // Null, whitespace, the "NNNNNNNNN" and "NC" markers, and non-string tokens (which
            // become null through the as cast) all read as an empty Maybe. Any other text is
            // parsed by the base converter and wrapped.
            return str == null ||
                   string.IsNullOrWhiteSpace(str) ||
                   str == "NNNNNNNNN" ||
                   str == "NC" ? Maybe<Colour>.Empty<Colour>() : Maybe<Colour>.FromValue(base.ReadJson(reader, objectType, existingValue, serializer) as Colour);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is Maybe<Colour> colourMaybe)
            {
                if (colourMaybe.HasValue)
                {
                    base.WriteJson(writer, colourMaybe.Value, serializer);
                    return;
                }
            }

            // Reached for an empty Maybe and for any value that is not a Maybe<Colour>. Because
            // "NC" reads back as empty, an empty value round-trips.
            writer.WriteValue("NC");
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Maybe<Colour>);
        }
    }
}
