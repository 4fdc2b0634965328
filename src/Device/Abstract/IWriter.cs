/*
 * Contract for writing one string of data to an output.
 */
namespace DeviceProxy.Device.Abstract
{
    public interface IWriter
    {
        void Write(string data);
    }
}
