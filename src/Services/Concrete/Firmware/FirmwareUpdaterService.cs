/*
 * Generic firmware update flow. It asks the repository for the newest version up to an optional
 * cap. When that version is newer than the current one, it resolves the file and flashes it
 * through the programmer, between before and after actions supplied by the caller.
 */
using System;
using DeviceProxy.Services.Abstraction;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Services.Concrete.Firmware
{
    public class FirmwareUpdaterService : IFirmwareUpdaterService
    {
        private readonly IProgrammer _programmer;
        private readonly IFirmwareRepository _firmwareRepository;
        private readonly ILogger<FirmwareUpdaterService> _logger;

        public FirmwareUpdaterService(IProgrammer programmer, IFirmwareRepository firmwareRepository,
            ILogger<FirmwareUpdaterService> logger)
        {
            _programmer = programmer;
            _firmwareRepository = firmwareRepository;
            _logger = logger;
        }

        public void EnsureLastFirmwareInstalled(string prefix, Version current, Action beforeUpdate, Action afterUpdate, string portName, Version upTo = null)
        {
            var suitableVersion = _firmwareRepository.GetLatestVersion(prefix, upTo);
            // Only a strictly newer version starts an update. No version found, an equal one or an
            // older one leaves the device alone, so a cap below the current version never
            // downgrades it.
            if (suitableVersion != null && suitableVersion > current)
            {
                _logger.LogWarning("Updating out of date firmware. Current version: {0}{1}, suitable version: {2}, preferred version: {3}", prefix, current, suitableVersion,
                    upTo ?? (object) "latest");
                // GetFilePath runs outside Update's try, so a missing file throws to the caller
                // before beforeUpdate runs.
                Update(beforeUpdate,afterUpdate, _firmwareRepository.GetFilePath(suitableVersion, prefix), portName);
            }
        }

        /// <summary>
        /// afterUpdate sits in finally, so it runs even when beforeUpdate or Program throws. Those
        /// errors are only logged, and the "completed" message is written either way.
        /// </summary>
        private void Update(Action beforeUpdate, Action afterUpdate, string firmwareFilePath, string portName)
        {
            try
            {
                beforeUpdate();
                _programmer.Program(firmwareFilePath, portName);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error on updating {0}", firmwareFilePath);
            }
            finally
            {
                _logger.LogInformation("Firmware update {0} completed.", firmwareFilePath);
                afterUpdate();
            }
        }
    }
}
