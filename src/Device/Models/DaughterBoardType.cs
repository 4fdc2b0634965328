/*
 * Daughter-board kinds with explicit numeric values; None is 0 and no member has the value 1.
 */
namespace DeviceProxy.Device.Models
{
    public enum DaughterBoardType
    {
        None = 0,
        V2 = 2,
        V3 = 3
    }
}
