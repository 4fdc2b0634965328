/*
 * Sorts LCD command responses from an observable into one AtomicBag per LCD and lets a caller take
 * a display's collected responses as a list.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DeviceProxy.Device.Models.Responses;
using DeviceProxy.Infrastructure;
using DeviceProxy.Services.Abstraction;

namespace DeviceProxy.Services.Concrete
{
    public class LcdCommandResponseBag : ILcdCommandResponseBag
    {
        private readonly AtomicBag<LcdCommandResponse>[] _responsesBag;

        public LcdCommandResponseBag(IObservable<LcdCommandResponse> observable)
        {
            _responsesBag = new[]
            {
                new AtomicBag<LcdCommandResponse>(),
                new AtomicBag<LcdCommandResponse>()
            };
            ListenTo(observable);
        }

        private void ListenTo(IObservable<LcdCommandResponse> observable)
        {
            // Only ids 1 and 2 are kept, mapped to indexes 0 and 1, and any other id is dropped.
            observable.Where(c => c.LcdId > 0 && c.LcdId < 3)
                .Subscribe(c => _responsesBag[c.LcdId - 1].Add(c));
        }

        public void PopAvaliableResponses(int lcdId, Func<IReadOnlyList<LcdCommandResponse>, Task> onPopAsync)
        {
            // An lcdId other than 1 or 2 throws IndexOutOfRangeException. The async callback is
            // waited on synchronously, which blocks the calling thread.
            _responsesBag[lcdId - 1].Flush(c => onPopAsync(c).GetAwaiter().GetResult());
        }
    }
}
