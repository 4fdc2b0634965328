/*
 * Contract for commands sent to a device: door, modem, reboot, LED colour, sequence id, allowed
 * tags, LCD control, raw commands, watchdog and version queries. Every member returns void, so a
 * caller gets no result back from these calls.
 */
using DeviceProxy.Device.Models;
using System.Collections.Generic;

namespace DeviceProxy.Device.Abstract
{
    public interface IDeviceManager
    {
        void SetSystemWatchDog(bool enable);

        void OpenDoor();

        void Ping();

        void RebootModem();

        void Reboot();

        void SayHello();

        void SendLcdCommand(int lcdId, string command);

        void SendRawCommand(string command);

        void SetAlowedTags(IEnumerable<string> tags);

        void SetLedColour(DeviceProxy.Models.Colour colour);

        void SetSequenceId(string id);

        void TurnOnLcd(int lcdId);

        void TurnOffLcd(int lcdId);

        void GetVersion();

        void SetDaughterBoardType(DaughterBoardType type);

        void DisableAutoPoll();
    }
}
