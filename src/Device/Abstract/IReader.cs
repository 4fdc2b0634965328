/*
 * Contract for a reader that is opened and then hands each received string to the OnDataReceived
 * callback.
 */
using System;

namespace DeviceProxy.Device.Abstract
{
    public interface IReader
    {
        /// <summary>
        /// The callback is settable, so a caller can assign the handler that receives each string.
        /// </summary>
        Action<string> OnDataReceived { get; set; }

        void Open();
    }
}
