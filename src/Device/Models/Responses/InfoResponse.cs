/*
 * Device information record parsed from the device's text reply of comma-separated key=value
 * pairs. Parse rewrites the text as a flat JSON object whose values are all strings, then lets
 * Json.NET fill the properties through their JSON names and converters; for example,
 * "boot=1,t=3,v=10.1" becomes {"boot":"1","t":"3","v":"10.1"}. ToString serializes the record back
 * out as indented JSON. HttpBasedDeviceInfoResponseProvider instead builds instances directly from
 * a DeviceStatus.
 */
using System.Linq;
using DeviceProxy.Infrastructure.Converters;
using DeviceProxy.Models;
using Newtonsoft.Json;

namespace DeviceProxy.Device.Models.Responses
{
    public class InfoResponse: IResponse
    {
        /// <summary>
        /// Positional callers fix this parameter order; HttpBasedDeviceInfoResponseProvider passes
        /// all 21 arguments in exactly this sequence.
        /// </summary>
        public InfoResponse(bool auth, bool bootStatus, Maybe<Colour> colour, Maybe<Colour> rgb1, Maybe<Colour> rgb2, bool door, int failCount, int fan1, int fan2, int ldr1, int ldr2, string macAddress, int sequence, int tagCount, float? temperature, string version, int? ir1, int? ir2, int? ir3, int? ir4, string tag)
        {
            Auth = auth;
            BootStatus = bootStatus;
            Colour = colour;
            Rgb1 = rgb1 ;
            Rgb2 = rgb2;
            Door = door;
            FailCount = failCount;
            Fan1 = fan1;
            Fan2 = fan2;
            Ldr1 = ldr1;
            Ldr2 = ldr2;
            MacAddress = macAddress;
            Sequence = sequence;
            TagCount = tagCount;
            Temperature = temperature;
            Version = version;
            Ir1 = ir1;
            Ir2 = ir2;
            Ir3 = ir3;
            Ir4 = ir4;
            Tag = tag;
        }

        [JsonConverter(typeof(StringBoolConverter))]
        public bool Auth { get; }

        [JsonProperty("boot")]
        [JsonConverter(typeof(StringBoolConverter))]
        public bool BootStatus { get; }

        [JsonConverter(typeof(StringMaybeColourConverter))]
        public Maybe<Colour> Colour { get; }
        
        [JsonConverter(typeof(StringMaybeColourConverter))]
        public Maybe<Colour> Rgb1 { get; }
        
        [JsonConverter(typeof(StringMaybeColourConverter))]
        public Maybe<Colour> Rgb2 { get; }

        [JsonConverter(typeof(StringBoolConverter))]
        public bool Door { get; }

        /// <summary>
        /// fc, like t and v further below, is one of the device's abbreviated keys, here for the
        /// fail count.
        /// </summary>
        [JsonProperty("fc")]
        public int FailCount { get; }
        
        public int Fan1 { get;  }

        public int Fan2 { get; }

        public int Ldr1 { get; }

        public int Ldr2 { get; }
        
        [JsonProperty("ir1")]
        public int? Ir1 { get; }
        
        [JsonProperty("ir2")]
        public int? Ir2 { get; }
        
        [JsonProperty("ir3")]
        public int? Ir3 { get; }
        
        [JsonProperty("ir4")]
        public int? Ir4 { get; }
        
        [JsonProperty("mac")]
        public string MacAddress { get; }
        
        /// <summary>
        /// Has no JsonProperty, so the key is the property name.
        /// </summary>
        public int Sequence { get; }
        
        [JsonProperty("t")]
        public int TagCount { get; }
        
        [JsonProperty("temp")]
        public float? Temperature { get; }
        
        [JsonProperty("v")]
        public string Version { get; }

        /// <summary>
        /// String tag value, unlike DeviceStatus, where "tag" holds the integer tag count.
        /// </summary>
        [JsonProperty("tag")]
        public string Tag { get; }
        
        public static InfoResponse Parse(string str)
        {
            // Every value arrives as a JSON string, so the integer and float properties depend on
            // Json.NET converting numeric text.
            return JsonConvert.DeserializeObject<InfoResponse>(ToJson(str));
        }
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        private static string ToJson(string responseString)
        {
            // Each pair is split on '='. A pair without '=' throws IndexOutOfRangeException at
            // p[1], and anything after a second '=' is dropped, so "a=b=c" yields "a":"b". Empty
            // input fails the same way because it splits into one empty pair.
            var strings = responseString
                .Split(",")
                .Select(t => t.Split("="))
                .Select(p => "\"" + p[0] + "\":\"" + p[1] + "\"");
            
            // The pairs are joined with commas and wrapped in braces to form one JSON object.
            return "{" + string.Join(',', strings) + "}";
        }
    }
}
