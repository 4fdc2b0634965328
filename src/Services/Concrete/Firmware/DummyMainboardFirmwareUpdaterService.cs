/*
 * Mainboard updater that never updates: it ignores the given version and returns at once.
 */
using System;

namespace DeviceProxy.Services.Concrete.Firmware
{
    public class DummyMainboardFirmwareUpdaterService : IMainboardFirmwareUpdaterService
    {
        public void EnsureLastFirmwareInstalled(Version current)
        {
        }
    }
}
