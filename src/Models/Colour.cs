using System;
using System.Linq;

namespace DeviceProxy.Models
{
    /// <summary>
    /// LED colour; its text form is nine digits, three per channel in red, green, blue order, so
    /// (0, 50, 100) is "000050100".
    /// </summary>
    public class Colour
    {
        private readonly byte _red;
        private readonly byte _green;
        private readonly byte _blue;

        public Colour(byte red, byte green, byte blue)
        {
            _red = red;
            _green = green;
            _blue = blue;
        }

        public override string ToString()
        {
            return $"{_red:D3}{_green:D3}{_blue:D3}";
        }

        /// <summary>
        /// Throws on anything but nine digits, or on a channel above 255.
        /// </summary>
        public static Colour Parse(string str)
        {
            if (str == null || str.Length != 9 || !str.All(char.IsAsciiDigit))
            {
                throw new FormatException($"'{str}' is not a colour of nine digits.");
            }

            return new Colour(byte.Parse(str[..3]), byte.Parse(str[3..6]), byte.Parse(str[6..]));
        }
    }
}
