/*
 * Gives subscribers a typed view of the shared response stream: each Subscribe filters it with
 * OfType, so an IncomingMessagesDispatcher<VersionResponse> passes only VersionResponse messages
 * and drops every other type.
 */
using System;
using System.Reactive.Linq;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models.Responses;

namespace DeviceProxy.Device.Concrete
{
    public class IncomingMessagesDispatcher<TResponse> : IObservable<TResponse>
        where TResponse : IResponse
    {
        private readonly IObservable<IResponse> _incommingDataChannel;

        public IncomingMessagesDispatcher(IObservable<IResponse> incommingDataChannel)
        {
            _incommingDataChannel = incommingDataChannel;
        }
        
        public IDisposable Subscribe(IObserver<TResponse> observer)
        {
            return _incommingDataChannel.OfType<TResponse>().Subscribe(observer);
        }
    }
}
