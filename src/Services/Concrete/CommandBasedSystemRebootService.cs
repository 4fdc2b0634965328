/*
 * Reboots the host by running a command whose file name and arguments come from configuration,
 * then logs what the command printed.
 */
using DeviceProxy.Helpers;
using DeviceProxy.Services.Abstraction;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Services.Concrete
{
    /// <summary>
    /// Reboots the PC by running the command configured under "rebootCmd".
    /// </summary>
    public class CommandBasedSystemRebootService : ISystemRebootService
    {
        private readonly IConfiguration _configuration;
        private readonly ILogger<CommandBasedSystemRebootService> _logger;

        public CommandBasedSystemRebootService(IConfiguration configuration, ILogger<CommandBasedSystemRebootService> logger)
        {
            _configuration = configuration;
            _logger = logger;
        }

        public void Reboot()
        {
            // Both keys are read on every call, so a changed configuration applies to the next
            // reboot. A nonzero exit makes ProcessHelper.Run throw, which skips the log line.
            var result = ProcessHelper.Run(_configuration.GetSection("rebootCmd:cmd").Value, _configuration.GetSection("rebootCmd:args").Value);

            _logger.LogInformation("Reboot command completed with following message: {0}", result);
        }
    }
}
