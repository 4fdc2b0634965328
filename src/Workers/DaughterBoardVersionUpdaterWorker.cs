/*
 * Checks which firmware the daughter board runs and hands that version to the firmware updater,
 * first thirty seconds after start and then every four hours. The board is reached over its own
 * serial port, which is opened only for each read and closed afterwards. The version is first
 * requested by sending "v". If that yields nothing with the daughter board prefix, the board is
 * restarted through the DTR line and the version is taken from its boot message. When both
 * attempts fail, an exception is thrown and logged, and the next timer tick tries again.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models.Responses;
using DeviceProxy.Models;
using DeviceProxy.Services.Abstraction;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Workers
{
    public class DaughterBoardVersionUpdaterWorker : IHostedService
    {
        private readonly TimeSpan _syncCheckInterval;
        private readonly ILogger<DaughterBoardVersionUpdaterWorker> _logger;
        private readonly SerialPort _serialPort;
        private readonly IPreferredDaughterBoardPortNameProvider _preferredDaughterBoardPortNameProvider;
        private readonly IResponseMessageFactory _responseMessageFactory;
        private readonly IFirmwareUpdaterService _firmwareUpdaterService;
        private Timer _timer;

        public DaughterBoardVersionUpdaterWorker(
            IPreferredDaughterBoardPortNameProvider preferredDaughterBoardPortNameProvider,
            IResponseMessageFactory responseMessageFactory,
            IFirmwareUpdaterService firmwareUpdaterService,
            ILogger<DaughterBoardVersionUpdaterWorker> logger)
        {
            _syncCheckInterval = TimeSpan.FromHours(4);
            _logger = logger;
            _preferredDaughterBoardPortNameProvider = preferredDaughterBoardPortNameProvider;
            _responseMessageFactory = responseMessageFactory;
            _firmwareUpdaterService = firmwareUpdaterService;

            // The port name is read once, at construction; the updater is given a freshly read
            // name on each check, but this port keeps the first one. Reads wait at most one second
            // per line, and lines end in CR LF.
            _serialPort = new SerialPort
            {
                PortName = _preferredDaughterBoardPortNameProvider.Get(),
                ReadTimeout = 1000,
                NewLine = "\r\n"
            };
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            _timer = new Timer(DoUpdate, null, TimeSpan.FromSeconds(30), _syncCheckInterval);

            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
            _timer.Dispose();
            _serialPort.Close();
            _serialPort.Dispose();

            return Task.CompletedTask;
        }

        private void DoUpdate(object obj)
        {
            try
            {
                _logger.LogInformation("Checking latest firmware installed on the daughter board.");
                var version = GetVersion();
                _logger.LogInformation("Daughter board reported version is: {0}", version);

                // The updater gets two callbacks: one closes the serial port, the other does
                // nothing.
                _firmwareUpdaterService
                    .EnsureLastFirmwareInstalled(
                        Devices.DaughterBoardVersionPrefix,
                        version,
                        () => _serialPort.Close(),
                        () => { },
                        _preferredDaughterBoardPortNameProvider.Get());
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error while updating daughter board firmware.");
            }
        }

        private Version ReadVersion()
        {
            _serialPort.Open();
            VersionResponse response;
            try
            {
                // Waits two seconds after opening, then drops anything already received, so only
                // lines arriving after the "v" request are parsed.
                Thread.Sleep(TimeSpan.FromSeconds(2));
                _serialPort.DiscardInBuffer();
                _serialPort.Write("v");

                response = WaitUntilVersionResponse<VersionResponse>();
            }
            finally
            {
                // Closed even when the board is gone mid-check, so the next check can open it.
                _serialPort.Close();
            }

            if (response?.Prefix == Devices.DaughterBoardVersionPrefix)
            {
                return response?.VersionNumber;
            }

            return null;
        }

        /// <summary>
        /// Reads up to maxResponseToWait lines and returns the first one the factory turns into
        /// TResponse. Other message types and read errors, including one-second timeouts, each use
        /// up an attempt. With the default of 20 it loops 20 times, logging the remaining count
        /// from 19 down to 0, and returns null when nothing matched, so a silent board costs about
        /// 20 seconds here.
        /// </summary>
        private TResponse WaitUntilVersionResponse<TResponse>(int maxResponseToWait = 20)
            where TResponse : IResponse
        {
            while (maxResponseToWait-- > 0)
            {
                try
                {
                    if (_responseMessageFactory.Build(_serialPort.ReadLine().Trim()) is TResponse r)
                    {
                        return r;
                    }
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Error while waiting response from board. Remaining retry count: {0}", maxResponseToWait);
                }
            }

            return default;
        }

        private Version GetVersion()
        {
            var version = ReadVersion();
            if (version == null)
            {
                _logger.LogWarning("Error on getting version number from board trying to reset the device to get version info from boot response");
                version = GetVersionFromReboot();
            }

            if (version == null)
            {
                throw new InvalidOperationException("Error on getting version info from board. The board did not respond any version number.");
            }

            return version;
        }

        private Version GetVersionFromReboot()
        {
            _serialPort.Open();
            RebootResponse response;
            try
            {
                // Raising DTR is the reset that the warning in GetVersion refers to. The boot
                // response is awaited while DTR is high, and DTR is lowered again before the port
                // closes.
                _serialPort.DtrEnable = true;

                response = WaitUntilVersionResponse<RebootResponse>();

                _serialPort.DtrEnable = false;
            }
            finally
            {
                _serialPort.Close();
            }

            if (response?.Prefix == Devices.DaughterBoardVersionPrefix)
            {
                return response?.VersionNumber;
            }

            return null;
        }
    }
}
