/*
 * Reacts to each reboot message from the device by re-sending stored settings and then checking
 * the mainboard firmware. The base class subscribes this worker to the reboot-response stream and
 * calls OnNewResponseAsync for every item, logging any exception thrown here. The watchdog flag,
 * LED colour and daughter board type are read from their providers when each reboot message
 * arrives, so a changed setting reaches the device on the next reboot.
 */
using System;
using System.Threading.Tasks;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models.Responses;
using DeviceProxy.Models;
using DeviceProxy.Services.Abstraction;
using DeviceProxy.Services.Concrete.Firmware;
using DeviceProxy.Services.Concrete.Setting;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Workers
{
    public class ConfigWorker : ResponseMessageWorkerBase<RebootResponse>
    {
        private readonly ILogger<ConfigWorker> _logger;
        private readonly IPreferredColourService _preferredColourService;
        private readonly IDeviceManager _deviceManager;
        private readonly IWatchdogSettingProvider _watchdogSettingProvider;
        private readonly IMainboardFirmwareUpdaterService _mainboardFirmwareUpdaterService;
        private readonly IDautherBoardTypeProvider _dautherBoardTypeProvider;

        public ConfigWorker(
            IObservable<RebootResponse> observable,
            ILogger<ResponseMessageWorkerBase<RebootResponse>> baseLoger,
            IChannelConnectionManager channelConnectionManager,
            IPreferredColourService preferredColourService,
            IWatchdogSettingProvider watchdogSettingProvider,
            IDeviceManager deviceManager,
            IMainboardFirmwareUpdaterService mainboardFirmwareUpdaterService,
            IDautherBoardTypeProvider dautherBoardTypeProvider,
            ILogger<ConfigWorker> logger)
            : base(channelConnectionManager, observable, baseLoger)
        {
            this._logger = logger;
            _preferredColourService = preferredColourService;
            _deviceManager = deviceManager;
            _watchdogSettingProvider = watchdogSettingProvider;
            _mainboardFirmwareUpdaterService = mainboardFirmwareUpdaterService;
            _dautherBoardTypeProvider = dautherBoardTypeProvider;
        }

        public override Task OnNewResponseAsync(RebootResponse response)
        {
            // {0} is filled with the whole response object, so the log shows its string form
            // rather than only the version number.
            _logger.LogInformation("Device rebooted with version: {0}", response);
            _logger.LogInformation("Updating settings.");
            _deviceManager.SetSystemWatchDog(_watchdogSettingProvider.Get());
            _deviceManager.SetLedColour(_preferredColourService.Get());
            _deviceManager.SetDaughterBoardType(_dautherBoardTypeProvider.Get());
            _deviceManager.DisableAutoPoll();

            _logger.LogInformation("Checking firmware version to update.");
            // Only the mainboard prefix triggers the firmware check here. A reboot response with
            // any other prefix, the daughter board one included, still has its settings re-sent
            // but gets no update. VersionUpdaterWorker also accepts the HTTP-based mainboard
            // prefix, which this check does not.
            if (response.Prefix == Devices.MainboradVersionPrefix)
            {
                _mainboardFirmwareUpdaterService.EnsureLastFirmwareInstalled(response.VersionNumber);
            }

            return Task.CompletedTask;
        }
    }
}
