/*
 * Runs the program in serial mode against a pty and a FakeHttp server answer. It feeds board lines
 * and checks both the ping sent to the server and the commands written back to the board. Start
 * builds the pair and waits until the port is read before any line is sent, and WaitForPing reads
 * the nth ping's body. The tests cover the normal cycle, remote commands turned off, a reset
 * answer and the LCD sleep schedule.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using DeviceProxy.Models;
using DeviceProxy.Schedulers;
using DeviceProxy.Services.Abstraction;
using DeviceProxy.Services.Concrete;
using DeviceProxy.Services.Concrete.Setting;
using DeviceProxy.Tests.Helpers;
using Xunit;

namespace DeviceProxy.Tests
{
    /// <summary>
    /// The serial status cycle, with only the port and the server's HTTP replaced at their
    /// edge; its branches; and the LCD schedule's sleep mode.
    /// </summary>
    public class StatusCycleTests
    {
        /// <summary>
        /// One status line as the board sends it. Its colour and sequence 6 are checked in the
        /// ping.
        /// </summary>
        public const string Info = "i:auth=1,boot=1,colour=000050100,rgb1=NC,rgb2=NC,door=0,fc=0,fan1=1200,fan2=1150,ldr1=512,ldr2=498,mac=02:00,sequence=6,t=0,temp=24.5,v=p1.0.0,ir1=0,ir2=0,ir3=0,ir4=0,tag=";
        /// <summary>
        /// The server's reply. Each caller replaces RESET with true or false, so the text is valid
        /// JSON only after that. Its sequence 7 and colour 001002003 come back to the board as f:7
        /// and c:001002003.
        /// </summary>
        public const string Answer = "{\"preferredVersion\":{\"mainBoard\":\"1.1.0\"},\"colour\":\"001002003\",\"sequence\":7,\"cards\":\"a,b\",\"lcd1Commands\":[\"x1\",\" \"],\"lcd2Commands\":[\"x2\"],\"activateDisplay\":true,\"reset\":RESET}";
        /// <summary>
        /// What the answer adds after version and colour: both LCDs get the same kd 00 00 the
        /// turn-on schedule writes, then the cards a,b, then each LCD's command.
        /// </summary>
        private static readonly string[] DisplayCommands = { "l1kd 00 00", "l2kd 00 00", "s:2a,b", "l1x1", "l2x2" };

        private static (Pty, ProxyHost) Start(string enableRemoteCommand = "True", bool reset = false)
        {
            var pty = new Pty();
            // Every start uses device id unit-7 and passes enableRemoteCommand through as a
            // settings string.
            var host = new ProxyHost("serial", new() { ["portName"] = pty.SlavePath, ["deviceId"] = "unit-7", ["enableRemoteCommand"] = enableRemoteCommand });
            host.Http.Answer("POST /ping.json", Answer.Replace("RESET", reset ? "true" : "false"));
            host.Start();
            pty.WaitUntilOpen();
            return (pty, host);
        }

        private static JsonElement WaitForPing(ProxyHost host, int count = 1)
        {
            var pings = Wait.Until(() => host.Http.Requests.Where(r => r.Route == "POST /ping.json").ToList(), p => p.Count >= count, "ping");
            // count is 1-based, so WaitForPing(host, 2) returns the second ping's body.
            return JsonDocument.Parse(pings[count - 1].Body).RootElement;
        }

        [Fact]
        public void InfoLineIsReportedAndTheAnswerReachesTheBoard()
        {
            var (pty, host) = Start();
            using (pty)
            using (host)
            {
                // The two LCD reply lines go before the status line so the first ping carries
                // them, with their l1 and l2 prefixes stripped.
                pty.Send("l1h 01 OK");
                pty.Send("l2k 01 OK");
                pty.Send(Info);

                var ping = WaitForPing(host);
                Assert.Equal("unit-7", ping.GetProperty("deviceId").GetString());
                Assert.Equal("h 01 OK", ping.GetProperty("lcd1CommandResponse")[0].GetString());
                Assert.Equal("k 01 OK", ping.GetProperty("lcd2CommandResponse")[0].GetString());
                Assert.Equal("000050100", ping.GetProperty("colour").GetString());
                Assert.Equal(6, ping.GetProperty("sequence").GetInt32());
                // The hello h comes first, then f:7 and c:001002003 from the answer, then the
                // display commands.
                var commands = pty.WaitFor(new[] { "h", "f:7", "c:001002003" }.Concat(DisplayCommands).ToArray());
                // The blank second lcd1 command is never written as "l1 ".
                Assert.DoesNotContain("l1 ", commands);

                pty.Send(Info);
                // The first ping used up the LCD replies, so the second carries an empty list.
                Assert.Equal(0, WaitForPing(host, 2).GetProperty("lcd1CommandResponse").GetArrayLength());
                // The second answer must write the display commands again after everything written
                // before.
                pty.WaitFor(commands.Concat(DisplayCommands).ToArray());
            }
        }

        /// <summary>
        /// Off, only the hello reaches the board; the answer's versions and colour are kept, and
        /// the colour is what a reboot message then sets, with the other settings.
        /// </summary>
        [Fact]
        public void RemoteCommandsOffKeepTheAnswerButSendNoCommands()
        {
            var (pty, host) = Start(enableRemoteCommand: "False");
            using (pty)
            using (host)
            {
                pty.Send(Info);
                WaitForPing(host);
                pty.WaitFor("h");
                // Gives the program time to write anything more before checking that nothing past
                // the hello went out.
                Thread.Sleep(1500);
                Assert.DoesNotContain(pty.Commands, c => c.StartsWith("f:") || c.StartsWith("c:"));
                var versions = host.Get<IPreferredVersionsProvider>();
                // The answer's mainboard version 1.1.0 is kept for both mainboard kinds, while the
                // daughter board gets none.
                Assert.Equal((new Version(1, 1, 0), new Version(1, 1, 0), null), (versions.Get(Board.Mainboard), versions.Get(Board.HttpBasedMainBorad), versions.Get(Board.DaughterBoard)));

                // The board's b= line is answered with these commands in this order.
                pty.Send("b=p1.0.0");
                pty.WaitFor("h", "e1", "c:001002003", "y2", "w00");
            }
        }

        [Fact]
        public void ResetAnswerTurnsTheWatchdogOnAndRebootsThePc()
        {
            var (pty, host) = Start(reset: true);
            using (pty)
            using (host)
            {
                pty.Send(Info);

                // With reset true, e1 follows the sequence, and the reboot command creates the
                // rebooted file in the host folder.
                pty.WaitFor("h", "f:7", "e1");
                Wait.Until(() => File.Exists(Path.Combine(host.Folder, "rebooted")), r => r, "the reboot command");
            }
        }

        [Fact]
        public void LcdScheduleSleepsAndWakesTheDisplays()
        {
            var (pty, host) = Start();
            using (pty)
            using (host)
            {
                // Runs the turn-off job by hand. It writes kd 00 01 to both LCDs and enters sleep
                // mode.
                host.Get<LcdTurnOffScheduler>().ExecuteAsync(CancellationToken.None).Wait();
                pty.WaitFor("l1kd 00 01", "l2kd 00 01");
                Assert.True(host.Get<ISleepModeindicator>().IsInSleepMode);

                pty.Send(Info);
                pty.WaitFor("h", "f:7", "c:001002003");
                // While sleeping, a full cycle still sets the sequence and colour. The pause gives
                // any display command time to appear before checking that none did.
                Thread.Sleep(1500);
                Assert.DoesNotContain(pty.Commands, c => DisplayCommands.Contains(c));

                // The turn-on job writes kd 00 00 to both LCDs and leaves sleep mode.
                host.Get<LcdTurnOnScheduler>().ExecuteAsync(CancellationToken.None).Wait();
                pty.WaitFor("l1kd 00 00", "l2kd 00 00");
                Assert.False(host.Get<ISleepModeindicator>().IsInSleepMode);
            }
        }
    }
}
