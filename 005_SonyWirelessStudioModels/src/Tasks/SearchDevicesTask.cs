/*
 * Runs a device search in two halves: it asks the engine to detect devices on the configured
 * address ranges and network segments, waits for the engine's end notification, then registers
 * each detected device that the repository does not hold yet and counts the new ones by type.
 * OnStarting resets the shared list and end flag and subscribes to the engine's three detection
 * events, and OnFinished and OnDead unsubscribe them. The engine's handlers add devices and set
 * the end flag under a lock on the task, while Process polls that flag. Progress runs from 0 to
 * 0.5 during detection and from 0.5 towards 1 during registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using GalsaVo;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Tasks
{
    /// <summary>
    /// Searches the configured address ranges for devices through the engine and registers every
    /// device found that is not registered yet, counting the new devices by type.
    /// </summary>
    internal class SearchDevicesTask : TaskBase<ISearchDevicesTaskResult>, ITask<ITaskResult>
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Content of the news sent when a search is executed.
        /// </summary>
        public static readonly string NewsContentAboutExecuted = "Device search executed.";

        /// <summary>
        /// Every dependency must be non-null. The search news is on by default and can be turned
        /// off before the task runs.
        /// </summary>
        public SearchDevicesTask(IEngine engine, IDeviceBlueprintProvider deviceBlueprintProvider, IDeviceRegistrarProvider deviceRegistrarProvider, IConfiguration configuration)
        {
            if (engine == null)
                throw new ArgumentNullException(nameof(engine));

            if (deviceBlueprintProvider == null)
                throw new ArgumentNullException(nameof(deviceBlueprintProvider));

            if (deviceRegistrarProvider == null)
                throw new ArgumentNullException(nameof(deviceRegistrarProvider));

            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            Engine = engine;
            DeviceBlueprintProvider = deviceBlueprintProvider;
            DeviceRegistrarProvider = deviceRegistrarProvider;
            Configuration = configuration;
            IsSendSearchExecutedNews = true;
            DetectedDevices = new List<EngineDeviceRegistrationEventArgs>();
        }

        /// <summary>
        /// Whether a news item is sent when the search starts.
        /// </summary>
        public bool IsSendSearchExecutedNews { get; set; }

        private IEngine Engine { get; }
        private IDeviceBlueprintProvider DeviceBlueprintProvider { get; }
        private IDeviceRegistrarProvider DeviceRegistrarProvider { get; }
        private IConfiguration Configuration { get; }
        /// <summary>
        /// Written by Engine_DeviceDetected and read by Process, so every access is made under
        /// lock(this). It holds at most one entry per handle.
        /// </summary>
        private List<EngineDeviceRegistrationEventArgs> DetectedDevices { get; }
        /// <summary>
        /// Set by Engine_DetectDeviceEnd and polled by Process, always under the same lock as the
        /// list.
        /// </summary>
        private bool DetectionFinished { get; set; }

        /// <summary>
        /// Exposes the typed result through the non-generic task interface.
        /// </summary>
        ITaskResult ITask<ITaskResult>.Result => Result;

        protected override void OnStarting()
        {
            base.OnStarting();

            lock (this)
            {
                // Clears the previous run's devices and end flag, so a second run of the same
                // instance neither sees old handles nor stops waiting at once.
                DetectedDevices.Clear();
                DetectionFinished = false;
            }

            // Attached before DetectDevice so no notification raised during the call is missed.
            Engine.DeviceDetected += Engine_DeviceDetected;
            Engine.DetectDeviceProgress += Engine_DetectDeviceProgress;
            Engine.DetectDeviceEnd += Engine_DetectDeviceEnd;
        }

        protected override void OnFinished(bool async)
        {
            // Detaches the same three handlers that OnStarting attached, so later engine events no
            // longer touch this task.
            Engine.DeviceDetected -= Engine_DeviceDetected;
            Engine.DetectDeviceProgress -= Engine_DetectDeviceProgress;
            Engine.DetectDeviceEnd -= Engine_DetectDeviceEnd;

            base.OnFinished(async);
        }

        protected override ISearchDevicesTaskResult Process(bool async)
        {
            if (IsSendSearchExecutedNews)
            {
                // The news is sent before detection starts, stamped with local time, and even if
                // DetectDevice then fails.
                NewsMessenger.Default.Send(new News(DateTime.Now, NewsContentAboutExecuted));
            }

            // When the engine refuses to start, the result is Error with UndefinedError and an
            // empty count map, and no device is registered.
            if (!Engine.DetectDevice(CreateDeviceFinderParam()))
            {
                Log.Error("Engine.DetectDevice failed");
                var failure = SearchDevicesTaskResult.Create(TaskResultCode.Error);
                failure.AddError(ErrorConstants.UndefinedError);
                return failure;
            }

            // Detection runs in the engine; registration waits for its end, as a handle may not be
            // registered while the engine still searches.
            while (true)
            {
                lock (this)
                {
                    // Polls every 50 ms until the engine reports its end or the task is told to
                    // stop.
                    if (DetectionFinished || !ShouldContinue)
                        break;
                }
                Thread.Sleep(50);
            }

            EngineDeviceRegistrationEventArgs[] detectedDevices;
            lock (this)
            {
                // A stop request wins over a finished detection: the result is then Aborted with
                // no counts, even if devices were found.
                if (!ShouldContinue)
                    return SearchDevicesTaskResult.Create(TaskResultCode.Aborted);

                // Copies the list so registration runs outside the lock and events that arrive
                // late cannot change it.
                detectedDevices = DetectedDevices.ToArray();
            }

            return RegisterDetectedDevices(detectedDevices);
        }

        /// <summary>
        /// A device whose handle is registered already is skipped: it is not new, and registering
        /// it again would only report its address as existing.
        /// </summary>
        private ISearchDevicesTaskResult RegisterDetectedDevices(IEnumerable<EngineDeviceRegistrationEventArgs> detectedDevices)
        {
            // The repository is fetched once and then checked for each device.
            var deviceRepository = ServiceLocator.GetInstance<IDeviceRepository>();
            var numberOfDetectedDevices = new Dictionary<DeviceType, int>();
            var errors = new List<IError>();

            var devices = detectedDevices.ToArray();
            for (int i = 0; i < devices.Length; i++)
            {
                var detected = devices[i];
                // Registration is the second half: with 4 devices, i = 2 gives 0.5 + 0.5 × 2 / 4 =
                // 0.75. The value is set before a device is handled, so it stays below 1.
                InternalStatus.Progress = 0.5 + 0.5 * i / devices.Length;
                if (deviceRepository.FindRootDevices(device => device.CoreDeviceHandle == detected.Handle).Any())
                    continue;

                var blueprint = DeviceBlueprintProvider.CreateDeviceBlueprint(detected.Handle);
                // A handle the engine found but no blueprint could be built for is skipped without
                // adding an error.
                if (blueprint == null)
                {
                    Log.WarnFormat("No blueprint: Handle={0}", detected.Handle);
                    continue;
                }

                // An address on the omit list is one the user keeps out of the project: skipped, no error.
                if (ServiceLocator.GetInstance<IOmittedIPAddressRepository>().ConflictsIPAddress(blueprint.IPAddress))
                {
                    Log.InfoFormat("Omitted: IPAddress={0}", blueprint.IPAddress);
                    continue;
                }

                var registrationTask = new RegisterDetectedDeviceTask(blueprint);
                // The registration's Result is read as soon as Execute returns. A failed
                // registration adds its errors and the loop goes on with the next device.
                registrationTask.Execute();
                if (registrationTask.Result.ResultCode != TaskResultCode.Complete)
                {
                    errors.AddRange(registrationTask.Result.Errors);
                    continue;
                }

                int count;
                // TryGetValue leaves count at 0 for a type not seen yet, so the first device of a
                // type stores 1.
                numberOfDetectedDevices.TryGetValue(blueprint.DeviceType, out count);
                numberOfDetectedDevices[blueprint.DeviceType] = count + 1;
            }

            // Any registration error makes the result Error, but the counts of the devices that
            // did register are still reported. Skipped devices add neither errors nor counts.
            var result = SearchDevicesTaskResult.Create(errors.Count == 0 ? TaskResultCode.Complete : TaskResultCode.Error, numberOfDetectedDevices);
            foreach (var error in errors)
                result.AddError(error);

            return result;
        }

        /// <summary>
        /// Searches the address ranges of the IP address range settings, repeating and waiting as
        /// the [Network] section of DWL_NC says. Without ranges it searches the network segments
        /// of DWL_NC's AvailableNetworks ("address/mask" entries separated by commas), or else those
        /// of this machine's network interfaces.
        /// </summary>
        private DeviceFinderParam CreateDeviceFinderParam()
        {
            // Repeat count and response timeout come from the [Network] section.
            var network = ServiceLocator.GetInstance<IDwlNc>().Network;
            var param = new DeviceFinderParam();
            param.RepeatCount = network.DetectDeviceCount;
            param.WaitResponseTimeout = network.DetectDeviceInterval;
            param.IPAddressRanges = ServiceLocator.GetInstance<IIPAddressRangeSettings>().Items
                .Select(item => new DeviceIPAddressRange()
                {
                    DeviceType = item.DeviceType.ToEngine(),
                    MinimumIPAddress = item.Range.MinimumIPAddress.ToString(),
                    MaximumIPAddress = item.Range.MaximumIPAddress.ToString(),
                })
                .ToArray();
            // The detect command is used only when at least one address range is configured.
            param.UsesDetectDeviceCommand = param.IPAddressRanges.Length > 0;

            // Each comma-separated entry is trimmed and split on '/'. An entry with no slash or
            // with more than one is dropped, and empty entries are removed.
            var segments = (network.AvailableNetworks ?? string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(entry => entry.Trim().Split('/'))
                .Where(parts => parts.Length == 2)
                .Select(parts => Tuple.Create(parts[0], parts[1]))
                .ToList();
            // The machine's interfaces are used only when the configured list yields no valid
            // entry. Segments are added whether or not address ranges exist.
            if (segments.Count == 0)
            {
                // Only interfaces that are not down are taken, and of them only IPv4 addresses
                // that have a mask. Each address is paired with its mask as text.
                segments = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(nic => nic.OperationalStatus != OperationalStatus.Down)
                    .SelectMany(nic => nic.GetIPProperties().UnicastAddresses)
                    .Where(unicast => unicast.Address.AddressFamily == AddressFamily.InterNetwork && unicast.IPv4Mask != null)
                    .Select(unicast => Tuple.Create(unicast.Address.ToString(), unicast.IPv4Mask.ToString()))
                    .ToList();
            }
            foreach (var segment in segments)
            {
                param.AddNetworkSegment(segment.Item1, segment.Item2);
            }

            return param;
        }

        protected override void OnDead()
        {
            Engine.DeviceDetected -= Engine_DeviceDetected;
            Engine.DetectDeviceProgress -= Engine_DetectDeviceProgress;
            Engine.DetectDeviceEnd -= Engine_DetectDeviceEnd;

            base.OnDead();
        }

        private void Engine_DeviceDetected(object sender, EngineDeviceRegistrationEventArgs e)
        {
            lock (this)
            {
                // The engine may report one device more than once, for example across repeated
                // searches. Only the first report of a handle is kept.
                if (!DetectedDevices.Any(detected => detected.Handle == e.Handle))
                    DetectedDevices.Add(e);
            }
        }

        /// <summary>
        /// The detection is the first half of the search, so its progress goes up to 0.5.
        /// </summary>
        private void Engine_DetectDeviceProgress(object sender, EngineProgressEventArgs e)
        {
            // A zero or negative denominator is ignored, which avoids dividing by zero.
            if (e.ProgressDenominator <= 0)
                return;

            // With a numerator of 3 and a denominator of 6, progress becomes 0.5 × 3 / 6 = 0.25.
            InternalStatus.Progress = 0.5 * e.ProgressNumerator / e.ProgressDenominator;
        }

        private void Engine_DetectDeviceEnd(object sender, EventArgs e)
        {
            lock (this)
            {
                // This flag is the only signal that releases the polling loop in Process other
                // than a stop request.
                DetectionFinished = true;
            }
        }
    }

    /// <summary>
    /// Result of a device search with the number of new devices of each type.
    /// </summary>
    internal class SearchDevicesTaskResult : TaskResult, ISearchDevicesTaskResult
    {
        /// <summary>
        /// The constructor is private, so results are built only through Create.
        /// </summary>
        private SearchDevicesTaskResult(IReadOnlyDictionary<DeviceType, int> numberOfDetectedDevicesInfo)
        {
            NumberOfDetectedDevicesInfo = numberOfDetectedDevicesInfo;
        }

        public IReadOnlyDictionary<DeviceType, int> NumberOfDetectedDevicesInfo { get; }

        public static SearchDevicesTaskResult Create(TaskResultCode resultCode)
        {
            // Aborted and failed results get an empty map rather than null, so readers of the
            // counts need no null check.
            return Create(resultCode, new Dictionary<DeviceType, int>());
        }

        public static SearchDevicesTaskResult Create(TaskResultCode resultCode, IReadOnlyDictionary<DeviceType, int> numberOfDetectedDevicesInfo)
        {
            return new SearchDevicesTaskResult(numberOfDetectedDevicesInfo) { ResultCode = resultCode };
        }
    }
}
