/*
 * Wraps another reboot service and writes a log message before and after the reboot request.
 */
using DeviceProxy.Services.Abstraction;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Services.Concrete
{
    public class VerboseSystemRebootService : ISystemRebootService
    {
        private readonly ISystemRebootService _systemRebootService;
        private readonly ILogger<VerboseSystemRebootService> _logger;

        public VerboseSystemRebootService(ISystemRebootService systemRebootService, ILogger<VerboseSystemRebootService> logger)
        {
            _systemRebootService = systemRebootService;
            _logger = logger;
        }

        public void Reboot()
        {
            _logger.LogInformation("Rebooting System.");
            // The second message is logged only if the inner Reboot returns. If Reboot throws,
            // only the first message appears and the exception reaches the caller.
            _systemRebootService.Reboot();
            _logger.LogInformation("Reboot command sent to system");
        }
    }
}
