using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using IDevice = Sony.WirelessStudio.ModelInterfaces.IDevice;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// IDeviceConnector interface client.
    /// </summary>
    public class DeviceConnector : IDeviceConnector
    {
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private IDevice _targetDevice;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceConnector(IEngine engine, IConfiguration configuration)
        {
            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            Engine = engine;
            Configuration = configuration;
        }

        /// <summary>
        /// Engine.
        /// </summary>
        private IEngine Engine { get; }

        /// <summary>
        /// Configuration.
        /// </summary>
        private IConfiguration Configuration { get; }

        /// <summary>
        /// Get <see cref="IDeviceConnector.RunningTask"/>.
        /// </summary>
        public ITask<ITaskResult> RunningTask
        {
            get
            {
                // Reads and writes of runningTask and _targetDevice all happen under lock(this),
                // so callers see the task and its target change together.
                lock (this)
                {
                    return runningTask;
                }
            }
        }
        private ITask<ITaskResult> runningTask;

        /// <summary>
        /// Get devices which can connect from requested devices.
        /// </summary>
        /// <remarks>
        /// Reorder devices and omit devices which has same device object.
        /// </remarks>
        public IEnumerable<IDevice> GetTargetDevices(IEnumerable<IDevice> requestedDevices)
        {
            if (requestedDevices == null)
            {
                throw new ArgumentNullException("requestedDevices");
            }

            lock (this)
            {
                return MakeTargetDevices(requestedDevices);
            }
        }

        /// <summary>
        /// Can execution.
        /// </summary>
        public bool CanExecute(IDevice targetDevice)
        {
            if (targetDevice == null)
            {
                throw new ArgumentNullException("targetDevice");
            }

            lock (this)
            {
                if (!Configuration.OnlineMode)
                {
                    return false;
                }

                return CanConnectTo(targetDevice);
            }
        }

        /// <summary>
        /// Can execution for several devices: online, no task running, and one of them can connect.
        /// </summary>
        public bool CanExecute(IEnumerable<IDevice> targetDevices)
        {
            if (targetDevices == null)
            {
                throw new ArgumentNullException("targetDevices");
            }

            lock (this)
            {
                return Configuration.OnlineMode && (runningTask == null) && MakeTargetDevices(targetDevices).Any(CanConnectTo);
            }
        }

        /// <summary>
        /// Execute.
        /// </summary>
        public ITask<ITaskResult> Execute(IDevice targetDevice, ConnectDeviceOption? option = default(ConnectDeviceOption?))
        {
            if (targetDevice == null)
            {
                throw new ArgumentNullException("targetDevice");
            }

            lock (this)
            {
                // Only a task started by the single-device Execute sets _targetDevice, so a
                // running multi-device task never matches here. A second request for the same IP
                // address while a task runs gets an already-finished error task instead of a
                // second connection.
                if ((runningTask != null) && DeviceIPAddressesEqual(_targetDevice, targetDevice))
                {
                    var reason = new BusyErrorDetail()
                    {
                        Reason = BusyErrorReasonType.ConnectingDevice
                    };

                    // The busy detail always reports ConnectingDevice, whatever type the
                    // running or requested device is.
                    return CreatePseudoErrorTask(ErrorUtility.CreateCommonError(CommonError.Code.Busy, reason));
                }         

                return ConnectTo(targetDevice, option);
            }
        }

        /// <summary>
        /// Execute.
        /// </summary>
        public ITask<ITaskResult> Execute(IEnumerable<IDevice> targetDevices)
        {
            if (targetDevices == null)
            {
                throw new ArgumentNullException("targetDevices");
            }

            lock (this)
            {
                // Unlike the single-device overload, any running task blocks a multi-device
                // request, whatever its targets.
                if (runningTask != null)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                return ConnectTo(targetDevices);
            }
        }

        /// <summary>
        /// Switch requested device to target device.
        /// </summary>
        private static IDevice MakeTargetDevice(IDevice requestedDevice)
        {
            if (requestedDevice.Type == DeviceType.DWR)
            {
                // A receiver held by a PBU is reached through that PBU, so the parent is returned
                // in its place. A receiver without a parent is returned as is.
                var pbu = (requestedDevice as ModelInterfaces.IReceiver).ParentDevice;
                if (pbu != null)
                {
                    return pbu;
                }
            }

            return requestedDevice;
        }

        /// <summary>
        /// Get devices which can connect from requested devices.
        /// </summary>
        /// <remarks>
        /// Reorder devices and omit devices which has same device object.
        /// </remarks>
        private static IList<IDevice> MakeTargetDevices(IEnumerable<IDevice> requestedDevices)
        {
            // Example: [receiver A under P, receiver B under P, charger C] becomes [P, C].
            var targets = new List<IDevice>();
            foreach (var requestedDevice in requestedDevices)
            {
                IDevice alternativeDevice = null;

                if (requestedDevice.Type == DeviceType.DWR)
                {
                    var pbu = (requestedDevice as ModelInterfaces.IReceiver).ParentDevice;
                    if (pbu != null)
                    {
                        alternativeDevice = pbu;
                    }
                }

                if (alternativeDevice != null)
                {
                    // Two receivers under one PBU add that PBU only once, compared by reference.
                    // Devices other than PBU children are added as given, so a device listed twice
                    // stays twice. The order follows the first time each target appears.
                    if (!targets.Exists((x) => ReferenceEquals(x, alternativeDevice)))
                    {
                        targets.Add(alternativeDevice);
                    }
                }
                else
                {
                    targets.Add(requestedDevice);
                }
            }

            return targets;
        }

        /// <summary>
        /// Return if connection can be enabled. (single target)
        /// </summary>
        private static bool CanConnectTo(IDevice device)
        {
            switch (device.Type)
            {
                case DeviceType.PB:
                    return CanConnectTo(device as ModelInterfaces.IPortableBaseUnit);

                default:
                    // Types other than PBU can be connected only while they are not alive.
                    return !device.Alive;
            }
        }

        /// <summary>
        /// Return if connection can be enabled. (single target, Pbu)
        /// </summary>
        private static bool CanConnectTo(ModelInterfaces.IPortableBaseUnit portableBaseUnit)
        {
            // A PBU that is alive can still be connected while any channel has no receiver or has
            // one that is not alive. With zero channels, an alive PBU returns false.
            if (!portableBaseUnit.Alive)
            {
                return true;
            }

            var numberOfChannels = portableBaseUnit.NumberOfChannels;
            for (var i = 0; i < numberOfChannels; ++i)
            {
                var receiver = portableBaseUnit.ReceiverAt(i);
                if ((receiver == null) || !receiver.Alive)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Connect.
        /// </summary>
        private ITask<ITaskResult> ConnectTo(IDevice targetDevice, ConnectDeviceOption? option)
        {
            ITask<ITaskResult> task;
            // A PBU is connected by its own task so that the PBU and its receivers are handled
            // together. Other types use their own ConnectOperation.
            if (targetDevice.Type == DeviceType.PB)
            {
                // Refine communication between PBU and receiver
                var pbuTask = new PortableBaseUnitConnectorTask(targetDevice as Internal.IPortableBaseUnit, option);
                pbuTask.ExecuteAsync();
                task = pbuTask;
            }
            else
            {
                task = targetDevice.ConnectOperation.Execute(option);
            }

            // Only a task that is still running is tracked. A task that finished at once is
            // returned without being recorded, so it never blocks later requests.
            if (task.IsRunning)
            {
                runningTask = task;
                // The handler is subscribed after runningTask is assigned. Both happen under the
                // caller's lock, and the handler takes the same lock, so a Finished raised
                // meanwhile waits until the fields are set.
                runningTask.Finished += RunningTask_Finished;
                _targetDevice = targetDevice;
            }

            return task;
        }

        /// <summary>
        /// Connect.
        /// </summary>
        private ITask<ITaskResult> ConnectTo(IEnumerable<IDevice> targetDevices)
        {
            var task = new ConnectMultiDeviceTask(targetDevices, Engine);
            task.ExecuteAsync();
            if (task.IsRunning)
            {
                runningTask = task;
                runningTask.Finished += RunningTask_Finished;
            }

            return task;
        }

        /// <summary>
        /// Handle task finished event.
        /// </summary>
        private void RunningTask_Finished(object sender, EventArgs e)
        {
            lock (this)
            {
                // Unsubscribe and clean up the finished task, then clear the fields if it is the
                // tracked one, so the next Execute starts from an empty state.
                var task = (ITask<ITaskResult>)sender;
                task.Finished -= RunningTask_Finished;
                CleanupUtility.Cleanup(task);
                if (ReferenceEquals(task, runningTask))
                {
                    runningTask = null;
                    _targetDevice = null;
                }
            }
        }

        /// <summary>
        /// Create an instance of <see cref="PseudoTask{ITaskResult}"/>.
        /// </summary>
        private static PseudoTask<ITaskResult> CreatePseudoErrorTask(IError error)
        {
            return new PseudoTask<ITaskResult>(new TaskResult().Do(x => x.AddError(error)));
        }

        /// <summary>
        /// Return if two devices have equal ip address. (Ignore device type)
        /// </summary>
        private static bool DeviceIPAddressesEqual(IDevice d1, IDevice d2)
        {
            // Both null, or both IP addresses null, count as equal. Device type is not compared.
            return object.Equals(d1?.IPAddress, d2?.IPAddress);
        }
    }
}
