/*
 * Contract for removing the pending responses for one LCD and handing them as a list to an
 * asynchronous callback.
 */
using DeviceProxy.Device.Models.Responses;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DeviceProxy.Services.Abstraction
{
    public interface ILcdCommandResponseBag
    {
        /// <summary>
        /// The callback receives a read-only list and returns a Task, so handling of the responses
        /// can be awaited.
        /// </summary>
        void PopAvaliableResponses(int lcdId, Func<IReadOnlyList<LcdCommandResponse>, Task> onPopAsync);
    }
}
