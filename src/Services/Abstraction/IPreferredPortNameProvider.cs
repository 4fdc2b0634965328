/*
 * Contract for reading and updating the preferred port name.
 */
namespace DeviceProxy.Services.Abstraction
{
    public interface IPreferredPortNameProvider
    {
        string Get();

        void Update(string port);
    }
}
