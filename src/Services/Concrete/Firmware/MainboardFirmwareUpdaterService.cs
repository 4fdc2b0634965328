/*
 * Updates the serially connected mainboard by handing FirmwareUpdaterService the mainboard prefix,
 * the active port name, the preferred version cap and two actions: one disconnects before flashing
 * and the other reconnects afterwards.
 */
using System;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Models;
using DeviceProxy.Services.Abstraction;
using DeviceProxy.Services.Concrete.Setting;

namespace DeviceProxy.Services.Concrete.Firmware
{
    public class MainboardFirmwareUpdaterService :IMainboardFirmwareUpdaterService
    {
        private const string _prefix = Devices.MainboradVersionPrefix;
        private readonly IChannelConnectionManager _channelConnectionManager;
        private readonly IPortCloser _portCloser;
        private readonly IActiveSerialPortService _activeSerialPortService;
        private readonly IPreferredVersionsProvider _preferredVersionsProvider;
        private readonly IFirmwareUpdaterService _firmwareUpdaterService;

        public MainboardFirmwareUpdaterService(IFirmwareUpdaterService firmwareUpdaterService,
            IChannelConnectionManager channelConnectionManager,
            IActiveSerialPortService activeSerialPortService,
            IPreferredVersionsProvider preferredVersionsProvider,
            IPortCloser portCloser)
        {
            _channelConnectionManager = channelConnectionManager;
            _portCloser = portCloser;
            _activeSerialPortService = activeSerialPortService;
            _preferredVersionsProvider = preferredVersionsProvider;
            _firmwareUpdaterService = firmwareUpdaterService;
        }

        public void EnsureLastFirmwareInstalled(Version current)
        {
            // The port name and the preferred version are read on every call, even when no update
            // turns out to be due, while the two actions run only when an update is due.
            _firmwareUpdaterService.EnsureLastFirmwareInstalled(_prefix, current,
                () =>
                {
                    // The channel is disconnected before the port is closed. If either step
                    // throws, programming is skipped, yet Connect still runs from the updater's
                    // finally block.
                    _channelConnectionManager.Disconnect();
                    _portCloser.Close();
                },() => _channelConnectionManager.Connect(), 
                _activeSerialPortService.CurrentPortName,
                _preferredVersionsProvider.Get(Board.Mainboard));
        }
    }
}
