/*
 * Implements the device manager over an HTTP device API, blocking on each asynchronous call with
 * Wait or Result so every method returns only after its request finishes. Version and LCD replies
 * are pushed into two Rx subjects, and callers get them by subscribing through the two IObservable
 * interfaces; the other commands return nothing. Raw serial-style commands are refused.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models;
using DeviceProxy.Device.Models.Responses;
using DeviceProxy.Models;
using static DeviceProxy.Helpers.ObserverHelper;

namespace DeviceProxy.Device.Concrete
{
    public class HttpBasedDeviceManager : IDeviceManager,
        IObservable<VersionResponse>,
        IObservable<LcdCommandResponse>
    {
        private readonly IDeviceApi _deviceApi;
        /// <summary>
        /// A plain Subject replays nothing, so observers must subscribe before GetVersion is called
        /// to see its result.
        /// </summary>
        private readonly Subject<VersionResponse> _versionResponseDataChannel = new Subject<VersionResponse>();
        private readonly Subject<LcdCommandResponse> _lcdResponseDataChannel = new Subject<LcdCommandResponse>();

        public HttpBasedDeviceManager(IDeviceApi deviceApi)
        {
            _deviceApi = deviceApi;
        }

        public void GetVersion()
        {
            // Double quotes are stripped before parsing, so a reply of "1.2.3" in quotes becomes
            // 1.2.3; a reply that Version.Parse cannot read throws inside the factory lambda.
            _versionResponseDataChannel.EmitAsEvent(()  => new VersionResponse(Devices.HttpBasedMainboradVersionPrefix, System.Version.Parse(_deviceApi.GetVersion().Result.Replace("\"", ""))));
        }

        public void OpenDoor()
        {
            _deviceApi.OpenDoor().Wait();
        }

        public void Ping()
        {
            _deviceApi.SayHello().Wait();
        }

        public void Reboot()
        {
            _deviceApi.HardReset().Wait();
        }

        public void RebootModem()
        {
            _deviceApi.RebootModem().Wait();
        }

        public void SayHello()
        {
            _deviceApi.SayHello().Wait();
        }
        
        public void SendLcdCommand(int lcdId, string command)
        {
            // The first Result blocks on the request task and the second reads the reply's Result
            // value, which is paired with the same lcdId in the emitted response.
            _lcdResponseDataChannel.EmitAsEvent(()  => new LcdCommandResponse(lcdId, _deviceApi.SendLcdCommand(new SendLcdCommandRequest(lcdId, command)).Result.Result));
        }

        public void SendRawCommand(string command)
        {
            // The exception propagates to callers such as MainboardController.SendRawCommand.
            throw new NotSupportedException("Raw commands are not supported by the HTTP based device.");
        }

        public void SetAlowedTags(IEnumerable<string> tags)
        {
            _deviceApi.SetAllowedTags(new SetAllowedTagsRequest(tags)).Wait();
        }

        public void SetLedColour(Colour colour)
        {
            _deviceApi.SetLedColor(new SetLedColorRequest(colour)).Wait();
        }

        public void SetSequenceId(string id)
        {
            // int.Parse throws FormatException for a non-numeric id before any request is sent.
            _deviceApi.SetSequenceID(new SetSequenceIdRequest(int.Parse(id))).Wait();
        }

        public void SetSystemWatchDog(bool enable)
        {
            _deviceApi.SetWatchDog(new SetWatchDogRequest(enable)).Wait();
        }

        public void TurnOffLcd(int lcdId)
        {
            // Routing through SendLcdCommand means the reply also reaches LCD subscribers; on
            // sends kd 00 00 and off sends kd 00 01.
            SendLcdCommand(lcdId, "kd 00 01");
        }

        public void TurnOnLcd(int lcdId)
        {
            SendLcdCommand(lcdId, "kd 00 00");
        }

        public IDisposable Subscribe(IObserver<VersionResponse> observer)
        {
            return _versionResponseDataChannel.Subscribe(observer);
        }

        public IDisposable Subscribe(IObserver<LcdCommandResponse> observer)
        {
            return _lcdResponseDataChannel.Subscribe(observer);
        }

        public void SetDaughterBoardType(DaughterBoardType type)
        {
            
        }

        public void DisableAutoPoll()
        {
            
        }
    }
}
