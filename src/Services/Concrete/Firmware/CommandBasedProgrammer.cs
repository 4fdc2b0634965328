/*
 * Flashes a firmware file by running the external command configured under programmerCmd and
 * logging whatever that command reports.
 */
using DeviceProxy.Helpers;
using DeviceProxy.Services.Abstraction;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Services.Concrete.Firmware
{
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
            var argTemplate = _configuration.GetSection("programmerCmd:argTemplate").Value;
            // In the argument template {0} is the port and {1} the file path, so "-p {0} -f {1}"
            // with COM3 and fw.hex gives "-p COM3 -f fw.hex". If the argTemplate key is missing,
            // string.Format throws ArgumentNullException.
            var result = ProcessHelper.Run(cmd, string.Format(argTemplate, portName, firmwareFilePath));

            _logger.LogInformation("Programming completed with following message from programmer: {0}", result);
        }
    }
}
