/*
 * Registers three cron jobs once at host start: LCD turn-on, LCD turn-off and device info polling,
 * each with the cron expression read from its own provider. The job instances come in through the
 * constructor, so the scheduler runs the same objects that were injected here.
 */
using System.Threading;
using System.Threading.Tasks;
using CronScheduler.Extensions.Scheduler;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Schedulers;
using DeviceProxy.Services.Abstraction;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;

namespace DeviceProxy.Workers
{
    public class SchedulerRegistrationWorker : BackgroundService
    {
        private readonly ISchedulerRegistration _schedulerRegistration;
        private readonly LcdTurnOnScheduler _lcdTurnOnScheduler;
        private readonly LcdTurnOffScheduler _lcdTurnOffScheduler;
        private readonly DeviceInfoPollerScheduler _deviceInfoPollerScheduler;
        private readonly ILcdTurnOnScheduleProvider _lcdTurnOnScheduleProvider;
        private readonly ILcdTurnOffScheduleProvider _lcdTurnOffScheduleProvider;
        private readonly IDeviceInfoPollScheduleProvider _deviceInfoPollScheduleProvider;

        public SchedulerRegistrationWorker(
            ISchedulerRegistration schedulerRegistration,
            LcdTurnOnScheduler lcdTurnOnScheduler,
            LcdTurnOffScheduler lcdTurnOffScheduler,
            DeviceInfoPollerScheduler deviceInfoPollerScheduler,
            ILcdTurnOnScheduleProvider lcdTurnOnScheduleProvider,
            ILcdTurnOffScheduleProvider lcdTurnOffScheduleProvider,
            IDeviceInfoPollScheduleProvider deviceInfoPollScheduleProvider)
        {
            _schedulerRegistration = schedulerRegistration;
            _lcdTurnOnScheduler = lcdTurnOnScheduler;
            _lcdTurnOffScheduler = lcdTurnOffScheduler;
            _deviceInfoPollerScheduler = deviceInfoPollerScheduler;
            _lcdTurnOnScheduleProvider = lcdTurnOnScheduleProvider;
            _lcdTurnOffScheduleProvider = lcdTurnOffScheduleProvider;
            _deviceInfoPollScheduleProvider = deviceInfoPollScheduleProvider;
        }

        protected override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // The work runs on Task.Run, and the returned task completes when all three
            // registrations are done. The stopping token is not passed, so shutdown does not
            // cancel them.
            return Task.Run(() =>
            {
                // In this worker, schedules are read from the providers only once, at startup.
                _schedulerRegistration.AddOrUpdate(_lcdTurnOnScheduler, new SchedulerOptions
                {
                    CronSchedule = _lcdTurnOnScheduleProvider.Get()
                });
               
                _schedulerRegistration.AddOrUpdate(_lcdTurnOffScheduler, new SchedulerOptions
                {
                    CronSchedule = _lcdTurnOffScheduleProvider.Get()
                });
                
                // This schedule sets how often DeviceInfoPollerScheduler asks the device for info,
                // independent of the LCD schedules.
                _schedulerRegistration.AddOrUpdate(_deviceInfoPollerScheduler, new SchedulerOptions
                {
                    CronSchedule = _deviceInfoPollScheduleProvider.Get()
                });
            });
        }
    }
}
