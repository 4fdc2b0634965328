/*
 * Checks how raw board lines become typed responses through the host's IResponseMessageFactory,
 * and that a run of unreadable lines makes the proxy send the reboot command r. Each parsing case
 * builds its own host. The reboot case instead runs a host whose port is a pseudo-terminal and
 * reads the commands that arrive on it.
 */
using System.Linq;
using System.Threading;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Models;
using DeviceProxy.Device.Models.Responses;
using DeviceProxy.Tests.Helpers;
using Xunit;

namespace DeviceProxy.Tests
{
    /// <summary>
    /// The board message rules the jobs rest on, through the program's own factory and response
    /// channel; five unreadable messages in a row reboot the board.
    /// </summary>
    public class BoardMessageTests
    {
        private static IResponse Build(string message)
        {
            // A new host for each message keeps every case independent of earlier ones.
            using var host = new ProxyHost("serial");
            return host.Get<IResponseMessageFactory>().Build(message);
        }

        [Fact]
        public void InfoLineReadsBoolsColoursAndNumbers()
        {
            // An rgb1 of nine N characters and an rgb2 of NC both read as absent colours, while
            // colour parses to a value.
            var info = Assert.IsType<InfoResponse>(Build("i:auth=1,boot=0,colour=000050100,rgb1=NNNNNNNNN,rgb2=NC,door=1,fc=3,fan1=1200,fan2=1150,ldr1=512,ldr2=498,mac=02:00,sequence=7,t=2,temp=24.5,v=p1.0.0,ir1=1,ir2=2,ir3=3,ir4=4,tag=ab"));

            Assert.True(info.Auth);
            Assert.False(info.BootStatus);
            Assert.True(info.Door);
            Assert.Equal("000050100", info.Colour.Value.ToString());
            Assert.False(info.Rgb1.HasValue);
            Assert.False(info.Rgb2.HasValue);
            Assert.Equal((3, 1150, 498, 7, 2, 24.5f, 4), (info.FailCount, info.Fan2, info.Ldr2, info.Sequence, info.TagCount, info.Temperature, info.Ir4));
            Assert.Equal(("p1.0.0", "02:00", "ab"), (info.Version, info.MacAddress, info.Tag));
        }

        [Theory]
        [InlineData("v=p1.2.3", "VersionResponse p1.2.3")]
        [InlineData("v=1.2.3.4", "VersionResponse 1.2.3.4")]
        [InlineData("b=d1.0.0", "RebootResponse d1.0.0")]
        [InlineData("!:u1", "CommandResponse Unlock: True")]
        [InlineData("!:e0", "CommandResponse SystemWatchDog: False")]
        [InlineData("l1h 01 OK", "LcdCommandResponse 1 h 01 OK")]
        [InlineData("l2kd 00 00", "LcdCommandResponse 2 kd 00 00")]
        [InlineData("zzz", "UnknownResponse zzz")]
        public void MessagesBecomeTheirResponses(string message, string expected)
        {
            var response = Build(message);

            // LCD replies are compared by id and reply text; every other response is compared by
            // its ToString.
            var text = response is LcdCommandResponse lcd ? $"{lcd.LcdId} {lcd.Response}" : response.ToString();
            Assert.Equal(expected, $"{response.GetType().Name} {text}");
        }

        [Theory]
        [InlineData("i:auth")]
        [InlineData("i:auth=2")]
        [InlineData("i:colour=12")]
        [InlineData("v=px")]
        [InlineData("b=")]
        [InlineData("!:u")]
        public void MalformedMessagesThrow(string message)
        {
            // Each case breaks one part: a key with no value, a bool other than 0 or 1, a short
            // colour, a version without digits, an empty reboot version, or a command with no
            // state.
            Assert.Throws<ResponseFactoryException>(() => Build(message));
        }

        [Fact]
        public void FiveUnreadableMessagesInARowRebootTheBoard()
        {
            using var pty = new Pty();
            using var host = new ProxyHost("serial", new() { ["portName"] = pty.SlavePath }).Start();
            pty.WaitUntilOpen();

            // The zzz in the middle parses as an UnknownResponse and breaks the run. Nine lines go
            // out, but at most four unreadable ones stand in a row.
            foreach (var line in new[] { "i:x", "i:x", "i:x", "i:x", "zzz", "i:x", "i:x", "i:x", "i:x" }) pty.Send(line);
            // Gives the host time to act before checking that no reboot was sent.
            Thread.Sleep(1500);
            Assert.DoesNotContain("r", pty.Commands);

            pty.Send("i:x");
            // This fifth unreadable line in a row is expected to bring the r command.
            pty.WaitFor("r");
        }
    }
}
