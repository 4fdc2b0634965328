/*
 * Polls the device status over HTTP on demand and publishes each result to subscribers as an
 * InfoResponse. Poll blocks on GetStatus, converts the DeviceStatus field by field, and pushes the
 * result through a Subject via EmitAsEvent, which logs failures instead of throwing. A Subject
 * keeps no history, so only observers subscribed before a Poll receive its result.
 */
using System;
using System.Linq;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models.Responses;
using DeviceProxy.Helpers;
using Microsoft.Extensions.Logging;
using Refit;

namespace DeviceProxy.Device.Concrete
{
    public class HttpBasedDeviceInfoResponseProvider: IObservable<InfoResponse>, IDeviceInfoPoller
    {
        private readonly IDeviceApi _deviceApi;
        private readonly ILogger<HttpBasedDeviceInfoResponseProvider> _logger;
        private readonly System.Reactive.Subjects.Subject<InfoResponse> _infoResponseDataChannel = new System.Reactive.Subjects.Subject<InfoResponse>();

        public HttpBasedDeviceInfoResponseProvider(IDeviceApi deviceApi, ILogger<HttpBasedDeviceInfoResponseProvider> logger)
        {
            _deviceApi = deviceApi;
            _logger = logger;
        }

        public IDisposable Subscribe(IObserver<InfoResponse> observer)
        {
            return _infoResponseDataChannel.Subscribe(observer);
        }

        public void Poll()
        {
            // Fan speeds are found by name, "1" for Fan1 and "2" for Fan2, and become 0 when that
            // name is absent. FailCount is fixed at 0, the four IR readings are null, and humidity
            // and acceleration are not carried over. If GetStatus fails, .Result throws an
            // AggregateException, EmitAsEvent logs it, and nothing is emitted.
            _infoResponseDataChannel.EmitAsEvent(() => _deviceApi.GetStatus().Result.MapTo(s => 
                new InfoResponse(
                    s.Auth,
                    s.BootStatus,
                    s.Colour, 
                    s.Rgb1,
                    s.Rgb2,
                    s.Door,
                    0,
                    s.Fans.Where(f => f.Name == "1").Select(f => f.Speed).FirstOrDefault(),
                    s.Fans.Where(f => f.Name == "2").Select(f => f.Speed).FirstOrDefault(),
                    s.Ldr1,
                    s.Ldr2,
                    s.MacAddress,
                    s.Sequence,
                    s.TagCount,
                    s.Temperature,
                    s.Version,
                    default,
                    default,
                    default,
                    default,
                    s.SwipedCard)), 
                _logger);
        }
    }
}
