/*
 * Wires the dependency-injection container and HTTP pipeline for a web host that sits between a
 * device and a remote server. The "deviceMode" setting picks the device stack: "serial" builds a
 * serial-port read/write and message-dispatch chain, and any other value builds an HTTP-based
 * device client. In development, dummy implementations replace the device API and the
 * remote-facing services. Concrete singletons are often registered once and then exposed through
 * several interfaces via factory lambdas, so those interfaces share one instance, while Scrutor's
 * Decorate wraps selected interfaces. ConfigureServices adds background workers; Configure sets
 * global JSON defaults and the middleware order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

using DeviceProxy.Device.Abstract;
using DeviceProxy.Device.Concrete;
using DeviceProxy.Device.Models;
using DeviceProxy.Device.Models.Responses;
using DeviceProxy.Infrastructure;
using DeviceProxy.Middlewares;
using DeviceProxy.RemoteServer;
using DeviceProxy.RemoteServer.Models;
using DeviceProxy.Schedulers;
using DeviceProxy.Services.Abstraction;
using DeviceProxy.Services.Concrete;
using DeviceProxy.Services.Concrete.Firmware;
using DeviceProxy.Services.Concrete.Setting;
using DeviceProxy.Workers;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Refit;

using Scrutor;

namespace DeviceProxy
{
    public class Startup
    {
        /// <summary>
        /// Kept from the constructor because ConfigureServices receives only the service collection
        /// but still needs IsDevelopment for its branches.
        /// </summary>
        private readonly IWebHostEnvironment _env;

        public Startup(IConfiguration configuration, IWebHostEnvironment env)
        {
            Configuration = configuration;
            _env = env;
        }

        public IConfiguration Configuration
        {
            get;
        }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddControllers();
            services.AddRazorPages();
            // The settings file path comes from the "settingFile" key and the defaults dictionary
            // is empty.
            services.AddSingleton<ISettingService>(s => new FileBasedSettingService(Configuration["settingFile"], new Dictionary<string, string>(), s.GetRequiredService<ILogger<FileBasedSettingService>>()));

            // The comparison is exact and case-sensitive; a missing section gives a null Value,
            // which falls into the HTTP branch.
            if (Configuration.GetSection("deviceMode").Value == "serial")
            {
                services.AddSingleton<IPreferredPortNameProvider, SettingBasedPreferredPortNameProvider>();
                services.AddSingleton<SynchronizerObject>();
                // The preferred port name is read once, when this singleton is first resolved, and
                // handed to the constructor.
                services.AddSingleton(s => new SerialPortProvider(s.GetRequiredService<IPreferredPortNameProvider>().Get(), s.GetRequiredService<SynchronizerObject>()));
                // Forwarding to the concrete registration makes both interfaces share one
                // SerialPortProvider; AddSingleton<ISerialPortProvider, SerialPortProvider>()
                // would create a second, separate instance.
                services.AddSingleton<ISerialPortProvider>(s => s.GetRequiredService<SerialPortProvider>());
                services.AddSingleton<IActiveSerialPortService>(s => s.GetRequiredService<SerialPortProvider>());

                services.AddSingleton<SerialPortWapper>();
                // Reader, writer and closer are one SerialPortWapper instance, so closing through
                // IPortCloser acts on the same port used for reading and writing.
                services.AddSingleton<IReader>(s => s.GetRequiredService<SerialPortWapper>());
                services.AddSingleton<IWriter>(s => s.GetRequiredService<SerialPortWapper>());
                services.AddSingleton<IPortCloser>(s => s.GetRequiredService<SerialPortWapper>());
                // Decorate requires an existing IWriter registration and throws otherwise, so
                // these calls must follow it. The later decorator wraps the earlier one: resolving
                // IWriter yields VerboseWriter → DelayedWriter → SerialPortWapper. IReader and
                // IPortCloser resolve the wrapper directly and are not decorated.
                services.Decorate<IWriter, DelayedWriter>();
                services.Decorate<IWriter, VerboseWriter>();

                // ObservableReader is the IObservable<string> that IncomingDataStream is built on,
                // with an 80-second TimeSpan passed to its constructor.
                services.AddSingleton<System.IObservable<string>, ObservableReader>();
                services.AddSingleton(s => new IncomingDataStream(s.GetRequiredService<System.IObservable<string>>(), s.GetRequiredService<ILogger<IncomingDataStream>>(), TimeSpan.FromSeconds(80)));
                // The same IncomingDataStream instance serves as the connection manager and as the
                // raw-response observable.
                services.AddSingleton<IChannelConnectionManager>(s => s.GetRequiredService<IncomingDataStream>());
                services.AddSingleton<System.IObservable<RawResponse>>(s => s.GetRequiredService<IncomingDataStream>());

                services.AddSingleton<IDeviceMalfunctionManager, DeviceMalfunctionManager>();
                services.AddSingleton<System.IObservable<IResponse>, ResponseDataChannel>();
                // Each response type gets its own IObservable<T> registration, so consumers
                // subscribe by asking for the message type they need.
                services.AddSingleton<System.IObservable<CommandResponse>, IncomingMessagesDispatcher<CommandResponse>>();
                services.AddSingleton<System.IObservable<InfoResponse>, IncomingMessagesDispatcher<InfoResponse>>();
                services.AddSingleton<System.IObservable<VersionResponse>, IncomingMessagesDispatcher<VersionResponse>>();
                services.AddSingleton<System.IObservable<TagCountResponse>, IncomingMessagesDispatcher<TagCountResponse>>();
                services.AddSingleton<System.IObservable<RebootResponse>, IncomingMessagesDispatcher<RebootResponse>>();
                services.AddSingleton<System.IObservable<LcdCommandResponse>, IncomingMessagesDispatcher<LcdCommandResponse>>();

                services.AddSingleton<SerialPortBasedDeviceManager>();
                // One SerialPortBasedDeviceManager answers both the manager and the info-poller
                // interfaces.
                services.AddSingleton<IDeviceManager>(s => s.GetRequiredService<SerialPortBasedDeviceManager>());
                services.AddSingleton<IDeviceInfoPoller>(s => s.GetRequiredService<SerialPortBasedDeviceManager>());

                services.AddSingleton<IMainboardFirmwareUpdaterService, MainboardFirmwareUpdaterService>();
            }
            else
            {
                if (_env.IsDevelopment())
                {
                    services.AddSingleton<IDeviceApi, DummyDeviceApi>();
                }
                else
                {
                    // The Refit client serializes with camelCase property names. The (s, c)
                    // overload resolves IDeviceAddressProvider when the HTTP client factory
                    // configures a client rather than at registration, so the later registration
                    // of that provider is enough.
                    services.AddRefitClient<IDeviceApi>(
                                new RefitSettings
                                {
                                    ContentSerializer = new NewtonsoftJsonContentSerializer(new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() }),
                                }
                            )
                            .ConfigureHttpClient((s, c) => c.BaseAddress = new Uri(s.GetRequiredService<IDeviceAddressProvider>().Get()))
                            .AddHttpMessageHandler<VerboseHttpMessageHandler<IDeviceApi>>();
                }

                services.AddSingleton<HttpBasedDeviceManager>();
                services.AddSingleton<IDeviceManager>(s => s.GetRequiredService<HttpBasedDeviceManager>());
                // In HTTP mode the device manager itself supplies version and LCD command
                // responses, in place of the serial dispatchers.
                services.AddSingleton<System.IObservable<VersionResponse>>(s => s.GetRequiredService<HttpBasedDeviceManager>());
                services.AddSingleton<System.IObservable<LcdCommandResponse>>(s => s.GetRequiredService<HttpBasedDeviceManager>());

                services.AddSingleton<HttpBasedDeviceInfoResponseProvider>();
                services.AddSingleton<System.IObservable<InfoResponse>>(s => s.GetRequiredService<HttpBasedDeviceInfoResponseProvider>());
                // Only the IObservable<InfoResponse> view is wrapped by
                // ResilienceInfoResponseProvider; IDeviceInfoPoller below resolves the undecorated
                // provider directly.
                services.Decorate<System.IObservable<InfoResponse>, ResilienceInfoResponseProvider>();
                services.AddSingleton<IDeviceInfoPoller>(s => s.GetRequiredService<HttpBasedDeviceInfoResponseProvider>());

                // Dummies fill the interfaces that the serial branch supplies for real, so their
                // consumers still resolve in HTTP mode.
                services.AddSingleton<IChannelConnectionManager, DummyChannelConnectionManager>();
                services.AddSingleton<System.IObservable<RebootResponse>, DummyObservable<RebootResponse>>();
                // A second IProgrammer registration further down is the one a single-service
                // resolution returns; this one remains visible only through
                // IEnumerable<IProgrammer>.
                services.AddSingleton<IProgrammer, DummyProgrammer>();
                services.AddSingleton<System.IObservable<RawResponse>, DummyObservable<RawResponse>>();

                services.AddSingleton<IMainboardFirmwareUpdaterService, HttpBasedMainboardFirmwareUpdaterService>();
            }

            // Open generic registration, so each VerboseHttpMessageHandler<T> used by
            // AddHttpMessageHandler can be resolved; transient, as each handler pipeline the
            // factory builds needs a handler of its own.
            services.AddTransient(typeof(VerboseHttpMessageHandler<>));
            services.AddSingleton<IResponseMessageFactory, ResponseMessageFactory>();

            // firmwares
            services.AddSingleton<IFirmwareUpdaterService, FirmwareUpdaterService>();

            // settings and validation
            services.AddSingleton<SettingBasedDeviceIdProvider>();
            // IDeviceIdProvider is wrapped by NullCheckedDeviceIdProvider, while IDeviceIdUpdater
            // resolves the same SettingBasedDeviceIdProvider undecorated, so updates and reads
            // share its state.
            services.AddSingleton<IDeviceIdProvider>(s => s.GetRequiredService<SettingBasedDeviceIdProvider>());
            services.Decorate<IDeviceIdProvider, NullCheckedDeviceIdProvider>();
            services.AddSingleton<IDeviceIdUpdater>(s => s.GetRequiredService<SettingBasedDeviceIdProvider>());

            // The "dbFile" store starts from the defaults given for "lcdColour" and
            // "preferredVersions"; the colour and versions providers below share this single
            // instance.
            services.AddSingleton<FileBasedDataSettingService>(
                s => new FileBasedDataSettingService(
                                Configuration["dbFile"],
                                new Dictionary<string, string>
                                {
                                    ["lcdColour"] = "000000000",
                                    ["preferredVersions"] = ";",
                                },
                                s.GetRequiredService<ILogger<FileBasedDataSettingService>>()
                            )
            );
            services.AddSingleton<IPreferredColourService>(s => new SettingBasedPreferredColourProvider(s.GetRequiredService<FileBasedDataSettingService>()));
            services.AddSingleton<IPreferredVersionsProvider>(s => new SettingBasedPreferredVersionsProvider(s.GetRequiredService<FileBasedDataSettingService>()));

            services.AddSingleton<IWatchdogSettingProvider, FileBasedWatchdogSettingProvider>();

            services.AddSingleton<IFirmwareRepository>(_ => new FirmwareRepository(Configuration["LocalFirmwareCache"]));
            // Shares the "LocalFirmwareCache" path with the repository and depends on
            // IRemoteStorageService, which the environment branch below registers.
            services.AddSingleton<IFirmwareCacheServices>(s => new FirmwareCacheServices(Configuration["LocalFirmwareCache"], s.GetRequiredService<IRemoteStorageService>()));

            services.AddSingleton<IPreferredDaughterBoardPortNameProvider, SettingBasedPreferredDaughterboardPortNameProvider>();
            services.AddSingleton<IDeviceAddressProvider, SettingBasedDeviceAddressProvider>();

            services.AddSingleton<ILcdCommandResponseBag, LcdCommandResponseBag>();

            // Development swaps storage, programmer, reboot and remote API for dummies; the
            // decorators further down still wrap whichever implementation is registered here.
            if (_env.IsDevelopment())
            {
                services.AddSingleton<IRemoteStorageService, DummyRemoteStorageService>();
                services.AddSingleton<IProgrammer, DummyProgrammer>();
                services.AddSingleton<ISystemRebootService, DummySystemRebootService>();
                services.AddSingleton<IRemoteServerApi, DummyRemoteServerApi>();
            }
            else
            {
                services.AddSingleton<IRemoteStorageService, AzureStorageService>();
                services.AddSingleton<IProgrammer, CommandBasedProgrammer>();
                services.AddSingleton<ISystemRebootService, CommandBasedSystemRebootService>();
                // new Uri throws if "remoteServerAddress" is missing or malformed, and this
                // happens when a client is first created, not at startup.
                services.AddRefitClient<IRemoteServerApi>(
                            new RefitSettings
                            {
                                ContentSerializer = new NewtonsoftJsonContentSerializer(new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() }),
                            }
                        ).ConfigureHttpClient(c => c.BaseAddress = new Uri(Configuration["remoteServerAddress"]))
                        .AddHttpMessageHandler<VerboseHttpMessageHandler<IRemoteServerApi>>();
            }

            // Binds the "InternetRecover" section to the options type, so it can be injected as
            // IOptions<InternetConnectionAutoRecoverOptions>.
            services.Configure<InternetConnectionAutoRecoverOptions>(Configuration.GetSection("InternetRecover"));
            services.Decorate<ISystemRebootService, VerboseSystemRebootService>();
            // Decoration order gives VerboseRemoteServerApi → AutoRecoverConnectionRemoteServerApi
            // → Refit client or dummy.
            services.Decorate<IRemoteServerApi, AutoRecoverConnectionRemoteServerApi>();
            services.Decorate<IRemoteServerApi, VerboseRemoteServerApi>();

            // scheduling
            services.AddSingleton<ILcdTurnOffScheduleProvider, SettingBasedLcdTurnOffScheduleProvider>();
            services.AddSingleton<ILcdTurnOnScheduleProvider, SettingBasedLcdTurnOnScheduleProvider>();
            services.AddSingleton<IRemoteCommandStatusProvider, SettingBasedRemoteCommandStatusProvider>();
            services.AddSingleton<IDautherBoardTypeProvider, ConfigBasedDautherBoardTypeProvider>();
            services.AddSingleton<IDeviceInfoPollScheduleProvider, SettingBasedDeviceInfoPollScheduleProvider>();

            services.AddSingleton<LcdTurnOnScheduler>();
            services.AddSingleton<LcdTurnOffScheduler>();
            services.AddSingleton<DeviceInfoPollerScheduler>();
            services.AddSingleton<SleepModeService>();
            // One SleepModeService backs both interfaces; only ISleepModeService is decorated with
            // VerboseSleepModeService, and ISleepModeindicator reaches the instance directly.
            services.AddSingleton<ISleepModeService>(c => c.GetRequiredService<SleepModeService>());
            services.AddSingleton<ISleepModeindicator>(c => c.GetRequiredService<SleepModeService>());
            services.Decorate<ISleepModeService, VerboseSleepModeService>();
            services.AddScheduler();

            // Uses the same "deviceMode" value as the earlier check, read through the indexer, so
            // this worker is added only alongside the serial stack.
            if (Configuration["deviceMode"] == "serial")
            {
                services.AddHostedService<DaughterBoardVersionUpdaterWorker>();
            }

            // The host starts hosted services in registration order, so
            // SchedulerRegistrationWorker, added last, starts after the other workers.
            services.AddHostedService<FirmwaresCacheWorker>();
            services.AddHostedService<ConfigWorker>();
            services.AddHostedService<VersionUpdaterWorker>();
            services.AddHostedService<InfoResponseWorker>();

            services.AddHostedService<SchedulerRegistrationWorker>();
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // Applies to JsonConvert calls that pass no settings of their own, so null-valued
            // properties are left out of their output.
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };

            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                // Outside development, unhandled exceptions re-execute the request at the "/Error"
                // path.
                app.UseExceptionHandler("/Error");
            }

            app.UseStaticFiles();
            // WebSocket support must be in the pipeline before the response-stream middleware so
            // upgrade requests are recognised; that middleware sits ahead of routing and sees
            // requests first.
            app.UseWebSockets();
            app.UseResponseStreamWebSocket();
            app.UseRouting();

            // Authorization belongs between UseRouting and UseEndpoints so the matched endpoint's
            // metadata is available to it.
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapRazorPages();
                endpoints.MapControllers();
            });
        }
    }
}
