/*
 * Looks up firmware files in one local folder: it finds the newest version for a prefix and turns
 * a version into the full path of its file.
 */
using System;
using System.IO;
using System.Linq;
using DeviceProxy.Helpers;
using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Firmware
{
    public class FirmwareRepository : IFirmwareRepository
    {
        private readonly string _dirPath;

        public FirmwareRepository(string dirPath)
        {
            _dirPath = dirPath;
        }

        public string GetFilePath(Version version, string prefix)
        {
            // DirectoryInfo resolves a relative folder against the current working directory, so
            // the returned path is always absolute.
            var firmwarePath =
                Path.Combine(new DirectoryInfo(_dirPath).FullName, version.ToFileName(prefix));
            EnsureFileExist(firmwarePath);

            return firmwarePath;
        }

        private static void EnsureFileExist(string path)
        {
            if (!File.Exists(path)) throw new ArgumentException("Requested version on " + path + " is not exist.", nameof(path));
        }

        /// <summary>
        /// A missing folder yields null, and only files directly in the folder are considered, not
        /// those in subfolders.
        /// </summary>
        public Version GetLatestVersion(string prefix, Version upTo = null) => Directory.Exists(_dirPath) ? Directory.GetFiles(_dirPath).Select(Path.GetFileName).GetLatestValidVersion(prefix, upTo) : default;
    }
}
