using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DeviceProxy.RemoteServer.Models
{
    /// <summary>
    /// Firmware versions the server prefers for each board; an absent one means the newest.
    /// </summary>
    public class Versions
    {
        public Versions(Version mainBoard, Version daughterBoard)
        {
            MainBoard = mainBoard;
            DaughterBoard = daughterBoard;
        }

        [JsonConverter(typeof(VersionConverter))]
        public Version MainBoard { get; }
        [JsonConverter(typeof(VersionConverter))]
        public Version DaughterBoard { get; }
    }
}
