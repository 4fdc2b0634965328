/*
 * Checks each version message from the device. When its prefix belongs to a mainboard, it asks the
 * mainboard firmware updater to make sure the latest firmware is installed for the reported
 * version. The base class subscribes this worker and logs its failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models.Responses;
using DeviceProxy.Models;
using DeviceProxy.Services.Concrete.Firmware;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Workers
{
    public class VersionUpdaterWorker : ResponseMessageWorkerBase<VersionResponse>
    {
        /// <summary>
        /// There are two accepted prefixes: the mainboard prefix and the HTTP-based mainboard
        /// prefix. A message with any other prefix, the daughter board one included, is only
        /// logged.
        /// </summary>
        private static readonly IEnumerable<string> _ValidVersionPrefixes = new[] { Devices.MainboradVersionPrefix, Devices.HttpBasedMainboradVersionPrefix };
        private readonly ILogger<VersionUpdaterWorker> _logger;
        private readonly IMainboardFirmwareUpdaterService _firmwareUpdaterService;

        public VersionUpdaterWorker(
            IObservable<VersionResponse> observable,
            ILogger<ResponseMessageWorkerBase<VersionResponse>> baseLoger,
            IChannelConnectionManager channelConnectionManager,
            IMainboardFirmwareUpdaterService firmwareUpdaterService,
            ILogger<VersionUpdaterWorker> logger)
            : base(channelConnectionManager, observable, baseLoger)
        {
            this._logger = logger;
            _firmwareUpdaterService = firmwareUpdaterService;
        }

        public override Task OnNewResponseAsync(VersionResponse response)
        {
            _logger.LogInformation("Device version: {0}", response);
            _logger.LogInformation("Checking firmware version to update.");
            if (_ValidVersionPrefixes.Contains(response.Prefix))
            {
                // Only the version number is passed, not the prefix, so both accepted kinds go to
                // the same updater.
                _firmwareUpdaterService.EnsureLastFirmwareInstalled(response.VersionNumber);
            }

            return Task.CompletedTask;
        }
    }
}
