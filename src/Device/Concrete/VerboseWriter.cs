/*
 * Decorates another writer by logging each command at information level before forwarding it
 * unchanged, so command logging can be added without changing the underlying writer.
 */
using DeviceProxy.Device.Abstract;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Device.Concrete
{
    public  class VerboseWriter : IWriter 
    {
        private readonly IWriter _writer;
        private readonly ILogger<VerboseWriter> _logger;

        public VerboseWriter(IWriter writer, ILogger<VerboseWriter> logger)
        {
            _writer = writer;
            _logger = logger;
        }
        
        public void Write(string data)
        {
            _logger.LogInformation("Sending command to the device: {0}",data);
            _writer.Write(data);
        }
    }
}
