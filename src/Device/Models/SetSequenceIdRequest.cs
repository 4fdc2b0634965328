/*
 * Request body carrying the sequence number to set on the device.
 */
namespace DeviceProxy.Device.Models
{
    public class SetSequenceIdRequest
    {
        public SetSequenceIdRequest(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }
}
