/*
 * Owns the SerialPort instance used by the serial code. The port is created for the given name
 * with CR LF as the line terminator, so ReadLine splits device lines on CR LF.
 */
using System;
using System.Collections.Generic;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models;

namespace DeviceProxy.Device.Concrete
{
    using System.IO.Ports;

    public class SerialPortProvider : IDisposable, ISerialPortProvider, IActiveSerialPortService
    {
        private readonly SynchronizerObject _portOperationSynchronizer;

        public SerialPortProvider(string portName, SynchronizerObject portOperationSynchronizer)
        {
            CurrentPort = new SerialPort(portName);
            CurrentPort.NewLine = "\r\n";
            _portOperationSynchronizer = portOperationSynchronizer;
        }

        public void UpdatePortName(string portName)
        {
            // SerialPort refuses a name change while open, so the port is closed under the shared
            // lock first; it is not reopened here.
            lock (_portOperationSynchronizer)
            {
                CurrentPort.Close();
                CurrentPort.PortName = portName;
            }
        }

        public IEnumerable<string> GetPortNames()
        {
            return SerialPort.GetPortNames();
        }

        public void Dispose()
        {
            CurrentPort.Dispose();
        }

        public string CurrentPortName => CurrentPort.PortName;
        public SerialPort CurrentPort { get; private set; }
    }

}
