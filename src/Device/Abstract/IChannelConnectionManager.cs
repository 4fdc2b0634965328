/*
 * Contract for opening and closing a connection on a channel, through separate Connect and
 * Disconnect calls.
 */
namespace DeviceProxy.Device.Abstract
{
    public interface IChannelConnectionManager
    {
        void Connect();

        void Disconnect();
    }
}
