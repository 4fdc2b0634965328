/*
 * Tests firmware handling end to end through a test host whose storage files, HTTP answers and
 * programmer calls the tests set or read. The cases cover which files are cached, when a board
 * reporting an older version is flashed, and how a preferred version caps the choice. They also
 * cover how the HTTP board and the daughter board are updated. Serial boards are pseudo-terminals,
 * and the tests inspect the commands those terminals receive.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Tests.Helpers;
using DeviceProxy.Workers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace DeviceProxy.Tests
{
    /// <summary>
    /// The firmware cache, and flashing the main board (serial and HTTP) and the
    /// daughter board when they run older firmware than the cache holds.
    /// </summary>
    public class FirmwareTests
    {
        [Fact]
        public void NewestFirmwareIsCachedThenTheBoardIsAskedItsVersion()
        {
            using var pty = new Pty();
            using var host = new ProxyHost("serial", new() { ["portName"] = pty.SlavePath });
            // Only the highest version per prefix is expected in the cache: fp1.2.0 over fp1.0.0
            // and fd1.1.0 over fd0.9.0. readme.txt is expected to be left out.
            host.Storage.Files.AddRange(new[] { "fp1.0.0.hex", "fp1.2.0.hex", "fd1.1.0.hex", "fd0.9.0.hex", "readme.txt" });
            host.Start();

            // Seeing the version request v is taken as the point after which the cache is filled.
            pty.WaitFor("v");
            var cached = Directory.GetFiles(host.FirmwareCache).Select(Path.GetFileName).OrderBy(f => f);
            Assert.Equal(new[] { "fd1.1.0.hex", "fp1.2.0.hex" }, cached);
        }

        [Theory]
        [InlineData("1.0.0", true)]
        [InlineData("1.1.0", false)]
        public void OlderMainboardIsFlashedWithThePortReleased(string boardVersion, bool flashed)
        {
            using var pty = new Pty();
            using var host = new ProxyHost("serial", new() { ["portName"] = pty.SlavePath });
            // The cache holds main board firmware 1.1.0. A board on 1.0.0 is older and should be
            // flashed; one on 1.1.0 is equal and should be left alone.
            host.AddCachedFirmware("fp1.1.0.hex", "fd1.5.0.hex");
            host.Start();
            pty.WaitUntilOpen();

            pty.Send("v=p" + boardVersion);

            if (flashed)
            {
                Wait.Until(() => host.Programmed, p => p.Length == 1, "the programmer");
                // The programmer receives the port path followed by the cached hex file path.
                Assert.Equal($"{pty.SlavePath} {Path.Combine(host.FirmwareCache, "fp1.1.0.hex")}", host.Programmed[0]);
                // The port is seen open, then closed while the programmer runs, then open again.
                pty.WaitFor("(open)", "(closed)", "(open)");
            }
            else
            {
                // When no flash is expected, the test waits a while so that a late programmer call
                // would still be caught.
                Thread.Sleep(2000);
                Assert.Empty(host.Programmed);
            }
        }

        [Fact]
        public void PreferredVersionCapsTheFirmwareChosen()
        {
            using var pty = new Pty();
            using var host = new ProxyHost("serial", new() { ["portName"] = pty.SlavePath });
            host.AddCachedFirmware("fp1.1.0.hex", "fp1.2.0.hex");
            // The shared answer text has its RESET value set to false before it is served for the
            // ping.
            host.Http.Answer("POST /ping.json", StatusCycleTests.Answer.Replace("RESET", "false"));
            host.Start();
            pty.WaitUntilOpen();
            pty.Send(StatusCycleTests.Info);
            pty.WaitFor("h", "f:7");

            pty.Send("v=p1.0.0");

            Wait.Until(() => host.Programmed, p => p.Length == 1, "the programmer");
            // fp1.2.0 is cached, yet fp1.1.0 is expected, so the preferred version from the ping
            // must keep the choice at 1.1.0.
            Assert.EndsWith("fp1.1.0.hex", host.Programmed[0]);
        }

        [Fact]
        public void OlderHttpBoardGetsTheCachedFirmwareUploaded()
        {
            using var host = new ProxyHost("http");
            host.AddCachedFirmware("fh1.1.0.hex");
            // The HTTP board reports 1.0.0, older than the cached fh1.1.0.
            host.Http.Answer("GET /getVersion", "\"1.0.0\"");
            host.Http.Answer("POST /update", "");
            host.Start();

            host.Get<IDeviceManager>().GetVersion();

            // The upload body must name update.zip and contain :00000001FF, the Intel HEX
            // end-of-file record, which shows the hex file went into the upload.
            var upload = Wait.Until(() => host.Http.Requests.FirstOrDefault(r => r.Route == "POST /update").Body, b => b != null, "the upload");
            Assert.Contains("update.zip", upload);
            Assert.Contains(":00000001FF", upload);
        }

        [Fact]
        public void OlderDaughterBoardIsFlashedOverItsOwnPort()
        {
            using var pty = new Pty();
            using var daughter = new Pty();
            using var host = new ProxyHost("serial", new() { ["portName"] = pty.SlavePath, ["daughterBoardPortName"] = daughter.SlavePath });
            host.AddCachedFirmware("fd1.1.0.hex", "fp1.5.0.hex");
            host.Start();

            Wait.Until(() => daughter.Commands, c => c.Contains("v"), "the version request", 45);
            // Reports 1.0.0, older than the cached fd1.1.0.
            daughter.Send("v=d1.0.0");

            Wait.Until(() => host.Programmed, p => p.Length == 1, "the programmer");
            // The daughter board's own port, not the main board's, is passed to the programmer.
            Assert.Equal($"{daughter.SlavePath} {Path.Combine(host.FirmwareCache, "fd1.1.0.hex")}", host.Programmed[0]);
        }

        [Fact]
        public void DaughterBoardUnpluggedDuringACheckIsCheckedAgainWhenBack()
        {
            using var pty = new Pty();
            using var daughter = new Pty();
            using var replugged = new Pty();
            // The configured port is a symbolic link, so the test can repoint it at a new
            // pseudo-terminal as if the board came back under the same name.
            var link = Path.Combine(Path.GetTempPath(), "deviceproxy-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(Path.GetDirectoryName(link));
            File.CreateSymbolicLink(link, daughter.SlavePath);
            using var host = new ProxyHost("serial", new() { ["portName"] = pty.SlavePath, ["daughterBoardPortName"] = link });
            host.Start();

            Wait.Until(() => daughter.Commands, c => c.Contains("(open)"), "the daughter board check", 45);
            // Unplugging during the check interrupts it while the board is still being talked to.
            daughter.Unplug();
            Thread.Sleep(3000);
            File.Delete(link);
            File.CreateSymbolicLink(link, replugged.SlavePath);
            // Answers the next version request from the replugged board in the background while
            // this thread runs the check.
            Task.Run(() =>
            {
                replugged.WaitFor("v");
                replugged.Send("v=d1.0.0");
            });
            var worker = host.Host.Services.GetServices<IHostedService>().OfType<DaughterBoardVersionUpdaterWorker>().Single();
            // Invokes the worker's private DoUpdate through reflection with a null argument, so a
            // new check runs right now on this thread.
            typeof(DaughterBoardVersionUpdaterWorker).GetMethod("DoUpdate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(worker, new object[] { null });

            // The new check must have asked the replugged board for its version through the
            // repointed link.
            Assert.Contains("v", replugged.Commands);
            File.Delete(link);
        }
    }
}
