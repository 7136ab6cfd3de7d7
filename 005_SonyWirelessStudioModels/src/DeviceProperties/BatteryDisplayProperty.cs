/*
 * Exposes one receiver channel's transmitter battery display mode as a property that can be
 * changed and loaded. ChangeValue and Load each run their checks under a lock on the instance,
 * build a task that sends TX_BATTERY_DISPLAY for the channel index, and start it through
 * TaskContainer. Offline, the task writes the new mode into the channel metadata itself once the
 * command succeeds. Online and load tasks instead get a delegate that compares the metadata with
 * the requested mode. Enabled and no-data state come from the transmitter type, running mode,
 * liveness, meta sync, link, version and flag version, and the change handlers mark them dirty so
 * the base class recomputes them.
 */
using GalaSoft.MvvmLight.Messaging;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /**************** Description of BatteryDisplayMode property ***********************
     * IsEnabled = (TransmitterType == PPA176)
     *          && ((OnlineMode == false)
     *           || ((Alive == true)
     *            && (MetaSync == true)
     *            && (RmStatus.IsLink == true)
     *            && (RmStatus.Version >= WsVer5)
     *            && (OtherRemoteSetting.FlgVersion >= 3)))
     *
     * IsNoData = (TransmitterType != PPA176)
     *         || ((OnlineMode == true)
     *          && (Alive == true)
     *          && ((MetaSync == false)
     *           || (OtherRemoteSetting.FlgVersion < OtherRemoteSetting.FlgVersionType.Support2)))
     *
     * OnChanged    TransmitterType == changed
     * OnChanged    OnlineMode == changed
     * OnChanged    Alive == changed
     * OnChanged    IsLink == changed
     * OnChanged    Version == changed
     * OnChanged    MetaSync == changed
     * OnChanged    OtherRemoteSetting == changed
     * OnChanged    BatteryDisplayMode == changed
     *****************************************************************************/
    internal class BatteryDisplayProperty : SelectableReceiverChannelPropertyBase<BatteryDisplayMode>, IDevicePropertyEditor<BatteryDisplayMode>, IDevicePropertyAsyncEditor<BatteryDisplayMode>, IDevicePropertyAsyncEditor, IDevicePropertySettingLoader<BatteryDisplayMode>
    {
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public BatteryDisplayProperty(IConfiguration configuration, IReceiverCommand receiverCommand,
                                      IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus, IDeviceProperty<TransmitterTypeInfo> transmitterTypeProperty)
            : base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
            // The Code of this property's value gates both CheckEnabled and CheckNoData, and
            // changes to its Value are observed from StartObservingEvents.
            TransmitterTypeProperty = transmitterTypeProperty;
        }

        private IDeviceProperty<TransmitterTypeInfo> TransmitterTypeProperty { get; }

        #region IDevicePropertyEditor<BatteryDisplayMode> implementation

        /// <summary>
        /// Blocks the caller until the task returned by ChangeValue is done and discards its
        /// result, so an early busy or error task is not reported to the caller.
        /// </summary>
        public void SetValue(BatteryDisplayMode value)
        {
            ChangeValue(value, null).WaitUntilDone();
        }
    
        /// <summary>
        /// The checks run in a fixed order: busy, then disabled, then already current, then
        /// unavailable. For example, requesting Percent while the channel metadata already holds
        /// Percent returns CompleteTask and sends no command.
        /// </summary>
        public ITask<ITaskResult> ChangeValue(BatteryDisplayMode value, object additionalInfo)
        {
            // Holding the lock from the busy check until the task starts keeps two callers from
            // both seeing no running task and both starting one.
            lock (this)
            {
                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!IsEnabled)
                {
                    // Only the disabled case records an error in the error bag; an unavailable
                    // value returns the same error task without recording anything.
                    GetErrorBag()?.AddError(ErrorUtility.CreateUndefinedError());
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // Compares against the live channel metadata, not the cached Value.
                if (ValueIsCurrentValue(value))
                {
                    return PseudoTaskConstants.CompleteTask;
                }

                // When IsNoData holds, CreateAvailableValues returns an empty list, so every value
                // is rejected here.
                if (!ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // The lambdas capture these locals, so the asynchronous task uses the command and
                // channel objects held at this moment rather than reading the properties again
                // later.
                var receiverCommand = ReceiverCommand;
                var receiverChannelStatus = ReceiverChannelStatus;
                ITask<ITaskResult> task = null;
                switch (DeviceStatus.RunningMode)
                {
                case RunningMode.Offline:
                    // The metadata is written only after the command returns true, so a failed
                    // command leaves the stored mode unchanged and the task reports failure.
                    task = new SimpleOfflineChangeDevicePropertyTask(TXPropertyIDs.BatteryDisplay,
                        () =>
                        {
                            if (!receiverCommand.TX_BATTERY_DISPLAY(receiverChannelStatus.ChannelIndex, value))
                            {
                                return false;
                            }

                            receiverChannelStatus.Metadata.BatteryDisplayMode = value;
                            return true;
                        }
                    );
                    break;
                case RunningMode.Online:
                    // The online task does not write the metadata itself; its second delegate
                    // checks whether the channel metadata has come to equal the requested value.
                    // The error bag is attached through Do, and the as cast yields null when the
                    // bag is not an editor.
                    task = new SimpleOnlineChangeTransmitterPropertyTask(TXPropertyIDs.BatteryDisplay,
                        () => receiverCommand.TX_BATTERY_DISPLAY(receiverChannelStatus.ChannelIndex, value),
                        () => (value == receiverChannelStatus.Metadata.BatteryDisplayMode)
                    ).Do(t => t.ErrorBagEditor = GetErrorBag() as IErrorBagEditor);
                    break;
                default:
                    // Any other running mode throws while the lock is still held.
                    throw new InvalidOperationException("Invalid running mode");
                }

                // A false result from ExecuteTask returns UndefinedErrorTask instead of the task
                // built above.
                if (!TaskContainer.ExecuteTask(() =>
                {
                    ((IAsyncExecutableTask) task).ExecuteAsync();
                    return task;
                }))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                return task;
            }
        }

        /// <summary>
        /// Load works only online and checks in a different order from ChangeValue: busy,
        /// unavailable, disabled, then equal. Each rejection is logged. For example, calling it
        /// offline returns UndefinedErrorTask before the busy check is reached.
        /// </summary>
        public ITask<ITaskResult> Load(BatteryDisplayMode value, object additionalInfo)
        {
            lock (this)
            {
                if (!DeviceStatus.OnlineMode)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (TaskContainer.RunningTask != null)
                {
                    Log.Error("Busy");
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!ValueIsAvailable(value))
                {
                    Log.Error("Value is not available");
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (!IsEnabled)
                {
                    Log.Error("Disabled");
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // Compares with the property's Value, whereas ChangeValue compares with the
                // channel metadata.
                if (value == Value)
                {
                    Log.Info("Values equal");
                    return PseudoTaskConstants.CompleteTask;
                }

                var receiverCommand = ReceiverCommand;
                var receiverChannelStatus = ReceiverChannelStatus;
                // Load has no offline branch, and no error bag is attached to this task.
                var task = new StandardLoadTransmitterPropertyTask(TXPropertyIDs.BatteryDisplay,
                    () => receiverCommand.TX_BATTERY_DISPLAY(receiverChannelStatus.ChannelIndex, value),
                    () => (receiverChannelStatus.Metadata.BatteryDisplayMode == value)
                );

                if (!TaskContainer.ExecuteTask(() =>
                {
                    ((IAsyncExecutableTask) task).ExecuteAsync();
                    return task;
                }))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                return task;
            }
        }

        #endregion

        #region ReceiverChannelPropertyBase implementation

        protected override void StartObservingEvents()
        {
            base.StartObservingEvents();
            // Observation of the transmitter type starts after the base observers, and
            // StopObservingEvents removes it before the base observers in mirror order.
            PropertyChangedEventHelper.Observe(TransmitterTypeProperty, TransmitterTypeProperty_PropertyChanged);
        }

        protected override void StopObservingEvents()
        {
            PropertyChangedEventHelper.Unobserve(TransmitterTypeProperty, TransmitterTypeProperty_PropertyChanged);
            base.StopObservingEvents();
        }

        /// <summary>
        /// Checks run in the order of the rule at the top; offline a DWM-30 transmitter is always
        /// enabled whatever the link state.
        /// </summary>
        protected override bool CheckEnabled()
        {
            if (TransmitterTypeProperty.Value.Code != TransmitterType.DWM30)
            {
                return false;
            }

            // Offline, the liveness, sync, link and version checks are skipped entirely.
            if (!DeviceStatus.OnlineMode)
            {
                return true;
            }

            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            if (!ReceiverChannelStatus.Metadata.MetaSync)
            {
                return false;
            }

            if (!ReceiverChannelStatus.RmStatus.IsLink)
            {
                return false;
            }

            // A linked remote whose version lacks WS version 5 support disables the property even
            // when metadata is synced.
            if (!ReceiverChannelStatus.RmStatus.Version.SupportsWSVer5())
            {
                return false;
            }

            if (ReceiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion < OtherRemoteSetting.FlgVersionType.Support2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// No data is reported for any other transmitter type, and also for a live online receiver
        /// that is unsynced or has a flag version below Support2. For example, an online DWM30 with
        /// Alive false returns false here, because the sync and flag checks are never reached.
        /// </summary>
        protected override bool CheckNoData()
        {
            if (TransmitterTypeProperty.Value.Code != TransmitterType.DWM30)
            {
                return true;
            }

            if (!DeviceStatus.OnlineMode)
            {
                return false;
            }

            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            if (!ReceiverChannelStatus.Metadata.MetaSync)
            {
                return true;
            }

            if (ReceiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion < OtherRemoteSetting.FlgVersionType.Support2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The available values depend on IsNoData, so invalidating no-data must also invalidate
        /// the list.
        /// </summary>
        protected override void MakeIsNoDataDirtyWithoutLock()
        {
            base.MakeIsNoDataDirtyWithoutLock();
            MakeAvailableValuesDirtyWithoutLock();
        }

        /// <summary>
        /// Offers Icon, Percent and RemainTime in that order; None is never offered because it is
        /// the invalid value.
        /// </summary>
        protected override List<BatteryDisplayMode> CreateAvailableValues()
        {
            var result = new List<BatteryDisplayMode>();
            if (IsNoData)
            {
                return result;
            }

            result.Add(BatteryDisplayMode.Icon);
            result.Add(BatteryDisplayMode.Percent);
            result.Add(BatteryDisplayMode.RemainTime);

            return result;
        }

        protected override BatteryDisplayMode InvalidValue()
        {
            return BatteryDisplayMode.None;
        }

        protected override bool ValueIsCurrentValue(BatteryDisplayMode value)
        {
            return value == ReceiverChannelStatus.Metadata.BatteryDisplayMode;
        }

        protected override bool ValuesEqual(BatteryDisplayMode value1, BatteryDisplayMode value2)
        {
            return value1 == value2;
        }

        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
            case nameof (IDeviceStatus.RunningMode):
            case nameof (IDeviceStatus.Alive):
                return true;
            default:
                return false;
            }
        }

        /// <summary>
        /// A running mode change invalidates both states. An Alive change recomputes no-data only
        /// when the receiver becomes alive, so losing liveness does not mark no-data dirty here.
        /// </summary>
        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
            case nameof (IDeviceStatus.RunningMode):
                MakeIsEnabledDirty();
                MakeIsNoDataDirty();
                break;
            case nameof (IDeviceStatus.Alive):
                MakeIsEnabledDirty();
                if (DeviceStatus.Alive)
                {
                    MakeIsNoDataDirty();
                }

                break;
            }
        }

        protected override bool ShouldHandleReceiverChannelRmStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
            case nameof (IReceiverChannelRmStatus.IsLink):
            case nameof (IReceiverChannelRmStatus.Version):
                return true;
            default:
                return false;
            }
        }

        /// <summary>
        /// IsLink and Version affect only the enabled state, because CheckNoData never reads them.
        /// </summary>
        protected override void OnReceiverChannelRmStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
            case nameof (IReceiverChannelRmStatus.IsLink):
            case nameof (IReceiverChannelRmStatus.Version):
                MakeIsEnabledDirty();
                break;
            }
        }

        protected override bool ShouldHandleReceiverChannelMetadataPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
            case nameof (IReceiverChannelMetadata.MetaSync):
            case nameof (IReceiverChannelMetadata.OtherRemoteSettingFlgVersion):
            case nameof (IReceiverChannelMetadata.BatteryDisplayMode):
                return true;
            default:
                return false;
            }
        }

        /// <summary>
        /// Sync and flag version changes feed both rules. A battery display mode change only marks
        /// Value dirty so it is read again from the metadata.
        /// </summary>
        protected override void OnReceiverChannelMetadataPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
            case nameof (IReceiverChannelMetadata.MetaSync):
                MakeIsEnabledDirty();
                MakeIsNoDataDirty();
                break;
            case nameof (IReceiverChannelMetadata.OtherRemoteSettingFlgVersion):
                MakeIsEnabledDirty();
                MakeIsNoDataDirty();
                break;
            case nameof (IReceiverChannelMetadata.BatteryDisplayMode):
                MakeValueDirty();
                break;
            }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Ignores every other property name. For Value changes, it marks enabled and no-data dirty
        /// inside UpdateAndRaiseAllProperties.
        /// </summary>
        private void TransmitterTypeProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof (TransmitterTypeProperty.Value))
            {
                return;
            }

            UpdateAndRaiseAllProperties(() =>
            {
                if (e.PropertyName == nameof (TransmitterTypeProperty.Value))
                {
                    MakeIsEnabledDirty();
                    MakeIsNoDataDirty();
                }
            });
        }

        #endregion
    }
}
