/*
 * Scheduled job that switches LCDs 1 and 2 on and then clears the sleep flag. Any exception is
 * logged rather than rethrown, so a failed run does not fault the task returned to the scheduler.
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
    public class LcdTurnOnScheduler : IScheduledJob
    {
        private readonly IDeviceManager _deviceManager;
        private readonly ISleepModeService _sleepModeService;
        private readonly ILogger<LcdTurnOnScheduler> _logger;

        public string Name => nameof(LcdTurnOnScheduler);

        public LcdTurnOnScheduler(IDeviceManager deviceManager,
            ISleepModeService sleepModeService,
            ILogger<LcdTurnOnScheduler> logger)
        {
            _deviceManager = deviceManager;
            _sleepModeService = sleepModeService;
            _logger = logger;
        }

        public Task ExecuteAsync(CancellationToken cancellationToken)
        {
            try
            {
                _logger.LogInformation("Turning on LCDs based on scheduled time.");
                // The steps run in order inside one try, so if LCD 1 throws, LCD 2 is not switched
                // on and sleep mode is left as it was.
                _deviceManager.TurnOnLcd(1);
                _deviceManager.TurnOnLcd(2);
                _sleepModeService.DisableSleepMode();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error while turning on LCDs");
            }

            // All the work is synchronous, and the cancellation token is never read.
            return Task.CompletedTask;
        }
    }
}
