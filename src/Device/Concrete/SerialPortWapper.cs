/*
 * Reads and writes the provider's current serial port. Incoming bytes are read as lines and passed
 * to the OnDataReceived callback, while Open, Close and Write take the shared lock to serialise
 * port state changes and open the port on demand.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Device.Concrete
{
    public class SerialPortWapper : IReader, IWriter , IPortCloser
    {
        private readonly ISerialPortProvider _serialPortProvider;
        private readonly SynchronizerObject _portOperationSynchronizer;
        private readonly ILogger<SerialPortWapper> _logger;

        public Action<string> OnDataReceived { get; set; } 
        public SerialPortWapper(ISerialPortProvider serialPortProvider, SynchronizerObject portOperationSynchronizer, ILogger<SerialPortWapper> logger)
        {
            _serialPortProvider = serialPortProvider;
            _portOperationSynchronizer = portOperationSynchronizer;
            _serialPortProvider.CurrentPort.DataReceived += DataReceivedEvent;
            _logger = logger;
        }

        /// <summary>
        /// SerialPort raises this on a secondary thread and it takes no lock; it reads lines while
        /// bytes remain, and any read error is logged rather than passed on.
        /// </summary>
        private void DataReceivedEvent(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            try
            {
                while(_serialPortProvider.CurrentPort.BytesToRead > 0)
                {
                    var line = _serialPortProvider.CurrentPort.ReadLine();
                    OnDataReceived?.Invoke(line);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error while reading data from serial port."); 
            }
        }

        public void Open()
        {
            _logger.LogInformation("Opening Port");
            lock (_portOperationSynchronizer)
            {
                EnsurePortIsOpen();
                // Discarding the input buffer after opening drops bytes left over from before this
                // subscription.
                _serialPortProvider.CurrentPort.DiscardInBuffer();
            }
        }

        private void EnsurePortIsOpen()
        {
            if (!_serialPortProvider.CurrentPort.IsOpen)
            {
                _serialPortProvider.CurrentPort.Open();
                // DTR is raised only when this call opens the port, not when the port was already
                // open.
                _serialPortProvider.CurrentPort.DtrEnable = true;
            }
        }

        public void Close()
        {
            lock (_portOperationSynchronizer)
            {
                _serialPortProvider.CurrentPort.Close();
            }
        }

        public void Write(string data)
        {
            lock (_portOperationSynchronizer)
            {
                // A write reopens a port that was closed by Close or UpdatePortName.
                EnsurePortIsOpen();
                _serialPortProvider.CurrentPort.Write(data);
            }
        }
    }
}
