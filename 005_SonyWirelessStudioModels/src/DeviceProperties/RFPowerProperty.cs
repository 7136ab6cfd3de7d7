/*
 * Presents a receiver channel's transmitter RF power setting as a selectable, editable device
 * property whose value is an RFPowerInfo, a mode plus a value. The displayed value is rebuilt from
 * the channel metadata and picked from a list of allowed entries. That list comes from the
 * transmitter's RF power table, or is the single current entry while an online receiver has no
 * link. Edits go out as TX_RF_POWER commands inside tasks run one at a time by the base
 * TaskContainer. Change notifications from the receiver status, common status, channel link
 * status, metadata and transmitter information each rerun the affected update steps inside
 * UpdateAndRaiseAllProperties.
 */
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceProperties.Ex;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using IInternalDeviceStatus = Sony.WirelessStudio.Models.Internal.IDeviceStatus;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class RFPowerProperty : DevicePropertyBase, ISelectableDeviceProperty<RFPowerInfo>, IDevicePropertySettingLoader<RFPowerInfo>, IDevicePropertyEditor<RFPowerInfo>, IDevicePropertyAsyncEditor<RFPowerInfo>
    {
        private static readonly log4net.ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        internal RFPowerProperty(IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus
            , IReceiverCommand receiverCommand, IDeviceProperty<DestinationCode> destinationProperty
            , IDeviceProperty<BandBlockCode> bandBlockProperty)
            : base(TXPropertyIDs.RFPower)
        {
            if (receiverStatus == null)
            {
                throw new ArgumentNullException("receiverStatus");
            }

            if (receiverChannelStatus == null)
            {
                throw new ArgumentNullException("receiverChannelStatus");
            }

            if (receiverCommand == null)
            {
                throw new ArgumentNullException("receiverCommand");
            }

            if (destinationProperty == null)
            {
                throw new ArgumentNullException("destinationProperty");
            }

            if (bandBlockProperty == null)
            {
                throw new ArgumentNullException("bandBlockProperty");
            }

            // The channel status object must also carry transmitter information, which supplies
            // the RF power table; an object without it is rejected with the same exception type as
            // a null argument.
            var transmitterInformationBag = receiverChannelStatus as ITransmitterInformationBag;
            if (transmitterInformationBag == null)
            {
                throw new ArgumentNullException("transmitterInformationBag");
            }

            ReceiverStatus = receiverStatus;
            ReceiverChannelStatus = receiverChannelStatus;
            ReceiverCommand = receiverCommand;
            DestinationProperty = destinationProperty;
            BandBlockProperty = bandBlockProperty;
            TransmitterInformationBag = transmitterInformationBag;

            // Starts empty and is filled in place by UpdateAvailableValues; the list instance is
            // kept for the object's lifetime.
            InternalAvailableValues = new List<RFPowerInfo>();
        }

        private IReceiverStatus ReceiverStatus
        {
            get;
        }

        private IReceiverChannelStatus ReceiverChannelStatus
        {
            get;
        }

        private IReceiverCommand ReceiverCommand
        {
            get;
        }

        private ITransmitterInformationBag TransmitterInformationBag
        {
            get;
        }

        private IDeviceProperty<DestinationCode> DestinationProperty
        {
            get;
        }

        private IDeviceProperty<BandBlockCode> BandBlockProperty
        {
            get;
        }

        protected override void InternalInitialize()
        {
            // Order matters: CreateAvailableValues reads IsNoData, so NoData comes first, and
            // UpdateValue chooses from the available list, so the list comes before the value.
            // Clearing dirty flags afterwards keeps this first fill from being reported as a
            // change.
            UpdateNoData();
            UpdateAvailableValues();
            UpdateValue();
            UpdateEnabled();
            ClearPropertiesDirty();

            // Subscriptions are made only after the initial state is computed, so no handler runs
            // against a half-built state.
            PropertyChangedEventHelper.Observe(ReceiverStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Observe(ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);
            PropertyChangedEventHelper.Observe(ReceiverChannelStatus.RmStatus, ReceiverChannelRmStatus_PropertyChanged);
            PropertyChangedEventHelper.Observe(ReceiverChannelStatus.Metadata, ReceiverChannelMetadata_PropertyChanged);

            TransmitterInformationBag.TransmitterInformationChanged += TransmitterInformationBag_TransmitterInformationChanged;
        }

        public override void Cleanup()
        {
            // Mirrors every subscription made in InternalInitialize, using the same sources and
            // handlers.
            PropertyChangedEventHelper.Unobserve(ReceiverStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(ReceiverChannelStatus.RmStatus, ReceiverChannelRmStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(ReceiverChannelStatus.Metadata, ReceiverChannelMetadata_PropertyChanged);

            TransmitterInformationBag.TransmitterInformationChanged -= TransmitterInformationBag_TransmitterInformationChanged;
        }

        //--------------------------------------------------------------------
        // IDeviceProperty<RFPowerInfo>

        private RFPowerInfo _value = RFPowerInfo.Void;
        public RFPowerInfo Value
        {
            get { lock (this) { return _value; } }
            private set
            {
                // Only a real change marks the property dirty and writes the new entry back to the
                // channel metadata through OnValueChanged.
                if (_value != value)
                {
                    _value = value;
                    MakePropertyDirty(nameof(Value));

                    OnValueChanged();
                }
            }
        }

        //--------------------------------------------------------------------
        // ISelectableDeviceProperty<RFPowerInfo>

        public IEnumerable<RFPowerInfo> AvailableValues
        {
            // Returns a copy made under the lock, so callers can enumerate while handlers replace
            // the internal list.
            get { lock (this) { return InternalAvailableValues.ToArray(); } }
        }

        //--------------------------------------------------------------------
        // IDevicePropertyEditor<RFPowerInfo>

        public void SetValue(RFPowerInfo value)
        {
            // Blocking form of ChangeValue: waits for the task, including the pseudo tasks
            // returned for busy, disabled or unavailable input.
            ChangeValue(value, null).WaitUntilDone();
        }

        public ITask<ITaskResult> ChangeValue(RFPowerInfo value, object additionalInfo = null)
        {
            lock (this)
            {
                // Only one task runs per property; a second request while one is running gets the
                // busy pseudo task and is not queued.
                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!IsEnabled)
                {
                    // A disabled property is the only rejection here that also records an error in
                    // the error bag.
                    GetErrorBag()?.AddError(ErrorUtility.CreateUndefinedError());
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // Compares with the metadata, not the cached Value, so a request matching what the
                // device already reports completes at once without a command.
                if (value == GetValueFromSource())
                {
                    return PseudoTaskConstants.CompleteTask;
                }

                if (!ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // The lambdas below run later on the task, so they read these captured references
                // and the captured value.
                var receiverCommand = ReceiverCommand;
                var receiverChannelStatus = ReceiverChannelStatus;

                ITask<ITaskResult> task = null;

                switch (((IDeviceStatus)ReceiverStatus).RunningMode)
                {
                case RunningMode.Online:
                    // Online: the first lambda sends the command, and the second reports whether
                    // the metadata now shows the requested mode and value.
                    task = new SimpleOnlineChangeTransmitterPropertyTask(PropertyID
                        , () => receiverCommand.TX_RF_POWER(receiverChannelStatus.ChannelIndex, value.Mode, value.Value)
                        , () => value.Mode == receiverChannelStatus.Metadata.RFPowerMode && value.Value == receiverChannelStatus.Metadata.RFPowerValue)
                        .Do(t => t.ErrorBagEditor = GetErrorBag() as IErrorBagEditor);
                    break;
                case RunningMode.Offline:
                    // Offline: the command result is the whole outcome, and on success the
                    // requested value is written straight into the metadata.
                    task = new SimpleOfflineChangeDevicePropertyTask(PropertyID
                        , () =>
                        {
                            if (!receiverCommand.TX_RF_POWER(receiverChannelStatus.ChannelIndex, value.Mode, value.Value))
                            {
                                return false;
                            }

                            SetValueToMetadata(value, ReceiverChannelStatus.Metadata);

                            return true;
                        });
                    break;
                default:
                    throw new InvalidOperationException("Invalid running mode");
                }

                // If the container refuses to run the task, the caller gets the undefined error
                // pseudo task rather than the unstarted task.
                if (!TaskContainer.ExecuteTask(() =>
                {
                    (task as IAsyncExecutableTask).ExecuteAsync();

                    return task;
                }))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                return task;
            }
        }

        //--------------------------------------------------------------------
        // IDevicePropertySettingLoader<RFPowerInfo>

        public ITask<ITaskResult> Load(RFPowerInfo value, object additionalInfo = null)
        {
            // Loading a saved setting needs an online receiver, and each rejection is logged.
            // Unlike ChangeValue, the equality check uses the cached Value, and a disabled
            // property records no error.
            lock (this)
            {
                if (!ReceiverStatus.OnlineMode)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (TaskContainer.RunningTask != null)
                {
                    Log.Error("Busy");

                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!IsEnabled)
                {
                    Log.Error("Disabled");

                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (value == Value)
                {
                    Log.Info("Values equal");

                    return PseudoTaskConstants.CompleteTask;
                }

                if (!ValueIsAvailable(value))
                {
                    Log.Error("Value is not available");

                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                var receiverCommand = ReceiverCommand;
                var receiverChannelStatus = ReceiverChannelStatus;
                // The second lambda reports whether the metadata now holds the loaded mode and
                // value, the same test as in the online ChangeValue task.
                var task = new StandardLoadTransmitterPropertyTask(PropertyID
                    , () => receiverCommand.TX_RF_POWER(receiverChannelStatus.ChannelIndex, value.Mode, value.Value)
                    , () => receiverChannelStatus.Metadata.RFPowerMode == value.Mode && receiverChannelStatus.Metadata.RFPowerValue == value.Value);

                if (!TaskContainer.ExecuteTask(() =>
                {
                    ((IAsyncExecutableTask)task).ExecuteAsync();

                    return task;
                }))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                return task;
            }
        }

        //--------------------------------------------------------------------
        // Base

        //----------------------------------------------------------------
        // Enabled

        protected override bool CheckEnabled()
        {
            // Only the four DWR_R0x models and DWR_P01DN can edit RF power; any other device model
            // leaves the property disabled.
            switch (ReceiverStatus.DeviceModel)
            {
            case DeviceModel.DWR_R01D:
            case DeviceModel.DWR_R02D:
            case DeviceModel.DWR_R02DN:
            case DeviceModel.DWR_R03D:
                return CheckEnabled_Standard();
            case DeviceModel.DWR_P01DN:
                return CheckEnabled_DWR_P01DN();
            default:
                return false;
            }
        }

        private bool CheckEnabled_Standard()
        {
            // Offline there is no live device to check, so the property stays editable.
            if (!ReceiverStatus.OnlineMode)
            {
                return true;
            }

            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            // Online, editing needs a live receiver, synced channel metadata and a radio link to
            // the transmitter, checked in that order.
            if (!(ReceiverChannelStatus.Metadata.MetaSync))
            {
                return false;
            }

            if (!(ReceiverChannelStatus.RmStatus.IsLink))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same checks as CheckEnabled_Standard, plus the power switch for this channel must be on.
        /// </summary>
        private bool CheckEnabled_DWR_P01DN()
        {
            if (!ReceiverStatus.OnlineMode)
            {
                return true;
            }

            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            if (!(ReceiverChannelStatus.Metadata.MetaSync))
            {
                return false;
            }

            if (!(ReceiverChannelStatus.RmStatus.IsLink))
            {
                return false;
            }

            if (!ReceiverStatus.CommonStatus.IsPowerSwOn(ReceiverChannelStatus.ChannelIndex))
            {
                return false;
            }

            return true;
        }

        //----------------------------------------------------------------
        // NoData

        protected override bool CheckNoData()
        {
            // OFFLINE
            if (!ReceiverStatus.OnlineMode)
            {
                return false;
            }

            // ONLINE
            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            // NoData is true only when the receiver is online and alive but the channel metadata
            // has not synced yet. For example, online, alive and MetaSync false gives true;
            // offline, or not alive, gives false.
            if (ReceiverChannelStatus.Metadata.MetaSync)
            {
                return false;
            }

            return true;
        }

        protected override void OnNoDataChanged()
        {
            // The available list depends on IsNoData (empty while there is no data), so it is
            // rebuilt whenever the flag flips.
            base.OnNoDataChanged();

            UpdateAvailableValues();
        }

        //----------------------------------------------------------------
        // Value

        private void UpdateValue()
        {
            // Skipped while the receiver is switching from offline to online; the RunningModeState
            // handler reruns this once the state reaches Online.
            if ((ReceiverStatus as IInternalDeviceStatus).RunningModeState == RunningModeState.ChangingOfflineToOnline)
            {
                return;
            }

            if (InternalAvailableValues.Count == 0)
            {
                Value = RFPowerInfo.Void;
                return;
            }

            // Prefers the entry equal to the metadata value. Otherwise it falls back to the entry
            // with the default mode, and failing that to the first entry. Example: with table
            // [Low, Mid, High], metadata reporting a value not in the table, and a default mode of
            // Mid, Value becomes the Mid entry.
            var valueFromSource = GetValueFromSource();
            var index = InternalAvailableValues.FindIndex(value => value == valueFromSource);
            if (index != -1)
            {
                Value = InternalAvailableValues[index];
                return;
            }

            var defaultRFPowerMode = RFPowerUtility.GetDefaultRFPowerMode(null);
            index = InternalAvailableValues.FindIndex(value => value.Mode == defaultRFPowerMode);
            Value = (index != -1) ? InternalAvailableValues[index] : InternalAvailableValues[0];
        }

        private RFPowerInfo GetValueFromSource()
        {
            // Missing channel status or metadata gives Void rather than null.
            return ReceiverChannelStatus?.Metadata?.RFPowerInfo ?? RFPowerInfo.Void;
        }

        private void OnValueChanged()
        {
            // Writing back keeps the metadata equal to the chosen entry, including a fallback
            // chosen when the metadata value was not in the list.
            SetValueToMetadata(Value, ReceiverChannelStatus.Metadata);
        }

        //----------------------------------------------------------------
        // AvailableValue

        private List<RFPowerInfo> InternalAvailableValues
        {
            // Guarded by lock(this) where read through AvailableValues and Value; replaced in
            // place so the reference never changes.
            get;
        }

        private List<RFPowerInfo> CreateAvailableValues()
        {
            var availableValues = new List<RFPowerInfo>();

            // With no data nothing can be offered, which makes UpdateValue set Value to Void.
            if (IsNoData)
            {
                return availableValues;
            }

            // Online without a link, the table cannot be used, so the only choice is the current
            // metadata value. An Unknown mode is replaced by the default RF power info. Offline,
            // or online with a link, the list is built from the transmitter's RF power table.
            if (ReceiverStatus.OnlineMode &&
                !ReceiverChannelStatus.RmStatus.IsLink)
            {
                var value = GetValueFromSource();
                if (value.Mode == RFPower.Unknown)
                {
                    value = RFPowerUtility.GetDefaultRFPowerInfo(null);
                }
                availableValues.Add(value);
            }
            else
            {
                var transmitterInformation = TransmitterInformationBag.TransmitterInformation;
                // No transmitter information yields an empty list, and UpdateValue then sets Value
                // to Void.
                if (transmitterInformation != null)
                {
                    foreach (var rfPowerTableValue in transmitterInformation.RFPowerTable)
                    {
                        availableValues.Add(RFPowerUtility.MakeRFPowerInfoFromRFPowerTableValue(rfPowerTableValue));
                    }
                }
            }

            return availableValues;
        }

        private void UpdateAvailableValues()
        {
            // Same offline-to-online guard as UpdateValue; the list is rebuilt once the state
            // reaches Online.
            if ((ReceiverStatus as IInternalDeviceStatus).RunningModeState == RunningModeState.ChangingOfflineToOnline)
            {
                return;
            }

            var newAvailableValues = CreateAvailableValues();

            // Replaces the contents and raises AvailableValues only when the new list differs in
            // length or in any position, then reselects Value against it.
            if (!ValueCollectionsEqual(newAvailableValues, InternalAvailableValues))
            {
                InternalAvailableValues.Clear();
                InternalAvailableValues.AddRange(newAvailableValues);

                MakePropertyDirty(nameof(AvailableValues));

                OnAvailableValuesChanged();
            }
        }

        private void OnAvailableValuesChanged()
        {
            UpdateValue();
        }

        private bool ValueCollectionsEqual(IList<RFPowerInfo> c1, IList<RFPowerInfo> c2)
        {
            // Order-sensitive: [A, B] and [B, A] count as different and cause a rebuild.
            if (c1.Count != c2.Count)
            {
                return false;
            }

            for (int i = 0; i < c1.Count; ++i)
            {
                if (c1[i] != c2[i])
                {
                    return false;
                }
            }

            return true;
        }

        protected bool ValueIsAvailable(RFPowerInfo value)
        {
            // Reads through AvailableValues, which takes lock(this) again; Monitor locks are
            // reentrant, so calls from inside ChangeValue and Load do not block.
            foreach (var availableValue in AvailableValues)
            {
                if (availableValue == value)
                {
                    return true;
                }
            }

            return false;
        }

        //----------------------------------------------------------------
        // Event

        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
            case nameof(IReceiverStatus.RunningMode):
            case nameof(IInternalDeviceStatus.RunningModeState):
            case nameof(IReceiverStatus.DeviceModel):
            case nameof(IReceiverStatus.Alive):
                // Each relevant change is applied inside UpdateAndRaiseAllProperties, so dirty
                // properties are raised together after the updates.
                UpdateAndRaiseAllProperties(() =>
                {
                    switch (e.PropertyName)
                    {
                    case nameof(IInternalDeviceStatus.RunningModeState):
                        // Reacts only when the offline-to-online switch finishes, redoing the list
                        // and value steps that were skipped during it.
                        if ((ReceiverStatus as IInternalDeviceStatus).RunningModeState != RunningModeState.Online)
                        {
                            return;
                        }

                        UpdateAvailableValues();
                        UpdateValue();
                        break;
                    case nameof(IReceiverStatus.RunningMode):
                    case nameof(IReceiverStatus.DeviceModel):
                    case nameof(IReceiverStatus.Alive):
                        // NoData is recomputed for every case except Alive turning false. When the
                        // receiver dies, the NoData flag keeps its previous state while the list
                        // and Enabled still refresh.
                        if (e.PropertyName != nameof(IReceiverStatus.Alive) || ReceiverStatus.Alive)
                        {
                            UpdateNoData();
                        }
                        UpdateAvailableValues();
                        UpdateEnabled();
                        break;
                    }
                });
                break;
            }
        }

        private void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
            case nameof(IReceiverCommonStatus.IsPowerSwCH1):
            case nameof(IReceiverCommonStatus.IsPowerSwCH2):
                UpdateAndRaiseAllProperties(() =>
                {
                    switch (e.PropertyName)
                    {
                    case nameof(IReceiverCommonStatus.IsPowerSwCH1):
                        // IsPowerSwCH1 belongs to channel index 0 and IsPowerSwCH2 to index 1; a
                        // switch for the other channel is ignored.
                        if (ReceiverChannelStatus.ChannelIndex != 0)
                        {
                            return;
                        }

                        UpdateEnabled();
                        break;
                    case nameof(IReceiverCommonStatus.IsPowerSwCH2):
                        if (ReceiverChannelStatus.ChannelIndex != 1)
                        {
                            return;
                        }

                        UpdateEnabled();
                        break;
                    }
                });
                break;
            }
        }

        private void ReceiverChannelRmStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
            case nameof(IReceiverChannelRmStatus.IsLink):
                UpdateAndRaiseAllProperties(() =>
                {
                    // Link state affects both the enabled check and which branch
                    // CreateAvailableValues takes when online.
                    if (e.PropertyName == nameof(IReceiverChannelRmStatus.IsLink))
                    {
                        UpdateEnabled();
                        UpdateAvailableValues();
                    }
                });
                break;
            }
        }

        private void ReceiverChannelMetadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
            case nameof(IReceiverChannelMetadata.MetaSync):
            case nameof(IReceiverChannelMetadata.RFPowerMode):
            case nameof(IReceiverChannelMetadata.RFPowerValue):
            case nameof(IReceiverChannelMetadata.RFPowerInfo):
                UpdateAndRaiseAllProperties(() =>
                {
                    switch (e.PropertyName)
                    {
                    case nameof(IReceiverChannelMetadata.MetaSync):
                        // A MetaSync change alters NoData, which rebuilds the available list
                        // through OnNoDataChanged, and also changes the enabled check.
                        UpdateNoData();
                        UpdateEnabled();
                        break;
                    case nameof(IReceiverChannelMetadata.RFPowerMode):
                    case nameof(IReceiverChannelMetadata.RFPowerValue):
                    case nameof(IReceiverChannelMetadata.RFPowerInfo):
                        // Any change to the reported RF power can alter the single-entry list used
                        // without a link, and the selection.
                        UpdateAvailableValues();
                        UpdateValue();
                        break;
                    }
                });
                break;
            }
        }

        private void TransmitterInformationBag_TransmitterInformationChanged(object sender, EventArgs e)
        {
            UpdateAndRaiseAllProperties(() =>
            {
                // A new transmitter information object can bring a different RF power table.
                UpdateAvailableValues();
            });
        }


        //--------------------------------------------------------------------
        // Static

        private static void SetValueToMetadata(RFPowerInfo value, IReceiverChannelMetadata metadata)
        {
            // Writes the whole RFPowerInfo; both Value changes and successful offline edits go
            // through here.
            metadata.RFPowerInfo = value;
        }
    }
}
