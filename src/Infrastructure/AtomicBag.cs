using System;
using System.Collections.Generic;

namespace DeviceProxy.Infrastructure
{
    /// <summary>
    /// Collects items from any thread; Flush hands what was added since the last flush to the
    /// action and starts an empty bag.
    /// </summary>
    public class AtomicBag<T>
    {
        private readonly object _locker = new object();
        private List<T> _items = new List<T>();

        public void Add(T item)
        {
            lock (_locker)
            {
                _items.Add(item);
            }
        }

        public void Flush(Action<IReadOnlyList<T>> action)
        {
            List<T> items;
            lock (_locker)
            {
                items = _items;
                _items = new List<T>();
            }

            action(items);
        }
    }
}
