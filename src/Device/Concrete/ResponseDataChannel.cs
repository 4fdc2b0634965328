/*
 * Converts raw device lines into typed responses through the message factory and shares the result
 * among subscribers, connecting upstream on the first subscription and releasing it after the
 * last.
 */
using System;
using System.IO.Ports;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models.Responses;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Device.Concrete
{
    public class ResponseDataChannel : IObservable<IResponse>
    {
        private readonly IResponseMessageFactory _responseMessageFactory;
        private readonly IObservable<IResponse> _responseDataChannel;
        private readonly IDeviceMalfunctionManager _deviceMalfunctionManager;

        public ResponseDataChannel(IObservable<RawResponse> rawResponseChannel,
            IResponseMessageFactory responseMessageFactory,
            IDeviceMalfunctionManager deviceMalfunctionManager)
        {
            _deviceMalfunctionManager = deviceMalfunctionManager;
            _responseMessageFactory = responseMessageFactory;
            _responseDataChannel = Init(rawResponseChannel);
        }

        private IObservable<IResponse> Init(IObservable<RawResponse> incommingDataChannel)
        {
            // Each parsed message tells the malfunction manager that valid data arrived; a factory
            // exception goes to SignalException, and Retry then resubscribes to the raw channel so
            // one bad line does not end the stream for subscribers.
            return incommingDataChannel
                .Select(d => _responseMessageFactory.Build(d.Raw))
                .Do(_ => _deviceMalfunctionManager.SignalValidData(), _deviceMalfunctionManager.SignalException)
                .Retry()
                .Publish()
                .RefCount();
        }

        public IDisposable Subscribe(IObserver<IResponse> observer)
        {
            return _responseDataChannel.Subscribe(observer);
        }
    }
}
