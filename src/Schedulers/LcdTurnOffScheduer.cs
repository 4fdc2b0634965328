/*
 * Scheduled job that sends turn-off commands for LCDs 1 and 2 and then enables sleep mode. It runs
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
    public class LcdTurnOffScheduer : IScheduledJob
    {
        private readonly IDeviceManager _deviceManager;
        private readonly ISleepModeService _sleepModeService;
        private readonly ILogger<LcdTurnOffScheduer> _logger;

        public string Name { get { return "LcdTurnOffScheduer"; } }
        public LcdTurnOffScheduer(IDeviceManager deviceManager, ISleepModeService sleepModeService, ILogger<LcdTurnOffScheduer> logger)
        {
            _deviceManager = deviceManager;
            _sleepModeService = sleepModeService;
            _logger = logger;
        }
        public Task ExecuteAsync(CancellationToken cancellationToken)
        {
            try
            {
                _logger.LogInformation("Turning off LCDs based on scheduled time.");
                // The steps run in order inside one try, so a throw on LCD 1 skips LCD 2 and
                // leaves sleep mode unchanged.
                _deviceManager.TurnOffLcd(1);
                _deviceManager.TurnOffLcd(2);
                _sleepModeService.EnableSleepMode();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error while turning off LCDs");
            }
            return Task.CompletedTask;
        }
    }
}
