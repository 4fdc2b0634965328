/*
 * Wraps another writer so that each write waits 500 ms and then forwards the data, with all writes
 * serialized under one lock.
 */
using System.Threading;
using DeviceProxy.Device.Abstract;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Device.Concrete
{
    public class DelayedWriter: IWriter
    {
        private readonly IWriter _writer;
        /// <summary>
        /// Static, so every DelayedWriter instance shares this lock: writes through different
        /// wrappers still run one at a time and are spaced by the sleep.
        /// </summary>
        private static readonly object _locker = new object();
        public DelayedWriter(IWriter writer)
        {
            _writer = writer;
        }
        
        public void Write(string data)
        {
            lock (_locker)
            {
                //adding delay as the device won't allow write commands at full throttle
                Thread.Sleep(500);
                _writer.Write(data);
            }
        }
    }
}
