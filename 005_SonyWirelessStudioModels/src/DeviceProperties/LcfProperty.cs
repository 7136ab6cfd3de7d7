/*
 * Exposes a transmitter's LCF setting for one receiver channel as a selectable ushort device
 * property. It is built on StandardSelectableDevicePropertyBase, with an LcfPropertyValueSource
 * that wraps the channel status and the receiver command. InternalInitialize computes NoData,
 * AvailableValues, Value and Enabled in that order, clears the dirty flags, and then subscribes
 * weakly to five sources: the receiver status, its common status, the channel RM status, the
 * channel metadata and the transmitter information bag. Cleanup removes those same subscriptions
 * before calling the base. Each change handler recomputes only the state its event affects, inside
 * UpdateAndRaiseAllProperties, and edits become offline or online change tasks chosen by the
 * receiver's running mode.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities.Ex;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using log4net;
using GenericExtension = Sony.WirelessStudio.Models.Extensions.GenericExtension;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// LCFプロパティ
    /// </summary>
    /// <seealso cref="StandardSelectableDevicePropertyBase" />
    /// <seealso cref="IDevicePropertyEditor{UInt16}" />
    /// <seealso cref="IDevicePropertyInterruptibleAsyncEditor" />
    /// <seealso cref="IDevicePropertySettingLoader{UInt16}" />
    /// <seealso cref="IDevicePropertySettingLoader" />
    internal class LcfProperty : StandardSelectableDevicePropertyBase<ushort>, IDevicePropertyEditor<ushort>, IDevicePropertyInterruptibleAsyncEditor<ushort>, IDevicePropertySettingLoader<ushort>
    {
        #region "Constructors"

        /// <summary>
        /// Initializes a new instance of the <see cref="LcfProperty"/> class.
        /// </summary>
        /// <param name="receiverStatus">The receiver status.</param>
        /// <param name="receiverChannelStatus">The receiver channel status.</param>
        /// <param name="receiverCommand">The receiver command.</param>
        /// <exception cref="System.ArgumentNullException">
        /// receiverStatus is null. または
        /// receiverCommand is null. または
        /// transmitterInformationBag is null.
        /// </exception>
        internal LcfProperty(IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus, IReceiverCommand receiverCommand)
            : base(TXPropertyIDs.Lcf, new LcfPropertyValueSource(receiverChannelStatus, receiverCommand))
        {
            // These checks run after the base constructor has already built the value source from
            // receiverChannelStatus and receiverCommand.
            if (receiverStatus == null) throw new ArgumentNullException(nameof(receiverStatus));
            if (receiverCommand == null) throw new ArgumentNullException(nameof(receiverCommand));

            // The channel status must also implement ITransmitterInformationBag. The as-cast
            // yields null when it does not, or when receiverChannelStatus itself is null, and
            // either case throws below under the bag's name.
            var transmitterInformationBag = receiverChannelStatus as ITransmitterInformationBag;

            if (transmitterInformationBag == null) throw new ArgumentNullException(nameof(transmitterInformationBag));

            this.ReceiverStatus = receiverStatus;
            this.ReceiverChannelStatus = receiverChannelStatus;
            this.ReceiverCommand = receiverCommand;
            this.TransmitterInformationBag = transmitterInformationBag;
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Dependencies captured at construction. ReceiverChannelStatus and
        /// TransmitterInformationBag are the same object seen through two interfaces.
        /// </summary>
        private IReceiverStatus ReceiverStatus { get; }

        private IReceiverChannelStatus ReceiverChannelStatus { get; }

        private IReceiverCommand ReceiverCommand { get; }

        private ITransmitterInformationBag TransmitterInformationBag { get; }

        #endregion

        #region "Methods"

        /// <summary>
        /// NoData is settled first because CreateAvailableValues returns an empty list while
        /// IsNoData is true, and Value and Enabled are derived after the list. Subscribing last
        /// means no change handler can run before this initial state exists.
        /// </summary>
        protected override void InternalInitialize()
        {
            base.InternalInitialize();

            this.UpdateNoData();
            this.UpdateAvailableValuesIfNecessary();
            this.UpdateValueIfNecessary();
            this.UpdateEnabledIfNecessary();
            this.ClearPropertiesDirty();

            PropertyChangedEventHelper.ObserveWeakly(this.ReceiverStatus, this.ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.ReceiverStatus.CommonStatus, this.ReceiverCommonStatus_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.ReceiverChannelStatus.RmStatus, this.ReceiverChannelRmStatus_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.ReceiverChannelStatus.Metadata, this.ReceiverChannelMetadata_PropertyChanged);
            // WeakEventManager holds the handler weakly, so the bag does not keep this property
            // alive; Cleanup must remove it with the same handler reference.
            WeakEventManager<ITransmitterInformationBag, EventArgs>.AddHandler(this.TransmitterInformationBag, nameof(this.TransmitterInformationBag.TransmitterInformationChanged), this.TransmitterInformationBag_TransmitterInformationChanged);
        }

        /// <summary>
        /// デバイスプロパティのクリーンアップを行います
        /// </summary>
        public override void Cleanup()
        {
            // Mirrors the five subscriptions made in InternalInitialize, with the same handler
            // references, and only then runs the base cleanup.
            PropertyChangedEventHelper.UnobserveWeakly(this.ReceiverStatus, this.ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.ReceiverStatus.CommonStatus, this.ReceiverCommonStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.ReceiverChannelStatus.RmStatus, this.ReceiverChannelRmStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.ReceiverChannelStatus.Metadata, this.ReceiverChannelMetadata_PropertyChanged);
            WeakEventManager<ITransmitterInformationBag, EventArgs>.RemoveHandler(this.TransmitterInformationBag, nameof(this.TransmitterInformationBag.TransmitterInformationChanged), this.TransmitterInformationBag_TransmitterInformationChanged);

            base.Cleanup();
        }

        #region SettingLoader

        /// <summary>
        /// Locks on this instance and delegates to the base SettingLoader_Load, passing both true
        /// flags through unchanged.
        /// </summary>
        public ITask<ITaskResult> Load(ushort value, object additionalInfo)
        {
            lock (this)
            {
                return this.SettingLoader_Load(value, additionalInfo, true, true);
            }
        }

        #endregion

        #region Enabled property

        /// <summary>
        /// Only the five listed receiver models can enable LCF, and any other model yields false.
        /// The four DWR_R models share one rule; DWR_P01DN adds a power-switch check.
        /// </summary>
        protected override bool CheckEnabled()
        {
            switch (this.ReceiverStatus.DeviceModel)
            {
                case DeviceModel.DWR_R01D:
                case DeviceModel.DWR_R02D:
                case DeviceModel.DWR_R02DN:
                case DeviceModel.DWR_R03D:
                    return this.CheckEnabled_Major();
                case DeviceModel.DWR_P01DN:
                    return this.CheckEnabled_DWR_P01DN();
                default:
                    return false;
            }
        }

        /// <summary>
        /// Offline mode always enables editing. Online, the receiver must be alive, the channel
        /// metadata synced and the RM linked; for example, alive and synced with IsLink false gives
        /// false.
        /// </summary>
        private bool CheckEnabled_Major()
        {
            if (!this.ReceiverStatus.OnlineMode)
            {
                return true;
            }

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

            return true;
        }

        /// <summary>
        /// Same online sequence as CheckEnabled_Major, plus the common status must report the power
        /// switch on for this channel's index.
        /// </summary>
        private bool CheckEnabled_DWR_P01DN()
        {
            if (!this.ReceiverStatus.OnlineMode)
            {
                return true;
            }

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

            if (!this.ReceiverStatus.CommonStatus.IsPowerSwOn(this.ReceiverChannelStatus.ChannelIndex))
            {
                return false;
            }
            return true;
        }

        #endregion

        #region NoData property

        /// <summary>
        /// NoData is true only online, with a live receiver whose channel metadata is not yet
        /// synced. Offline or with a dead receiver it is false, so those cases are handled by
        /// CheckEnabled instead.
        /// </summary>
        protected override bool CheckNoData()
        {
            if (!this.ReceiverStatus.OnlineMode)
            {
                return false;
            }

            if (!this.ReceiverStatus.Alive)
            {
                return false;
            }

            if (this.ReceiverChannelStatus.Metadata.MetaSync)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region AvailableValues property

        /// <summary>
        /// NoData gives an empty list. The RM-unlinked online branch offers at most one entry. The
        /// other branch, which includes offline mode, decodes each LcfTable entry with LcfCoder in
        /// table order, and a null TransmitterInformation leaves the list empty.
        /// </summary>
        protected override IList<ushort> CreateAvailableValues()
        {
            var availableValues = new List<ushort>();

            if (this.IsNoData)
            {
                return availableValues;
            }

            if (this.ReceiverStatus.OnlineMode && !this.ReceiverChannelStatus.RmStatus.IsLink)
            {
                // RM未リンク時：GetValueFromSource()でMetaDataから値を取得
                var value = this.GetValueFromSource();
                // InvalidValue (0xFFFF) marks a missing metadata LCF and is kept out of the list.
                if (value != InvalidValue)
                {
                    availableValues.Add(value);
                }
            }
            else
            {
                // 通常時：TransmitterInformationのLCFテーブルから値を取得
                var transmitterInformation = this.TransmitterInformationBag.TransmitterInformation;
                if (transmitterInformation != null)
                {
                    foreach (var element in transmitterInformation.LcfTable)
                    {
                        var value = LcfCoder.Decode(element);
                        availableValues.Add(value);
                    }
                }
            }

            return availableValues;
        }

        /// <summary>
        /// Null-propagation covers a null channel status, null metadata or a null Lcf, and any of
        /// these returns InvalidValue.
        /// </summary>
        private ushort GetValueFromSource()
        {
            var value = this.ReceiverChannelStatus?.Metadata?.Lcf;
            if (value != null)
            {
                return (ushort)value;
            }
            else
            {
                return InvalidValue;
            }
        }

        #endregion

        #region ChangeDevicePropertyTask

        /// <summary>
        /// Copies the command, channel status and value source into locals that the task delegates
        /// capture. Offline, the value source is set directly only after TX_LCF returns true.
        /// Online, the send delegate and a completion check (the value source reading back the
        /// requested value) go to the task, which takes its error bag from this property. Any other
        /// running mode throws.
        /// </summary>
        protected override IChangeDevicePropertyTask CreateChangeTask(ushort value)
        {
            var receiverCommand = this.ReceiverCommand;
            var receiverChannelStatus = this.ReceiverChannelStatus;
            var valueSource = this.ValueSource;
            IChangeDevicePropertyTask task = null;
            switch (this.ReceiverStatus.RunningMode)
            {
                case RunningMode.Offline:
                    task = new SimpleOfflineChangeDevicePropertyTask(this.PropertyID, () =>
                    {
                        if (!receiverCommand.TX_LCF(receiverChannelStatus.ChannelIndex, value))
                        {
                            return false;
                        }

                        valueSource.SetValue(value);
                        return true;
                    });
                    break;
                case RunningMode.Online:
                    task = new SimpleOnlineChangeTransmitterPropertyTask(this.PropertyID, () => receiverCommand.TX_LCF(receiverChannelStatus.ChannelIndex, value), () => value == valueSource.GetValue())
                                            .Do(t => t.ErrorBagEditor = this.GetErrorBag() as IErrorBagEditor);
                    break;
                default:
                    throw new InvalidOperationException("Invalid running mode");
            }
            return task;
        }

        #endregion

        /// <summary>
        /// Tells the base that this property supports interruptible async editing, in line with the
        /// IDevicePropertyInterruptibleAsyncEditor interface.
        /// </summary>
        protected override bool SupportsInterruptibleAsyncEdit
        {
            get { return true; }
        }

        /// <summary>
        /// The outer filter skips UpdateAndRaiseAllProperties for unrelated properties. When Alive
        /// turns false, NoData is left as it was, because CheckNoData would return false for a dead
        /// receiver; RunningMode and DeviceModel changes always recompute it.
        /// </summary>
        private void ReceiverStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.ReceiverStatus.RunningMode) ||
                e.PropertyName == nameof(this.ReceiverStatus.DeviceModel) ||
                e.PropertyName == nameof(this.ReceiverStatus.Alive))
            {
                this.UpdateAndRaiseAllProperties(() =>
                {
                    if (e.PropertyName == nameof(this.ReceiverStatus.RunningMode) ||
                        e.PropertyName == nameof(this.ReceiverStatus.DeviceModel) ||
                        e.PropertyName == nameof(this.ReceiverStatus.Alive))
                    {
                        if (e.PropertyName != nameof(this.ReceiverStatus.Alive) ||
                            this.ReceiverStatus.Alive)
                        {
                            this.UpdateNoData();
                        }
                        this.UpdateAvailableValuesIfNecessary();
                        this.UpdateValueIfNecessary();
                        this.UpdateEnabledIfNecessary();
                    }
                });
            }
        }

        /// <summary>
        /// Power switch changes affect only Enabled, and only the DWR_P01DN rule reads them.
        /// </summary>
        private void ReceiverCommonStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.ReceiverStatus.CommonStatus.IsPowerSwCH1) ||
                e.PropertyName == nameof(this.ReceiverStatus.CommonStatus.IsPowerSwCH2))
            {
                this.UpdateAndRaiseAllProperties(() =>
                {
                    if (e.PropertyName == nameof(this.ReceiverStatus.CommonStatus.IsPowerSwCH1) ||
                        e.PropertyName == nameof(this.ReceiverStatus.CommonStatus.IsPowerSwCH2))
                    {
                        this.UpdateEnabled();
                    }
                });
            }
        }

        /// <summary>
        /// Online, the link state decides where AvailableValues come from and also feeds Enabled,
        /// so both are rebuilt without the IfNecessary checks.
        /// </summary>
        private void ReceiverChannelRmStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.ReceiverChannelStatus.RmStatus.IsLink))
            {
                this.UpdateAndRaiseAllProperties(() =>
                {
                    if (e.PropertyName == nameof(this.ReceiverChannelStatus.RmStatus.IsLink))
                    {
                        this.UpdateAvailableValues();
                        this.UpdateEnabled();
                    }
                });
            }
        }

        /// <summary>
        /// An Lcf change rebuilds the list, because when unlinked it holds just the metadata value,
        /// and then refreshes Value. A MetaSync change repeats the whole initialization sequence
        /// because it drives NoData.
        /// </summary>
        private void ReceiverChannelMetadata_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.ReceiverChannelStatus.Metadata.Lcf) ||
                e.PropertyName == nameof(this.ReceiverChannelStatus.Metadata.MetaSync))
            {
                this.UpdateAndRaiseAllProperties(() =>
                {
                    if (e.PropertyName == nameof(this.ReceiverChannelStatus.Metadata.Lcf))
                    {
                        this.UpdateAvailableValues();
                        this.UpdateValue();
                    }
                    else if (e.PropertyName == nameof(this.ReceiverChannelStatus.Metadata.MetaSync))
                    {
                        this.UpdateNoData();
                        this.UpdateAvailableValuesIfNecessary();
                        this.UpdateValueIfNecessary();
                        this.UpdateEnabledIfNecessary();
                    }
                });
            }
        }

        /// <summary>
        /// New transmitter information replaces the LcfTable that feeds AvailableValues.
        /// </summary>
        private void TransmitterInformationBag_TransmitterInformationChanged(object sender, EventArgs e)
        {
            this.UpdateAndRaiseAllProperties(() =>
            {
                this.UpdateAvailableValues();
            });
        }

        #endregion

        #region "Variables"

        /// <summary>
        /// Sentinel for a missing LCF, so a metadata LCF of 0xFFFF is never offered when online and
        /// unlinked.
        /// </summary>
        private static readonly ushort InvalidValue = 0xFFFF;
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
    }
}
