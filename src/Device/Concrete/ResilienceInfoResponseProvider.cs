/*
 * Shares one retried InfoResponse stream among subscribers. Values move to a new thread, and
 * errors are logged and then absorbed by Retry, which resubscribes to the source. Publish with
 * RefCount connects on the first subscriber and disconnects after the last one leaves.
 */
using System;
using System.IO.Ports;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using DeviceProxy.Device.Models.Responses;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Device.Concrete
{
    public class ResilienceInfoResponseProvider : IObservable<InfoResponse>
    {
        private readonly IObservable<InfoResponse> _observable;
        private readonly ILogger<ResilienceInfoResponseProvider> _logger;

        public ResilienceInfoResponseProvider(IObservable<InfoResponse> observable, ILogger<ResilienceInfoResponseProvider> logger)
        {
            _logger = logger;
            _observable = observable
                .ObserveOn(NewThreadScheduler.Default)
                .Do(d => { }, e => { _logger.LogError(e, "Error on connection link"); })
                .Retry()
                .Publish()
                .RefCount();
        }

        public IDisposable Subscribe(IObserver<InfoResponse> observer)
        {
            return _observable.Subscribe(observer);
        }

        
    }
}
