/*
 * Contract for reading the preferred version of a board and for updating the preferred mainboard
 * and daughter-board versions together.
 */
using DeviceProxy.Models;
using System;

namespace DeviceProxy.Services.Concrete.Setting
{
    public interface IPreferredVersionsProvider
    {
        Version Get(Board board);

        void Update(Version mainboard, Version daughterBoard);
    }
}
