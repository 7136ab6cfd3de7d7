/*
 * Exposes the transmitter lock of one receiver channel as a selectable property whose values
 * Unlock, Power, Setting and All combine a power switch lock flag with a SettingLock value held in
 * the channel metadata. The base class asks the overrides here for the enabled state, the no-data
 * state, the available values and the current value, and the status-change handlers mark those
 * results dirty so they are computed again after the receiver, channel link or metadata changes.
 * ChangeValue and Load both reach InternalChangeValue under a lock on the instance.
 * InternalChangeValue turns away busy, disabled or unchanged requests with ready-made pseudo
 * tasks, builds a command task that fits the running mode and the write command type, and starts
 * it through TaskContainer. The load path differs only by the forLoad flag, which chooses the load
 * task types and lets Setting and All through on receivers that take only the power switch
 * command.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// Selectable lock property for one receiver channel, usable both as an interactive editor and
    /// as a setting loader.
    /// </summary>
    internal class TXLockProperty : SelectableReceiverChannelPropertyBase<TXLock>,
        IDevicePropertyEditor<TXLock>, IDevicePropertyAsyncEditor<TXLock>, IDevicePropertyAsyncEditor,
        IDevicePropertySettingLoader<TXLock>
    {
        public TXLockProperty(
            IConfiguration configuration,
            IReceiverCommand receiverCommand,
            IReceiverStatus receiverStatus,
            IReceiverChannelStatus receiverChannelStatus) :
            base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
            // The same ID is handed to every task this class creates, so task results can be
            // traced back to this property.
            this.PropertyID = TXPropertyIDs.Lock;
        }

        public void SetValue(TXLock value)
        {
            // Blocks the caller until the task finishes. Busy, disabled or unchanged requests come
            // back as pseudo tasks and send no command.
            this.ChangeValue(value, null).WaitUntilDone();
        }

        public ITask<ITaskResult> ChangeValue(TXLock value, object additionalInfo)
        {
            // The lock keeps the RunningTask check and the start of the new task together for this
            // instance, so a second caller on the same property cannot slip in between them.
            lock (this)
            {
                return this.InternalChangeValue(value, additionalInfo, false);
            }
        }

        public ITask<ITaskResult> Load(TXLock value, object additionalInfo)
        {
            lock (this)
            {
                return this.SettingLoader_Load(value, additionalInfo, true);
            }
        }

        protected override ITask<ITaskResult> CreateLoadTask(TXLock value, object additionalInfo)
        {
            // Passing forLoad as true selects StandardLoadTransmitterPropertyTask and relaxes the
            // Setting and All rejection in CreateChangeTask.
            return this.InternalChangeValue(value, additionalInfo, true);
        }

        protected override bool CheckEnabled()
        {
            // Only models that pass IsForDWR can ever be enabled. DWR_R01D below system version
            // 1.20 gets the narrower offline-only rule.
            if (!this.ReceiverStatus.DeviceModel.IsForDWR())
            {
                return false;
            }

            if (this.ReceiverStatus.DeviceModel == DeviceModel.DWR_R01D)
            {
                if (SystemVersionUtility.LessThan1_20(this.ReceiverStatus.SystemVersion))
                {
                    // For example, a DWR_R01D below 1.20 running Online is disabled here even if
                    // every online condition in CheckEnabled_Standard would hold.
                    return this.CheckEnabled_DWR_R01D_LessThanVer1_20();
                }
                else
                {
                    return this.CheckEnabled_Standard();
                }
            }

            return this.CheckEnabled_Standard();
        }

        private bool CheckEnabled_DWR_R01D_LessThanVer1_20()
        {
            return this.DeviceStatus.RunningMode == RunningMode.Offline;
        }

        private bool CheckEnabled_Standard()
        {
            // Offline is enabled with no further condition. Online needs each check below to pass,
            // in order. Any other running mode is disabled.
            switch (this.DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return true;

                case RunningMode.Online:
                    if (!this.ReceiverStatus.Alive)
                    {
                        return false;
                    }

                    if (!this.ReceiverChannelStatus.Metadata.MetaSync)
                    {
                        return false;
                    }

                    if (!this.ReceiverChannelStatus.RmStatus.IsLink)
                    {
                        return false;
                    }

                    // The channel's RM version must pass SupportsWSVer3 before the lock can be
                    // edited online at all.
                    if (!RMVersionUtility.SupportsWSVer3(this.ReceiverChannelStatus.RmStatus.Version))
                    {
                        return false;
                    }

                    // power sw lock
                    if (!SupportsPowerSWLock(this.ReceiverChannelStatus))
                    {
                        return false;
                    }

                    // setting lock
                    if (SupportsSettingLockForOnline(this.ReceiverChannelStatus) &&
                        !RMVersionUtility.SupportsWSVer5(this.ReceiverChannelStatus.RmStatus.Version))
                    {
                        return false;
                    }
                    // Reaching this line means the receiver is alive, metadata is synced, the
                    // channel is linked, the RM version passes WSVer3 and the flag version
                    // supports the power switch lock.
                    return true;

                default:
                    return false;
            }
        }

        protected override void MakeIsNoDataDirtyWithoutLock()
        {
            base.MakeIsNoDataDirtyWithoutLock();
            // The online and offline available-value lists come back empty while IsNoData is true,
            // so they have to be rebuilt whenever no-data may have changed.
            this.MakeAvailableValuesDirtyWithoutLock();
        }

        protected override bool CheckNoData()
        {
            // Only an online, alive receiver can report no data. Offline mode and a dead receiver
            // give false and are handled by CheckEnabled instead. For example, Online with Alive
            // true but MetaSync false gives true.
            if (this.DeviceStatus.RunningMode != RunningMode.Online)
            {
                return false;
            }

            if (!this.ReceiverStatus.Alive)
            {
                return false;
            }

            if (!this.ReceiverChannelStatus.Metadata.MetaSync)
            {
                return true;
            }

            if (!SupportsPowerSWLock(this.ReceiverChannelStatus))
            {
                return true;
            }
            return false;
        }

        protected override bool ValueIsCurrentValue(TXLock value)
        {
            // Compares against the value derived from the live status, not a cached Value, so the
            // result follows the metadata flags as they are now.
            return (value == GetCurrentValue(
                this.ReceiverChannelStatus, this.DeviceStatus.RunningMode, this.ReceiverStatus.DeviceModel));
        }

        protected override TXLock InvalidValue()
        {
            // NoFunction also comes out of MakeTXLock and GetCurrentValueForOnline whenever the
            // flags match no known combination.
            return TXLock.NoFunction;
        }

        protected override bool ValuesEqual(TXLock value1, TXLock value2)
        {
            return (value1 == value2);
        }

        protected override int AdjustCurrentValue(IReadOnlyList<TXLock> availableValues)
        {
            Log.Info("");
            // Picks Unlock as the fallback selection and writes its flags back into metadata so
            // that the stored flags agree with the chosen index. For example, the list [Unlock,
            // Power] gives index 0. When Unlock is absent, -1 is returned and metadata is left
            // untouched.
            var i = availableValues.FindIndex((value) => (value == TXLock.Unlock));
            if (i == -1)
            {
                return -1;
            }

            this.ReceiverChannelStatus.Metadata.PowerSWLock = false;
            this.ReceiverChannelStatus.Metadata.SettingLock = SettingLock.LockOff;
            return i;
        }

        protected override List<TXLock> CreateAvailableValues()
        {
            // Any running mode other than Offline or Online offers no values.
            switch (this.DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return this.CreateAvailableValuesForOffline();

                case RunningMode.Online:
                    return this.CreateAvailableValuesForOnline();

                default:
                    return EmptyAvailableValues;
            }
        }

        private List<TXLock> CreateAvailableValuesForOnline()
        {
            if (this.IsNoData)
            {
                return EmptyAvailableValues;
            }

            List<TXLock> availableValues = new List<TXLock>();
            // A receiver in OnlineMode whose channel is not linked cannot be changed from here, so
            // only the current value is listed, or nothing if that value is NoFunction. Otherwise
            // Unlock and Power are always listed, and Setting and All are added when the RM
            // version passes WSVer5 and the flag version supports a setting lock.
            if (this.ReceiverStatus.OnlineMode &&
                !this.ReceiverChannelStatus.RmStatus.IsLink)
            {
                var current = GetCurrentValueForOnline(this.ReceiverStatus, this.ReceiverChannelStatus);
                if (current != this.InvalidValue())
                {
                    availableValues.Add(current);
                }
            }
            else
            {
                availableValues.Add(TXLock.Unlock);
                availableValues.Add(TXLock.Power);

                if (SupportsSettingLockForOnline(this.ReceiverChannelStatus))
                {
                    availableValues.Add(TXLock.Setting);
                    availableValues.Add(TXLock.All);
                }
            }

            return availableValues;
        }

        private List<TXLock> CreateAvailableValuesForOffline()
        {
            if (this.IsNoData)
            {
                return EmptyAvailableValues;
            }

            // Offline offers all four values with no version or capability check, unlike the
            // online list.
            return new List<TXLock>
            {
                TXLock.Unlock,
                TXLock.Power,
                TXLock.Setting,
                TXLock.All,
            };
        }

        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            // Only these three device status properties affect this property. Every other property
            // name is ignored before OnDeviceStatusPropertyChanged runs.
            if (propertyName == nameof(this.DeviceStatus.RunningMode) ||
                propertyName == nameof(this.DeviceStatus.DeviceModel) ||
                propertyName == nameof(this.DeviceStatus.Alive))
            {
                return true;
            }

            return false;
        }

        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            // RunningMode changes every derived result. DeviceModel changes the enabled state and
            // the list. Alive always changes the enabled state but makes no-data dirty only when
            // the receiver comes alive.
            if (propertyName == nameof(this.DeviceStatus.RunningMode))
            {
                this.MakeIsEnabledDirty();
                this.MakeIsNoDataDirty();
                this.MakeAvailableValuesDirty();
            }
            else if (propertyName == nameof(this.DeviceStatus.DeviceModel))
            {
                this.MakeIsEnabledDirty();
                this.MakeAvailableValuesDirty();
            }
            else if (propertyName == nameof(this.DeviceStatus.Alive))
            {
                this.MakeIsEnabledDirty();
                if (this.DeviceStatus.Alive)
                {
                    this.MakeIsNoDataDirty();
                }
            }
        }

        protected override bool ShouldHandleReceiverChannelRmStatusPropertyChanged(string propertyName)
        {
            // IsLink and Version are the only RM status properties read by CheckEnabled and
            // CreateAvailableValuesForOnline.
            if (propertyName == nameof(this.ReceiverChannelStatus.RmStatus.IsLink) ||
                propertyName == nameof(this.ReceiverChannelStatus.RmStatus.Version))
            {
                return true;
            }

            return false;
        }

        protected override void OnReceiverChannelRmStatusPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(this.ReceiverChannelStatus.RmStatus.IsLink))
            {
                // IsLink decides between the single current-value list and the full list in
                // CreateAvailableValuesForOnline, so both results are refreshed.
                this.MakeIsEnabledDirty();
                this.MakeAvailableValuesDirty();
            }
            else if (propertyName == nameof(this.ReceiverChannelStatus.RmStatus.Version))
            {
                this.MakeIsEnabledDirty();
            }
        }

        protected override bool ShouldHandleReceiverChannelMetadataPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(this.ReceiverChannelStatus.Metadata.MetaSync) ||
                propertyName == nameof(this.ReceiverChannelStatus.Metadata.PowerSWLock) ||
                propertyName == nameof(this.ReceiverChannelStatus.Metadata.SettingLock) ||
                propertyName == nameof(this.ReceiverChannelStatus.Metadata.OtherRemoteSettingFlgVersion) ||
                propertyName == nameof(this.ReceiverChannelStatus.Metadata.TransmitterType))
            {
                return true;
            }

            return false;
        }

        protected override void OnReceiverChannelMetadataPropertyChanged(string propertyName)
        {
            // MetaSync feeds both CheckEnabled and CheckNoData. The lock flags change the current
            // value and, for an unlinked channel in OnlineMode, the one-entry list that mirrors
            // it.
            if (propertyName == nameof(this.ReceiverChannelStatus.Metadata.MetaSync))
            {
                this.MakeIsEnabledDirty();
                this.MakeIsNoDataDirty();
            }
            else if (propertyName == nameof(this.ReceiverChannelStatus.Metadata.PowerSWLock) ||
                     propertyName == nameof(this.ReceiverChannelStatus.Metadata.SettingLock))
            {
                this.MakeAvailableValuesDirty();
                this.MakeValueDirty();
            }
            else if (propertyName == nameof(this.ReceiverChannelStatus.Metadata.OtherRemoteSettingFlgVersion))
            {
                this.MakeIsEnabledDirty();
                this.MakeIsNoDataDirty();
                this.MakeAvailableValuesDirty();
            }
            else if (propertyName == nameof(this.ReceiverChannelStatus.Metadata.TransmitterType))
            {
                this.MakeAvailableValuesDirty();
            }
        }

        /// <summary>
        /// Dispatches on the running mode that the caller passes in, while the online branch still
        /// reads ReceiverStatus from the instance.
        /// </summary>
        private TXLock GetCurrentValue(IReceiverChannelStatus receiverChannelStatus, RunningMode runningMode, DeviceModel deviceModel)
        {
            switch (runningMode)
            {
                case RunningMode.Offline:
                    return GetCurrentValueForOffline(receiverChannelStatus.Metadata, deviceModel);

                case RunningMode.Online:
                    return GetCurrentValueForOnline(this.ReceiverStatus, receiverChannelStatus);

                default:
                    return TXLock.NoFunction;
            }
        }

        private static TXLock GetCurrentValueForOnline(
            IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
        {
            TXLock tx;

            // The first two branches decode both flags. The third can only express the power
            // switch, so PowerSWLock true gives Power and false gives Unlock. A channel whose flag
            // version supports neither lock gives NoFunction.
            if (receiverStatus.OnlineMode && !receiverChannelStatus.RmStatus.IsLink)
            {
                tx = MakeTXLock(
                    receiverChannelStatus.Metadata.PowerSWLock,
                    receiverChannelStatus.Metadata.SettingLock);
            }
            else if (SupportsSettingLockForOnline(receiverChannelStatus))
            {
                tx = MakeTXLock(
                    receiverChannelStatus.Metadata.PowerSWLock,
                    receiverChannelStatus.Metadata.SettingLock);
            }
            else if (OtherRemoteSettingExtension.SupportsPowerSWLock(
                receiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion))
            {
                tx = receiverChannelStatus.Metadata.PowerSWLock ? TXLock.Power : TXLock.Unlock;
            }
            else
            {
                tx = TXLock.NoFunction;
            }
            return tx;
        }

        private static TXLock GetCurrentValueForOffline(
            IReceiverChannelMetadata metadata, DeviceModel deviceModel)
        {
            return MakeTXLock(
                    metadata.PowerSWLock,
                    metadata.SettingLock);
        }

        private static TXLock MakeTXLock(bool powerSWLock, SettingLock settingLock)
        {
            TXLock tx;

            // Maps the two flags to one value, e.g. true with LockOn gives All and false with
            // LockOff gives Unlock; any other SettingLock value yields NoFunction.
            if (powerSWLock && settingLock == SettingLock.LockOn)
            {
                tx = TXLock.All;
            }
            else if (powerSWLock && settingLock == SettingLock.LockOff)
            {
                tx = TXLock.Power;
            }
            else if (!powerSWLock && settingLock == SettingLock.LockOn)
            {
                tx = TXLock.Setting;
            }
            else if (!powerSWLock && settingLock == SettingLock.LockOff)
            {
                tx = TXLock.Unlock;
            }
            else
            {
                tx = TXLock.NoFunction;
            }
            return tx;
        }

        private static bool SupportsPowerSWLock(IReceiverChannelStatus receiverChannelStatus)
        {
            // Support is judged purely by the flag version in the OtherRemoteSetting metadata, not
            // by the RM version.
            return OtherRemoteSettingExtension.SupportsPowerSWLock(receiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion);
        }

        private static bool SupportsSettingLockForOnline(IReceiverChannelStatus receiverChannelStatus)
        {
            // Both conditions must hold: an RM version passing WSVer5 and a flag version that
            // supports a setting lock. Failing either one gives false.
            if (RMVersionUtility.SupportsWSVer5(receiverChannelStatus.RmStatus.Version))
            {
                if (OtherRemoteSettingExtension.SupportsSettingLock(receiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion))
                {
                    return true;
                }
            }
            return false;
        }

        private ITask<ITaskResult> InternalChangeValue(TXLock value, object additionalInfo, bool forLoad = false)
        {
            // The checks run in a fixed order: busy first, then disabled, then unchanged. So a
            // request for the current value while another task runs still reports busy.
            if (TaskContainer.RunningTask != null)
            {
                return PseudoTaskConstants.BusyErrorTask;
            }

            if (this.IsEnabled == false)
            {
                return PseudoTaskConstants.ErrorTask;
            }

            if (this.Value == value)
            {
                return PseudoTaskConstants.CompleteTask;
            }

            // A null task means no command can express the request, for example Setting on a
            // receiver that takes only the power switch command. It is reported as an undefined
            // error.
            ITask<ITaskResult> task = this.CreateChangeTask(value, forLoad);
            if (task == null)
            {
                return PseudoTaskConstants.UndefinedErrorTask;
            }

            // The delegate starts async execution and returns the task. If TaskContainer refuses
            // it, the caller gets ErrorTask instead of the task.
            if (!TaskContainer.ExecuteTask(() =>
            {
                (task as IAsyncExecutableTask).ExecuteAsync();
                return task;
            }))
            {
                return PseudoTaskConstants.ErrorTask;
            }
            return task;
        }

        private ITask<ITaskResult> CreateChangeTask(TXLock value, bool forLoad = false)
        {
            bool isOnline = false;
            // Throws InvalidOperationException for any running mode other than Offline or Online.
            switch (this.DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    isOnline = false;
                    break;

                case RunningMode.Online:
                    isOnline = true;
                    break;

                default:
                    throw new InvalidOperationException("Invalid running mode");
            }

            if (isOnline)
            {
                // TXLockUtility chooses, from the channel status, between the power-switch-only
                // command and the full TX_LOCK command. Any other result yields no task.
                TXLockWriteCommandType commandType = TXLockUtility.GetWriteCommandType(this.ReceiverChannelStatus);
                switch (commandType)
                {
                    case TXLockWriteCommandType.PowerSWLock:
                        // A receiver that only takes the power switch command cannot express a
                        // setting lock, so interactive changes to Setting or All yield no
                        // task and surface as an undefined error.
                        if (!forLoad &&
                            (value == TXLock.Setting ||
                             value == TXLock.All))
                        {
                            return null;
                        }

                        // During a load, Setting and All still reach this line and are sent as
                        // their power switch part: locked for Power and All, unlocked otherwise.
                        return this.CreateChangePowerSWLockTaskForOnline(value == TXLock.Power || value == TXLock.All, forLoad);
                    case TXLockWriteCommandType.TXLock:
                        // The full command carries the whole TXLock value, so all four values can
                        // be sent as they are.
                        return this.CreateChangeTXLockTaskForOnline(value, forLoad);

                    default:
                        return null;
                }
            }
            else
            {
                // Offline always uses TX_LOCK, whatever the write command type is.
                return this.CreateChangeTaskForOffline(value);
            }
        }

        private ITask<ITaskResult> CreateChangePowerSWLockTaskForOnline(bool powerSWLock, bool forLoad = false)
        {
            IReceiverCommand receiverCommand = this.ReceiverCommand;
            IReceiverChannelStatus receiverChannelStatus = this.ReceiverChannelStatus;
            // The status objects are copied into locals so the delegates, which run later, keep
            // using them. The second delegate reports whether metadata already shows the requested
            // power switch flag.
            IReceiverChannelMetadata metadata = this.ReceiverChannelStatus.Metadata;

            if (forLoad)
            {
                return new StandardLoadTransmitterPropertyTask(
                    TXPropertyIDs.Lock,
                    () => receiverCommand.TX_POWER_SW_LOCK(receiverChannelStatus.ChannelIndex, powerSWLock),
                    () => ((metadata.PowerSWLock == powerSWLock)));
            }
            else
            {
                return new SimpleOnlineChangeTransmitterPropertyTask(
                    TXPropertyIDs.Lock,
                    () => receiverCommand.TX_POWER_SW_LOCK(receiverChannelStatus.ChannelIndex, powerSWLock),
                    () => ((metadata.PowerSWLock == powerSWLock)));
            }
        }

        private ITask<ITaskResult> CreateChangeTXLockTaskForOnline(TXLock txLock, bool forLoad = false)
        {
            bool powerSWLock;
            SettingLock settingLock;

            IReceiverCommand receiverCommand = this.ReceiverCommand;
            IReceiverChannelStatus receiverChannelStatus = this.ReceiverChannelStatus;
            IReceiverChannelMetadata metadata = this.ReceiverChannelStatus.Metadata;


            // Decompose supplies the flag pair that the completion check waits for. If it fails,
            // the failure is logged and an undefined error task is returned without sending any
            // command.
            if (!TXLockUtility.Decompose(
                    txLock, out powerSWLock, out settingLock))
            {
                Log.ErrorFormat("TXLockUtility.Decompose failed {0}", txLock);
                return PseudoTaskConstants.UndefinedErrorTask;
            }

            if (forLoad)
            {
                return new StandardLoadTransmitterPropertyTask(
                    TXPropertyIDs.Lock,
                    () => receiverCommand.TX_LOCK(receiverChannelStatus.ChannelIndex, txLock),
                    () => ((metadata.PowerSWLock == powerSWLock) && (metadata.SettingLock == settingLock)));
            }
            else
            {
                return new SimpleOnlineChangeTransmitterPropertyTask(
                TXPropertyIDs.Lock,
                    () => receiverCommand.TX_LOCK(receiverChannelStatus.ChannelIndex, txLock),
                    () => ((metadata.PowerSWLock == powerSWLock) && (metadata.SettingLock == settingLock)));
            }
        }

        private ITask<ITaskResult> CreateChangeTaskForOffline(TXLock txLock)
        {
            IReceiverCommand receiverCommand = this.ReceiverCommand;
            IReceiverChannelStatus receiverChannelStatus = this.ReceiverChannelStatus;

            // The offline task sends TX_LOCK and, only if the command succeeds, updates the
            // channel status through SetTXLock. A failed command returns false and leaves the
            // status unchanged.
            return new SimpleOfflineChangeDevicePropertyTask(
                TXPropertyIDs.Lock,
                () =>
                {
                    if (receiverCommand.TX_LOCK(
                        receiverChannelStatus.ChannelIndex, txLock))
                    {
                        return TXLockUtility.SetTXLock(receiverChannelStatus, txLock);
                    }
                    return false;
                });
        }

        /// <summary>
        /// One shared empty list instance is returned by every path that offers no values.
        /// </summary>
        private static readonly List<TXLock> EmptyAvailableValues = new List<TXLock>();
        /// <summary>
        /// Logger named after the declaring type, used by AdjustCurrentValue and when Decompose
        /// fails.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
