/*
 * Wraps another sleep-mode service and logs each switch after passing the call on to it.
 */
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Services.Concrete
{
    public class VerboseSleepModeService : ISleepModeService
    {
        private readonly ISleepModeService _sleepModeService;
        private readonly ILogger<VerboseSleepModeService> _logger;

        public VerboseSleepModeService(ISleepModeService sleepModeService, ILogger<VerboseSleepModeService> logger)
        {
            _sleepModeService = sleepModeService;
            _logger = logger;
        }

        public void DisableSleepMode()
        {
            // The log line follows the call, so it is written only if the inner service returns
            // without throwing. The same holds for EnableSleepMode.
            _sleepModeService.DisableSleepMode();
            _logger.LogInformation("Sleep mode deactivated.");
        }

        public void EnableSleepMode()
        {
            _sleepModeService.EnableSleepMode();
            _logger.LogInformation("Sleep mode activated.");
        }
    }
}
