/*
 * Checks the controller over the network that the native library reports. Start builds the models
 * from a copied ini file in a temporary folder and installs a Locator as the static
 * ServiceLocator.Instance, so the controller sees a facility checker with a fixed status. It then
 * creates the controller and starts it on that folder. Await subscribes a handler, runs an action
 * and blocks up to five seconds for the first event, returning that event's content. Each test
 * ends with Cleanup on the controller, and Dispose deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;
using Sony.WirelessStudio.Toolkit;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelsSettings
{
    /// <summary>
    /// The Dante controller over the Dante API of 009 and its stand-in network (receiver
    /// STAGE-LEFT at 127.0.0.111, virtual soundcard available). The Windows service query of the
    /// facility check does not run under Mono: a checker reporting the services stands in for it.
    /// </summary>
    public class DanteControllerTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own temporary folder.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private class Facilities : IDanteFacilityChecker
        {
            public DanteFacilityStatus Status;

            /// <summary>
            /// Reports the same status for every facility kind.
            /// </summary>
            public DanteFacilityStatus GetFacilityStatus(DanteFacilityKind kind) => Status;

            /// <summary>
            /// Calls completion at once, before returning, so checking finishes synchronously.
            /// </summary>
            public void StartChecking(Action completion) => completion();
        }

        private class Locator : IServiceLocator
        {
            public IServiceLocator Models;
            public Facilities Facilities;
            public INewsMessenger News;
            public DanteController Controller;

            /// <summary>
            /// Resolves in this order: the facility checker for its own interface, then News if it
            /// implements T, then Controller, then the models locator. While News and Controller
            /// are unset, every other request falls through to the models.
            /// </summary>
            public T GetInstance<T>() where T : class => typeof(T) == typeof(IDanteFacilityChecker) ? (T)(object)Facilities : News as T ?? Controller as T ?? Models.GetInstance<T>();

            /// <summary>
            /// Keyed lookups go straight to the models locator.
            /// </summary>
            public T GetInstance<T>(string key) where T : class => Models.GetInstance<T>(key);
        }

        private class NewsRecorder : INewsMessenger
        {
            public readonly List<string> Contents = new List<string>();

            /// <summary>
            /// Keeps only each news item's Content.
            /// </summary>
            public void Send(News news) => Contents.Add(news.Content);
        }

        // The call through which the stand-in's Dante network raises its notifications.
        [DllImport("WirelessStudioDanteCLR.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void WSELIB_CallDanteCallbackProc(int notification, int param1, int param2);

        private DanteController Start(DanteFacilityStatus services)
        {
            // Builds the models before the locator that returns them is installed.
            var models = AppSettingsTests.NewModels(_dir, AppSettingsTests.CopyShippedIni(_dir));
            // The locator is installed before the controller is created and started.
            Models.ServiceLocator.Instance = new Locator { Models = models, Facilities = new Facilities { Status = services } };
            var controller = new DanteController();
            controller.Startup(_dir);
            return controller;
        }

        private static T Await<T>(Action<EventHandler<GenericEventArgs<T>>> subscribe, Action act)
        {
            // Not disposed: the handler stays subscribed and may see later events.
            var result = default(T);
            var done = new ManualResetEventSlim();
            // IsSet keeps only the first event's content, since later events on the same handler
            // are ignored.
            subscribe((s, e) => { if (!done.IsSet) { result = e.Content; done.Set(); } });
            act();
            // Fails the test if no event arrives within 5000 ms.
            Assert.True(done.Wait(5000));
            return result;
        }

        [Fact]
        public void DetectsDevicesGoesOnlineSetsAChannelAndGetsAnAddress()
        {
            var controller = Start(DanteFacilityStatus.Running);
            try
            {
                Assert.Equal(DanteSystemStatus.Available, controller.DanteSystemStatus);
                // Virtual soundcard availability is polled for up to five seconds after startup.
                Assert.True(SpinWait.SpinUntil(() => controller.DVSAvailability == DanteVSAvailability.Available, 5000));

                Assert.True(Await<bool>(h => controller.OnlineChanged += h, () => Assert.True(controller.StartChangeOnlineMode(true))));
                Assert.True(controller.Online);
                Assert.True(controller.CanMonitor("STAGE-LEFT"));
                Assert.False(controller.CanMonitor("NOBODY"));

                var channel = new DanteChannelInfo { DanteName = "STAGE-LEFT", ChannelIndex = 1 };
                // The Success check runs inside the action, and the wait lasts until
                // SetChannelEnded fires.
                Assert.True(Await<bool>(h => controller.SetChannelEnded += h, () => Assert.Equal(RequestSetChannelResult.Success, controller.RequestSetChannel(channel))));
                Assert.Equal(new[] { channel }, controller.GetChannels());
                // Asking for the monitored channel again takes it off.
                Assert.True(Await<bool>(h => controller.SetChannelEnded += h, () => controller.RequestSetChannel(channel)));
                Assert.Empty(controller.GetChannels());

                var request = -1;
                // The request id returned by BeginGetIPAddress is the content of GetAddressEnded
                // and the key that EndGetIPAddress takes.
                var ended = Await<int>(h => controller.GetAddressEnded += h, () => request = controller.BeginGetIPAddress("STAGE-LEFT"));
                Assert.Equal(request, ended);
                Assert.Equal("127.0.0.111", controller.EndGetIPAddress(request));

                // Wraps the host's first network interface and pairs it with
                // DanteNetworkInterface.None.
                var netif = new DanteNetworkInterface(System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().First());
                Assert.True(controller.SetNetworkInterfaces(new[] { netif, DanteNetworkInterface.None }));
                Assert.True(controller.SetSharedNetworkInterfaces(new[] { netif, DanteNetworkInterface.None }));
                Assert.Equal(new[] { netif, DanteNetworkInterface.None }, controller.GetSharedNetworkInterfaces());
                // An interface name the host does not have is rejected with false.
                Assert.False(controller.SetNetworkInterfaces(new[] { new DanteNetworkInterface("no-such-netif", "none") }));
            }
            finally
            {
                controller.Cleanup();
            }
        }

        [Fact]
        public void AHandlerThatThrowsDoesNotStopLaterNotifications()
        {
            var controller = Start(DanteFacilityStatus.Running);
            try
            {
                EventHandler<GenericEventArgs<bool>> throwing = (s, e) => throw new InvalidOperationException();
                // The awaiting handler is added before the throwing one, then the throwing handler
                // is removed once the event has arrived.
                Assert.True(Await<bool>(h => { controller.OnlineChanged += h; controller.OnlineChanged += throwing; }, () => controller.StartChangeOnlineMode(true)));
                controller.OnlineChanged -= throwing;

                // The next notification still arrives.
                var request = -1;
                var ended = Await<int>(h => controller.GetAddressEnded += h, () => request = controller.BeginGetIPAddress("STAGE-LEFT"));
                Assert.Equal(request, ended);
            }
            finally
            {
                controller.Cleanup();
            }
        }

        [Fact]
        public void TheMessageLogTellsWhenTheVirtualSoundcardBecomesUnavailable()
        {
            var controller = Start(DanteFacilityStatus.Running);
            var news = new NewsRecorder();
            var locator = (Locator)Models.ServiceLocator.Instance;
            (locator.News, locator.Controller) = (news, controller);
            var alerts = new DanteAlertUpdater();
            try
            {
                Assert.True(SpinWait.SpinUntil(() => controller.DVSAvailability == DanteVSAvailability.Available, 5000));
                alerts.Initialize();
                var noDVS = MessageLogEventType.DanteNoDVS.ToDisplayName();

                // DVS_EXIST brings Unavailable and one DanteNoDVS message. DVS_AVAILABLE then
                // brings Available without a second message, so the list still holds exactly one
                // item.
                foreach (var (change, availability) in new[] { (DanteStateChangeType.DVS_EXIST, DanteVSAvailability.Unavailable), (DanteStateChangeType.DVS_AVAILABLE, DanteVSAvailability.Available) })
                {
                    Assert.Equal(availability, Await<DanteVSAvailability>(h => controller.DVSAvailabilityChanged += h,
                        () => WSELIB_CallDanteCallbackProc((int)MelsaZo.Notification.DanteStateChange, (int)change, 0)));
                    Assert.Equal(new[] { noDVS }, news.Contents);
                }
            }
            finally
            {
                // The alert updater is cleaned up before the controller.
                alerts.Cleanup();
                controller.Cleanup();
            }
        }

        [Fact]
        public void WithoutTheDanteServicesDanteIsUnavailableButOnlineModeStillChanges()
        {
            // Installed instead of Running makes the system status Unavailable, though switching
            // online mode still raises OnlineChanged.
            var controller = Start(DanteFacilityStatus.Installed);
            Assert.Equal(DanteSystemStatus.Unavailable, controller.DanteSystemStatus);
            Assert.True(Await<bool>(h => controller.OnlineChanged += h, () => controller.StartChangeOnlineMode(true)));
            Assert.False(controller.CanMonitor("STAGE-LEFT"));
            Assert.Empty(controller.GetChannels());
            // Cleanup is not in a finally block here, so a failed assertion skips it.
            controller.Cleanup();
        }
    }
}
