/*
 * Poller whose Poll does nothing, so calling it neither requests nor emits device information.
 */
using DeviceProxy.Device.Abstract;

namespace DeviceProxy.Device.Concrete
{
    public class DummyDeviceInfoResponseProvider : IDeviceInfoPoller
    {
        public void Poll()
        {
        }
    }
}
