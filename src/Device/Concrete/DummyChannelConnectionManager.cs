/*
 * Connection manager whose Connect and Disconnect return immediately and do nothing.
 */
using DeviceProxy.Device.Abstract;

namespace DeviceProxy.Device.Concrete
{
    public class DummyChannelConnectionManager : IChannelConnectionManager
    {
        public void Connect() { }

        public void Disconnect() { }
    }
}
