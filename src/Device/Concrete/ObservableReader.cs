/*
 * Adapts a callback-based port reader into an observable of lines: each subscription installs a
 * forwarding callback and opens the port, and disposing it closes the port through the port
 * closer.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using DeviceProxy.Device.Abstract;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Device.Concrete
{
    public class ObservableReader : IObservable<string>
    {
        private readonly IObservable<string> _dataChannel;
        private readonly ILogger<ObservableReader> _logger;
        private readonly IReader _serialPort;
        private readonly IPortCloser _portCloser;

        public ObservableReader(IReader serialPort, IPortCloser portCloser, ILogger<ObservableReader> logger)
        {
            _logger = logger;
            _portCloser = portCloser;
            // Init only builds the lazy Create pipeline, so assigning _serialPort afterwards
            // works; the lambda reads the field only at subscription time.
            _dataChannel = Init();
            _serialPort = serialPort;
        }
        private IObservable<string> Init()
        {
            return Observable.Create<string>(
                o =>
                {
                    _logger.LogInformation("Starting to listen to port");
                    // OnDataReceived holds a single callback, so a second concurrent subscription
                    // replaces the first one's.
                    _serialPort.OnDataReceived = l => 
                    {
                        try
                        {
                            o.OnNext(l);
                        }
                        catch (Exception e)
                        {
                            // An exception thrown by a downstream OnNext is turned into an error
                            // on the stream.
                            o.OnError(e);
                        }
                    };

                    _serialPort.Open();
                    return () =>
                    {
                        _logger.LogInformation("Stopping to listen to the port.");
                        _portCloser.Close();
                    };
                });
        }
        public IDisposable Subscribe(IObserver<string> observer)
        {
            return _dataChannel.Subscribe(observer);
        }
    }
}
