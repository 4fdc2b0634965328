/*
 * Contract for reporting device faults, through exceptions, and reporting recovery, through valid
 * data.
 */
using System;

namespace DeviceProxy.Device.Abstract
{
    public interface IDeviceMalfunctionManager
    {
        void SignalException(Exception ex);

        void SignalValidData();
    }
}
