/*
 * Turns a stream of text lines into a shared stream of RawResponse values that recovers from
 * errors. Lines are moved to a new thread, wrapped, timed, logged, filtered for validity and
 * retried after any error. The pipeline is published, so nothing flows until Connect or the first
 * Subscribe connects it, and all observers share one upstream subscription.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models.Responses;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Device.Concrete
{
    public class IncomingDataStream : IObservable<RawResponse>, IChannelConnectionManager
    {
        private readonly IConnectableObservable<RawResponse> _connectableChannel;
        private readonly ILogger<IncomingDataStream> _logger;
        private IDisposable _connection;

        public IncomingDataStream(IObservable<string> dataStream, ILogger<IncomingDataStream> logger, TimeSpan idleTimeout)
        {
            _logger = logger;
            _connectableChannel = Init(dataStream, idleTimeout);
            _connection = Disposable.Empty;
        }

        public void Connect()
        {
            _connection = _connectableChannel.Connect();
        }

        public void Disconnect()
        {
            _connection.Dispose();
        }

        public IDisposable Subscribe(IObserver<RawResponse> observer)
        {
            // Each subscription connects the published pipeline and replaces the stored connection
            // that Disconnect disposes.
            _connection = _connectableChannel.Connect();
            return _connectableChannel.Subscribe(observer);
        }

        private IConnectableObservable<RawResponse> Init(IObservable<string> observable, TimeSpan idleTimeout)
        {
            // Timeout sits before Where, so invalid lines still reset the idle timer; on any error
            // the 500 ms sleep runs before Retry resubscribes, which spaces out reconnect
            // attempts.
            return observable
                .ObserveOn(NewThreadScheduler.Default)
                .Select(m => new RawResponse(m))
                .Timeout(idleTimeout)
                .Do(d=>_logger.LogInformation("Incoming data from device: {0}", d), e=> _logger.LogError(e, "Error on connection link"))
                .Do(_ => { }, _ => Thread.Sleep(500))
                .Where(d => d.IsValid)
                .Retry()
                .Publish();
        }
    }
}
