/*
 * Builds the models the way the program starts them, inside a new temporary folder that holds a
 * copy of DWL_NC.ini. The constructor first makes that folder and the ModelManager. It then
 * publishes the manager's service locator in Context.Instance and puts this world in as the Dante
 * setting provider. After that it initializes the engine and registers one DWR_R02DN blueprint,
 * waiting until that receiver exists. Dispose uninitializes the engine and then deletes the
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using GalaSoft.MvvmLight.Ioc;
using Sony.WirelessStudio.Main;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels;

namespace Sony.WirelessStudio.Tests.App
{
    /// <summary>
    /// The models as App starts them (ModelManager, its locator in the program's context, the engine stand-in
    /// initialized with the DeviceConfig folder), offline, with the simulated receiver 127.0.0.12 registered.
    /// A receiver asks the Dante setting provider for its setting, whose DeviceDanteSetting needs the generic
    /// WeakEventManager that Mono lacks: here the provider answers none.
    /// </summary>
    internal sealed class AppWorld : IDisposable, IDeviceDanteSettingProvider
    {
        public const string ReceiverAddress = "127.0.0.12";

        public AppWorld()
        {
            var appDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // A fresh GUID gives each instance its own folder, and Dispose deletes it recursively.
            Root = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            var dwlNc = Path.Combine(Root, "DWL_NC.ini");
            File.Copy(Path.Combine(appDirectory, "DWL_NC.ini"), dwlNc);
            Locator = new ModelManager("1.0.0", dwlNc, appDirectory, Root, Root).ServiceLocator;
            Context.Instance = new Main.AppContext(Locator, Locator);
            // The container sits behind a non-public property, so it is read by reflection. The
            // old provider is unregistered before this world is registered, and this happens
            // before the receiver is registered, since the receiver is what asks the provider.
            var ioc = (SimpleIoc)Locator.GetType().GetProperty("SimpleIoc", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Locator);
            ioc.Unregister<IDeviceDanteSettingProvider>();
            ioc.Register<IDeviceDanteSettingProvider>(() => this);
            Engine = Locator.GetInstance<IEngine>();
            Engine.Initialize(Locator.GetInstance<IDwlNc>().General.Location, Path.Combine(appDirectory, "DeviceConfig"));

            var blueprint = Locator.GetInstance<IDeviceBlueprintProvider>().CreateDeviceBlueprint(DeviceType.DWR);
            blueprint.DeviceModel = DeviceModel.DWR_R02DN;
            blueprint.IPAddress = IPAddress.Parse(ReceiverAddress);
            // WaitUntilDone blocks until registration finishes, so Single on the next line sees
            // the receiver; Single throws if there is none or more than one.
            Locator.GetInstance<IDeviceManager>().RegisterDevice(blueprint).WaitUntilDone();
            Receiver = Locator.GetInstance<IDeviceRepository>().RootDevices.OfType<IReceiver>().Single();
        }

        public IServiceLocator Locator { get; }
        public IEngine Engine { get; }
        public IReceiver Receiver { get; }
        public string Root { get; }

        IDeviceDanteSetting IDeviceDanteSettingProvider.Request(IReceiver receiver) => null;

        /// <summary>
        /// Polls the condition every 20 ms against wall-clock time. It returns true at once if the
        /// condition already holds, and false on the first failed check past the deadline; the
        /// default of 10000 ms allows roughly 500 polls.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMilliseconds = 10000)
        {
            var end = DateTime.Now.AddMilliseconds(timeoutMilliseconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
            return true;
        }

        public void Dispose()
        {
            Engine.Uninitialize();
            Directory.Delete(Root, true);
        }
    }
}
