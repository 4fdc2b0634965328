using System.Diagnostics;
using DeviceProxy.Services.Abstraction;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Services.Concrete.Firmware
{
    /// <summary>
    /// Flashes firmware by running an external programmer command read from configuration.
    /// </summary>
    public class CommandBasedProgrammer : IProgrammer
    {
        private readonly IConfiguration _configuration;
        private readonly ILogger<CommandBasedProgrammer> _logger;

        public CommandBasedProgrammer(IConfiguration configuration, ILogger<CommandBasedProgrammer> logger)
        {
            _configuration = configuration;
            _logger = logger;
        }

        public void Program(string firmwareFilePath, string portName)
        {
            _logger.LogInformation("Starting to flash firmware: {0} to port {1}", firmwareFilePath, portName);
            var cmd = _configuration.GetSection("programmerCmd:cmd").Value;
            // The template takes the port as {0} and the firmware path as {1}.
            var argTemplate = _configuration.GetSection("programmerCmd:argTemplate").Value;
            var process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = cmd,
                    Arguments = string.Format(argTemplate, portName, firmwareFilePath),
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                }
            };
            process.Start();
            // Standard output is read to the end before waiting for exit so a full output pipe
            // cannot block the child process.
            var result = process.StandardOutput.ReadToEnd();
            // The exit code is not checked; completion is logged whatever the programmer reported.
            process.WaitForExit();

            _logger.LogInformation("Programming completed with following message from programmer: {0}", result);
        }
    }
}
