/*
 * Models one receiver channel's transmitter attenuation as a selectable integer device property,
 * reading and writing it through AttStatusPropertyValueSource. Initialization computes no-data,
 * nonsense, available values, value and enabled state in that order. It then clears the dirty
 * marks and weakly subscribes to receiver, channel, input-level and transmitter-information
 * changes; Cleanup removes the same subscriptions. Each handler recomputes only the states that
 * depend on the changed property, inside UpdateAndRaiseAllProperties. Changes go out with TX_ATT
 * through an offline or online task chosen by the running mode. IsNonsense holds while the input
 * level is not MIC, and it empties the available values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities.Ex;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// Implements IDevicePropertySettingLoader&lt;int&gt; so that a stored setting can be applied
    /// through Load.
    /// </summary>
    internal class AttStatusProperty : StandardSelectableDevicePropertyBase<int>, IAttStatusProperty, IDevicePropertySettingLoader<int>
    {
        /// <summary>
        /// Same marker as AttStatusPropertyValueSource.GetInvalidValue; GetValueFromSource returns
        /// it when no metadata is present.
        /// </summary>
        private static readonly int InvalidValue = -1;

        #region fields

        /// <summary>
        /// Backing field for IsNonsense; it is read under lock(this), the same lock Load takes.
        /// </summary>
        private bool isNonsense;

        #endregion

        #region construct and destruct

        /// <summary>
        /// A null receiverChannelStatus is rejected first, by the value-source constructor
        /// evaluated in the base call; the remaining arguments are checked here.
        /// </summary>
        internal AttStatusProperty(IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus, IReceiverCommand receiverCommand, IDeviceProperty<InputLevelStatus> inputLevelProperty)
            : base(TXPropertyIDs.AttStatus, new AttStatusPropertyValueSource(receiverChannelStatus, receiverCommand))
        {
            if(receiverStatus == null)
            {
                throw new ArgumentNullException("receiverStatus");
            }

            if(receiverCommand == null)
            {
                throw new ArgumentNullException("receiverCommand");
            }

            if(inputLevelProperty == null)
            {
                throw new ArgumentNullException("inputLevelProperty");
            }

            // The channel status object must also carry the transmitter information (ATT min, max,
            // step); if it does not, construction fails with ArgumentNullException.
            ITransmitterInformationBag transmitterInformationBag = receiverChannelStatus as ITransmitterInformationBag;
            if(transmitterInformationBag == null)
            {
                throw new ArgumentNullException("transmitterInformationBag");
            }

            ReceiverStatus = receiverStatus;
            ReceiverChannelStatus = receiverChannelStatus;
            ReceiverCommand = receiverCommand;
            InputLevelProperty = inputLevelProperty;

            TransmitterInformationBag = transmitterInformationBag;
        }

        private IReceiverStatus ReceiverStatus { get; }
        private IReceiverChannelStatus ReceiverChannelStatus { get; }
        private IReceiverCommand ReceiverCommand { get; }
        private IDeviceProperty<InputLevelStatus> InputLevelProperty { get; }
        private ITransmitterInformationBag TransmitterInformationBag { get; }
        #endregion

        #region methods

        /// <summary>
        /// No-data comes first because CheckNonsense and CreateAvailableValues read IsNoData.
        /// Nonsense comes before available values because CreateAvailableValues returns an empty
        /// list while IsNonsense is true.
        /// </summary>
        protected override void InternalInitialize()
        {
            base.InternalInitialize();

            UpdateNoData();
            UpdateNonsenseIfNecessary();
            UpdateAvailableValuesIfNecessary();
            UpdateValueIfNecessary();
            UpdateEnabledIfNecessary();

            // Drops the dirty marks left by the initial updates, such as the one the IsNonsense
            // setter records, before any handler is attached.
            ClearPropertiesDirty();

            // Subscriptions start only after the initial state is computed; weak handlers do not
            // keep this property alive through the observed objects.
            PropertyChangedEventHelper.ObserveWeakly(ReceiverStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(ReceiverChannelStatus.RmStatus, ReceiverChannelRmStatus_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(ReceiverChannelStatus.Metadata, ReceiverChannelMetadata_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(InputLevelProperty, InputLevelProperty_PropertyChanged);
            // The event is named by string here and in Cleanup, so both must match the event's
            // name on ITransmitterInformationBag.
            System.Windows.WeakEventManager<ITransmitterInformationBag, EventArgs>.AddHandler(TransmitterInformationBag, "TransmitterInformationChanged", TransmitterInformationBag_TransmitterInformationChanged);
        }

        /// <summary>
        /// Detaches exactly the six handlers attached in InternalInitialize before the base cleanup
        /// runs.
        /// </summary>
        public override void Cleanup()
        {
            PropertyChangedEventHelper.UnobserveWeakly(ReceiverStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(ReceiverChannelStatus.RmStatus, ReceiverChannelRmStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(ReceiverChannelStatus.Metadata, ReceiverChannelMetadata_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(InputLevelProperty, InputLevelProperty_PropertyChanged);
            System.Windows.WeakEventManager<ITransmitterInformationBag, EventArgs>.RemoveHandler(TransmitterInformationBag, "TransmitterInformationChanged", TransmitterInformationBag_TransmitterInformationChanged);
            base.Cleanup();
        }

        #endregion

        #region property

        //
        // IsNonsense property
        //
        public bool IsNonsense
        {
            get
            {
                lock(this)
                {
                    return isNonsense;
                }
            }
            
            // Acts only on a real change: it marks IsNonsense dirty and rebuilds the available
            // values through OnIsNonsenseChanged.
            private set
            {
                if(isNonsense != value)
                {
                    isNonsense = value;

                    MakePropertyDirty("IsNonsense");
                    OnIsNonsenseChanged();
                }
            }
        }

        #endregion

        #region method Load

        /// <summary>
        /// Applies a stored value through the base loader while holding the same lock the
        /// IsNonsense getter uses.
        /// </summary>
        public ITask<ITaskResult> Load(int value, object additionalInfo)
        {
            lock(this)
            {
                return SettingLoader_Load(value, additionalInfo, true, true);
            }
        }

        #endregion

        #region protected virtual method ChecekEnabled

        /// <summary>
        /// Only the five listed models can be enabled; any other model, including an unknown one,
        /// is always disabled.
        /// </summary>
        protected override bool CheckEnabled()
        {
            switch(ReceiverStatus.DeviceModel)
            {
                case DeviceModel.DWR_R01D:
                case DeviceModel.DWR_R02D:
                case DeviceModel.DWR_R03D:
                case DeviceModel.DWR_R02DN:
                {
                    return CheckEnabled_Standard();
                }

                case DeviceModel.DWR_P01DN:
                {
                    return CheckEnabled_DWR_P01DN();
                }

                default:
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Offline, only the input level matters. Online, the receiver must also be alive, the
        /// metadata synced and the RM link up. The checks run in that order and return at the first
        /// failure.
        /// </summary>
        private bool CheckEnabled_Standard()
        {
            if(!ReceiverStatus.OnlineMode)
            {
                if(InputLevelProperty.Value != InputLevelStatus.MIC)
                {
                    return false;
                }

                return true;
            }
            else
            {
                if(!ReceiverStatus.Alive)
                {
                    return false;
                }

                if(!ReceiverChannelStatus.Metadata.MetaSync)
                {
                    return false;
                }

                if(!ReceiverChannelStatus.RmStatus.IsLink)
                {
                    return false;
                }

                if(InputLevelProperty.Value != InputLevelStatus.MIC)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Same rules as CheckEnabled_Standard, with one more online condition: the power switch
        /// for this channel must be on.
        /// </summary>
        private bool CheckEnabled_DWR_P01DN()
        {
            if(!ReceiverStatus.OnlineMode)
            {
                if(InputLevelProperty.Value != InputLevelStatus.MIC)
                {
                    return false;
                }

                return true;
            }
            else
            {
                if(!ReceiverStatus.Alive)
                {
                    return false;
                }

                if(!ReceiverChannelStatus.Metadata.MetaSync)
                {
                    return false;
                }

                if(!ReceiverChannelStatus.RmStatus.IsLink)
                {
                    return false;
                }

                if(InputLevelProperty.Value != InputLevelStatus.MIC)
                {
                    return false;
                }

                // ReceiverCommonStatus_PropertyChanged refreshes the enabled state when
                // IsPowerSwCH1 or IsPowerSwCH2 changes, so this check stays current.
                if(!ReceiverStatus.CommonStatus.IsPowerSwOn(ReceiverChannelStatus.ChannelIndex))
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

        #region protected virtual method CheckNoData

        /// <summary>
        /// No data only while online with a live receiver whose metadata is not synced. Offline, or
        /// with a dead receiver, this reports data present, for example OnlineMode false gives
        /// false.
        /// </summary>
        protected override bool CheckNoData()
        {
            if(!ReceiverStatus.OnlineMode)
            {
                return false;
            }
            else
            {
                if(!ReceiverStatus.Alive)
                {
                    return false;
                }

                if(ReceiverChannelStatus.Metadata.MetaSync)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

        #region protected virtual method OnNoDataChanged

        /// <summary>
        /// Nonsense and the available values both read IsNoData, so both are rebuilt whenever it
        /// flips.
        /// </summary>
        protected override void OnNoDataChanged()
        {
            UpdateNonsense();
            UpdateAvailableValuesIfNecessary();
        }

        #endregion

        #region protected virtual method CreateAvailableValues

        /// <summary>
        /// Empty while no data or nonsense. Online without an RM link, the only choice is the
        /// current metadata value, unless it is -1. Otherwise values run from AttMin to AttMax by
        /// AttStep, for example min 0, max 10, step 5 gives 0, 5, 10. Missing transmitter
        /// information, a step of zero or less, or min above max gives an empty list; a
        /// non-positive step would never reach max.
        /// </summary>
        protected override IList<int> CreateAvailableValues()
        {
            List<int> availableValues = new List<int>();

            if((IsNoData) || (IsNonsense))
            {
                return availableValues;
            }

            if((ReceiverStatus.OnlineMode) && (!ReceiverChannelStatus.RmStatus.IsLink))
            {
                int valueFromSource = GetValueFromSource();
                if(valueFromSource != InvalidValue)
                {
                    availableValues.Add(valueFromSource);
                }
            }
            else
            {
                ITransmitterInformation transmitterInformation = TransmitterInformationBag.TransmitterInformation;
                if(transmitterInformation != null)
                {
                    int max = transmitterInformation.AttMax;
                    int step = transmitterInformation.AttStep;
                    if(step > 0)
                    {
                        for(int value = transmitterInformation.AttMin; value <= max; value += step)
                        {
                            availableValues.Add(value);
                        }
                    }
                }
            }

            return availableValues;
        }

        /// <summary>
        /// Returns -1 when the channel status or its metadata is null, so the caller can leave the
        /// value out.
        /// </summary>
        private int GetValueFromSource()
        {
            if(ReceiverChannelStatus?.Metadata != null)
            {
                return ReceiverChannelStatus.Metadata.AttStatus;
            }
            return InvalidValue;
        }
        #endregion

        #region IsNonsense

        private void UpdateNonsense()
        {
            IsNonsense = CheckNonsense();
        }

        /// <summary>
        /// Skips the recheck when IsNonsense is already marked changed in the current pass.
        /// </summary>
        private void UpdateNonsenseIfNecessary()
        {
            if(!PropertyIsChanged("IsNonsense"))
            {
                UpdateNonsense();
            }
        }

        /// <summary>
        /// Not nonsense when the input level has data, has function and is MIC, or when this
        /// property itself has no data. Example: input level LINE with data present gives true, so
        /// the list is emptied.
        /// </summary>
        private bool CheckNonsense()
        {
            if(((!InputLevelProperty.IsNoData) && (!InputLevelProperty.IsNoFunction)) && (InputLevelProperty.Value == InputLevelStatus.MIC))
            {
                return false;
            }

            if(IsNoData)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the list unconditionally, since CreateAvailableValues returns an empty list
        /// whenever IsNonsense is true.
        /// </summary>
        private void OnIsNonsenseChanged()
        {
            UpdateAvailableValues();
        }

        #endregion

        #region protected virtual method CreateChangeTask

        /// <summary>
        /// The fields are copied into locals that the task delegates capture, so the delegates use
        /// these instances when they run later.
        /// </summary>
        protected override IChangeDevicePropertyTask CreateChangeTask(int value)
        {
            IReceiverCommand receiverCommand = ReceiverCommand;
            IReceiverChannelStatus receiverChannelStatus = ReceiverChannelStatus;
            IDevicePropertyValueSource<int> valueSource = ValueSource;
            IChangeDevicePropertyTask changeDevicePropertyTask = null;
            switch(ReceiverStatus.RunningMode)
            {
                case RunningMode.Offline:
                {
                    // Offline: sends TX_ATT with the value narrowed to sbyte, so only -128..127
                    // fit. The local metadata is written only when the command succeeds.
                    changeDevicePropertyTask = new SimpleOfflineChangeDevicePropertyTask(PropertyID, () =>
                    {
                        if(receiverCommand.TX_ATT(receiverChannelStatus.ChannelIndex, (sbyte)value) == false)
                        {
                            return false;
                        }

                        valueSource.SetValue(value);
                        return true;
                    });
                    break;
                }

                case RunningMode.Online:
                {
                    // Online: the first delegate sends the command and the second confirms it by
                    // comparing the requested value with the metadata reading. The error bag is
                    // attached to the task before it is returned.
                    changeDevicePropertyTask = new SimpleOnlineChangeTransmitterPropertyTask(PropertyID, () =>
                    {
                        return receiverCommand.TX_ATT(receiverChannelStatus.ChannelIndex, (sbyte)value);
                    }, () =>
                    {
                        return value == valueSource.GetValue();
                    }).Do(t =>
                    {
                        t.ErrorBagEditor = GetErrorBag() as IErrorBagEditor;
                    });
                    break;
                }

                // Any running mode other than Offline or Online cannot produce a task.
                default:
                {
                    throw new InvalidOperationException("Invalid running mode");
                }
            }

            return changeDevicePropertyTask;
        }

        #endregion

        #region SupportsInterruptibleAsyncEdit

        protected override bool SupportsInterruptibleAsyncEdit
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region event handler ReceiverStatus.PropertyChanged

        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "RunningMode":
                case "DeviceModel":
                case "Alive":
                {
                    UpdateAndRaiseAllProperties(delegate
                    {
                        if((e.PropertyName == "RunningMode") || (e.PropertyName == "DeviceModel") || (e.PropertyName == "Alive"))
                        {
                            // When Alive turns false, no-data is not recomputed, so it keeps its
                            // last live state; CheckNoData would otherwise report data present.
                            if((e.PropertyName != "Alive") || (ReceiverStatus.Alive))
                            {
                                UpdateNoData();
                            }
                            UpdateNonsenseIfNecessary();
                            UpdateAvailableValuesIfNecessary();
                            UpdateValueIfNecessary();
                            UpdateEnabledIfNecessary();
                        }
                    });
                    break;
                }
            }
        }

        /// <summary>
        /// Power switch changes only affect the DWR_P01DN enabled check, so only the enabled state
        /// is refreshed.
        /// </summary>
        private void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "IsPowerSwCH1":
                case "IsPowerSwCH2":
                {
                    UpdateAndRaiseAllProperties(delegate
                    {
                        if((e.PropertyName == "IsPowerSwCH1") || (e.PropertyName == "IsPowerSwCH2"))
                        {
                            UpdateEnabled();
                        }
                    });
                    break;
                }
            }
        }

        /// <summary>
        /// IsLink decides between the single-value list and the full ATT range, and it gates the
        /// online enabled checks.
        /// </summary>
        private void ReceiverChannelRmStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "IsLink":
                {
                    UpdateAndRaiseAllProperties(delegate
                    {
                        if(e.PropertyName == "IsLink")
                        {
                            UpdateAvailableValues();
                            UpdateEnabled();
                        }
                    });
                    break;
                }
            }
        }

        /// <summary>
        /// MetaSync changes no-data, which also updates nonsense and the list through
        /// OnNoDataChanged. AttStatus changes the current value and the single-value list used
        /// online without a link.
        /// </summary>
        private void ReceiverChannelMetadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "MetaSync":
                case "AttStatus":
                {
                    UpdateAndRaiseAllProperties(delegate
                    {
                        switch(e.PropertyName)
                        {
                            case "MetaSync":
                            {
                                UpdateNoData();
                                UpdateEnabledIfNecessary();
                                break;
                            }

                            case "AttStatus":
                            {
                                UpdateAvailableValues();
                                UpdateValue();
                                break;
                            }
                        }
                    });
                    break;
                }
            }
        }

        /// <summary>
        /// Nonsense and enabled both depend on whether the input level is MIC.
        /// </summary>
        private void InputLevelProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "Value":
                {
                    UpdateAndRaiseAllProperties(delegate
                    {
                        if(e.PropertyName == "Value")
                        {
                            UpdateNonsense();
                            UpdateEnabledIfNecessary();
                        }
                    });
                    break;
                }
            }
        }
        #endregion

        #region event handler TransmitterInformationBag.TransmitterInformationChanged

        /// <summary>
        /// New transmitter information can change AttMin, AttMax or AttStep, so the list is
        /// rebuilt.
        /// </summary>
        private void TransmitterInformationBag_TransmitterInformationChanged(object sender, EventArgs e)
        {
            UpdateAndRaiseAllProperties(delegate
            {
                UpdateAvailableValues();
            });
        }

        #endregion
    }
}
