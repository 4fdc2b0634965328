/*
 * Contract for writing a firmware file to a device over the named port.
 */
namespace DeviceProxy.Services.Abstraction
{
    public interface IProgrammer
    {
        void Program(string firmwareFilePath, string portName);
    }
}
