/*
 * Wraps another device-id provider and logs a warning when the id it returns is null, empty or
 * whitespace. The value is passed on unchanged, so callers still receive it.
 */
using DeviceProxy.Services.Abstraction;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Services.Concrete.Setting
{
    public class NullCheckedDeviceIdProvider : IDeviceIdProvider
    {
        private readonly IDeviceIdProvider _deviceIdProvider;
        private readonly ILogger<NullCheckedDeviceIdProvider> _logger;

        public NullCheckedDeviceIdProvider(IDeviceIdProvider deviceIdProvider, ILogger<NullCheckedDeviceIdProvider> logger)
        {
            _deviceIdProvider = deviceIdProvider;
            _logger = logger;
        }

        public string Get()
        {
            // Every call reaches the inner provider, and nothing is cached.
            var result = _deviceIdProvider.Get();
            if (string.IsNullOrWhiteSpace(result))
                _logger.LogWarning("Device id is not set. Consider set proper device id from the panel");
            return result;
        }
    }
}
