/*
 * Contract that exposes the SerialPort currently in use by its holder.
 */
using System.IO.Ports;

namespace DeviceProxy.Device.Abstract
{
    public interface ISerialPortProvider
    {
        SerialPort CurrentPort { get; }
    }
}
