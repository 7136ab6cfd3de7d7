/*
 * Models one receiver channel's transmitter input level (MIC, LINE_Minus20dBu, LINE_Plus4dBu or
 * AES3) as an editable device property. Enablement, the no-data state and the list of offered
 * levels are recomputed from receiver status, channel metadata, the transmitter type property and
 * the transmitter information bag, and the observer methods turn each relevant change into dirty
 * flags. ChangeValue and Load validate their input under a lock. They then build a task that sends
 * TX_MIC_LINE_SEL for the channel and start it through the TaskContainer, which is refused while
 * another task is running. Offline changes write the metadata themselves, while online changes and
 * loads carry a check that compares the metadata with the requested level.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

using log4net;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// Beyond the base class inputs, this property needs the transmitter type and the transmitter
    /// information, because both decide which levels are offered and the type also decides
    /// enablement on older R01D firmware.
    /// </summary>
    internal class InputLevelProperty : SelectableReceiverChannelPropertyBase<InputLevelStatus>, IDevicePropertyEditor<InputLevelStatus>, IDevicePropertyAsyncEditor<InputLevelStatus>, IDevicePropertySettingLoader<InputLevelStatus>
    {
        public InputLevelProperty
        (
            IConfiguration configuration,
            IReceiverCommand receiverCommand,
            IReceiverStatus receiverStatus,
            IReceiverChannelStatus receiverChannelStatus,
            IDeviceProperty<TransmitterType> transmitterTypeProperty
        )
            : base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
            if (transmitterTypeProperty == null)
            {
                throw new ArgumentNullException("transmitterTypeProperty");
            }

            // The information bag is not passed on its own but taken from the channel status
            // object, so the channel status given must also implement ITransmitterInformationBag
            // or construction throws.
            var transmitterInformationBag = receiverChannelStatus as ITransmitterInformationBag;
            if (transmitterInformationBag == null)
            {
                throw new ArgumentNullException("transmitterInformationBag");
            }

            this.TransmitterTypeProperty = transmitterTypeProperty;
            this.TransmitterInformationBag = transmitterInformationBag;
        }

        private IDeviceProperty<TransmitterType> TransmitterTypeProperty { get; }
        private ITransmitterInformationBag TransmitterInformationBag { get; }

        protected override void StartObservingEvents()
        {
            // Base subscriptions start first here and stop last in StopObservingEvents, so this
            // class's two extra handlers live inside the base subscription lifetime.
            base.StartObservingEvents();

            PropertyChangedEventHelper.Observe(this.TransmitterTypeProperty, this.TransmitterTypeProperty_PropertyChanged);
            this.TransmitterInformationBag.TransmitterInformationChanged += this.TransmitterInformationBag_TransmitterInformationChanged;
        }

        protected override void StopObservingEvents()
        {
            PropertyChangedEventHelper.Unobserve(this.TransmitterTypeProperty, this.TransmitterTypeProperty_PropertyChanged);
            this.TransmitterInformationBag.TransmitterInformationChanged -= this.TransmitterInformationBag_TransmitterInformationChanged;

            base.StopObservingEvents();
        }

        public void SetValue(InputLevelStatus value)
        {
            // Synchronous wrapper: passes no additional info and waits on whatever task
            // ChangeValue returns, including the pseudo tasks from its early checks.
            this.ChangeValue(value, null).WaitUntilDone();
        }

        public ITask<ITaskResult> ChangeValue(InputLevelStatus value, object additionalInfo)
        {
            // The checks and the task start all run under the instance lock, so two callers on
            // this instance cannot both see an idle TaskContainer and both start a task.
            lock (this)
            {
                if (this.TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }
                // A disabled property records an undefined error in the error bag, when one is
                // available, and returns the error task; the other rejections return without
                // touching the bag.
                if (this.IsEnabled == false)
                {
                    var errorBag = this.GetErrorBag();
                    errorBag?.AddError(ErrorUtility.CreateUndefinedError());

                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // The comparison uses the channel metadata, not the cached Value, so a request
                // that matches the level the metadata already holds completes without sending a
                // command.
                if (this.ValueIsCurrentValue(value))
                {
                    return PseudoTaskConstants.CompleteTask;
                }
                if (this.ValueIsAvailable(value) == false)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // Copied into locals so the task delegates use the command and status objects read
                // now, instead of reading the properties again whenever the task runs.
                var receiverCommand = this.ReceiverCommand;
                var receiverChannelStatus = this.ReceiverChannelStatus;

                ITask<ITaskResult> task = null;
                switch (this.DeviceStatus.RunningMode)
                {
                    case RunningMode.Offline:
                        // Offline, the delegate writes the new level into the metadata itself, and
                        // only after TX_MIC_LINE_SEL reports success; a false return leaves the
                        // metadata unchanged.
                        task = new SimpleOfflineChangeDevicePropertyTask
                        (
                            TXPropertyIDs.InputLevel,
                            () =>
                            {
                                if (receiverCommand.TX_MIC_LINE_SEL(receiverChannelStatus.ChannelIndex, value) == false)
                                {
                                    return false;
                                }
                                receiverChannelStatus.Metadata.InputLevelStatus = value;
                                return true;
                            }
                        );
                        break;
                    case RunningMode.Online:
                        // Online, the first delegate only sends the command; the second tests
                        // whether the metadata holds the requested level, and the error bag is
                        // attached only when it implements IErrorBagEditor, otherwise the cast
                        // gives null.
                        task = new SimpleOnlineChangeTransmitterPropertyTask(TXPropertyIDs.InputLevel, () => receiverCommand.TX_MIC_LINE_SEL(receiverChannelStatus.ChannelIndex, value), () => value == receiverChannelStatus.Metadata.InputLevelStatus)
                        .Do(t => t.ErrorBagEditor = this.GetErrorBag() as IErrorBagEditor);
                        break;
                    default:
                        // A running mode other than Offline or Online throws while the lock is
                        // held, rather than returning an error task.
                        throw new InvalidOperationException("Invalid running mode");
                }

                // ExecuteTask receives a factory that starts the task asynchronously and returns
                // it; when ExecuteTask returns false the caller gets the undefined error task
                // instead of the created one.
                if (this.TaskContainer.ExecuteTask(() =>
                    {
                        (task as Models.Utilities.IAsyncExecutableTask).ExecuteAsync();
                        return task;
                    }) == false)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                return task;
            }
        }

        /// <summary>
        /// Applies a level from loaded settings; unlike ChangeValue, it is refused outside online
        /// mode, compares against the cached Value rather than the metadata, logs each rejection
        /// and records nothing in the error bag.
        /// </summary>
        public ITask<ITaskResult> Load(InputLevelStatus value, object additionalInfo)
        {
            lock (this)
            {
                if (this.DeviceStatus.OnlineMode == false)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                if (this.TaskContainer.RunningTask != null)
                {
                    Log.Error("Busy");
                    return PseudoTaskConstants.BusyErrorTask;
                }
                if (this.IsEnabled == false)
                {
                    Log.Error("Disabled");
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                if (value == this.Value)
                {
                    Log.Info("Values equal");
                    return PseudoTaskConstants.CompleteTask;
                }
                if (this.ValueIsAvailable(value) == false)
                {
                    Log.Error("Value is not available");
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                var receiverCommand = this.ReceiverCommand;
                var receiverChannelStatus = this.ReceiverChannelStatus;
                // The load task carries the same command and the same metadata check as an online
                // change, but has no error bag editor.
                var task = new StandardLoadTransmitterPropertyTask
                (
                    TXPropertyIDs.InputLevel,
                    () => receiverCommand.TX_MIC_LINE_SEL(receiverChannelStatus.ChannelIndex, value),
                    () => receiverChannelStatus.Metadata.InputLevelStatus == value
                );
                if (this.TaskContainer.ExecuteTask(() =>
                    {
                        ((Models.Utilities.IAsyncExecutableTask)task).ExecuteAsync();
                        return task;
                    }) == false)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                return task;
            }
        }

        /// <summary>
        /// Chooses the enablement rule by receiver model, and any model not listed is never
        /// enabled; for DWR_R01D, a system version for which LessThan1_20 is true uses the
        /// offline-only rule, and later versions use the standard rule.
        /// </summary>
        protected override Boolean CheckEnabled()
        {
            switch(this.ReceiverStatus.DeviceModel)
            {
                case DeviceModel.DWR_R01D:
                    if (SystemVersionUtility.LessThan1_20(this.ReceiverStatus.SystemVersion))
                    {
                        return this.CheckEnabled_DWR_R01D_LessThanVer1_20();
                    }
                    else
                    {
                        return this.CheckEnabled_Standard();
                    }
                case DeviceModel.DWR_R02DN:
                case DeviceModel.DWR_R02D:
                case DeviceModel.DWR_R03D:
                    return this.CheckEnabled_Standard();
                case DeviceModel.DWR_P01DN:
                    return this.CheckEnabled_DWR_P01DN();

                default:
                    return false;
            }
        }

        /// <summary>
        /// Offline the level is always editable; online it also needs a live receiver, synchronised
        /// channel metadata, a linked channel and a link version for which SupportsWSVer3 is true.
        /// </summary>
        private Boolean CheckEnabled_Standard()
        {
            if (this.DeviceStatus.OnlineMode == false)
            {
                return true;
            }

            if (this.ReceiverStatus.Alive == false)
            {
                return false;
            }
            if (this.ReceiverChannelStatus.Metadata.MetaSync == false)
            {
                return false;
            }
            if (this.ReceiverChannelStatus.RmStatus.IsLink == false)
            {
                return false;
            }
            if (this.ReceiverChannelStatus.RmStatus.Version.SupportsWSVer3() == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This rule is never enabled online, and its dependence on the transmitter type is why a
        /// type change dirties IsEnabled.
        /// </summary>
        private Boolean CheckEnabled_DWR_R01D_LessThanVer1_20()
        {
            if (this.DeviceStatus.OnlineMode)
            {
                return false;
            }
            // Offline on older R01D firmware, every transmitter type except DWM-01 may be set.
            return (this.TransmitterTypeProperty.Value != TransmitterType.Dwm01);
        }

        /// <summary>
        /// Applies the same checks as CheckEnabled_Standard and adds one more: IsPowerSwOn must be
        /// true for this channel's ReceiverChannelIndex in the receiver's common status.
        /// </summary>
        private Boolean CheckEnabled_DWR_P01DN()
        {
            if (this.DeviceStatus.OnlineMode == false)
            {
                return true;
            }

            if (this.ReceiverStatus.Alive == false)
            {
                return false;
            }
            if (this.ReceiverChannelStatus.Metadata.MetaSync == false)
            {
                return false;
            }
            if (this.ReceiverChannelStatus.RmStatus.IsLink == false)
            {
                return false;
            }
            if (this.ReceiverChannelStatus.RmStatus.Version.SupportsWSVer3() == false)
            {
                return false;
            }
            if (this.ReceiverStatus.CommonStatus.IsPowerSwOn(this.ReceiverChannelIndex) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// CreateAvailableValues returns an empty list while IsNoData holds, so the offered levels
        /// are dirtied every time the no-data state is.
        /// </summary>
        protected override void MakeIsNoDataDirtyWithoutLock()
        {
            base.MakeIsNoDataDirtyWithoutLock();
            this.MakeAvailableValuesDirtyWithoutLock();
        }

        /// <summary>
        /// No data means online with a live receiver whose channel metadata is not yet
        /// synchronised; offline or with a dead receiver this returns false.
        /// </summary>
        protected override Boolean CheckNoData()
        {
            if (this.DeviceStatus.OnlineMode == false)
            {
                return false;
            }

            if (this.ReceiverStatus.Alive == false)
            {
                return false;
            }
            if (this.ReceiverChannelStatus.Metadata.MetaSync)
            {
                return false;
            }
            return true;
        }

        protected override Boolean ValueIsCurrentValue(InputLevelStatus value)
        {
            return value == this.ReceiverChannelStatus.Metadata.InputLevelStatus;
        }

        /// <summary>
        /// The byte maximum, 255, cast to the level type, serves as this property's invalid value.
        /// </summary>
        protected override InputLevelStatus InvalidValue()
        {
            return (InputLevelStatus)Byte.MaxValue;
        }

        protected override Boolean ValuesEqual(InputLevelStatus value1, InputLevelStatus value2)
        {
            return value1 == value2;
        }

        /// <summary>
        /// Falls back to Mic, writes it into the metadata and returns its index; returns -1,
        /// changing nothing, when Mic is not offered. For example, [MIC, AES3] gives 0 and
        /// [AES3] gives -1.
        /// </summary>
        protected override Int32 AdjustCurrentValue(IReadOnlyList<InputLevelStatus> availableValues)
        {
            Int32 index = 0;
            foreach (var availableValue in availableValues)
            {
                if (availableValue == InputLevelStatus.MIC)
                {
                    break;
                }
                index += 1;
            }
            // The loop stops at the first MIC, so index reaches Count only when MIC is absent; an
            // empty list gives 0 against a count of 0 and returns -1.
            if (index >= availableValues.Count)
            {
                return -1;
            }
            this.ReceiverChannelStatus.Metadata.InputLevelStatus = availableValues[index];
            return index;
        }

        protected override List<InputLevelStatus> CreateAvailableValues()
        {
            var availableValues = new List<InputLevelStatus>();

            // With no data, or before any transmitter information exists, nothing is offered at
            // all, not even MIC.
            if (this.IsNoData)
            {
                return availableValues;
            }

            var transmitterInformation = this.TransmitterInformationBag.TransmitterInformation;
            if (transmitterInformation == null)
            {
                return availableValues;
            }

            var inputLevelTable = transmitterInformation.InputLevelTable;

            // Bit 0x01 of the table offers MIC, 0x02 LINE_Minus20dBu, 0x04 LINE_Plus4dBu and 0x10
            // AES3; bit 0x08 is not read. With a table of 0x13 the list is MIC, LINE_Minus20dBu,
            // AES3.
            if ((inputLevelTable & 0x01) != 0)
            {
                availableValues.Add(InputLevelStatus.MIC);
            }

            Boolean isNonSupportType = false;
            // The MIC bit counts for every transmitter type, but the five types listed here get
            // nothing else; with a table of 0x13 and Dwm02 the list is only MIC.
            switch(this.TransmitterTypeProperty.Value)
            {
                case TransmitterType.Dwm01:
                case TransmitterType.Dwm02:
                case TransmitterType.Dwm02N:
                case TransmitterType.Dwm03N:
                case TransmitterType.DWM30:
                    isNonSupportType = true;
                    break;
                default:
                    isNonSupportType = false;
                    break;
            }
            if (isNonSupportType == false)
            {
                if ((inputLevelTable & 0x02) != 0)
                {
                    availableValues.Add(InputLevelStatus.LINE_Minus20dBu);
                }
                if ((inputLevelTable & 0x04) != 0)
                {
                    availableValues.Add(InputLevelStatus.LINE_Plus4dBu);
                }
                if ((inputLevelTable & 0x10) != 0)
                {
                    availableValues.Add(InputLevelStatus.AES3);
                }
            }
            return availableValues;
        }

        /// <summary>
        /// Accepts exactly the three device status names that OnDeviceStatusPropertyChanged acts
        /// on, and returns false for any other name.
        /// </summary>
        protected override Boolean ShouldHandleDeviceStatusPropertyChanged(String propertyName)
        {
            switch (propertyName)
            {
                case "RunningMode":
                case "DeviceModel":
                case "Alive":
                    return true;
                default:
                    return false;
            }
        }

        protected override void OnDeviceStatusPropertyChanged(String propertyName)
        {
            switch (propertyName)
            {
                case "RunningMode":
                case "DeviceModel":
                case "Alive":
                    this.MakeIsEnabledDirty();
                    // IsNoData is dirtied for RunningMode and DeviceModel changes, but for Alive
                    // only when the device is now alive; enablement, value and offered levels are
                    // dirtied in all three cases.
                    if((propertyName != "Alive") || (this.DeviceStatus.Alive == true))
                    {
                        this.MakeIsNoDataDirty();
                    }
                    this.MakeValueDirty();
                    this.MakeAvailableValuesDirty();
                    break;
            }
        }

        protected override Boolean ShouldHandleReceiverCommonStatusPropertyChanged(String propertyName)
        {
            switch (propertyName)
            {
                case "IsPowerSwCH1":
                case "IsPowerSwCH2":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A change to either channel's power switch dirties enablement; only
        /// CheckEnabled_DWR_P01DN reads the switch, and only for this channel.
        /// </summary>
        protected override void OnReceiverCommonStatusPropertyChanged(String propertyName)
        {
            switch (propertyName)
            {
                case "IsPowerSwCH1":
                case "IsPowerSwCH2":
                    this.MakeIsEnabledDirty();
                    break;
            }
        }

        protected override Boolean ShouldHandleReceiverChannelRmStatusPropertyChanged(String propertyName)
        {
            switch (propertyName)
            {
                case "IsLink":
                case "Version":
                    return true;
                default:
                    return false;
            }
        }

        protected override void OnReceiverChannelRmStatusPropertyChanged(String propertyName)
        {
            switch (propertyName)
            {
                // A link change only affects enablement; a version change also dirties the value
                // and the offered levels.
                case "IsLink":
                    this.MakeIsEnabledDirty();
                    break;
                case "Version":
                    this.MakeIsEnabledDirty();
                    this.MakeValueDirty();
                    this.MakeAvailableValuesDirty();
                    break;
            }
        }

        protected override Boolean ShouldHandleReceiverChannelMetadataPropertyChanged(String propertyName)
        {
            switch (propertyName)
            {
                case "MetaSync":
                case "InputLevelStatus":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A metadata sync change affects both enablement and the no-data state, while a newly
        /// reported level only dirties Value.
        /// </summary>
        protected override void OnReceiverChannelMetadataPropertyChanged(String propertyName)
        {
            switch (propertyName)
            {
                case "MetaSync":
                    this.MakeIsEnabledDirty();
                    this.MakeIsNoDataDirty();
                    break;
                case "InputLevelStatus":
                    this.MakeValueDirty();
                    break;
            }
        }

        /// <summary>
        /// Only changes to the type's Value matter: the type filters the offered levels in
        /// CreateAvailableValues and decides enablement on older R01D firmware, so both are dirtied
        /// inside UpdateAndRaiseAllProperties.
        /// </summary>
        private void TransmitterTypeProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Value")
            {
                return;
            }

            this.UpdateAndRaiseAllProperties(() =>
            {
                if (e.PropertyName == "Value")
                {
                    this.MakeAvailableValuesDirty();
                    this.MakeIsEnabledDirty();
                }
            });
        }

        private void TransmitterInformationBag_TransmitterInformationChanged(object sender, EventArgs e)
        {
            // New transmitter information can bring a different input level table, so only the
            // offered levels are dirtied.
            this.UpdateAndRaiseAllProperties(() =>
            {
                this.MakeAvailableValuesDirty();
            });
        }

        /// <summary>
        /// One static logger, named after the declaring type, serves all instances; Load logs each
        /// rejection, while ChangeValue logs nothing.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "ロギングで使用するため。")]
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
