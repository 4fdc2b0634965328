/*
 * Observable that never emits, completes or fails; each Subscribe attaches the observer to
 * Observable.Never and returns that subscription.
 */
using System;
using System.Reactive.Linq;

namespace DeviceProxy.Device.Concrete
{
    public class DummyObservable<TResult> : IObservable<TResult>
    {
        public IDisposable Subscribe(IObserver<TResult> observer)
        {
            return Observable.Never<TResult>().Subscribe(observer);
        }
    }
}
