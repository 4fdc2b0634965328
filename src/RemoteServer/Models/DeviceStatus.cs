/*
 * Holds an immutable snapshot of the unit that is sent to the remote server with each ping. All
 * values are set once through the constructor. The colour fields are Maybe values written through
 * their own converter. The LCD reply lists carry what the boards answered since the previous
 * report. ToString reuses the JSON form for logging.
 */
using System.Collections.Generic;
using DeviceProxy.Infrastructure.Converters;
using DeviceProxy.Models;
using Newtonsoft.Json;

namespace DeviceProxy.RemoteServer.Models
{
    /// <summary>
    /// Status of the unit as reported to the remote server, with the LCD replies that arrived since
    /// the last report.
    /// </summary>
    public class DeviceStatus
    {
        /// <summary>
        /// Arguments map one to one onto the properties in the same order. The nullable numbers are
        /// readings that can be absent.
        /// </summary>
        public DeviceStatus(bool auth, bool bootStatus, Maybe<Colour> colour, bool door, int failCount, int fan1, int fan2, int ldr1, int ldr2, Maybe<Colour> rgb1, Maybe<Colour> rgb2, IEnumerable<string> lcd1CommandResponse, IEnumerable<string> lcd2CommandResponse, string deviceId, int sequence, string tag, float? temperature, string version, int? ir1, int? ir2, int? ir3, int? ir4)
        {
            Auth = auth;
            BootStatus = bootStatus;
            Colour = colour;
            Door = door;
            FailCount = failCount;
            Fan1 = fan1;
            Fan2 = fan2;
            Ldr1 = ldr1;
            Ldr2 = ldr2;
            Rgb1 = rgb1;
            Rgb2 = rgb2;
            Lcd1CommandResponse = lcd1CommandResponse;
            Lcd2CommandResponse = lcd2CommandResponse;
            DeviceId = deviceId;
            Sequence = sequence;
            Tag = tag;
            Temperature = temperature;
            Version = version;
            Ir1 = ir1;
            Ir2 = ir2;
            Ir3 = ir3;
            Ir4 = ir4;
        }

        public bool Auth { get; }
        public bool BootStatus { get; }
        /// <summary>
        /// Maybe&lt;Colour&gt; goes through StringMaybeColourConverter rather than default struct
        /// serialization, so both the empty and the filled case are written through that converter.
        /// </summary>
        [JsonConverter(typeof(StringMaybeColourConverter))]
        public Maybe<Colour> Colour { get; }
        public bool Door { get; }
        public int FailCount { get; }
        public int Fan1 { get; }
        public int Fan2 { get; }
        public int Ldr1 { get; }
        public int Ldr2 { get; }
        [JsonConverter(typeof(StringMaybeColourConverter))]
        public Maybe<Colour> Rgb1 { get; }
        [JsonConverter(typeof(StringMaybeColourConverter))]
        public Maybe<Colour> Rgb2 { get; }
        /// <summary>
        /// The sequences are stored as given, not copied. They are enumerated again each time the
        /// object is serialized.
        /// </summary>
        public IEnumerable<string> Lcd1CommandResponse { get; }
        public IEnumerable<string> Lcd2CommandResponse { get; }
        public string DeviceId { get; }
        /// <summary>
        /// DummyRemoteServerApi sends this value back as the Sequence of its PingResponse.
        /// </summary>
        public int Sequence { get; }
        public string Tag { get; }
        public float? Temperature { get; }
        public string Version { get; }
        public int? Ir1 { get; }
        public int? Ir2 { get; }
        public int? Ir3 { get; }
        public int? Ir4 { get; }

        public override string ToString()
        {
            // Produces indented JSON that follows the converter attributes above, so logged
            // snapshots are readable.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
