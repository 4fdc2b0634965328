/*
 * Base for hosted workers that each handle one message type from an observable stream. Start
 * subscribes on a separate task, logs every message and stream error, and passes each message to
 * the subclass's OnNewResponseAsync. Stop drops the subscription and disconnects the channel.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using DeviceProxy.Device.Abstract;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Workers
{
    public abstract class ResponseMessageWorkerBase<TResponse> : IHostedService
    {
        private readonly IObservable<TResponse> _observable;
        private readonly ILogger<ResponseMessageWorkerBase<TResponse>> _logger;
        private readonly IChannelConnectionManager _channelConnectionManager;
        private IDisposable _subscription;

        protected ResponseMessageWorkerBase(
            IChannelConnectionManager channelConnectionManager,
            IObservable<TResponse> observable,
            ILogger<ResponseMessageWorkerBase<TResponse>> logger)
        {
            _observable = observable;
            _logger = logger;
            _channelConnectionManager = channelConnectionManager;
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            // StartAsync returns without waiting for the subscription, so _subscription may still
            // be null when StopAsync runs, which the null-conditional dispose allows for.
            Task.Factory.StartNew(() => _subscription = _observable
                .Do(r => _logger.LogInformation("New message received: {0}", r),
                    e => _logger.LogError(e, "Error while receiving new message."))
                .Subscribe(async r => await OnNext(r)));

            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            _subscription?.Dispose();
            _channelConnectionManager.Disconnect();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Catches and logs whatever the subclass throws, so one bad message does not end the
        /// subscription for later ones.
        /// </summary>
        private async Task OnNext(TResponse response)
        {
            try
            {
                await OnNewResponseAsync(response);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Worker could not handle the response: {0}", response);
            }
        }

        public abstract Task OnNewResponseAsync(TResponse response);
    }
}
