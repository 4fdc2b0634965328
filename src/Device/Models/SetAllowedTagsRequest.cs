/*
 * Request body carrying the list of tag values the device should accept.
 */
using System.Collections.Generic;

namespace DeviceProxy.Device.Models
{
    public class SetAllowedTagsRequest
    {
        public SetAllowedTagsRequest(IEnumerable<string> tags)
        {
            Tags = tags;
        }
        
        public IEnumerable<string> Tags { get; }
    }
}
