/*
 * Version reply with an optional one-character prefix.
 */
using System;

namespace DeviceProxy.Device.Models.Responses
{
    public class VersionResponse: IResponse
    {
        public VersionResponse(string prefix, Version versionNumber)
        {
            VersionNumber = versionNumber;
            Prefix = prefix;
        }

        public Version VersionNumber { get; }
        public string Prefix { get; }

        public override string ToString()
        {
            return Prefix + VersionNumber;
        }

        public static VersionResponse Parse(string str)
        {
            // A non-digit first character is taken as the prefix, so "v10.1" gives prefix "v" and
            // version 10.1.
            if (!char.IsDigit(str[0]))
            {
                return new VersionResponse(str.Substring(0, 1), Version.Parse(str.Substring(1)));
            }
            return new VersionResponse(string.Empty, Version.Parse(str.Substring(0, 7)));
        }
    }
}
