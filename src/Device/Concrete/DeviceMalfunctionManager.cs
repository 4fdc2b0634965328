/*
 * Counts response-parsing failures that arrive in a row and reboots the device through
 * IDeviceManager when the run reaches the threshold. SignalValidData ends a run. SignalException
 * logs every exception but counts only ResponseFactoryException, so other errors neither raise nor
 * reset the count.
 */
using System;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Device.Concrete
{
    public class DeviceMalfunctionManager: IDeviceMalfunctionManager
    {
        private readonly IDeviceManager _deviceManager;
        private readonly ILogger<DeviceMalfunctionManager> _logger;
        /// <summary>
        /// Length of the current run of ResponseFactoryException signals; for example, four
        /// failures followed by one SignalValidData leave it at 0 and trigger no reboot.
        /// </summary>
        private int _consecutiveIncorrectDataCount;
        private readonly int _consecutiveIncorrectDataThreshold = 5;

        public DeviceMalfunctionManager(IDeviceManager deviceManager, ILogger<DeviceMalfunctionManager> logger)
        {
            _deviceManager = deviceManager;
            _logger = logger;
        }
        
        public void SignalValidData()
        {
            _consecutiveIncorrectDataCount = 0;
        }

        public void SignalException(Exception ex)
        {
            _logger.LogError(ex, "Error when creating data package from an incoming data. The data dropped.");
            if (ex is ResponseFactoryException)
            {
                _consecutiveIncorrectDataCount++;
                _logger.LogWarning("Invalid data received from the device for {0} consecutive time", _consecutiveIncorrectDataCount);

                if (_consecutiveIncorrectDataCount >= _consecutiveIncorrectDataThreshold)
                {
                    _logger.LogWarning("The device is not returning any valid response {0} times in a row. Rebooting the device.", _consecutiveIncorrectDataCount);
                    _deviceManager.Reboot();
                    // Reset after the reboot request so that the next reboot needs another five
                    // failures in a row rather than firing on the very next one.
                    _consecutiveIncorrectDataCount = 0;
                }
            }
        }
    }
}
