/*
 * Reboot reply made of a one-character prefix followed by a version; ToString joins the two again.
 */
using System;

namespace DeviceProxy.Device.Models.Responses
{
    public class RebootResponse: IResponse
    {
        public RebootResponse(string prefix, Version versionNumber)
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

        public static RebootResponse Parse(string str)
        {
            // For "r1.2.3" the prefix is "r" and the version is 1.2.3. Empty input, or a remainder
            // that System.Version cannot parse, throws.
            var prefix = str.Substring(0, 1);
            var version = Version.Parse(str.Substring(1));
            return new RebootResponse(prefix, version);
        }
    }
}
