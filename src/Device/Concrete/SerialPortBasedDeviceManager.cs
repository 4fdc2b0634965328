/*
 * Implements the device manager and info polling by writing short text commands through the
 * injected writer; nothing is read back here. The LCD prefix written, such as l1 for LCD 1, is the
 * same prefix ResponseMessageFactory maps to LCD responses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models;
using DeviceProxy.Models;

namespace DeviceProxy.Device.Concrete
{
    public class SerialPortBasedDeviceManager : IDeviceManager, IDeviceInfoPoller
    {
        private readonly IWriter _writer;
        
        public SerialPortBasedDeviceManager(IWriter writer)
        {
            _writer = writer;
        }

        public void SendRawCommand(string command)
        {
            _writer.Write(command);
        }

        public void Reboot()
        {
            _writer.Write("r");
        }

        public void OpenDoor()
        {
            _writer.Write("u");
        }

        public void SetLedColour(Colour colour)
        {
            // The Colour value is written in its string form after c:.
            _writer.Write($"c:{colour}");
        }

        public void SetSequenceId(string id)
        {
            _writer.Write($"f:{id}");  
        }

        public void SetAlowedTags(IEnumerable<string> tags)
        {
            // The count comes before the comma-joined tags with no separator, so tags A and B
            // become s:2A,B; tags is enumerated twice.
            _writer.Write($"s:{tags.Count()}{string.Join(',', tags)}");  
        }

        public void SayHello()
        {
            _writer.Write("h");
        }

        public void RebootModem()
        {
            _writer.Write("p");
        }

        public void SendLcdCommand(int lcdId, string command)
        {
            // For LCD 2 and command kd 00 00 this writes l2kd 00 00.
            _writer.Write($"l{lcdId}{command}");  
        }

        public void Ping()
        {
            _writer.Write("a");
        }

        public void SetSystemWatchDog(bool enable)
        {
            // Sends e1 to enable and e0 to disable.
            _writer.Write($"e{(enable ? '1' : '0')}");
        }

        public void TurnOnLcd(int lcdId)
        {
            _writer.Write($"l{lcdId}kd 00 00");  
        }

        public void TurnOffLcd(int lcdId)
        {
            _writer.Write($"l{lcdId}kd 00 01");  
        }

        public void GetVersion()
        {
            _writer.Write("v");  
        }

        public void SetDaughterBoardType(DaughterBoardType type)
        {
            // The enum's underlying integer is written, so renumbering DaughterBoardType changes
            // the command that is sent.
            _writer.Write($"y{(int)type}"); 
        }

        public void DisableAutoPoll()
        {
            _writer.Write("w00");
        }

        public void Poll()
        {
            _writer.Write("i");
        }
    }
}
