/*
 * Updates a mainboard reached over HTTP. It reads the preferred version cap for this board, finds
 * the newest local firmware under the HTTP mainboard prefix, and uploads it through the device
 * API, with no disconnect or reconnect around the upload.
 */
using System;
using System.IO;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Models;
using DeviceProxy.Services.Abstraction;
using DeviceProxy.Services.Concrete.Setting;
using Microsoft.Extensions.Logging;
using Refit;

namespace DeviceProxy.Services.Concrete.Firmware
{
    public class HttpBasedMainboardFirmwareUpdaterService : IMainboardFirmwareUpdaterService
    {
        private readonly IDeviceApi _deviceApi;
        private readonly IFirmwareRepository _firmwareRepository;
        private readonly IPreferredVersionsProvider _preferredVersionsProvider;
        private readonly ILogger<HttpBasedMainboardFirmwareUpdaterService> _logger;

        public HttpBasedMainboardFirmwareUpdaterService(IDeviceApi deviceApi, IFirmwareRepository firmwareRepository,
            IPreferredVersionsProvider preferredVersionsProvider, ILogger<HttpBasedMainboardFirmwareUpdaterService> logger)
        {
            _deviceApi = deviceApi;
            _firmwareRepository = firmwareRepository;
            _preferredVersionsProvider = preferredVersionsProvider;
            _logger = logger;
        }

        public void EnsureLastFirmwareInstalled(Version current)
        {
            var preferredVersion = _preferredVersionsProvider.Get(Board.HttpBasedMainBorad);
            var suitableVersion = _firmwareRepository.GetLatestVersion(Devices.HttpBasedMainboradVersionPrefix, preferredVersion);
            // As in FirmwareUpdaterService, only a strictly newer version is sent. A null cap
            // means the newest available version, which is logged as "latest".
            if (suitableVersion != null && suitableVersion > current)
            {
                _logger.LogWarning("Updating out of date firmware. Current version: {0}{1}, suitable version: {2}, preferred version: {3}", Devices.HttpBasedMainboradVersionPrefix, current, suitableVersion,   
                    preferredVersion ?? (object) "latest");
                // The file is sent under the name update.zip whatever its local name is. There is
                // no try here, so errors from the repository or the API reach the caller.
                _deviceApi.Update(new FileInfoPart(new FileInfo(_firmwareRepository.GetFilePath(suitableVersion, Devices.HttpBasedMainboradVersionPrefix)), "update.zip"));
            }
        }
    }
}
