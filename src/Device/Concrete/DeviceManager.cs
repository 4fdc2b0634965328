/*
 * Turns each device operation into a short text command string and passes it to the injected
 * IWriter, with one Write per call. The class keeps no state besides the writer and reads no
 * replies, so callers get no confirmation that the device acted.
 */
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models;
using DeviceProxy.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeviceProxy.Device.Concrete
{
    public class DeviceManager : IDeviceManager
    {
        private readonly IWriter _writer;

        public DeviceManager(IWriter writer)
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
            _writer.Write("c:" + colour);
        }
        public void SetSequenceId(string id)
        {
            _writer.Write("f:" + id);
        }
        public void SetAlowedTags(IEnumerable<string> tags)
        {
            // The count and the list run together with no separator: tags a and b give "s:2a,b",
            // and an empty sequence gives "s:0". The sequence is enumerated twice, once for Count
            // and once for Join.
            _writer.Write(string.Format("s:{0}{1}", tags.Count(), string.Join(',', tags)));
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
            // lcdId is written in decimal right before the command text, so lcdId 2 with "xyz"
            // gives "l2xyz".
            _writer.Write(string.Format("l{0}{1}", lcdId, command));
        }
        public void Ping()
        {
            _writer.Write("a");
        }
        public void SetSystemWatchDog(bool enable)
        {
            _writer.Write(string.Format("e{0}", (enable ? '1' : '0')));
        }
        public void TurnOnLcd(int lcdId)
        {
            _writer.Write(string.Format("l{0}kd 00 00", lcdId));
        }

        public void TurnOffLcd(int lcdId)
        {
            _writer.Write(string.Format("l{0}kd 00 01", lcdId));
        }
        public void GetVersion()
        {
            _writer.Write("v");
        }
        public void SetDaughterBoardType(DaughterBoardType type)
        {
            // The enum's integer value is sent, not its name: "y" followed by that number.
            _writer.Write(string.Format("y{0}", (int)type));
        }
        public void DisableAutoPoll()
        {
            _writer.Write("w00");
        }

    }
}
