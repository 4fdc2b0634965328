/*
 * Immutable three-axis acceleration reading; X, Y and Z use the lowercase JSON keys x, y and z.
 */
using Newtonsoft.Json;

namespace DeviceProxy.Device.Models
{
    public class Acceleration
    {
        public Acceleration(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        [JsonProperty("x")]
        public float X { get; }
        [JsonProperty("y")]
        public float Y { get; }
        [JsonProperty("z")]
        public float Z { get; }
    }
}
