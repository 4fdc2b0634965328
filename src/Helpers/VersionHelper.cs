/*
 * Builds and reads file names of the form f<prefix><version>.hex. ToFileName creates such a name,
 * and GetLatestValidVersion reads versions back from a list of names and picks the highest.
 */
using System.Collections.Generic;
using System.Linq;

namespace DeviceProxy.Helpers
{
    public static class VersionHelper
    {
        public static System.Version GetLatestValidVersion(this IEnumerable<string> list, string prefix, System.Version upTo = null)
        {
            // The version text is cut from index 2, after "f" and one prefix character, up to
            // ".hex": with prefix "a", "fa1.2.3.hex" gives 1.2.3. Unparsable versions are skipped,
            // versions above upTo are excluded, and null is returned when nothing qualifies.
            return list
                .Where(f => f.Length > 8)
                .Where(f => f.StartsWith("f" + prefix) && f.EndsWith(".hex"))
                .Select(f => f.Substring(2, f.IndexOf(".hex") - 2))
                .Select(ToVersion)
                .Where(f => f != null)
                .Where(f => upTo == null || f <= upTo)
                .OrderByDescending(f => f)
                .FirstOrDefault();
        }
        /// <summary>
        /// Inverse of the parsing above: version 1.2.3 with prefix "a" gives "fa1.2.3.hex".
        /// </summary>
        public static string ToFileName(this System.Version version, string prefix) {  return $"f{prefix}{version}.hex"; }
        static System.Version ToVersion(this string ver)
        {     
            // Returns null instead of throwing when the text is not a valid version, so bad names
            // get filtered out.
            return System.Version.TryParse(ver, out var version) ? version : default;
        }    
    }
}
