/*
 * Exception for device text that could not be turned into a response; it keeps that text in
 * RawResponse. DeviceMalfunctionManager counts only this exception type toward a device reboot.
 */
using System;

namespace DeviceProxy.Device.Models
{
    [Serializable]
    public class ResponseFactoryException : Exception
    {
        public ResponseFactoryException(string rawResponse,  string message) : base(message)
        {
            RawResponse = rawResponse;
        }
        
        public ResponseFactoryException(string rawResponse, string message, Exception innerException) : base(message, innerException)
        {
            RawResponse = rawResponse;
        }

        public string RawResponse { get; }
        /// <summary>
        /// Puts the raw text ahead of the usual message and stack trace so that logs show the exact
        /// input that failed.
        /// </summary>
        public override string ToString()
        {
            return RawResponse + ",  " + base.ToString();
        }
    }
}
