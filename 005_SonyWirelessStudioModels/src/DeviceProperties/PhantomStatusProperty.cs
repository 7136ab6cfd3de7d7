/*
 * Exposes a transmitter channel's phantom status as a selectable PhantomStatus property on
 * SelectableReceiverChannelPropertyBase, sent to the device with TX_48V. ChangeValue validates a
 * request under a lock, builds an offline or online change task according to the running mode, and
 * starts it through the TaskContainer; Load goes through the base SettingLoader_Load, and
 * CreateLoadTask starts a load task in the same way. Change events from the base's status hooks
 * and from the transmitter type property mark Value, Enabled, NoData, NoFunction or
 * AvailableValues dirty rather than recomputing them, and some of these dirty marks cascade to
 * others. Offline, the metadata phantom status is forced to On when it starts non-functional, or
 * when the transmitter type changes to one that supports it.
 */
using System;
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using log4net;
using GenericExtension = Sony.WirelessStudio.Models.Extensions.GenericExtension;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// Phantom status property
    /// </summary>
    /// <seealso cref="Sony.WirelessStudio.Models.DeviceProperties.SelectableReceiverChannelPropertyBase{PhantomStatus}" />
    /// <seealso cref="Sony.WirelessStudio.ModelInterfaces.IDevicePropertyEditor{PhantomStatus}" />
    /// <seealso cref="Sony.WirelessStudio.ModelInterfaces.IDevicePropertyAsyncEditor{PhantomStatus}" />
    /// <seealso cref="Sony.WirelessStudio.ModelInterfaces.IDevicePropertyAsyncEditor" />
    /// <seealso cref="Sony.WirelessStudio.Models.DeviceProperties.IDevicePropertySettingLoader{PhantomStatus}" />
    internal class PhantomStatusProperty : SelectableReceiverChannelPropertyBase<PhantomStatus>, IDevicePropertyEditor<PhantomStatus>, IDevicePropertyAsyncEditor<PhantomStatus>, IDevicePropertySettingLoader<PhantomStatus>
    {
        #region "Constructors"

        /// <summary>
        /// The transmitter type is cached so that TransmitterTypeProperty_PropertyChanged can
        /// compare the old and new types. PropertyID is assigned after the base constructor has
        /// run.
        /// </summary>
        public PhantomStatusProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus, IDeviceProperty<TransmitterType> transmitterTypeProperty)
            : base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
            if (transmitterTypeProperty == null) throw new ArgumentNullException("transmitterTypeProperty");

            this.TransmitterTypeProperty = transmitterTypeProperty;
            this.TransmitterType = this.TransmitterTypeProperty.Value;

            this.PropertyID = TXPropertyIDs.PhantomStatus;
        }

        #endregion

        #region "Properties"

        private IDeviceProperty<TransmitterType> TransmitterTypeProperty { get; }

        private TransmitterType TransmitterType { get; set; }

        #endregion

        #region "Methods"

        /// <summary>
        /// Removes the transmitter type subscription before the base cleanup, as
        /// StopObservingEvents also does.
        /// </summary>
        public override void Cleanup()
        {
            UnobservePropertyChanged(this.TransmitterTypeProperty, TransmitterTypeProperty_PropertyChanged);

            base.Cleanup();
        }

        /// <summary>
        /// Synchronous wrapper that blocks until the change task is done.
        /// </summary>
        public void SetValue(PhantomStatus value)
        {
            ChangeValue(value, null).WaitUntilDone();
        }

        /// <summary>
        /// The checks run in this order: a running task returns the busy pseudo task; a disabled
        /// property records an undefined error and fails; a value equal to the metadata returns an
        /// already complete task; and a value outside AvailableValues fails without recording an
        /// error. For example, requesting On while the metadata is already On returns CompleteTask
        /// and sends nothing.
        /// </summary>
        public ITask<ITaskResult> ChangeValue(PhantomStatus value, object additionalInfo)
        {
            lock (this)
            {
                if (this.TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!this.IsEnabled)
                {
                    this.GetErrorBag()?.AddError(ErrorUtility.CreateUndefinedError());
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (this.ValueIsCurrentValue(value))
                {
                    return PseudoTaskConstants.CompleteTask;
                }

                if (!this.ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                var receiverCommand = this.ReceiverCommand;
                var receiverChannelStatus = this.ReceiverChannelStatus;
                ITask<ITaskResult> task = null;
                // Offline, a successful TX_48V writes the value straight into the channel
                // metadata. Online, the task counts as complete once the metadata reports the
                // requested value, and it takes its error bag from this property.
                switch (((IDeviceStatus) this.DeviceStatus).RunningMode)
                {
                    case RunningMode.Offline:
                        task = new SimpleOfflineChangeDevicePropertyTask(TXPropertyIDs.PhantomStatus, () =>
                        {
                            if (!receiverCommand.TX_48V(receiverChannelStatus.ChannelIndex, value))
                            {
                                return false;
                            }

                            receiverChannelStatus.Metadata.PhantomStatus = value;
                            return true;
                        });
                        break;
                    case RunningMode.Online:
                        task = new SimpleOnlineChangeTransmitterPropertyTask(TXPropertyIDs.PhantomStatus, () => receiverCommand.TX_48V(receiverChannelStatus.ChannelIndex, value), () => value == receiverChannelStatus.Metadata.PhantomStatus)
                            .Do(t => t.ErrorBagEditor = this.GetErrorBag() as IErrorBagEditor);
                        break;
                    default:
                        throw new InvalidOperationException("Invalid running mode");
                }

                // When ExecuteTask returns false, the built task is dropped and an undefined-error
                // task is returned in its place.
                if (!this.TaskContainer.ExecuteTask(() =>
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

        /// <summary>
        /// Locks the same instance as ChangeValue, so a load and a change are never set up
        /// concurrently.
        /// </summary>
        public ITask<ITaskResult> Load(PhantomStatus value, object additionalInfo)
        {
            lock (this)
            {
                return this.SettingLoader_Load(value, additionalInfo, true);
            }
        }

        #region Base overrides

        /// <summary>
        /// Runs after the base has initialized the value source. Replacing a NoFunction or Unknown
        /// start value with On keeps CheckEnabled from rejecting the property as soon as it goes
        /// offline.
        /// </summary>
        protected override void InitializeValueSource()
        {
            base.InitializeValueSource();

            // オフラインモード中の初期ファントム電源値が機能しない値の場合、On に設定する
            if (!this.DeviceStatus.OnlineMode && !PhantomStatusIsFunctional(this.ReceiverChannelStatus.Metadata.PhantomStatus))
            {
                this.ReceiverChannelStatus.Metadata.PhantomStatus = PhantomStatus.On;
            }
        }

        /// <summary>
        /// Adds the transmitter type subscription after the base's own. StopObservingEvents removes
        /// it before the base's, reversing the order.
        /// </summary>
        protected override void StartObservingEvents()
        {
            base.StartObservingEvents();

            ObservePropertyChanged(this.TransmitterTypeProperty, TransmitterTypeProperty_PropertyChanged);
        }

        protected override void StopObservingEvents()
        {
            UnobservePropertyChanged(this.TransmitterTypeProperty, TransmitterTypeProperty_PropertyChanged);

            base.StopObservingEvents();
        }

        /// <summary>
        /// The model switch matches the one in LcfProperty: the four DWR_R models use the standard
        /// rule, DWR_P01DN adds the power switch, and other models are never enabled.
        /// </summary>
        protected override bool CheckEnabled()
        {
            switch (this.ReceiverStatus.DeviceModel)
            {
                case DeviceModel.DWR_R01D:
                case DeviceModel.DWR_R02D:
                case DeviceModel.DWR_R02DN:
                case DeviceModel.DWR_R03D:
                    return this.CheckEnabled_Standard();
                case DeviceModel.DWR_P01DN:
                    return this.CheckEnabled_DWR_P01DN();
                default:
                    return false;
            }
        }

        /// <summary>
        /// The current Value is checked before the offline shortcut, so NoFunction or Unknown
        /// disables editing even offline. Online, the alive, sync and link checks then follow in
        /// order.
        /// </summary>
        private bool CheckEnabled_Standard()
        {
            if (!PhantomStatusIsFunctional(this.Value))
            {
                return false;
            }
            
            if (!this.DeviceStatus.OnlineMode)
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
        /// Adds the per-channel power-switch check, using the base's ReceiverChannelIndex.
        /// </summary>
        private bool CheckEnabled_DWR_P01DN()
        {
            if (!PhantomStatusIsFunctional(this.Value))
            {
                return false;
            }

            if (!this.DeviceStatus.OnlineMode)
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

            if (!this.ReceiverStatus.CommonStatus.IsPowerSwOn(this.ReceiverChannelIndex))
            {
                return false;
            }
            return true;
        }

        #endregion

        #region NoFunction property

        /// <summary>
        /// Online, NoFunction follows the metadata PhantomStatus but is always false while NoData.
        /// Offline, it reads the live TransmitterTypeProperty value, so any type other than the
        /// four listed, for example a newly attached unsupported type, gives true.
        /// </summary>
        protected override bool CheckNoFunction()
        {
            if (this.DeviceStatus.OnlineMode)
            {
                // オンラインモードの場合はファントム電源ステータス値によって判定する
                if (this.IsNoData)
                {
                    return false;
                }

                return this.ReceiverChannelStatus.Metadata.PhantomStatus == PhantomStatus.NoFunction;
            }
            else
            {
                // オフラインモードの場合は送信機タイププロパティ値によって判定する
                var transmitterType = this.TransmitterTypeProperty.Value;
                if (transmitterType == TransmitterType.Dwtb01N ||
                    transmitterType == TransmitterType.Dwtp01N ||
                    transmitterType == TransmitterType.Dwtb01 ||
                    transmitterType == TransmitterType.Dwtp01)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

        #region NoData property

        /// <summary>
        /// CreateAvailableValues reads both IsNoData and IsNoFunction, and CheckNoFunction reads
        /// IsNoData, so dirtying NoData must also dirty NoFunction and AvailableValues.
        /// </summary>
        protected override void MakeIsNoDataDirtyWithoutLock()
        {
            base.MakeIsNoDataDirtyWithoutLock();

            this.MakeIsNoFunctionDirtyWithoutLock();
            this.MakeAvailableValuesDirtyWithoutLock();
        }

        /// <summary>
        /// True only online, with a live receiver whose channel metadata is not yet synced.
        /// </summary>
        protected override bool CheckNoData()
        {
            if (!this.DeviceStatus.OnlineMode)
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

        #region Value property

        /// <summary>
        /// Enabled reads Value through PhantomStatusIsFunctional, so a value change must dirty it
        /// too.
        /// </summary>
        protected override void MakeValueDirtyWithoutLock()
        {
            base.MakeValueDirtyWithoutLock();

            this.MakeIsEnabledDirtyWithoutLock();
        }

        /// <summary>
        /// Compares against the channel metadata rather than the cached Value, so ChangeValue's
        /// short-circuit sees the latest reported status.
        /// </summary>
        protected override bool ValueIsCurrentValue(PhantomStatus value)
        {
            return value == this.ReceiverChannelStatus.Metadata.PhantomStatus;
        }

        /// <summary>
        /// Unknown is the invalid value, and PhantomStatusIsFunctional also treats it as
        /// non-functional.
        /// </summary>
        protected override PhantomStatus InvalidValue()
        {
            return PhantomStatus.Unknown;
        }

        protected override bool ValuesEqual(PhantomStatus value1, PhantomStatus value2)
        {
            return value1 == value2;
        }

        #endregion

        #region AvailableValues property

        /// <summary>
        /// Writes a fallback value into the metadata and returns its index: On if it is listed,
        /// otherwise the first entry. For example, [Off, On] gives index 1 and sets On.
        /// </summary>
        protected override int AdjustCurrentValue(IReadOnlyList<PhantomStatus> availableValues)
        {
            Log.Info("");

            var index = availableValues.FindIndex(x => x == PhantomStatus.On);
            if (index == -1)
            {
                index = 0;
            }

            this.ReceiverChannelStatus.Metadata.PhantomStatus = availableValues[index];

            return index;
        }

        /// <summary>
        /// Empty when NoData or NoFunction; otherwise Off then On, so Unknown and NoFunction are
        /// never selectable.
        /// </summary>
        protected override List<PhantomStatus> CreateAvailableValues()
        {
            var availableValues = new List<PhantomStatus>();

            if (this.IsNoData || this.IsNoFunction)
            {
                return availableValues;
            }

            availableValues.Add(PhantomStatus.Off);
            availableValues.Add(PhantomStatus.On);

            return availableValues;
        }

        #endregion

        #region SettingLoader

        /// <summary>
        /// Sends the same TX_48V command, and the task is done once the metadata matches. If
        /// ExecuteTask returns false, an undefined-error task is returned instead.
        /// </summary>
        protected override ITask<ITaskResult> CreateLoadTask(PhantomStatus value, object additionalInfo)
        {
            var receiverCommand = this.ReceiverCommand;
            var receiverChannelStatus = this.ReceiverChannelStatus;
            var task = new StandardLoadTransmitterPropertyTask(TXPropertyIDs.PhantomStatus,
                    () => receiverCommand.TX_48V(receiverChannelStatus.ChannelIndex, value),
                    () => receiverChannelStatus.Metadata.PhantomStatus == value);

            if (!this.TaskContainer.ExecuteTask(() =>
            {
                ((IAsyncExecutableTask)task).ExecuteAsync();
                return task;
            }))
            {
                return PseudoTaskConstants.UndefinedErrorTask;
            }

            return task;
        }

        #endregion

        #region Handle props changed

        /// <summary>
        /// Only these three device status changes reach OnDeviceStatusPropertyChanged.
        /// </summary>
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(IDeviceStatus.RunningMode) ||
                propertyName == nameof(IDeviceStatus.DeviceModel) ||
                propertyName == nameof(IDeviceStatus.Alive))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// As in the LCF handler, NoData is not re-dirtied when Alive becomes false; every other
        /// dependent state is dirtied.
        /// </summary>
        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(IDeviceStatus.RunningMode) ||
                propertyName == nameof(IDeviceStatus.DeviceModel) ||
                propertyName == nameof(IDeviceStatus.Alive))
            {
                this.MakeIsEnabledDirty();
                this.MakeIsNoFunctionDirty();
                if (propertyName != nameof(IDeviceStatus.Alive) ||
                    this.DeviceStatus.Alive)
                {
                    this.MakeIsNoDataDirty();
                }
                this.MakeValueDirty();
                this.MakeAvailableValuesDirty();
            }

        }

        /// <summary>
        /// Power-switch changes matter only to the DWR_P01DN enabled rule.
        /// </summary>
        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(this.ReceiverStatus.CommonStatus.IsPowerSwCH1) ||
                propertyName == nameof(this.ReceiverStatus.CommonStatus.IsPowerSwCH2))
            {
                return true;
            }

            return false;
        }

        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(this.ReceiverStatus.CommonStatus.IsPowerSwCH1) ||
                propertyName == nameof(this.ReceiverStatus.CommonStatus.IsPowerSwCH2))
            {
                this.MakeIsEnabledDirty();
            }
        }

        /// <summary>
        /// Link state feeds only Enabled here, since this property's available values do not depend
        /// on it.
        /// </summary>
        protected override bool ShouldHandleReceiverChannelRmStatusPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(this.ReceiverChannelStatus.RmStatus.IsLink))
            {
                return true;
            }

            return false;
        }

        protected override void OnReceiverChannelRmStatusPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(this.ReceiverChannelStatus.RmStatus.IsLink))
            {
                this.MakeIsEnabledDirty();
            }
        }

        protected override bool ShouldHandleReceiverChannelMetadataPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(this.ReceiverChannelStatus.Metadata.PhantomStatus) ||
                propertyName == nameof(this.ReceiverChannelStatus.Metadata.MetaSync))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A PhantomStatus change dirties Value and NoFunction, because online NoFunction reads the
        /// metadata. A MetaSync change dirties Enabled and NoData.
        /// </summary>
        protected override void OnReceiverChannelMetadataPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(this.ReceiverChannelStatus.Metadata.PhantomStatus))
            {
                this.MakeValueDirty();
                this.MakeIsNoFunctionDirty();
            }
            else if (propertyName == nameof(this.ReceiverChannelStatus.Metadata.MetaSync))
            {
                this.MakeIsEnabledDirty();
                this.MakeIsNoDataDirty();
            }
        }

        /// <summary>
        /// The cached previous type is compared with the new value before the cache is overwritten.
        /// For example, offline, switching from an unsupported type to Dwtb01 sets the metadata to
        /// On, while switching between two supported types leaves it unchanged.
        /// </summary>
        private void TransmitterTypeProperty_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // オフラインモードで、送信機タイププロパティがファントム電源に対応していない値から
            // 対応する値になった場合にファントム電源値を On に設定するための処理
            if (e.PropertyName == nameof(this.TransmitterTypeProperty.Value))
            {
                if (!this.DeviceStatus.OnlineMode &&
                    !TransmitterTypeSupportsPhantomStatus(this.TransmitterType) &&
                    TransmitterTypeSupportsPhantomStatus(this.TransmitterTypeProperty.Value))
                {
                    this.ReceiverChannelStatus.Metadata.PhantomStatus = PhantomStatus.On;
                }

                // The cache is updated for the next comparison before the dependent state is
                // marked dirty.
                this.TransmitterType = this.TransmitterTypeProperty.Value;

                this.UpdateAndRaiseAllProperties(() =>
                {
                    this.MakeIsNoFunctionDirty();
                    this.MakeIsEnabledDirty();
                    this.MakeValueDirty();
                });
            }
        }

        #endregion

        private static bool PhantomStatusIsFunctional(PhantomStatus phantomStatus)
        {
            // ファントム電源 NoFunction または NoData の場合は機能しない
            if (phantomStatus == PhantomStatus.NoFunction || phantomStatus == PhantomStatus.Unknown)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists the same four types as the offline branch of CheckNoFunction.
        /// </summary>
        private static bool TransmitterTypeSupportsPhantomStatus(TransmitterType transmitterType)
        {
            if (transmitterType == TransmitterType.Dwtb01N ||
                transmitterType == TransmitterType.Dwtp01N ||
                transmitterType == TransmitterType.Dwtb01 ||
                transmitterType == TransmitterType.Dwtp01)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region "Variables"

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
    }
}
