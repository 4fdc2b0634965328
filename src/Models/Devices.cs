/*
 * Single-letter string constants for the mainboard, the HTTP-based mainboard and the daughter
 * board.
 */
namespace DeviceProxy.Models
{
    public static class Devices
    {
        public const string MainboradVersionPrefix = "p";

        public const string HttpBasedMainboradVersionPrefix = "h";

        public const string DaughterBoardVersionPrefix = "d";
    }
}
