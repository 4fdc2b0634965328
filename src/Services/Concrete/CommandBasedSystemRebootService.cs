using System.Diagnostics;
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
            var process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = _configuration.GetSection("rebootCmd:cmd").Value,
                    Arguments = _configuration.GetSection("rebootCmd:args").Value,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                }
            };
            process.Start();
            var result = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            _logger.LogInformation("Reboot command completed with following message: {0}", result);
        }
    }
}
