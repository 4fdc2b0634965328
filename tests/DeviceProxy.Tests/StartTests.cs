/*
 * Starts the program in serial and in HTTP device mode and checks which device manager it
 * resolves. It also posts a raw command to the mainboard endpoint through the test client. In
 * serial mode the command must reach the pty; in HTTP mode the endpoint answers 500.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Concrete;
using DeviceProxy.Tests.Helpers;
using Microsoft.AspNetCore.TestHost;
using Xunit;

namespace DeviceProxy.Tests
{
    /// <summary>
    /// The program starts in each mode, and a raw command reaches the board.
    /// </summary>
    public class StartTests
    {
        [Theory]
        [InlineData("serial", typeof(SerialPortBasedDeviceManager))]
        [InlineData("http", typeof(HttpBasedDeviceManager))]
        public void StartsInEachMode(string deviceMode, System.Type deviceManager)
        {
            // Both cases get a pty so the serial case has a port to open.
            using var pty = new Pty();
            using var host = new ProxyHost(deviceMode, new() { ["portName"] = pty.SlavePath }).Start();

            Assert.IsType(deviceManager, host.Get<IDeviceManager>());
        }

        [Fact]
        public void RawCommandReachesTheSerialBoard()
        {
            using var pty = new Pty();
            using var host = new ProxyHost("serial", new() { ["portName"] = pty.SlavePath }).Start();

            var response = Post(host, "{\"command\":\"x42\"}");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The 200 alone doesn't show delivery, so the pty must also see x42 written.
            pty.WaitFor("x42");
        }

        [Fact]
        public void RawCommandFailsInHttpMode()
        {
            using var host = new ProxyHost("http").Start();

            var response = Post(host, "{\"command\":\"x42\"}");

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        }

        /// <summary>
        /// Blocks on the test client's POST, with the command sent as a JSON body.
        /// </summary>
        private static HttpResponseMessage Post(ProxyHost host, string json) =>
            host.Host.GetTestClient().PostAsync("/api/mainboard/sendRawCommand", new StringContent(json, Encoding.UTF8, "application/json")).Result;
    }
}
