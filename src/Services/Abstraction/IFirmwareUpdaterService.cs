/*
 * Contract for installing the newest firmware when needed, with hooks that run before and after an
 * update.
 */
using System;

namespace DeviceProxy.Services.Abstraction
{
    public interface IFirmwareUpdaterService
    {
        /// <summary>
        /// The beforeUpdate and afterUpdate actions are passed in by the caller, and upTo defaults
        /// to null when it is left out.
        /// </summary>
        void EnsureLastFirmwareInstalled(string prefix, Version current, Action beforeUpdate, Action afterUpdate, string portName, Version upTo = null);
    }
}
