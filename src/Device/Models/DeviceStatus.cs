/*
 * Immutable status snapshot of the device, keyed the way its JSON names fields, and serialized
 * back out by ToString. Attributes map the short JSON keys (boot, color, sequenceID, fan, mac,
 * tag, hum, temp) to properties, and converters turn string-encoded flags and colours into bool
 * and Maybe<Colour>. The constructor's parameter order differs from InfoResponse's, so positional
 * callers must follow this one.
 */
using System.Collections.Generic;
using DeviceProxy.Infrastructure.Converters;
using DeviceProxy.Models;
using Newtonsoft.Json;

namespace DeviceProxy.Device.Models
{
    public class DeviceStatus
    {
        public DeviceStatus(bool auth,
            bool bootStatus,
            Maybe<Colour> colour,
            IEnumerable<Fan> fans,
            string macAddress,
            int tagCount,
            float? humidity,
            float? temperature,
            Acceleration acceleration,
            int sequence,
            bool door,
            string version,
            Maybe<Colour> rgb1,
            Maybe<Colour> rgb2,
            int ldr1,
            int ldr2,
            string swipedCard)
        {
            Auth = auth;
            BootStatus = bootStatus;
            Colour = colour;
            Fans = fans;
            MacAddress = macAddress;
            TagCount = tagCount;
            Humidity = humidity;
            Temperature = temperature;
            Acceleration = acceleration;
            Version = version;
            Sequence = sequence;
            Door = door;
            Rgb1 = rgb1;
            Rgb2 = rgb2;
            Ldr1 = ldr1;
            Ldr2 = ldr2;
            SwipedCard = swipedCard;
        }

        /// <summary>
        /// Has no JsonProperty, so the JSON key is the property name itself; the same holds for
        /// Rgb1, Rgb2, Ldr1 and Ldr2.
        /// </summary>
        [JsonConverter(typeof(StringBoolConverter))]
        public bool Auth { get; }
        [JsonProperty("boot")]
        [JsonConverter(typeof(StringBoolConverter))]
        public bool BootStatus { get; }
        [JsonProperty("color")]
        [JsonConverter(typeof(StringMaybeColourConverter))]
        public Maybe<Colour> Colour { get; }
        [JsonConverter(typeof(StringMaybeColourConverter))]
        public Maybe<Colour> Rgb1 { get; }
        [JsonConverter(typeof(StringMaybeColourConverter))]
        public Maybe<Colour> Rgb2 { get; }
        public int Ldr1 { get; }
        public int Ldr2 { get; }
        [JsonProperty("sequenceID")]
        public int Sequence { get; }
        [JsonProperty("door")]
        [JsonConverter(typeof(StringBoolConverter))]
        public bool Door { get; }
        /// <summary>
        /// List of named fan readings; HttpBasedDeviceInfoResponseProvider reads only the fans
        /// named "1" and "2".
        /// </summary>
        [JsonProperty("fan")]
        public IEnumerable<Fan> Fans { get; }
        [JsonProperty("mac")]
        public string MacAddress { get; }
        /// <summary>
        /// Here "tag" is the integer tag count, whereas in InfoResponse "tag" is a string and the
        /// count uses "t".
        /// </summary>
        [JsonProperty("tag")]
        public int TagCount { get; }
        /// <summary>
        /// Nullable, so a JSON null stays null instead of becoming 0; Temperature works the same
        /// way.
        /// </summary>
        [JsonProperty("hum")]
        public float? Humidity { get; }
        [JsonProperty("temp")]
        public float? Temperature { get; }
        [JsonProperty("acceleration")]
        public Acceleration Acceleration { get; }
        [JsonProperty("version")]
        public string Version { get; }
        [JsonProperty("swipedCard")]
        public string SwipedCard { get; }
        
        public override string ToString()
        {
            // Serializes through the same key names and converters used for reading.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }

    
}
