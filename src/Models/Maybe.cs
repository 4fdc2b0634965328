namespace DeviceProxy.Models
{
    /// <summary>
    /// A value that may be absent; the default is empty.
    /// </summary>
    public readonly struct Maybe<T>
    {
        private Maybe(T value)
        {
            Value = value;
            HasValue = true;
        }

        public bool HasValue { get; }

        public T Value { get; }

        public static Maybe<T> FromValue(T value) => new Maybe<T>(value);

        public static Maybe<TValue> Empty<TValue>() => default;
    }
}
