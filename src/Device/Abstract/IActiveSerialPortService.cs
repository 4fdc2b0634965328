/*
 * Contract for listing the available serial port names and reading or changing which port is
 * currently active.
 */
using System.Collections.Generic;

namespace DeviceProxy.Device.Abstract
{
    public interface IActiveSerialPortService
    {
        IEnumerable<string> GetPortNames();

        string CurrentPortName { get; }

        void UpdatePortName(string portName);
    }
}
