/*
 * Simulates flashing: it logs the request, blocks, and then logs completion, without opening the
 * port or reading the file.
 */
using System;
using System.Threading;
using DeviceProxy.Services.Abstraction;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Services.Concrete.Firmware
{
    public class DummyProgrammer : IProgrammer
    {
        private readonly ILogger<DummyProgrammer> _logger;

        public DummyProgrammer(ILogger<DummyProgrammer> logger) { _logger = logger; }

        public void Program(string firmwareFilePath, string portName)
        {
            _logger.LogInformation("Simulating programming {0} to {1}", firmwareFilePath, portName);
            // A tenth of a minute is six seconds, and the calling thread is blocked for that whole
            // time.
            Thread.Sleep(TimeSpan.FromMinutes(.1));
            _logger.LogInformation("Simulating done");
        }
    }
}
