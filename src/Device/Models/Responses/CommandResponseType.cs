/*
 * Kinds of command response, numbered implicitly from 0, with None first.
 */
namespace DeviceProxy.Device.Models.Responses
{
    public enum CommandResponseType
    {
        None,
        Unlock,
        Reboot,
        SendStatus,
        Hello,
        SystemWatchDog
    }
}
