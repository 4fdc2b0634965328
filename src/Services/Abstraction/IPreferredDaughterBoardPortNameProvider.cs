/*
 * Contract for reading and updating the preferred daughter-board port name.
 */
namespace DeviceProxy.Services.Abstraction
{
    public interface IPreferredDaughterBoardPortNameProvider
    {
        string Get();

        void Update(string port);
    }
}
