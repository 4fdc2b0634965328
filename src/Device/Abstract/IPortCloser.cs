/*
 * Contract for closing a port through a single Close call.
 */
namespace DeviceProxy.Device.Abstract
{
    public interface IPortCloser
    {
        void Close();
    }
}
