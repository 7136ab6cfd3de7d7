using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Tests.ModelsChannelPlan;
using Sony.WirelessStudio.Toolkit;
using Xunit;

namespace Sony.WirelessStudio.Tests.ModelsDevices
{
    /// <summary>
    /// The models as App starts them (ModelManager's registrations, the engine stand-in initialized with
    /// the DeviceConfig folder, the status and channel catalog updaters running), over the in-memory
    /// channel plan of ChannelPlanWorld. Offline and empty until a test goes online or registers.
    /// A receiver asks the Dante setting provider for its setting, whose DeviceDanteSetting needs the generic
    /// WeakEventManager that Mono lacks: here the provider answers none (as tests/App/AppWorld.cs does).
    /// A UI thread with a running dispatcher stands for the program's (DispatcherHelper posts to it).
    /// </summary>
    public sealed class DevicesWorld : IDisposable, IDeviceDanteSettingProvider
    {
        private readonly ChannelPlanWorld world = new ChannelPlanWorld();

        public DevicesWorld()
        {
            using (var initialized = new ManualResetEventSlim())
            {
                // BeginInvoke: Mono's Dispatcher doesn't implement Invoke.
                UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    DispatcherHelper.Initialize();
                    initialized.Set();
                }));
                initialized.Wait();
            }
            var ioc = (GalaSoft.MvvmLight.Ioc.SimpleIoc)Locator.GetType().GetProperty("SimpleIoc", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Locator);
            ioc.Unregister<IDeviceDanteSettingProvider>();
            ioc.Register<IDeviceDanteSettingProvider>(() => this);
            // What App's start-up loads from the DeviceConfig folder before the updaters start.
            var deviceConfig = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceConfig");
            Get<ReceiverConfigurationManager>().Load(deviceConfig);
            Get<IOnlineTransmitterTypeNameManager>().Load("Online_DWT_Table.odw");
            Get<TransmitterConfigurationManager>().Load(deviceConfig);
            var repository = Get<IDeviceRepository>();
            StatusUpdater = new DeviceStatusUpdater(Engine, repository, Get<IConfiguration>());
            CatalogUpdater = new ReceiverChannelCatalogUpdater(Locator.GetInstance<IReceiverChannelCatalog>(ReceiverChannelCatalogKeys.Normal), repository);
        }

        public IServiceLocator Locator => world.Manager.ServiceLocator;
        public IEngine Engine => world.Engine;
        public IDeviceRepository Devices => Get<IDeviceRepository>();
        private DeviceStatusUpdater StatusUpdater { get; }
        private ReceiverChannelCatalogUpdater CatalogUpdater { get; }

        public T Get<T>() where T : class => Locator.GetInstance<T>();

        IDeviceDanteSetting IDeviceDanteSettingProvider.Request(IReceiver receiver) => null;

        public T Device<T>(string ipAddress) where T : class, IDevice =>
            Devices.FindRootDevices(d => d.IPAddress.Equals(IPAddress.Parse(ipAddress))).OfType<T>().SingleOrDefault();

        public ITaskResult Run(ITask<ITaskResult> task)
        {
            Assert.True(WaitFor(() => !task.IsRunning, 30000), "task still running");
            return task.Result;
        }

        public ITaskResult GoOnline() => Run(Get<IRunningModeChanger>().Execute(RunningMode.Online));

        public ITaskResult GoOffline() => Run(Get<IRunningModeChanger>().Execute(RunningMode.Offline));

        public IDeviceBlueprint Blueprint(DeviceType type, DeviceModel model, string ipAddress)
        {
            var blueprint = Get<IDeviceBlueprintProvider>().CreateDeviceBlueprint(type);
            blueprint.DeviceModel = model;
            blueprint.IPAddress = IPAddress.Parse(ipAddress);
            return blueprint;
        }

        /// <summary>Online with only the battery charger of the simulated network, connected.</summary>
        public IBatteryCharger ConnectCharger()
        {
            SetRanges(DeviceType.BC, "127.0.0.30");
            GoOnline();
            var charger = Device<IBatteryCharger>("127.0.0.30");
            Run(Get<IDeviceConnector>().Execute(charger));
            Assert.True(WaitFor(() => charger.Alive));
            return charger;
        }

        /// <summary>Online with only the given receiver of the simulated network (Receiver1 by default), connected.</summary>
        public IReceiver ConnectReceiver(string ipAddress = "127.0.0.11")
        {
            SetRanges(DeviceType.DWR, ipAddress);
            GoOnline();
            var receiver = Device<IReceiver>(ipAddress);
            Run(Get<IDeviceConnector>().Execute(receiver));
            Assert.True(WaitFor(() => receiver.Alive));
            return receiver;
        }

        /// <summary>Replaces the IP address ranges: pairs of device type and single address.</summary>
        public void SetRanges(params object[] typesAndAddresses)
        {
            var settings = Get<IIPAddressRangeSettings>();
            var state = settings.CreateCurrentState();
            state.Clear();
            for (var i = 0; i < typesAndAddresses.Length; i += 2)
            {
                var address = IPAddress.Parse((string)typesAndAddresses[i + 1]);
                state.AddItem((DeviceType)typesAndAddresses[i]).Range = new IPAddressRange(address, address);
            }
            settings.Commit(state);
        }

        /// <summary>Moves the configuration, fixed at start-up, to the given location.</summary>
        public void SetLocation(Location location)
        {
            var configuration = Get<IConfiguration>();
            configuration.GetType().GetField("<Location>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(configuration, location);
        }

        public static bool WaitFor(Func<bool> condition, int timeoutMilliseconds = 10000)
        {
            var end = DateTime.Now.AddMilliseconds(timeoutMilliseconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>
        /// Auto-connect as App starts it, enabled in DWL_NC with the given interval; its timer runs on the UI
        /// dispatcher.
        /// </summary>
        public IAutoDeviceConnector StartAutoConnect(int intervalSeconds)
        {
            var dwlNc = Get<IDwlNc>();
            var general = dwlNc.GetType().GetProperty("General", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dwlNc);
            general.GetType().GetProperty("AutoConnectEnable").SetValue(general, 1);
            general.GetType().GetProperty("AutoConnectInterval").SetValue(general, intervalSeconds);
            autoConnector = Get<IAutoDeviceConnector>();
            return autoConnector;
        }

        private IAutoDeviceConnector autoConnector;

        /// <summary>
        /// The program's UI thread: a dispatcher running for the whole test run, which DispatcherHelper
        /// posts to (task events, property changes in the foreground, timers).
        /// </summary>
        private static readonly Dispatcher UIDispatcher = StartUIDispatcher();

        private static Dispatcher StartUIDispatcher()
        {
            Dispatcher dispatcher = null;
            using (var ready = new ManualResetEventSlim())
            {
                new Thread(() =>
                {
                    dispatcher = Dispatcher.CurrentDispatcher;
                    ready.Set();
                    Dispatcher.Run();
                }) { IsBackground = true, Name = "UI" }.Start();
                ready.Wait();
            }
            return dispatcher;
        }

        public void Dispose()
        {
            (autoConnector as GalaSoft.MvvmLight.ICleanup)?.Cleanup();
            CatalogUpdater.Cleanup();
            StatusUpdater.Cleanup();
            world.Dispose();
        }
    }
}
