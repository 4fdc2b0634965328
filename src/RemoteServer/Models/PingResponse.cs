using System.Collections.Generic;
using DeviceProxy.Infrastructure.Converters;
using DeviceProxy.Models;
using Newtonsoft.Json;

namespace DeviceProxy.RemoteServer.Models
{
    /// <summary>
    /// The server's answer to a status report: preferred versions and colour to keep, and the
    /// commands for the board.
    /// </summary>
    public class PingResponse
    {
        public PingResponse(Versions preferredVersion, Maybe<Colour> colour, int sequence, string cards, IEnumerable<string> lcd1Commands, IEnumerable<string> lcd2Commands, bool activateDisplay, bool reset)
        {
            PreferredVersion = preferredVersion;
            Colour = colour;
            Sequence = sequence;
            Cards = cards;
            Lcd1Commands = lcd1Commands;
            Lcd2Commands = lcd2Commands;
            ActivateDisplay = activateDisplay;
            Reset = reset;
        }

        public Versions PreferredVersion { get; }
        [JsonConverter(typeof(StringMaybeColourConverter))]
        public Maybe<Colour> Colour { get; }
        public int Sequence { get; }
        /// <summary>
        /// Allowed tags, separated by commas.
        /// </summary>
        public string Cards { get; }
        public IEnumerable<string> Lcd1Commands { get; }
        public IEnumerable<string> Lcd2Commands { get; }
        public bool ActivateDisplay { get; }
        public bool Reset { get; }
    }
}
