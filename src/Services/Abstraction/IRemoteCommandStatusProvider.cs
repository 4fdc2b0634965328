/*
 * Contract for reading and changing whether remote commands are enabled.
 */
namespace DeviceProxy.Services.Abstraction
{
    public interface IRemoteCommandStatusProvider
    {
        bool Get();

        void Update(bool isEnabled);
    }
}
