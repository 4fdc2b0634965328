/*
 * Cron job that turns off both LCDs, numbered 1 and 2, and then enables sleep mode; any failure is
 * logged and the job still completes.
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
    public class LcdTurnOffScheduler : IScheduledJob
    {
        private readonly IDeviceManager _deviceManager;
        private readonly ISleepModeService _sleepModeService;
        private readonly ILogger<LcdTurnOffScheduler> _logger;

        public LcdTurnOffScheduler(
            IDeviceManager deviceManager,
            ISleepModeService sleepModeService,
            ILogger<LcdTurnOffScheduler> logger)
        {
            _deviceManager = deviceManager;
            _sleepModeService = sleepModeService;
            _logger = logger;
        }

        public string Name => nameof(LcdTurnOffScheduler);

        public Task ExecuteAsync(CancellationToken cancellationToken)
        {
            try
            {
                _logger.LogInformation("Turning off LCDs based on scheduled time.");
                // These steps run in order inside one try block. If turning off LCD 1 throws, LCD
                // 2 stays on and sleep mode is not enabled for this run.
                _deviceManager.TurnOffLcd(1);
                _deviceManager.TurnOffLcd(2);

                _sleepModeService.EnableSleepMode();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error while turning off LCDs");
            }

            // All the work is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }
    }
}
