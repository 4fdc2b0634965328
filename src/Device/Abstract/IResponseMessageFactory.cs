/*
 * Contract that turns one raw message string into a typed response object.
 */
using DeviceProxy.Device.Models.Responses;

namespace DeviceProxy.Device.Abstract
{
    public interface IResponseMessageFactory
    {
        IResponse Build(string message);
    }
}
