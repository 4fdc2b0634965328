/*
 * Runs the program in HTTP device mode, where ProxyHost's FakeHttp answers both the board's API
 * and the remote server, and checks which requests reach it. The status test runs one poll by hand
 * and matches the board's requests in order. The recovery tests call the server client directly.
 * The Development test polls and reads the LCD reply bag, expecting no HTTP traffic at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using DeviceProxy.Device.Abstract;
using DeviceProxy.Models;
using DeviceProxy.RemoteServer.Models;
using DeviceProxy.Schedulers;
using DeviceProxy.Services.Abstraction;
using DeviceProxy.Tests.Helpers;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Options;
using Refit;
using Xunit;

namespace DeviceProxy.Tests
{
    /// <summary>
    /// The status cycle through the board's HTTP API; internet recovery; the
    /// Development run on the Dummy classes.
    /// </summary>
    public class HttpModeTests
    {
        /// <summary>
        /// The board's reply to getStatus/all. Its door, colour, rgb2 and second fan speed of 900
        /// are what the ping is later checked to carry.
        /// </summary>
        private const string Status = "{\"auth\":\"true\",\"boot\":\"false\",\"color\":\"000050100\",\"rgb1\":\"NC\",\"rgb2\":\"NNNNNNNNN\",\"ldr1\":5,\"ldr2\":6,\"sequenceID\":6,\"door\":\"1\",\"fan\":[{\"name\":\"1\",\"speed\":1000},{\"name\":\"2\",\"speed\":900}],\"mac\":\"02:00\",\"tag\":2,\"temp\":21.5,\"version\":\"1.0.0\",\"swipedCard\":\"1234\"}";

        /// <summary>
        /// A fixed status to send with the server client directly, where only whether the call
        /// succeeds matters.
        /// </summary>
        private static readonly DeviceStatus PingStatus = new DeviceStatus(true, true, default, false, 0, 0, 0, 0, 0, default, default, new string[0], new string[0], "unit-7", 6, "", null, "1.0.0", null, null, null, null);

        [Fact]
        public void PollReportsTheHttpStatusAndTheAnswerReachesTheBoard()
        {
            using var host = new ProxyHost("http", new() { ["deviceId"] = "unit-7" });
            host.Http.Answer("GET /getStatus/all", Status);
            // The shared answer with its reset field set to false, so the cycle stays off the
            // reset branch.
            host.Http.Answer("POST /ping.json", StatusCycleTests.Answer.Replace("RESET", "false"));
            host.Http.Answer("POST /sendLcdCommand", "{\"result\":\"h 01 OK\"}");
            // These routes reply with an empty body. Without an entry, FakeHttp would answer 404.
            foreach (var route in new[] { "sayHello", "setSequenceID", "setLedColor", "setAllowedTags" }) host.Http.Answer("POST /" + route, "");
            host.Start();

            // Runs the poll directly instead of waiting for its schedule.
            host.Get<DeviceInfoPollerScheduler>().ExecuteAsync(CancellationToken.None).Wait();

            // The answer's sequence 7, colour 001002003, cards a,b and LCD commands x1 and x2 each
            // come back as a board request, after both LCDs get kd 00 00.
            var expected = new[]
            {
                "POST /sayHello ", "POST /ping.json", "POST /setSequenceID {\"id\":7}", "POST /setLedColor {\"color\":\"001002003\"}",
                "POST /sendLcdCommand {\"lcd\":1,\"command\":\"kd 00 00\"}", "POST /sendLcdCommand {\"lcd\":2,\"command\":\"kd 00 00\"}",
                "POST /setAllowedTags {\"tags\":[\"a\",\"b\"]}", "POST /sendLcdCommand {\"lcd\":1,\"command\":\"x1\"}", "POST /sendLcdCommand {\"lcd\":2,\"command\":\"x2\"}",
            };
            // Ping entries are cut to their route because their body holds the whole status. The
            // rest are matched with their bodies as a subsequence, so other requests may fall
            // between.
            Wait.Until(() => host.Http.Requests.Select(r => r.Route + " " + r.Body).ToList(), r => Pty.IsSubsequence(expected, r.Select(x => x.StartsWith("POST /ping.json") ? "POST /ping.json" : x)), "the board's commands");
            var ping = JsonDocument.Parse(host.Http.Requests.First(r => r.Route == "POST /ping.json").Body).RootElement;
            // The board's string fields "true", "false" and "1" reach the ping as booleans.
            Assert.Equal((true, false, true), (ping.GetProperty("auth").GetBoolean(), ping.GetProperty("bootStatus").GetBoolean(), ping.GetProperty("door").GetBoolean()));
            // fan2 takes the second fan entry's speed, 900. colour keeps the board's color string
            // unchanged.
            Assert.Equal(("unit-7", "000050100", "NC", 900), (ping.GetProperty("deviceId").GetString(), ping.GetProperty("colour").GetString(), ping.GetProperty("rgb2").GetString(), ping.GetProperty("fan2").GetInt32()));
        }

        [Fact]
        public void ModemIsRebootedOnceWhenTheServerStaysUnreachable()
        {
            // A one-second recovery delay keeps the test short. No ping route is answered yet, so
            // each Ping gets a 404 and throws.
            using var host = new ProxyHost("http", configuration: new() { ["InternetRecover:DelayInSec"] = "1" });
            host.Http.Answer("POST /rebootModem", "");
            host.Start();
            var server = host.Get<IRemoteServerApi>();
            int ModemReboots() => host.Http.Requests.Count(r => r.Route == "POST /rebootModem");

            Assert.ThrowsAny<Exception>(() => server.Ping(PingStatus).GetAwaiter().GetResult());
            Assert.ThrowsAny<Exception>(() => server.Ping(PingStatus).GetAwaiter().GetResult());
            Wait.Until(ModemReboots, n => n == 1, "the modem reboot");
            // Waiting past the one-second delay shows that no second reboot follows on its own.
            Thread.Sleep(1500);
            Assert.Equal(1, ModemReboots());

            // One more failure, then the route is answered and a ping succeeds with the answer's
            // sequence 7. The later wait shows no further reboot comes.
            Assert.ThrowsAny<Exception>(() => server.Ping(PingStatus).GetAwaiter().GetResult());
            host.Http.Answer("POST /ping.json", StatusCycleTests.Answer.Replace("RESET", "false"));
            Assert.Equal(7, server.Ping(PingStatus).Result.Sequence);
            Thread.Sleep(2000);
            Assert.Equal(1, ModemReboots());
        }

        [Fact]
        public void RemoteServerClientIsBuiltAgainAfterItsHandlerExpires()
        {
            using var host = new ProxyHost("http");
            // Shortens the server client's handler lifetime to one second before start. The sleep
            // lets the handler expire, so the ping runs through a rebuilt handler that must still
            // use FakeHttp.
            host.Get<IOptionsMonitor<HttpClientFactoryOptions>>().Get(UniqueName.ForType<IRemoteServerApi>()).HandlerLifetime = TimeSpan.FromSeconds(1);
            host.Http.Answer("POST /ping.json", StatusCycleTests.Answer.Replace("RESET", "false"));
            host.Start();
            Thread.Sleep(1500);

            Assert.Equal(7, host.Get<IRemoteServerApi>().Ping(PingStatus).Result.Sequence);
        }

        [Fact]
        public void DevelopmentRunCyclesThroughTheDummies()
        {
            // In the Development environment the board and the server are Dummy classes, so a poll
            // yields an LCD reply without any HTTP.
            using var host = new ProxyHost("http", environment: "Development").Start();

            host.Get<IDeviceInfoPoller>().Poll();

            var bag = host.Get<ILcdCommandResponseBag>();
            var replies = new List<string>();
            Wait.Until(() =>
            {
                // Each round of Wait.Until pops LCD 1 responses into replies, so the list grows
                // until the dummy's reply arrives.
                bag.PopAvaliableResponses(1, r =>
                {
                    replies.AddRange(r.Select(c => c.Response));
                    return Task.CompletedTask;
                });
                return replies;
            }, r => r.Count > 0, "the dummy LCD reply");
            Assert.Equal("h 01 OK50x", replies[0]);
            // FakeHttp saw nothing, so neither the board nor the server was reached over HTTP.
            Assert.Empty(host.Http.Requests);
        }
    }
}
