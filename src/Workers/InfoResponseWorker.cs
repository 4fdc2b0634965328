/*
 * Handles each info message from the device. It replies to the device, then sends the device's
 * status, together with the pending LCD command replies, to the remote server and applies what the
 * server answers. From that answer it stores the preferred firmware versions and the LED colour.
 * Only when remote commands are on does it send device commands, and the display, card and LCD
 * commands also need the device to be out of sleep mode. Finally it reboots the PC if the server
 * asks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeviceProxy.Device.Models.Responses;
using DeviceProxy.RemoteServer.Models;
using DeviceProxy.Services.Abstraction;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Models;
using DeviceProxy.Services.Concrete;
using DeviceProxy.Services.Concrete.Setting;
using Microsoft.Extensions.Logging;
using PingResponse = DeviceProxy.RemoteServer.Models.PingResponse;

namespace DeviceProxy.Workers
{
    public class InfoResponseWorker : ResponseMessageWorkerBase<InfoResponse>
    {
        private readonly ILogger<InfoResponseWorker> _logger;
        private readonly IRemoteServerApi _remoteServerApi;
        private readonly IDeviceIdProvider _deviceIdProvider;
        private readonly IDeviceManager _deviceManager;
        private readonly IPreferredColourService _preferredColourService;
        private readonly ISystemRebootService _systemRebootService;
        private readonly ILcdCommandResponseBag _lcdCommandResponseBag;
        private readonly ISleepModeindicator _sleepModeindicator;
        private readonly IRemoteCommandStatusProvider _remoteCommandStatusProvider;
        private readonly IPreferredVersionsProvider _preferredVersionsProvider;
        /// <summary>
        /// Starts true and is cleared only when a reboot is requested, so after that the device
        /// gets no more hello replies to its info messages.
        /// </summary>
        private bool _enableInformMessageReceived = true;

        public InfoResponseWorker(
            IObservable<InfoResponse> observable,
            IDeviceIdProvider deviceIdProvider,
            ILogger<ResponseMessageWorkerBase<InfoResponse>> baseLoger,
            IChannelConnectionManager channelConnectionManager,
            IRemoteServerApi remoteServerApi,
            IDeviceManager deviceManager,
            IPreferredColourService preferredColourService,
            ISystemRebootService systemRebootService,
            ILcdCommandResponseBag lcdCommandResponseBag,
            ISleepModeindicator sleepModeindicator,
            IRemoteCommandStatusProvider remoteCommandStatusProvider,
            IPreferredVersionsProvider preferredVersionsProvider,
            ILogger<InfoResponseWorker> logger)
            : base(channelConnectionManager, observable, baseLoger)
        {
            this._logger = logger;
            _remoteServerApi = remoteServerApi;
            _deviceIdProvider = deviceIdProvider;
            _deviceManager = deviceManager;
            _preferredColourService = preferredColourService;
            _systemRebootService = systemRebootService;
            _lcdCommandResponseBag = lcdCommandResponseBag;
            _sleepModeindicator = sleepModeindicator;
            _remoteCommandStatusProvider = remoteCommandStatusProvider;
            _preferredVersionsProvider = preferredVersionsProvider;
        }

        public override Task OnNewResponseAsync(InfoResponse response)
        {
            InformDeviceMessageReceived();

            // The server's answer is applied in this order: versions and colour are stored first,
            // then commands reach the device, and the reboot comes last so it follows all other
            // handling.
            PingResponse serverResponse = SendDeviceStatusToRemoteServer(response);

            UpdatepreferredVersions(serverResponse.PreferredVersion);
            UpdateColorSetting(serverResponse.Colour);
            SendCommandAndSettingsToDevice(serverResponse);
            RebootPcIfRequested(serverResponse);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Pops the queued command replies for LCD 1, then, inside that callback, those for LCD 2,
        /// and builds one status from both lists plus the info message for the ping. The ping
        /// result is assigned to serverResponse inside the inner callback.
        /// </summary>
        private PingResponse SendDeviceStatusToRemoteServer(InfoResponse response)
        {
            PingResponse serverResponse = null;
            _lcdCommandResponseBag
                .PopAvaliableResponses(
                    1,
                    l1 =>
                    {
                        _lcdCommandResponseBag
                            .PopAvaliableResponses(
                                2,
                                async l2 =>
                                {
                                    serverResponse = await _remoteServerApi.Ping(
                                        GenerateStatusData(
                                            response,
                                            l1.Select(c => c.Response),
                                            l2.Select(c => c.Response)));
                                });

                        return Task.CompletedTask;
                    });

            return serverResponse;
        }

        private void InformDeviceMessageReceived()
        {
            if (_enableInformMessageReceived)
            {
                _deviceManager.SayHello();
            }
        }

        /// <summary>
        /// Stores the colour only when the server sent one. This happens even when remote commands
        /// are off, while sending the colour to the LEDs depends on that switch.
        /// </summary>
        private void UpdateColorSetting(Maybe<Colour> colour)
        {
            if (colour.HasValue)
            {
                _preferredColourService.Update(colour.Value);
            }
        }

        private void UpdatepreferredVersions(Versions versions)
        {
            // Null-conditional access passes null for both boards when the server sent no versions
            // object.
            _preferredVersionsProvider.Update(versions?.MainBoard, versions?.DaughterBoard);
        }

        private void SendCommandAndSettingsToDevice(PingResponse serverResponse)
        {
            // With remote commands off, nothing from the server reaches the device, although
            // versions and colour were already stored and a requested reboot still runs.
            if (!_remoteCommandStatusProvider.Get())
            {
                _logger.LogInformation($"Remote server's commands was ignored since remote command is off.");
                return;
            }

            _logger.LogInformation($"Sending command to device settings.");
            // The sequence id and the colour are sent before the sleep-mode check, so they reach
            // the device even while it sleeps.
            _deviceManager.SetSequenceId(serverResponse.Sequence.ToString());

            if (serverResponse.Colour.HasValue)
            {
                _deviceManager.SetLedColour(serverResponse.Colour.Value);
            }

            if (!_sleepModeindicator.IsInSleepMode)
            {
                TurnOnOrOffMonitors(serverResponse);

                if (!string.IsNullOrWhiteSpace(serverResponse.Cards))
                {
                    // The card list is comma separated, with empty entries dropped, so "a,,b"
                    // becomes ["a", "b"]. A null or blank value sends no tag list at all.
                    _deviceManager.SetAlowedTags(
                        serverResponse.Cards.Split(",", StringSplitOptions.RemoveEmptyEntries));
                }

                // A missing command list is treated as empty, so nothing is sent for that LCD.
                SendLcdCommands(1, serverResponse.Lcd1Commands ?? new List<string>());
                SendLcdCommands(2, serverResponse.Lcd2Commands ?? new List<string>());
            }
            else
            {
                _logger.LogInformation($"Remote server's commands was ignored since device in sleep mode.");
            }
        }

        private void RebootPcIfRequested(PingResponse serverResponse)
        {
            if (serverResponse.Reset)
            {
                _logger.LogInformation("System reboot is requested by remote server starting reboot procedure.");
                _deviceManager.SetSystemWatchDog(true);
                _enableInformMessageReceived = false;
                _systemRebootService.Reboot();
            }
        }

        private void SendLcdCommands(int lcdId, IEnumerable<string> commands)
        {
            // Blank or whitespace-only entries are skipped; the rest go to the given LCD in list
            // order.
            foreach (var lcdCommand in commands.Where(c => !string.IsNullOrWhiteSpace(c)))
            {
                _deviceManager.SendLcdCommand(lcdId, lcdCommand);
            }
        }

        private void TurnOnOrOffMonitors(PingResponse serverResponse)
        {
            // Display state is set on every accepted reply: a false flag actively turns both LCDs
            // off rather than leaving them as they are.
            if (serverResponse.ActivateDisplay)
            {
                _deviceManager.TurnOnLcd(1);
                _deviceManager.TurnOnLcd(2);
            }
            else
            {
                _deviceManager.TurnOffLcd(1);
                _deviceManager.TurnOffLcd(2);
            }
        }

        /// <summary>
        /// Copies the info message fields into the status in the constructor's positional order,
        /// adding the LCD replies and the device id from its provider. Reordering these arguments
        /// would silently mislabel values that share a type.
        /// </summary>
        private DeviceStatus GenerateStatusData(InfoResponse response, IEnumerable<string> lcd1CommandResponse, IEnumerable<string> lcd2CommandResponse)
        {
            return new DeviceStatus(
                response.Auth,
                response.BootStatus,
                response.Colour,
                response.Door,
                response.FailCount,
                response.Fan1,
                response.Fan2,
                response.Ldr1,
                response.Ldr2,
                response.Rgb1,
                response.Rgb2,
                lcd1CommandResponse,
                lcd2CommandResponse,
                _deviceIdProvider.Get(),
                response.Sequence,
                response.Tag,
                response.Temperature,
                response.Version,
                response.Ir1,
                response.Ir2,
                response.Ir3,
                response.Ir4);
        }
    }
}
