/*
 * Keeps a local firmware cache in step with remote storage. It syncs the mainboard and daughter
 * board prefixes right at start and then every four hours on a timer. After each sync it asks the
 * device manager for the device version. Any exception is logged, and the timer keeps its
 * schedule.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Models;
using DeviceProxy.Services.Abstraction;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Workers
{
    public class FirmwaresCacheWorker : IHostedService
    {
        private readonly TimeSpan _syncCheckInterval;
        private readonly IFirmwareCacheServices _firmwareCacheServices;
        private readonly ILogger<FirmwaresCacheWorker> _logger;
        private readonly IDeviceManager _deviceManager;
        private Timer _timer;

        public FirmwaresCacheWorker(
            IFirmwareCacheServices firmwareCacheServices,
            IDeviceManager deviceManager,
            ILogger<FirmwaresCacheWorker> logger)
        {
            _syncCheckInterval = TimeSpan.FromHours(4);
            _firmwareCacheServices = firmwareCacheServices;
            _logger = logger;
            _deviceManager = deviceManager;
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            _timer = new Timer(DoSync, null, TimeSpan.Zero, _syncCheckInterval);

            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            // Stops further ticks before the timer is disposed.
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
            _timer.Dispose();

            return Task.CompletedTask;
        }

        private void DoSync(object obj)
        {
            try
            {
                _logger.LogInformation("Syncing firmwares from remote storage to local cache");
                // The two syncs run in sequence in one try block. If the mainboard sync throws,
                // the daughter board sync and the version request are skipped until the next tick.
                _firmwareCacheServices.Sync(Devices.MainboradVersionPrefix);
                _firmwareCacheServices.Sync(Devices.DaughterBoardVersionPrefix);
                _deviceManager.GetVersion();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error while syncing firmwares from remote storage");
            }
        }
    }
}
