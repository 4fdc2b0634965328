/*
 * Contract for reading and updating the preferred colour setting.
 */
using DeviceProxy.Models;

namespace DeviceProxy.Services.Abstraction
{
    public interface IPreferredColourService
    {
        Colour Get();

        void Update(Colour colour);
    }
}
