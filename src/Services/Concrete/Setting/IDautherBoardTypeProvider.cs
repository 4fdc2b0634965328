/*
 * Contract that returns the configured daughter-board type.
 */
using DeviceProxy.Device.Models;

namespace DeviceProxy.Services.Concrete.Setting
{
    public interface IDautherBoardTypeProvider
    {
        DaughterBoardType Get();
    }
}
