/*
 * Connects a WebSocket client while the program reads a pty as its serial port, then sends one
 * board line and checks it arrives unchanged as one message.
 */
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using DeviceProxy.Tests.Helpers;
using Microsoft.AspNetCore.TestHost;
using Xunit;

namespace DeviceProxy.Tests
{
    /// <summary>
    /// A WebSocket client gets each line the board sends.
    /// </summary>
    public class ResponseStreamTests
    {
        [Fact]
        public void BoardLineReachesTheWebSocketClient()
        {
            using var pty = new Pty();
            using var host = new ProxyHost("serial", new() { ["portName"] = pty.SlavePath }).Start();
            using var socket = host.Host.GetTestServer().CreateWebSocketClient().ConnectAsync(new Uri("ws://localhost/"), CancellationToken.None).Result;
            // The line is sent only after the port is read, so it isn't dropped.
            pty.WaitUntilOpen();

            pty.Send("b=p1.0.0");

            var buffer = new byte[256];
            // A ten-second token bounds the receive, so a missing line fails the test instead of
            // hanging it.
            var received = socket.ReceiveAsync(buffer, new CancellationTokenSource(10000).Token).Result;
            Assert.Equal("b=p1.0.0", Encoding.UTF8.GetString(buffer, 0, received.Count));
        }
    }
}
