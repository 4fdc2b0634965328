/*
 * Contract for looking up the newest firmware version for a prefix and for finding a version's
 * file path.
 */
using System;

namespace DeviceProxy.Services.Abstraction
{
    public interface IFirmwareRepository
    {
        /// <summary>
        /// The optional upTo argument defaults to null, so callers may omit an upper version bound.
        /// </summary>
        Version GetLatestVersion(string prefix, Version upTo = null);

        string GetFilePath(Version version, string prefix);
    }
}
