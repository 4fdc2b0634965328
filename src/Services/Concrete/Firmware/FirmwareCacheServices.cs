/*
 * Keeps the local cache holding the newest remote firmware for a device, downloading that file
 * only when a file of the same name is not already there.
 */
using System.IO;
using DeviceProxy.Helpers;
using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete.Firmware
{
    public class FirmwareCacheServices : IFirmwareCacheServices
    {
        private readonly string _localCachePath;
        private readonly IRemoteStorageService _remoteStorageService;

        public FirmwareCacheServices(string localCachePath, IRemoteStorageService remoteStorageService)
        {
            _localCachePath = localCachePath;
            _remoteStorageService = remoteStorageService;
        }

        public void Sync(string device)
        {
            // The device string serves as the file-name prefix, both to pick the newest version
            // with no upper bound and to turn that version back into a file name.
            var latestOnRemote = _remoteStorageService.GetFilesList()
                .GetLatestValidVersion(device, null)
                .ToFileName(device);
            var localFirmwareFilePath = Path.Combine(_localCachePath, latestOnRemote);
            if (!File.Exists(localFirmwareFilePath))
            {
                _remoteStorageService.Save(latestOnRemote, localFirmwareFilePath);
            }
        }
    }
}
