/*
 * Cron job that asks the device info poller to poll once per trigger. Any exception is caught and
 * logged, so a failed poll never faults the job and the next scheduled run still happens.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CronScheduler.Extensions.Scheduler;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Services.Concrete;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Schedulers
{
    public class DeviceInfoPollerScheduler : IScheduledJob
    {
        private readonly IDeviceInfoPoller _deviceInfoPoller;
        private readonly ILogger<DeviceInfoPollerScheduler> _logger;

        public DeviceInfoPollerScheduler(
            IDeviceInfoPoller deviceInfoPoller,
            ILogger<DeviceInfoPollerScheduler> logger)
        {
            _deviceInfoPoller = deviceInfoPoller;
            _logger = logger;
        }

        /// <summary>
        /// The job name comes from the class name, so renaming the class changes the name this job
        /// is registered under.
        /// </summary>
        public string Name => nameof(DeviceInfoPollerScheduler);

        public Task ExecuteAsync(CancellationToken cancellationToken)
        {
            try
            {
                _deviceInfoPoller.Poll();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error while polling status info from device");
            }

            return Task.CompletedTask;
        }
    }
}
