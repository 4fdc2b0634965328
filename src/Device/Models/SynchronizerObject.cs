/*
 * Empty class with no state; an instance is distinguished only by its identity.
 */
namespace DeviceProxy.Device.Models
{
    public class SynchronizerObject
    {
        public SynchronizerObject()
        {
        }
    }
}
