/*
 * Keeps one receiver channel's group and channel setting: it builds a linked group and channel
 * property pair over the band property, decides per device model whether the setting can be
 * edited, and turns change requests into tasks. Changes to receiver status and common status
 * recompute IsEnabled and raise a notification only when it flips. Group or channel value changes
 * while offline are pushed to the receiver at once with GP_CH. Change requests pass the private
 * ChangeData gate, which refuses while a task runs, then pick an offline or online task by running
 * mode; Load and SendDataToTransmitter act directly under the same lock.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.ModelInterfaces;
using log4net;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class GroupAndChannelProperty : ReceiverChannelPropertyBase, IGroupAndChannelProperty, IGroupAndChannelSettingLoader
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Supplies the band code for commands and, through an `as` cast, the channel plan data
        /// context that group properties and previews read; that cast passes null when the band
        /// property does not implement the provider interface.
        /// </summary>
        private IDeviceProperty<BandInfo> BandProperty { get; }
        private GroupProperty GroupProperty { get; }
        private ChannelProperty ChannelProperty { get; }

        public GroupAndChannelProperty(IConfiguration configuration, IReceiverCommand receiverCommand,
                IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus, IDeviceProperty<BandInfo> bandProperty)
                : base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
            if (bandProperty == null)
            {
                throw new ArgumentNullException(nameof(bandProperty));
            }

            // The channel property is built over the group property, so the group is created and
            // initialized first, and the three properties are stored only after both children are
            // ready.
            GroupProperty group = new GroupProperty(receiverChannelStatus, bandProperty as IChannelPlanDataContextProvider<IChannelPlanGroupDataContext>);
            ChannelProperty channel = new ChannelProperty(receiverChannelStatus, group);
            group.Initialize();
            channel.Initialize();

            BandProperty = bandProperty;
            GroupProperty = group;
            ChannelProperty = channel;

            // Receiver status objects are observed strongly and the owned child properties weakly;
            // Cleanup detaches both the same way.
            PropertyChangedEventHelper.Observe(ReceiverStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Observe(ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(group, GroupProperty_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(channel, ChannelProperty_PropertyChanged);
        }

        /// <summary>
        /// Handlers are detached before the children are cleaned, so no handler of this class runs
        /// against a cleaned-up child; the children are then cleaned in reverse of creation order,
        /// channel before group.
        /// </summary>
        public override void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(ReceiverStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(GroupProperty, GroupProperty_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(ChannelProperty, ChannelProperty_PropertyChanged);

            ChannelProperty.Cleanup();
            GroupProperty.Cleanup();

            base.Cleanup();
        }

        /// <summary>
        /// Any model not listed is never editable. For example, a DWR_R03D that is online and alive
        /// with AutoFreqChangeSetting.Host returns false, while the same device offline returns
        /// true.
        /// </summary>
        protected override bool CheckEnabled()
        {
            switch (ReceiverStatus.DeviceModel)
            {
                case DeviceModel.DWR_R01D:
                case DeviceModel.DWR_R02D:
                case DeviceModel.DWR_R02DN:
                    return CheckEnabled_R01D_R02D_R02DN();
                case DeviceModel.DWR_R03D:
                    return CheckEnabled_R03D();
                case DeviceModel.DWR_P01DN:
                    return CheckEnabled_P01DN();
            }
            return false;
        }

        /// <summary>
        /// Online, the setting is editable exactly while the receiver is alive; offline it is
        /// always editable.
        /// </summary>
        private bool CheckEnabled_R01D_R02D_R02DN()
        {
            if (DeviceStatus.OnlineMode)
            {
                return (ReceiverStatus.Alive) ? true : false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Online, this model locks the setting while auto frequency change is Client or
        /// Host, or while the receiver is not alive. Offline, it is always editable.
        /// </summary>
        private bool CheckEnabled_R03D()
        {
            if (DeviceStatus.OnlineMode)
            {
                if (ReceiverStatus.Alive)
                {
                    AutoFreqChangeSetting autoFreqChangeSetting = ReceiverStatus.CommonStatus.AutoFreqChangeSetting;
                    switch (autoFreqChangeSetting)
                    {
                        case AutoFreqChangeSetting.Client:
                        case AutoFreqChangeSetting.Host:
                            return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Online, this model needs both a live receiver and the power switch on; offline it is
        /// always editable.
        /// </summary>
        private bool CheckEnabled_P01DN()
        {
            if (DeviceStatus.OnlineMode)
            {
                if (ReceiverStatus.Alive)
                {
                    return (IsPowerSwOn) ? true : false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Both cases keep the old IsEnabled, mark it dirty, recompute it and notify only on a real
        /// change. For example, an online DWR_R01D going from Alive true to false moves IsEnabled
        /// from true to false and raises IsEnabled once; a repeated false raises nothing.
        /// </summary>
        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case @"RunningMode":
                    {
                        bool isEnabled = IsEnabled;
                        MakeIsEnabledDirty();
                        UpdateIsEnabled();
                        if (isEnabled != IsEnabled)
                        {
                            RaisePropertyChanged(@"IsEnabled");
                        }
                    }
                    break;
                case @"Alive":
                    {
                        bool isEnabled = IsEnabled;
                        MakeIsEnabledDirty();
                        UpdateIsEnabled();
                        if (isEnabled != IsEnabled)
                        {
                            RaisePropertyChanged(@"IsEnabled");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The power switch states feed CheckEnabled_P01DN and the auto frequency change setting
        /// feeds CheckEnabled_R03D, so either can flip IsEnabled without any receiver status event.
        /// </summary>
        private void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case @"IsPowerSwCH1":
                case @"IsPowerSwCH2":
                case @"AutoFreqChangeSetting":
                    {
                        bool isEnabled = IsEnabled;
                        MakeIsEnabledDirty();
                        UpdateIsEnabled();
                        if (isEnabled != IsEnabled)
                        {
                            RaisePropertyChanged(@"IsEnabled");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Only offline edits are mirrored here; online changes reach the receiver through the
        /// tasks from ChangeData. All three current values are read together so GP_CH always gets
        /// the full band, group and channel triple, whichever part changed.
        /// </summary>
        private void GroupProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == @"Value" && DeviceStatus.RunningMode == RunningMode.Offline)
            {
                BandInfo band = BandProperty.Value;
                IChannelPlanGroup group = GroupProperty.Value;
                IChannelPlanChannel channel = ChannelProperty.Value;

                ReceiverCommand.GP_CH(ReceiverChannelStatus.ChannelIndex, band.Code, group.Index, channel.Index);
            }
        }

        /// <summary>
        /// Same offline mirroring as for a group change, triggered when the channel value changes.
        /// </summary>
        private void ChannelProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == @"Value" && DeviceStatus.RunningMode == RunningMode.Offline)
            {
                BandInfo band = BandProperty.Value;
                IChannelPlanGroup group = GroupProperty.Value;
                IChannelPlanChannel channel = ChannelProperty.Value;

                ReceiverCommand.GP_CH(ReceiverChannelStatus.ChannelIndex, band.Code, group.Index, channel.Index);
            }
        }

        /// <summary>
        /// The concrete child properties are exposed only through the device property interface.
        /// </summary>
        public IDeviceProperty<IChannelPlanGroup> Group => GroupProperty;
        public IDeviceProperty<IChannelPlanChannel> Channel => ChannelProperty;

        /// <summary>
        /// True builds a GroupPropertyPreview and false a GroupPropertyPreviewFixed, both over the
        /// same channel status and band provider; the channel preview is built over whichever group
        /// preview was chosen. This class does not observe the previews, and
        /// GroupAndChannelPreview's finalizer cleans them up.
        /// </summary>
        public IGroupAndChannelPreview CreatePreview(bool isRelectedByBandChanged)
        {
            GroupPropertyPreview group = (isRelectedByBandChanged) ? CreateGroupPreview() : CreateGroupPreviewFixed();
            ChannelPropertyPreview channel = new ChannelPropertyPreview(ReceiverChannelStatus, group);
            group.Initialize();
            channel.Initialize();

            return new GroupAndChannelPreview(group, channel);
        }

        private GroupPropertyPreview CreateGroupPreview()
        {
            return new GroupPropertyPreview(ReceiverChannelStatus, BandProperty as IChannelPlanDataContextProvider<IChannelPlanGroupDataContext>);
        }

        private GroupPropertyPreviewFixed CreateGroupPreviewFixed()
        {
            return new GroupPropertyPreviewFixed(ReceiverChannelStatus, BandProperty as IChannelPlanDataContextProvider<IChannelPlanGroupDataContext>);
        }

        /// <summary>
        /// Read under the same lock as the methods that check and start tasks.
        /// </summary>
        public ITask<ITaskResult> RunningTask { get { lock (this) { return TaskContainer.RunningTask; } } }

        /// <summary>
        /// The task is built in a lambda, so the current band code is read only after the busy
        /// check in ChangeData has passed.
        /// </summary>
        public ITask<ITaskResult> ChangeData(byte group, ushort channel, bool shouldSendDataToTX, ChangeDevicePropertyOption option = null)
        {
            return ChangeData(() => CreateChangeTask(BandProperty.Value.Code, group, channel, shouldSendDataToTX, option));
        }

        /// <summary>
        /// The callback form lets the decision to send to the transmitter be made by the task when
        /// the receiver is paired, not by the caller up front.
        /// </summary>
        public ITask<ITaskResult> ChangeData(byte group, ushort channel, Func<bool> shouldSendDataToTXWhenPaired, ChangeDevicePropertyOption option = null)
        {
            return ChangeData(() => CreateChangeTask(BandProperty.Value.Code, group, channel, shouldSendDataToTXWhenPaired, option));
        }

        /// <summary>
        /// An explicit band lets a band, group and channel be changed in one task instead of
        /// reading the current band.
        /// </summary>
        public ITask<ITaskResult> ChangeData(BandCode band, byte group, ushort channel, bool shouldSendDataToTX, ChangeDevicePropertyOption option = null)
        {
            return ChangeData(() => CreateChangeTask(band, group, channel, shouldSendDataToTX, option));
        }

        public ITask<ITaskResult> ChangeData(BandCode band, byte group, ushort channel, Func<bool> shouldSendDataToTXWhenPaired, ChangeDevicePropertyOption option = null)
        {
            return ChangeData(() => CreateChangeTask(band, group, channel, shouldSendDataToTXWhenPaired, option));
        }

        /// <summary>
        /// Offline gives UndefinedErrorTask and a running task gives BusyErrorTask; otherwise the
        /// send task is started with Execute while the lock is still held.
        /// </summary>
        public ITask<ITaskResult> SendDataToTransmitter()
        {
            lock (this)
            {
                if (!DeviceStatus.OnlineMode)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                SendGroupAndChannelToTransmitterTask task = new SendGroupAndChannelToTransmitterTask(ReceiverCommand, ReceiverChannelStatus);
                task.Execute();
                return task;
            }
        }

        /// <summary>
        /// Online and paired returns true without asking; online and unpaired returns whatever the
        /// first callback returns. Offline returns true unless FrequencyNotSetMessage is given, in
        /// which case its answer decides. Either callback runs while the lock on this instance is
        /// held.
        /// </summary>
        public bool TransmitterNotSetTXWarning(Func<bool> TransmitterNotSetTXWarningMessage, Func<bool> FrequencyNotSetMessage = null)
        {
            lock (this)
            {
                bool result = false;
                if (DeviceStatus.OnlineMode)
                {
                    if (!ReceiverChannelStatus.IsPairedWithTransmitter())
                    {
                        result = TransmitterNotSetTXWarningMessage();
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    result = true;
                    if (FrequencyNotSetMessage != null)
                    {
                        result = FrequencyNotSetMessage();
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Checks run in order: offline gives UndefinedErrorTask, a running task gives
        /// BusyErrorTask, and a power switch that is off gives CompleteTask with nothing sent.
        /// </summary>
        public ITask<ITaskResult> Load(BandCode band, byte group, ushort channel)
        {
            lock (this)
            {
                if (!DeviceStatus.OnlineMode)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!IsPowerSwOn)
                {
                    return PseudoTaskConstants.CompleteTask;   // 擬似的に成功。
                }

                // A failed GP_CH is returned as a finished pseudo task carrying the error content,
                // and the frequency is then not sent.
                Result<IError> result = this.ReceiverCommand.GP_CH(this.ReceiverChannelStatus.ChannelIndex, band, group, channel);
                if (result.IsFailure())
                {
                    return new PseudoTask<ITaskResult>(TaskResultUtility.Create(result.Content));
                }

                // ReceiverCommand.TUNEが応答を返す前に、ReceiverCommand.SEND_RF_FREQ_TO_RM_CPUを送ると、
                // TUNEの応答がタイムアウトしてからGP_CHの処理が完了するので、少し待つ。
                System.Threading.Thread.Sleep(10);
                this.ReceiverCommand.SEND_RF_FREQ_TO_RM_CPU(this.ReceiverChannelStatus.ChannelIndex);

                return PseudoTaskConstants.CompleteTask;
            }
        }

        /// <summary>
        /// Unlike Load and SendDataToTransmitter, a busy state here returns null, not a busy pseudo
        /// task, so callers of the public overloads must handle null. The lock covers only the busy
        /// check; the task is created and started after it is released.
        /// </summary>
        private ITask<ITaskResult> ChangeData(Func<ITask<ITaskResult>> taskCreator)
        {
            lock (this)
            {
                if (TaskContainer.RunningTask != null)
                {
                    Log.Warn("RunningTask is not null");
                    return null;
                }
            }

            // InvalidOperationException from CreateChangeTask for an unknown running mode surfaces
            // here. The task must implement IAsyncExecutableTask, since the container lambda
            // starts it with ExecuteAsync and returns it as the running task.
            ITask<ITaskResult> task = taskCreator();
            // If the container refuses to run the task, the caller gets a completed pseudo task
            // with Complete in place of the unstarted task.
            if (!TaskContainer.ExecuteTask(() =>
            {
                (task as IAsyncExecutableTask).ExecuteAsync();
                return task;
            }))
            {
                return new PseudoTask<ITaskResult>(new TaskResult() { ResultCode = TaskResultCode.Complete });
            }
            return task;
        }

        /// <summary>
        /// Offline ignores shouldSendDataToTX and option, because the offline task only writes the
        /// receiver command and local status.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTask(BandCode band, byte group, ushort channel, bool shouldSendDataToTX, ChangeDevicePropertyOption option = null)
        {
            switch (DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return CreateChangeTaskForOffline(band, group, channel);
                case RunningMode.Online:
                    return CreateChangeTaskForOnline(band, group, channel, shouldSendDataToTX, option);
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Same mode dispatch as the boolean overload, passing the callback on for online changes.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTask(BandCode band, byte group, ushort channel, Func<bool> shouldSendDataToTXWhenPaired, ChangeDevicePropertyOption option = null)
        {
            switch (DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return CreateChangeTaskForOffline(band, group, channel);
                case RunningMode.Online:
                    return CreateChangeTaskForOnline(band, group, channel, shouldSendDataToTXWhenPaired, option);
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// With no option the task keeps its own default WaitStatusTimeout.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTaskForOnline(BandCode band, byte group, ushort channel, bool shouldSendDataToTX, ChangeDevicePropertyOption option = null)
        {
            ChangeGroupAndChannelTask task = new ChangeGroupAndChannelTask(ReceiverCommand, ReceiverChannelStatus, band, group, channel, shouldSendDataToTX);

            if (option != null)
            {
                task.WaitStatusTimeout = option.WaitStatusTimeout;
            }

            return task;
        }

        /// <summary>
        /// The fixed send flag is passed as false and the callback is handed to the task, so
        /// sending to the transmitter depends only on that callback.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTaskForOnline(BandCode band, byte group, ushort channel, Func<bool> shouldSendDataToTXWhenPaired, ChangeDevicePropertyOption option = null)
        {
            ChangeGroupAndChannelTask task = new ChangeGroupAndChannelTask(ReceiverCommand, ReceiverChannelStatus, band, group, channel, false, shouldSendDataToTXWhenPaired);

            if (option != null)
            {
                task.WaitStatusTimeout = option.WaitStatusTimeout;
            }

            return task;
        }

        /// <summary>
        /// The status and command are copied to locals so the closure keeps those instances. If
        /// GP_CH fails the task reports false and RxStatus is left unchanged; on success band,
        /// group and channel are written to RxStatus, so local status follows only accepted
        /// commands.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTaskForOffline(BandCode band, byte group, ushort channel)
        {
            IReceiverChannelStatus receiverChannelStatus = ReceiverChannelStatus;
            IReceiverCommand receiverCommand = ReceiverCommand;
            return new SimpleOfflineChangeDevicePropertyTask(RXPropertyIDs.GroupAndChannel, () =>
            {
                if (receiverCommand.GP_CH(receiverChannelStatus.ChannelIndex, band, group, channel).IsFailure())
                {
                    return false;
                }

                receiverChannelStatus.RxStatus.BandCode = band;
                receiverChannelStatus.RxStatus.GP = group;
                receiverChannelStatus.RxStatus.CH = channel;
                return true;
            });
        }
    }

    /// <summary>
    /// Holds a preview group and channel pair; both are required and are cleaned up only by the
    /// finalizer.
    /// </summary>
    internal class GroupAndChannelPreview : IGroupAndChannelPreview
    {
        public GroupAndChannelPreview(ISelectableDeviceProperty<IChannelPlanGroup> group, ISelectableDeviceProperty<IChannelPlanChannel> channel)
        {
            if (group == null)
            {
                throw new ArgumentNullException(nameof(group));
            }

            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }

            Group = group;
            Channel = channel;
        }

        /// <summary>
        /// Runs on the finalizer thread when the preview is collected, cleaning the channel before
        /// the group it was built over.
        /// </summary>
        ~GroupAndChannelPreview()
        {
            CleanupUtility.Cleanup(Channel);
            CleanupUtility.Cleanup(Group);
        }

        public ISelectableDeviceProperty<IChannelPlanGroup> Group { get; }
        public ISelectableDeviceProperty<IChannelPlanChannel> Channel { get; }
    }
}
