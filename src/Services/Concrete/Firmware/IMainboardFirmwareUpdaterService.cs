/*
 * Contract for making sure the mainboard has the newest firmware, starting from its current
 * version.
 */
using System;

namespace DeviceProxy.Services.Concrete.Firmware
{
    public interface IMainboardFirmwareUpdaterService
    {
        void EnsureLastFirmwareInstalled(Version current);
    }
}
