using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using DeviceProxy.Services.Abstraction;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Http;

namespace DeviceProxy.Tests.Helpers
{
    /// <summary>
    /// The program built as Program builds it, in its own folder, with only its edges replaced: the
    /// HTTP of both Refit clients (board and remote server) and the firmware storage. The shipped
    /// settings file is copied with the given overrides; schedules never fire unless overridden.
    /// </summary>
    public sealed class ProxyHost : IDisposable
    {
        static ProxyHost()
        {
            // The program blocks pool threads (delayed writes, .Result); with several hosts running
            // at once the pool would otherwise start their workers late.
            ThreadPool.SetMinThreads(64, 64);
        }

        public ProxyHost(string deviceMode, Dictionary<string, string> settings = null, Dictionary<string, string> configuration = null, string environment = "Production")
        {
            Directory.CreateDirectory(Folder);
            var shipped = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
            foreach (var key in new[] { "DeviceInfoPollerScheduler", "LcdTurnOnSchedule", "LcdTurnOffSchedule" }) shipped[key] = "0 0 1 1 *";
            foreach (var (key, value) in settings ?? new Dictionary<string, string>()) shipped[key] = value;
            File.WriteAllText(SettingFile, JsonSerializer.Serialize(shipped));

            var arguments = new Dictionary<string, string>
            {
                ["environment"] = environment,
                ["deviceMode"] = deviceMode,
                ["settingFile"] = SettingFile,
                ["dbFile"] = Path.Combine(Folder, "data.json"),
                ["LocalFirmwareCache"] = FirmwareCache,
                ["programmerCmd:cmd"] = "/bin/sh",
                ["programmerCmd:argTemplate"] = "-c \"echo {0} {1} >> " + Path.Combine(Folder, "programmed") + "\"",
                ["rebootCmd:cmd"] = "touch",
                ["rebootCmd:args"] = Path.Combine(Folder, "rebooted"),
            };
            foreach (var (key, value) in configuration ?? new Dictionary<string, string>()) arguments[key] = value;

            Host = Program.CreateHostBuilder(arguments.Select(a => $"--{a.Key}={a.Value}").ToArray())
                .ConfigureServices(s =>
                {
                    s.AddSingleton<IServer, TestServer>();
                    s.ConfigureAll<HttpClientFactoryOptions>(o => o.HttpMessageHandlerBuilderActions.Add(b => b.PrimaryHandler = Http));
                    s.AddSingleton<IRemoteStorageService>(Storage);
                })
                .Build();
        }

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "deviceproxy-tests", Guid.NewGuid().ToString("N"));
        public string SettingFile => Path.Combine(Folder, "settings.json");
        public string FirmwareCache => Path.Combine(Folder, "firmwares");
        public IHost Host { get; }
        public FakeHttp Http { get; } = new FakeHttp();
        public FakeStorage Storage { get; } = new FakeStorage();

        public T Get<T>() => Host.Services.GetRequiredService<T>();

        /// <summary>
        /// Starts the host and gives the workers a moment to subscribe, as they do on a task of
        /// their own.
        /// </summary>
        public ProxyHost Start()
        {
            Host.Start();
            Thread.Sleep(500);
            return this;
        }

        /// <summary>
        /// Lines the programmer command was run with: port and firmware file.
        /// </summary>
        public string[] Programmed => File.Exists(Path.Combine(Folder, "programmed")) ? File.ReadAllLines(Path.Combine(Folder, "programmed")) : new string[0];

        public void AddCachedFirmware(params string[] names)
        {
            Directory.CreateDirectory(FirmwareCache);
            foreach (var name in names) File.WriteAllText(Path.Combine(FirmwareCache, name), ":00000001FF");
        }

        public void Dispose()
        {
            Host.StopAsync().Wait(TimeSpan.FromSeconds(10));
            Host.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// The HTTP edge: answers each request from Routes by "METHOD /path" (404 otherwise) and keeps
    /// what was asked.
    /// </summary>
    public sealed class FakeHttp : HttpMessageHandler
    {
        private readonly List<(string Route, string Body)> _requests = new List<(string, string)>();

        public Dictionary<string, Func<string, string>> Routes { get; } = new Dictionary<string, Func<string, string>>();

        public IReadOnlyList<(string Route, string Body)> Requests
        {
            get { lock (_requests) return _requests.ToList(); }
        }

        public void Answer(string route, string body) => Routes[route] = _ => body;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var route = $"{request.Method} {request.RequestUri.AbsolutePath}";
            var body = request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
            lock (_requests) _requests.Add((route, body));
            return Routes.TryGetValue(route, out var answer)
                ? new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(answer(body), System.Text.Encoding.UTF8, "application/json") }
                : new HttpResponseMessage(HttpStatusCode.NotFound);
        }
    }

    /// <summary>
    /// The firmware storage edge: lists Files and saves a named one as a small file.
    /// </summary>
    public sealed class FakeStorage : IRemoteStorageService
    {
        public List<string> Files { get; } = new List<string>();

        public IEnumerable<string> GetFilesList() => Files;

        public void Save(string fileName, string pathToSave)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(pathToSave));
            File.WriteAllText(pathToSave, "firmware " + fileName);
        }
    }
}
