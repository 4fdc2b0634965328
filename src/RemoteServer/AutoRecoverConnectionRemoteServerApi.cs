/*
 * Wraps the remote server API so that a lost connection leads to a modem reboot after a grace
 * period. Each ping is forwarded to the inner API. A failure schedules at most one deferred reboot
 * and rethrows, and a success cancels any pending reboot. The pending reboot's
 * CancellationTokenSource is the shared state and is guarded by one lock. The reboot clears that
 * state before acting, so a later failure can schedule the next reboot.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Helpers;
using DeviceProxy.RemoteServer.Models;
using DeviceProxy.Services.Abstraction;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Refit;

namespace DeviceProxy.RemoteServer
{
    /// <summary>
    /// Decorator that reboots the modem once the server has been unreachable for the configured
    /// delay: a failed ping schedules one reboot, a successful one cancels it.
    /// </summary>
    public class AutoRecoverConnectionRemoteServerApi : IRemoteServerApi
    {
        private readonly IRemoteServerApi _remoteServerApi;
        private readonly IDeviceManager _deviceManager;
        private readonly InternetConnectionAutoRecoverOptions _options;
        private readonly ILogger<AutoRecoverConnectionRemoteServerApi> _logger;
        private readonly object _locker = new object();
        /// <summary>
        /// Non-null while a reboot is pending; null means none is scheduled.
        /// </summary>
        private CancellationTokenSource _pendingModemReboot;

        public AutoRecoverConnectionRemoteServerApi(IRemoteServerApi remoteServerApi, IDeviceManager deviceManager,
            IOptions<InternetConnectionAutoRecoverOptions> options, ILogger<AutoRecoverConnectionRemoteServerApi> logger)
        {
            _remoteServerApi = remoteServerApi;
            _deviceManager = deviceManager;
            _options = options.Value;
            _logger = logger;
        }

        public async Task<PingResponse> Ping([Body(true)] DeviceStatus deviceStatus)
        {
            try
            {
                var response = await _remoteServerApi.Ping(deviceStatus);
                // Any successful answer shows the link works, so a pending reboot is dropped.
                CancelModemReboot();
                return response;
            }
            catch (Exception)
            {
                // The original exception is rethrown so callers still see the failed ping.
                ScheduleModemReboot();
                throw;
            }
        }

        private void ScheduleModemReboot()
        {
            lock (_locker)
            {
                // Repeated failures keep the first deadline. The delay therefore counts from the
                // first failed ping, not from the latest one.
                if (_pendingModemReboot != null)
                {
                    return;
                }

                _logger.LogWarning("Remote server is unreachable. Rebooting the modem in {0} seconds unless it answers.", _options.DelayInSec);
                _pendingModemReboot = ActionHelper.Defer(RebootModem, _options.DelayInSec);
            }
        }

        private void CancelModemReboot()
        {
            lock (_locker)
            {
                _pendingModemReboot?.Cancel();
                _pendingModemReboot = null;
            }
        }

        private void RebootModem()
        {
            lock (_locker)
            {
                // Cleared before rebooting, so a failure after this point starts a new countdown
                // instead of being ignored.
                _pendingModemReboot = null;
            }

            _logger.LogWarning("Remote server was unreachable for {0} seconds. Rebooting the modem.", _options.DelayInSec);
            // Reboot errors are logged rather than propagated.
            try
            {
                _deviceManager.RebootModem();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error while rebooting the modem");
            }
        }
    }
}
