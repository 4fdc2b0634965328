/*
 * Scheduled job that sends turn-on commands for LCDs 1 and 2 and then disables sleep mode. It runs
 * synchronously, ignores the cancellation token and returns an already completed task, so any
 * exception is logged here and never reaches the scheduler.
 */
using CronScheduler.Extensions.Scheduler;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Services.Concrete;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DeviceProxy.Schedulers
{
    public class LcdTurnOnScheduer : IScheduledJob
    {
        private readonly IDeviceManager _deviceManager;
        private readonly ISleepModeService _sleepModeService;
        private readonly ILogger<LcdTurnOnScheduer> _logger;

        public string Name { get { return "LcdTurnOnScheduer"; } }
        public LcdTurnOnScheduer(IDeviceManager deviceManager, ISleepModeService sleepModeService, ILogger<LcdTurnOnScheduer> logger)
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
                // The steps run in order inside one try, so a throw on LCD 1 skips LCD 2 and
                // leaves sleep mode enabled.
                _deviceManager.TurnOnLcd(1);
                _deviceManager.TurnOnLcd(2);
                _sleepModeService.DisableSleepMode();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error while turning on LCDs");
            }
            return Task.CompletedTask;
        }
    }
}
