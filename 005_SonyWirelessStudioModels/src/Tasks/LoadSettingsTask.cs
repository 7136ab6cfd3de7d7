/*
 * Loads a scheme of saved settings onto the repository's receivers, portable base units and
 * transmitters as one abortable task. The constructor does all the planning. It mirrors the
 * repository's root devices as trees of device infos and turns each enabled scheme item into a
 * target. From the targets it derives five ordered task lists, each with a share of the progress.
 * Process switches an online configuration offline and runs the lists phase by phase, stopping on
 * abort or on failed prepare checks. If it had been online, it then restores the PB structure and
 * the backed-up settings, and finally folds region errors into the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using GalsaVo;

namespace Sony.WirelessStudio.Models.Tasks
{
    /// <summary>
    /// The whole plan is built in the constructor, so the scheme and the repository's devices are
    /// read once at construction; devices added or removed later are not seen by Process.
    /// </summary>
    internal class LoadSettingsTask : AbortableTaskBase<ITaskResult>
    {
        /// <summary>
        /// When true, TX targets are built in single-load mode and a not-responding error carries
        /// the failing device's IP address; otherwise that error has a null address.
        /// </summary>
        private bool SingleLoadSettings { get; }
        private IDeviceRepository DeviceRepository { get; }
        private IRunningModeChanger RunningModeChanger { get; }
        private IConfiguration Configuration { get; }

        /// <summary>
        /// Root device infos, one per DWR or PB root device; receivers on a PB sit as children of
        /// its info, and FindDeviceInfo searches these trees.
        /// </summary>
        private List<LoadSettingsDeviceInfo> DeviceInfos { get; }
        /// <summary>
        /// Targets in scheme order: for each root item its own target comes first, then its
        /// children depth first, so an enabled PB target precedes the RX and TX targets under it.
        /// </summary>
        private List<LoadSettingsTarget> Targets { get; }
        /// <summary>
        /// The five task lists below run in the order they are declared, one phase each, and
        /// AssignProgressRangesToTasks gives each task its share of the overall progress.
        /// </summary>
        private List<LoadSettingsPrepareTask> PrepareTasks { get; }
        private List<LoadSettingsLoadTask> LoadTasks { get; }
        private List<LoadSettingsInternalTask> PrepareTXTasks { get; }
        private List<LoadSettingsLoadTXTask> LoadTXTasks { get; }
        private List<LoadSettingsInternalTask> FinalizeTasks { get; }

        /// <summary>
        /// Resolves the repository and the running-mode changer from the service locator; the
        /// configuration is taken from the service locator by either constructor.
        /// </summary>
        public LoadSettingsTask(
            ILoadSettingsScheme scheme,
            bool singleLoadSettings)
            : this(
                scheme,
                singleLoadSettings,
                ServiceLocator.GetInstance<IDeviceRepository>(),
                ServiceLocator.GetInstance<IRunningModeChanger>())
        {
        }

        public LoadSettingsTask(
            ILoadSettingsScheme scheme,
            bool singleLoadSettings,
            IDeviceRepository deviceRepository,
            IRunningModeChanger runningModeChanger)
        {
            if (scheme == null)
            {
                throw new ArgumentNullException(nameof(scheme));
            }
            if (deviceRepository == null)
            {
                throw new ArgumentNullException(nameof(deviceRepository));
            }
            if (runningModeChanger == null)
            {
                throw new ArgumentNullException(nameof(runningModeChanger));
            }

            this.SingleLoadSettings = singleLoadSettings;
            this.DeviceRepository = deviceRepository;
            this.RunningModeChanger = runningModeChanger;
            this.Configuration = ServiceLocator.GetInstance<IConfiguration>();

            this.DeviceInfos = new List<LoadSettingsDeviceInfo>();
            this.Targets = new List<LoadSettingsTarget>();
            this.PrepareTasks = new List<LoadSettingsPrepareTask>();
            this.LoadTasks = new List<LoadSettingsLoadTask>();
            this.PrepareTXTasks = new List<LoadSettingsInternalTask>();
            this.LoadTXTasks = new List<LoadSettingsLoadTXTask>();
            this.FinalizeTasks = new List<LoadSettingsInternalTask>();

            // The order of these calls matters: targets look up device infos by address, the DWT
            // check flags are set on prepare tasks that must already exist, and progress ranges
            // need the final count of every list.
            this.MakeDeviceInfos();
            this.MakeTargets(scheme);
            this.MakePrepareTasks();
            this.SetDwtInformationCheckFlags();
            this.MakeLoadTasks();
            this.MakePrepareTXTasks();
            this.MakeLoadTXTasks();
            this.MakeFinalizeTasks();

            this.AssignProgressRangesToTasks();
        }

        private void MakeDeviceInfos()
        {
            // Only DWR and PB roots get an info; devices of any other type are left out, so scheme
            // items addressing them find nothing and are dropped.
            foreach (var device in this.DeviceRepository.RootDevices)
            {
                LoadSettingsDeviceInfo deviceInfo = null;

                switch (device.Type)
                {
                    case DeviceType.DWR:
                        deviceInfo = CreateRXDeviceInfos(device as Internal.IReceiver);
                        break;
                    case DeviceType.PB:
                        deviceInfo = CreatePBDeviceInfos(device as Internal.IPortableBaseUnit);
                        break;
                }

                if (deviceInfo != null)
                {
                    this.DeviceInfos.Add(deviceInfo);
                }
            }
        }

        private static LoadSettingsRXDeviceInfo CreateRXDeviceInfos(Internal.IReceiver receiver)
        {
            return new LoadSettingsRXDeviceInfo(receiver, CreateRXProfile(receiver));
        }

        /// <summary>
        /// The profile records address, model and destination code as the device reports them now;
        /// MakeRXTarget later replaces it with values taken from the settings about to be loaded.
        /// </summary>
        private static LoadSettingsRXDeviceProfile CreateRXProfile(IReceiver receiver)
        {
            return new LoadSettingsRXDeviceProfile(receiver.IPAddress, receiver.Model, receiver.Status.DestinationCode);
        }

        private static LoadSettingsPBDeviceInfo CreatePBDeviceInfos(Internal.IPortableBaseUnit portableBaseUnit)
        {
            var pbDeviceInfo = new LoadSettingsPBDeviceInfo(portableBaseUnit, CreateDeviceProfile(portableBaseUnit));

            // Each channel index holds the receiver on that channel; an empty channel leaves its
            // child slot unset, and RestoreSettings later skips such slots.
            for (var i = 0; i < portableBaseUnit.NumberOfChannels; i++)
            {
                var receiver = portableBaseUnit.ReceiverAt(i);

                if (receiver != null)
                {
                    pbDeviceInfo.SetChildDeviceInfo(i, CreateRXDeviceInfos(receiver as Internal.IReceiver));
                }
            }

            return pbDeviceInfo;
        }

        private static LoadSettingsDeviceProfile CreateDeviceProfile(IDevice device)
        {
            return new LoadSettingsDeviceProfile(device.IPAddress, device.Model);
        }

        /// <summary>
        /// Each root item is handled on its own; root items whose device cannot be found are
        /// dropped without error.
        /// </summary>
        private void MakeTargets(ILoadSettingsScheme scheme)
        {
            foreach (var rootSchemeItem in scheme.Items)
            {
                this.MakeTargets(rootSchemeItem);
            }
        }

        private void MakeTargets(ILoadSettingsSchemeItem rootSchemeItem)
        {
            // Items are cast to the concrete scheme item class to read their target info; root
            // items of any type other than RX or PB are ignored.
            var targetInfo = (rootSchemeItem as LoadSettingsSchemeItem).TargetInfo;

            switch (targetInfo.TargetType)
            {
                case LoadSettingsTargetType.RX:
                    // The search covers whole trees, so an RX root item can also match a receiver
                    // that sits under a PB.
                    var rxDeviceInfo = this.FindDeviceInfo(targetInfo.DeviceIPAddress);
                    if (rxDeviceInfo != null)
                    {
                        this.MakeRXTarget(rootSchemeItem, rxDeviceInfo, null);
                    }
                    break;

                case LoadSettingsTargetType.PB:
                    var pbDeviceInfo = this.FindDeviceInfo(targetInfo.DeviceIPAddress);
                    if (pbDeviceInfo != null)
                    {
                        this.MakePBTarget(rootSchemeItem, pbDeviceInfo);
                    }
                    break;
            }
        }

        /// <summary>
        /// Walks the root infos in order and returns the first match from the earliest tree that
        /// has one, or null when no device has the given address.
        /// </summary>
        private LoadSettingsDeviceInfo FindDeviceInfo(System.Net.IPAddress ipAddress)
        {
            foreach (var rootDeviceInfo in this.DeviceInfos)
            {
                var deviceInfos = TreeNodeUtility.Find(rootDeviceInfo, true, x => x.Device.IPAddress.Equals(ipAddress)).ToList();
                if (deviceInfos.Count > 0)
                {
                    return deviceInfos[0];
                }
            }

            return null;
        }

        /// <summary>
        /// pbDeviceInfo is null for a root RX item and the owning PB's info for a receiver under a
        /// PB; it is handed on to every target made here.
        /// </summary>
        private void MakeRXTarget(ILoadSettingsSchemeItem schemeItem, LoadSettingsDeviceInfo rxDeviceInfo, LoadSettingsDeviceInfo pbDeviceInfo)
        {
            LoadSettingsRXTarget rxTargetBase = null;

            IReceiverSettings rxSettings = null;

            // For an enabled item the settings come from the scheme or are read from the device,
            // and the info's profile is rewritten with the model and destination code of those
            // settings.
            if (schemeItem.IsEnabled)
            {
                rxSettings = this.MakeRXSettings(schemeItem, rxDeviceInfo.Device as IReceiver);

                var newRXProfile = new LoadSettingsRXDeviceProfile(
                    rxDeviceInfo.Device.IPAddress,
                    rxSettings.DeviceModel,
                    rxSettings.Destination.Value.Code);

                rxDeviceInfo.UpdateProfile(newRXProfile);

                rxTargetBase = new LoadSettingsRXTarget(rxSettings, rxDeviceInfo, pbDeviceInfo);

                this.Targets.Add(rxTargetBase);
            }

            {
                // index counts every child, enabled or not, so it is the child's position in the
                // scheme and the slot passed to SetTXTargetExist. Example: with children disabled,
                // enabled, enabled, slots 1 and 2 are marked.
                var index = 0;

                foreach (var childSchemeItem in schemeItem.ChildItems)
                {
                    if (childSchemeItem.IsEnabled)
                    {
                        var txTargetInfo = (childSchemeItem as LoadSettingsSchemeItem).TargetInfo;
                        // Only enabled children are type-checked; a disabled child of another type
                        // passes without error.
                        if (txTargetInfo.TargetType != LoadSettingsTargetType.TX)
                        {
                            var message = $"Invalid TargetType: {txTargetInfo.TargetType}";
                            Log.Debug(message);
                            throw new InvalidOperationException(message);
                        }

                        // When the RX item itself is disabled, its settings are still built once,
                        // on the first enabled TX child, because every TX target is given the RX
                        // settings beside its own.
                        if (rxSettings == null)
                        {
                            rxSettings = this.MakeRXSettings(schemeItem, rxDeviceInfo.Device as IReceiver);
                        }

                        this.MakeTXTarget(childSchemeItem, rxDeviceInfo, txTargetInfo.DeviceChannelIndex, pbDeviceInfo, rxSettings);

                        // With the RX item disabled there is no RX target to mark, yet its enabled
                        // TX children still become targets.
                        if (rxTargetBase != null)
                        {
                            rxTargetBase.SetTXTargetExist(index, true);
                        }
                    }

                    index++;
                }
            }
        }

        /// <summary>
        /// Settings attached to the scheme item are used as they are; otherwise a fresh settings
        /// object with two channel settings is filled by ReceiverSettingsMaker from the receiver.
        /// </summary>
        private IReceiverSettings MakeRXSettings(ILoadSettingsSchemeItem rxSchemeItem, IReceiver receiver)
        {
            if (rxSchemeItem.DeviceSettings != null)
            {
                return rxSchemeItem.DeviceSettings as IReceiverSettings;
            }

            var rxSettings = new ReceiverSettings(new ReceiverChannelSettings(), new ReceiverChannelSettings());
            new ReceiverSettingsMaker(receiver).Make(rxSettings);

            return rxSettings;
        }

        private void MakeTXTarget(
            ILoadSettingsSchemeItem schemeItem,
            LoadSettingsDeviceInfo rxDeviceInfo,
            int receiverChannelIndex,
            LoadSettingsDeviceInfo pbDeviceInfo,
            IReceiverSettings rxSettings)
        {
            if (schemeItem.IsEnabled)
            {
                // The channel index comes from the TX item's target info, not from the child's
                // position in the scheme.
                var receiverChannel = (rxDeviceInfo.Device as IReceiver).ChannelAt(receiverChannelIndex);

                var txSettings = this.MakeTXSettings(schemeItem, receiverChannel);

                var txTarget = new LoadSettingsTXTarget(
                    rxSettings, 
                    txSettings, 
                    rxDeviceInfo as LoadSettingsRXDeviceInfo, 
                    receiverChannelIndex,
                    this.SingleLoadSettings,
                    pbDeviceInfo);

                // The TX profile on the RX info's channel is set from the DWT information in the
                // settings to be loaded, so the RX profile holds both receiver and transmitter
                // values as planned.
                var txInfo = TransmitterInformationUtility.Create(txSettings.DwtInformation);
                txTarget.RXDeviceInfo.RXProfile.SetTXProfile(txTarget.ReceiverChannelIndex, new LoadSettingsTXProfile(txInfo));

                this.Targets.Add(txTarget);
            }
        }

        /// <summary>
        /// Same fallback as MakeRXSettings: the scheme's settings, or new ones filled by
        /// TransmitterSettingsMaker from the receiver channel.
        /// </summary>
        private ITransmitterSettings MakeTXSettings(ILoadSettingsSchemeItem txSchemeItem, IReceiverChannel receiverChannel)
        {
            if (txSchemeItem.DeviceSettings != null)
            {
                return txSchemeItem.DeviceSettings as ITransmitterSettings;
            }

            var txSettings = new TransmitterSettings();
            new TransmitterSettingsMaker(receiverChannel).Make(txSettings);

            return txSettings;
        }

        /// <summary>
        /// Unlike root items, every child here is type-checked whether enabled or not, and a child
        /// whose device is missing throws instead of being skipped, which fails construction.
        /// </summary>
        private void MakePBTarget(ILoadSettingsSchemeItem schemeItem, LoadSettingsDeviceInfo pbDeviceInfo)
        {
            if (schemeItem.IsEnabled)
            {
                var pbSettings = this.MakePBSettings(schemeItem, pbDeviceInfo.Device as IPortableBaseUnit);

                // Only the model is taken from the settings; a PB profile has no destination code.
                var newDeviceProfile = new LoadSettingsDeviceProfile(
                    pbDeviceInfo.Device.IPAddress,
                    pbSettings.DeviceModel);

                pbDeviceInfo.UpdateProfile(newDeviceProfile);

                this.Targets.Add(new LoadSettingsPBTarget(pbSettings, pbDeviceInfo));
            }

            foreach (var childSchemeItem in schemeItem.ChildItems)
            {
                var targetInfo = (childSchemeItem as LoadSettingsSchemeItem).TargetInfo;
                if (targetInfo.TargetType != LoadSettingsTargetType.RX)
                {
                    var message = $"Invalid TargetType: {targetInfo.TargetType}";
                    Log.Debug(message);
                    throw new InvalidOperationException(message);
                }

                var rxDeviceInfo = this.FindDeviceInfo(targetInfo.DeviceIPAddress);
                if (rxDeviceInfo == null)
                {
                    var message = $"RX device info not found: {targetInfo.DeviceIPAddress}";
                    Log.Debug(message);
                    throw new InvalidOperationException(message);
                }

                this.MakeRXTarget(childSchemeItem, rxDeviceInfo, pbDeviceInfo);
            }
        }

        /// <summary>
        /// Same fallback as the RX and TX settings: the scheme's settings, or new ones filled by
        /// PortableBaseUnitSettingsMaker from the device.
        /// </summary>
        private IPortableBaseUnitSettings MakePBSettings(ILoadSettingsSchemeItem pbSchemeItem, IPortableBaseUnit portableBaseUnit)
        {
            if (pbSchemeItem.DeviceSettings != null)
            {
                return pbSchemeItem.DeviceSettings as IPortableBaseUnitSettings;
            }

            var pbSettings = new PortableBaseUnitSettings();
            new PortableBaseUnitSettingsMaker(portableBaseUnit).Make(pbSettings);

            return pbSettings;
        }

        /// <summary>
        /// A device info named by several targets gets one prepare task; matching is by reference,
        /// and types without a prepare task are skipped.
        /// </summary>
        private void MakePrepareTasks()
        {
            List<LoadSettingsPrepareTask> prepareTasks = new List<LoadSettingsPrepareTask>();
            foreach (var target in this.Targets)
            {
                foreach (var deviceInfo in target.GetDependentDeviceInfos())
                {
                    if (!prepareTasks.Exists(task => task.DeviceInfo == deviceInfo))
                    {
                        var prepareTask = this.CreatePrepareTask(deviceInfo);
                        if (prepareTask != null)
                        {
                            prepareTasks.Add(prepareTask);
                        }
                    }
                }
            }

            // Listed DWR receiver models are prepared first, then DWR_P01DN, then PB_01, then any
            // other model. List.Sort is not stable, so tasks of equal priority need not keep the
            // order in which the targets named them.
            prepareTasks.Sort((task1, task2) =>
            {
                var priority1 = GetPrepareTaskPriority(task1.DeviceInfo.Device.Model);
                var priority2 = GetPrepareTaskPriority(task2.DeviceInfo.Device.Model);

                if (priority1 < priority2)
                {
                    return -1;
                }
                else if (priority1 > priority2)
                {
                    return 1;
                }

                return 0;
            });

            this.PrepareTasks.AddRange(prepareTasks);
        }

        /// <summary>
        /// Each task is given the running mode as it is at construction, before Process may switch
        /// it; types other than DWR and PB yield null.
        /// </summary>
        private LoadSettingsPrepareTask CreatePrepareTask(LoadSettingsDeviceInfo deviceInfo)
        {
            switch (deviceInfo.Device.Type)
            {
                case DeviceType.DWR:
                    return new LoadSettingsRXPrepareTask(deviceInfo, this.Configuration.RunningMode);

                case DeviceType.PB:
                    return new LoadSettingsPBPrepareTask(deviceInfo, this.Configuration.RunningMode);
            }

            return null;
        }

        /// <summary>
        /// Each TX target marks its receiver channel on the prepare task of its RX device, so that
        /// task must already be in PrepareTasks when this runs.
        /// </summary>
        private void SetDwtInformationCheckFlags()
        {
            foreach (var target in this.Targets)
            {
                if (target.Type == LoadSettingsTargetType.TX)
                {
                    var txTarget = target as LoadSettingsTXTarget;

                    var rxPrepareTask = this.FindRXPrepareTask(txTarget.RXDeviceInfo);
                    rxPrepareTask.SetCheckDWTInfoFlag(txTarget.ReceiverChannelIndex, true);
                }
            }
        }

        private LoadSettingsRXPrepareTask FindRXPrepareTask(LoadSettingsDeviceInfo deviceInfo)
        {
            return this.PrepareTasks.Find(prepareTask => prepareTask is LoadSettingsRXPrepareTask 
                && prepareTask.DeviceInfo == deviceInfo) as LoadSettingsRXPrepareTask;
        }

        /// <summary>
        /// Lower values run first; 100 puts every unlisted model after all listed ones.
        /// </summary>
        private static int GetPrepareTaskPriority(DeviceModel deviceModel)
        {
            switch (deviceModel)
            {
                case DeviceModel.DWR_R01D:
                case DeviceModel.DWR_R02D:
                case DeviceModel.DWR_R02DN:
                case DeviceModel.DWR_R03D:
                    return 0;

                case DeviceModel.DWR_P01DN:
                    return 1;

                case DeviceModel.PB_01:
                    return 2;
            }

            return 100;
        }

        /// <summary>
        /// RX and PB targets each get one load task in target order, so an enabled PB is loaded
        /// before the receivers under it.
        /// </summary>
        private void MakeLoadTasks()
        {
            foreach (var target in this.Targets)
            {
                if (target.Type != LoadSettingsTargetType.TX)
                {
                    this.LoadTasks.Add(new LoadSettingsLoadTask(target.CreateLoadProcess()));
                }
            }
        }

        /// <summary>
        /// Each TX target yields one task in each of the three remaining phases; all three lists
        /// are filled from Targets in the same order, so a TX target's tasks share one position
        /// across them.
        /// </summary>
        private void MakePrepareTXTasks()
        {
            foreach (var target in this.Targets)
            {
                if (target.Type == LoadSettingsTargetType.TX)
                {
                    var txTarget = target as LoadSettingsTXTarget;
                    this.PrepareTXTasks.Add(new LoadSettingsPrepareTXTask(txTarget.CreatePrepareTXProcess()));
                }
            }
        }

        private void MakeLoadTXTasks()
        {
            foreach (var target in this.Targets)
            {
                if (target.Type == LoadSettingsTargetType.TX)
                {
                    this.LoadTXTasks.Add(new LoadSettingsLoadTXTask(target.CreateLoadProcess()));
                }
            }
        }

        private void MakeFinalizeTasks()
        {
            foreach (var target in this.Targets)
            {
                if (target.Type == LoadSettingsTargetType.TX)
                {
                    var txTarget = target as LoadSettingsTXTarget;
                    this.FinalizeTasks.Add(new LoadSettingsFinalizeTask(txTarget.CreateFinalizeProcess()));
                }
            }
        }

        /// <summary>
        /// Phases are weighted prepare 1, load 1, prepare TX 2, load TX 4, finalize 2, counting
        /// only non-empty phases, and each phase's share is split evenly over its tasks. Example:
        /// all phases present gives 10; with 3 load TX tasks each gets 0.1 * 4 / 3, about 0.133,
        /// and all shares add up to 1.0.
        /// </summary>
        private void AssignProgressRangesToTasks()
        {
            var weightTotal = 0;

            if (this.PrepareTasks.Count > 0)
            {
                weightTotal += 1;
            }
            if (this.LoadTasks.Count > 0)
            {
                weightTotal += 1;
            }
            if (this.PrepareTXTasks.Count > 0)
            {
                weightTotal += 2;
            }
            if (this.LoadTXTasks.Count > 0)
            {
                weightTotal += 4;
            }
            if (this.FinalizeTasks.Count > 0)
            {
                weightTotal += 2;
            }

            // With no tasks at all the total is zero and every range stays 0 instead of dividing
            // by zero.
            var progressPerWeight = weightTotal > 0 ? (1.0 / weightTotal) : 0.0;

            AssignProgressRangesToTasks(this.PrepareTasks, progressPerWeight, 1);
            AssignProgressRangesToTasks(this.LoadTasks, progressPerWeight, 1);
            AssignProgressRangesToTasks(this.PrepareTXTasks, progressPerWeight, 2);
            AssignProgressRangesToTasks(this.LoadTXTasks, progressPerWeight, 4);
            AssignProgressRangesToTasks(this.FinalizeTasks, progressPerWeight, 2);
        }

        private static void AssignProgressRangesToTasks<TTask>(List<TTask> tasks, double progressPerWeight, int weight)
            where TTask : LoadSettingsInternalTask
        {
            // For an empty list this divides by zero in floating point, but the loop then assigns
            // the value to no task.
            var progressRange = (progressPerWeight * weight) / tasks.Count;

            foreach (var task in tasks)
            {
                task.ProgressRange = progressRange;
            }
        }

        /// <summary>
        /// Aborts the prepare, load, prepare TX and load TX tasks after the base class abort;
        /// InternalProcess sees IsAborted at its next check between tasks.
        /// </summary>
        protected override void InternalAbort()
        {
            base.InternalAbort();

            Log.Info("");

            foreach (var task in PrepareTasks)
            {
                task.Abort();
            }

            foreach (var task in LoadTasks)
            {
                task.Abort();
            }

            foreach (var task in PrepareTXTasks)
            {
                task.Abort();
            }

            foreach (var task in LoadTXTasks)
            {
                task.Abort();
            }
        }

        /// <summary>
        /// An online configuration is switched offline and waited on before any task runs.
        /// Afterwards ExecuteOfflineTaskWithoutNews is awaited, then the PB structure and the
        /// backed-up settings are restored in that order. This also happens when InternalProcess
        /// stopped early or was aborted.
        /// </summary>
        protected override ITaskResult Process(bool async)
        {
            var savedRunningMode = this.Configuration.RunningMode;

            if (savedRunningMode == RunningMode.Online)
            {
                this.RunningModeChanger.Execute(RunningMode.Offline).WaitUntilDone();
            }

            Log.Info("Before InternalProcess");

            var result = this.InternalProcess();

            Log.InfoFormat("After InternalProcess {0}", result.ResultCode);

            if (savedRunningMode == RunningMode.Online)
            {
                this.RunningModeChanger.ExecuteOfflineTaskWithoutNews().WaitUntilDone();

                this.RestorePBStructure();
                this.RestoreSettings();
            }

            // Region errors from RX prepare steps are added to any result except an abort, even a
            // complete one; the new result holds the old errors followed by the region errors.
            var regionErrors = this.FindRegionErrors();

            if (regionErrors.Count() > 0 && result.ResultCode != TaskResultCode.Aborted)
            {
                result = TaskResultUtility.Create(MergeErrors(result.Errors, regionErrors));
            }

            return result;
        }

        private ITaskResult InternalProcess()
        {
            // Both delays are zero, so SleepIfTimeIsGreaterThanZero never sleeps; the first
            // applies once before a phase's first task, the second before every task.
            const int InternalSleepMilliseconds = 0;
            const int OverallSleepMilliseconds = 0;

            Log.Info("Start Preparing");

            this.InternalStatus.Code = (int)LoadSettingTaskStatusType.ComparingSettingsWithDevice;

            if (this.PrepareTasks.Count > 0)
            {
                SleepIfTimeIsGreaterThanZero(InternalSleepMilliseconds);
            }

            // IsAborted is checked before each task, so an abort lets the running task finish,
            // then returns Aborted and skips the remaining phases and the result checks.
            foreach (var task in this.PrepareTasks)
            {
                if (this.IsAborted)
                {
                    return TaskResultConstants.Aborted;
                }

                SleepIfTimeIsGreaterThanZero(OverallSleepMilliseconds);

                task.Execute();

                this.InternalStatus.Progress += task.ProgressRange;
            }

            Log.Info("End Preparing");

            // A failed prepare check stops here: nothing is loaded and the result carries only
            // prepare errors.
            var prepareResultErrors = this.CheckPrepareResults();
            if (prepareResultErrors != null)
            {
                return TaskResultUtility.Create(prepareResultErrors);
            }

            Log.Info("Start Loading");

            this.InternalStatus.Code = (int)LoadSettingTaskStatusType.LoadingSettings;

            {
                var count = 0;

                foreach (var task in this.LoadTasks)
                {
                    if (this.IsAborted)
                    {
                        return TaskResultConstants.Aborted;
                    }

                    // The status shows the device being loaded; the load TX phase shows the
                    // receiver channel name instead.
                    this.InternalStatus.AdditionalInfo = task.DeviceName;

                    if (count == 0)
                    {
                        SleepIfTimeIsGreaterThanZero(InternalSleepMilliseconds);
                    }

                    SleepIfTimeIsGreaterThanZero(OverallSleepMilliseconds);

                    task.Execute();

                    this.InternalStatus.Progress += task.ProgressRange;

                    count++;
                }
            }

            Log.Info("End Loading");

            Log.Info("Start Preparing TX");

            this.InternalStatus.Code = (int)LoadSettingTaskStatusType.PreparingToLoadTXSettings;

            if (this.PrepareTXTasks.Count > 0)
            {
                SleepIfTimeIsGreaterThanZero(InternalSleepMilliseconds);
            }

            foreach (var task in this.PrepareTXTasks)
            {
                if (this.IsAborted)
                {
                    return TaskResultConstants.Aborted;
                }

                SleepIfTimeIsGreaterThanZero(OverallSleepMilliseconds);

                task.Execute();

                this.InternalStatus.Progress += task.ProgressRange;
            }

            Log.Info("End Preparing TX");

            Log.Info("Start Loading TX");

            this.InternalStatus.Code = (int)LoadSettingTaskStatusType.LoadingTXSettings;

            {
                var count = 0;

                foreach (var task in this.LoadTXTasks)
                {
                    if (this.IsAborted)
                    {
                        return TaskResultConstants.Aborted;
                    }

                    this.InternalStatus.AdditionalInfo = task.ReceiverChannelName;

                    if (count == 0)
                    {
                        SleepIfTimeIsGreaterThanZero(InternalSleepMilliseconds);
                    }

                    SleepIfTimeIsGreaterThanZero(OverallSleepMilliseconds);

                    task.Execute();

                    this.InternalStatus.Progress += task.ProgressRange;

                    count++;
                }
            }

            Log.Info("End Loading TX");

            Log.Info("Start Finalizing");

            this.InternalStatus.Code = (int)LoadSettingTaskStatusType.Finalizing;

            if (this.FinalizeTasks.Count > 0)
            {
                SleepIfTimeIsGreaterThanZero(InternalSleepMilliseconds);
            }

            // Finalize tasks are not checked for abort one by one; all of them run, and an abort
            // is reported only after the phase.
            foreach (var task in this.FinalizeTasks)
            {
                SleepIfTimeIsGreaterThanZero(OverallSleepMilliseconds);

                task.Execute();

                this.InternalStatus.Progress += task.ProgressRange;
            }

            Log.Info("End Finalizing");

            if (this.IsAborted)
            {
                return TaskResultConstants.Aborted;
            }

            // Load errors are checked only after finalizing, so finalize tasks run even when some
            // load failed.
            var loadResultErrors = this.CheckLoadResults();
            if (loadResultErrors != null)
            {
                return TaskResultUtility.Create(loadResultErrors);
            }

            return TaskResultConstants.Complete;
        }

        /// <summary>
        /// Returns null rather than an empty list when every check passes, which InternalProcess
        /// tests for. The not-responding error names only the first failing device in prepare
        /// order.
        /// </summary>
        private IEnumerable<IError> CheckPrepareResults()
        {
            List<IError> errors = new List<IError>();

            IDevice errorDevice;

            if (DeviceCheckFalseOrRXStructureCheckFalseExists(out errorDevice))
            {
                System.Net.IPAddress ipAddress = null;
                if (this.SingleLoadSettings)
                {
                    ipAddress = errorDevice.IPAddress;
                }

                errors.Add(ErrorUtility.CreateError(LoadSettingError.Domain, (int)LoadSettingError.Code.SomeDevicesNotResponse, ipAddress));
            }

            if (DestinationCheckFalseExists())
            {
                errors.Add(ErrorUtility.CreateError(LoadSettingError.Domain, (int)LoadSettingError.Code.ReceiverDestinationUnmatch));
            }

            if (DeviceModelFalseExists())
            {
                errors.Add(ErrorUtility.CreateError(LoadSettingError.Domain, (int)LoadSettingError.Code.DeviceModelUnmatch));
            }

            if (errors.Count <= 0)
            {
                return null;
            }

            return errors;
        }

        private IEnumerable<IError> CheckLoadResults()
        {
            List<IError> errors = new List<IError>();

            // A load error in any RX, PB or TX load task yields one LoadingSomeSettingsFailed
            // error. It is not one error per task.
            bool errorExists =
                this.LoadTasks.Exists(x => x.ResultCode == TaskResultCode.Error)
                || this.LoadTXTasks.Exists(x => x.ResultCode == TaskResultCode.Error);

            if (errorExists)
            {
                errors.Add(CreateLoadSettingError(LoadSettingError.Code.LoadingSomeSettingsFailed));
            }

            if (errors.Count <= 0)
            {
                return null;
            }

            return errors;
        }

        /// <summary>
        /// A check value of null counts as passing and only an explicit false fails; errorDevice is
        /// set on every path, to null when nothing failed.
        /// </summary>
        private bool DeviceCheckFalseOrRXStructureCheckFalseExists(out IDevice errorDevice)
        {
            foreach (var task in this.PrepareTasks)
            {
                var prepareResult = task.DeviceInfo.PrepareResult;

                if (prepareResult.DeviceCheck != null)
                {
                    if (!prepareResult.DeviceCheck.Value)
                    {
                        errorDevice = task.DeviceInfo.Device;
                        return true;
                    }
                }

                if (prepareResult is LoadSettingsRXPrepareResult)
                {
                    var rxPrepareResult = prepareResult as LoadSettingsRXPrepareResult;
                    if (rxPrepareResult.RXStructCheck != null)
                    {
                        if (!rxPrepareResult.RXStructCheck.Value)
                        {
                            errorDevice = task.DeviceInfo.Device;
                            return true;
                        }
                    }
                }
            }

            errorDevice = null;

            return false;
        }

        /// <summary>
        /// Only RX prepare results carry a destination check; PB results are passed over.
        /// </summary>
        private bool DestinationCheckFalseExists()
        {
            foreach (var task in this.PrepareTasks)
            {
                var prepareResult = task.DeviceInfo.PrepareResult;

                if (prepareResult is LoadSettingsRXPrepareResult)
                {
                    var rxPrepareResult = prepareResult as LoadSettingsRXPrepareResult;
                    if (rxPrepareResult.DestinationCheck != null)
                    {
                        if (!rxPrepareResult.DestinationCheck.Value)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The model check applies to RX and PB prepare results alike; the first explicit false
        /// ends the search.
        /// </summary>
        private bool DeviceModelFalseExists()
        {
            foreach (var task in this.PrepareTasks)
            {
                var prepareResult = task.DeviceInfo.PrepareResult;

                if (prepareResult.DeviceModelCheck != null)
                {
                    if (!prepareResult.DeviceModelCheck.Value)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Collects every RegionError from RX prepare results; a result with null Errors adds
        /// nothing, so an empty list means no region errors.
        /// </summary>
        private IEnumerable<IError> FindRegionErrors()
        {
            var regionErrors = new List<IError>();

            {
                foreach (var task in this.PrepareTasks)
                {
                    var prepareResult = task.DeviceInfo.PrepareResult;

                    if (prepareResult is LoadSettingsRXPrepareResult)
                    {
                        var rxPrepareResult = prepareResult as LoadSettingsRXPrepareResult;
                        if (rxPrepareResult.Errors != null)
                        {
                            regionErrors.AddRange(rxPrepareResult.Errors.FindAllErrors(DeviceError.Code.RegionError));
                        }
                    }
                }
            }

            return regionErrors;
        }

        private static IError CreateLoadSettingError(LoadSettingError.Code errorCode)
        {
            return ErrorUtility.CreateError(LoadSettingError.Domain, (int)errorCode);
        }

        /// <summary>
        /// Each root info with a backup has it applied; for a PB the backups of its child receivers
        /// are applied as well, and a root without a backup leaves its children as they are.
        /// </summary>
        private void RestoreSettings()
        {
            foreach (var deviceInfo in this.DeviceInfos)
            {
                if (deviceInfo.PrepareResult.SettingsBackup != null)
                {
                    deviceInfo.Device.ApplySettings(deviceInfo.PrepareResult.SettingsBackup);

                    if (deviceInfo.Device is IPortableBaseUnit)
                    {
                        var numberOfChannels = (deviceInfo.Device as IPortableBaseUnit).NumberOfChannels;
                        for (var i = 0; i < numberOfChannels; i++)
                        {
                            var childDeviceInfo = deviceInfo.ChildDeviceInfoAt(i);

                            if (childDeviceInfo != null)
                            {
                                var rx = childDeviceInfo.Device as Internal.IReceiver;
                                if (rx != null)
                                {
                                    rx.ApplySettings(childDeviceInfo.PrepareResult.SettingsBackup);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds each PB's receiver layout in the engine from the receivers the repository now
        /// lists, then copies the engine's DWR handles into those receivers. Nothing happens unless
        /// the internal running mode is online.
        /// </summary>
        private void RestorePBStructure()
        {
            if (this.Configuration.InternalRunningMode != RunningMode.Online)
            {
                return;
            }

            IEngine engine = ServiceLocator.GetInstance<IEngine>();
            IDeviceBlueprintProvider provider = ServiceLocator.GetInstance<IDeviceBlueprintProvider>();

            foreach (var deviceInfo in this.DeviceInfos)
            {
                if (deviceInfo.Device is IPortableBaseUnit)
                {
                    var pbDeviceInfo = deviceInfo.Device as IPortableBaseUnit;

                    var numberOfChannels = pbDeviceInfo.NumberOfChannels;
                    // One blueprint per channel: an empty channel gets a disabled blueprint, so
                    // array positions still match channel indices.
                    IDeviceBlueprint[] blueprints = new IDeviceBlueprint[numberOfChannels];

                    for (var i = 0; i < numberOfChannels; i++)
                    {
                        var blueprint = provider.CreateDeviceBlueprint(DeviceType.DWR);

                        blueprint.IsEnabled = false;

                        var receiver = pbDeviceInfo.ReceiverAt(i);
                        if (receiver != null)
                        {
                            blueprint.IsEnabled = true;

                            blueprint.DeviceModel = receiver.Model;
                            blueprint.IPAddress = receiver.IPAddress;
                        }

                        blueprints[i] = blueprint;
                    }

                    var setReceiverToPBResult = engine.SetReceiverToPB(pbDeviceInfo.CoreDeviceHandle, blueprints);
                    // A failure is logged and that PB's receivers keep their handles; the loop
                    // goes on with the next device.
                    if (!setReceiverToPBResult)
                    {
                        Log.Error($"Engine.SetReceiverToPB failed: PBHandle={pbDeviceInfo.CoreDeviceHandle}");
                    }
                    else
                    {
                        var wsePbDevice = (engine.GetDevice(pbDeviceInfo.CoreDeviceHandle)) as WseDevicePB;

                        for (var i = 0; i < numberOfChannels; i++)
                        {
                            // Channels beyond the engine's receiver count are skipped, as are
                            // engine entries that are not DWR devices and channels with no
                            // receiver.
                            if (i < wsePbDevice.ReceiverCount)
                            {
                                var wseDwrDevice = wsePbDevice.GetAtReceiver(i) as WseDeviceDWR;
                                if (wseDwrDevice != null)
                                {
                                    var receiver = pbDeviceInfo.ReceiverAt(i);
                                    if (receiver != null)
                                    {
                                        receiver.CoreDeviceHandle = wseDwrDevice.Handle;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Concatenates the collections in argument order and keeps duplicates.
        /// </summary>
        private static IEnumerable<IError> MergeErrors(params IEnumerable<IError>[] errorsCollection)
        {
            var errors = new List<IError>();

            foreach (var newErrors in errorsCollection)
            {
                errors.AddRange(newErrors);
            }

            return errors;
        }

        private static void SleepIfTimeIsGreaterThanZero(int millisecondsTimeout)
        {
            if (millisecondsTimeout > 0)
            {
                Thread.Sleep(millisecondsTimeout);
            }
        }

        /// <summary>
        /// One logger for the class, named after the declaring type found by reflection.
        /// </summary>
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
