/*
 * Board kinds, numbered implicitly from 0 in declaration order.
 */
namespace DeviceProxy.Models
{
    public enum Board
    {
        Mainboard,
        DaughterBoard,
        HttpBasedMainBorad
    }
}
