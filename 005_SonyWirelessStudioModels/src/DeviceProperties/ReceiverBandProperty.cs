/*
 * Band selection property for one receiver channel. It reads the current band from the channel's
 * RxStatus.BandCode and sends BAND_SELECT with the channel index. Whether it is enabled depends on
 * the device model, online and alive state, the channel's power switch, the band-block property
 * and the destination property. InternalInitialize computes the starting state and then subscribes
 * to all these sources, and Cleanup removes the same subscriptions. Each handler reruns the
 * affected Update methods inside UpdateAndRaiseAllProperties. A change in the band data context
 * provider rebuilds the band infos and the group context, which RaiseAllPropertiesChanged
 * re-announces as DataContextChanged.
 */
using System;
using log4net;
using System.Linq;
using System.Reflection;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class ReceiverBandProperty : BandPropertyBase, IChannelPlanDataContextProvider<IChannelPlanGroupDataContext>, IReceiverBandProperty
    {
        /// <summary>
        /// The command, status and band data context provider go to BandPropertyBase. The three
        /// extra dependencies are null-checked here and throw ArgumentNullException.
        /// </summary>
        internal ReceiverBandProperty(
            IReceiverCommand receiverCommand,
            IReceiverStatus receiverStatus,
            IReceiverChannelStatus receiverChannelStatus,
            IDeviceProperty<DestinationInfo> destinationProperty,
            IDeviceProperty<BandBlockInfo> bandBlockProperty,
            IChannelPlanDataContextProvider<IChannelPlanBandDataContext> bandDataContextProvider)
            : base(RXPropertyIDs.ReceiverBand, receiverCommand, receiverStatus, bandDataContextProvider)
        {
            if (receiverChannelStatus == null)
            {
                throw new ArgumentNullException("receiverChannelStatus");
            }
            if (destinationProperty == null)
            {
                throw new ArgumentNullException("destinationProperty");
            }
            if (bandBlockProperty == null)
            {
                throw new ArgumentNullException("bandBlockProperty");
            }

            ReceiverChannelStatus = receiverChannelStatus;
            DestinationProperty = destinationProperty;
            BandBlockProperty = bandBlockProperty;
        }

        private IReceiverChannelStatus ReceiverChannelStatus { get; }
        private IDeviceProperty<DestinationInfo> DestinationProperty { get; }
        private IDeviceProperty<BandBlockInfo> BandBlockProperty { get; }

        /// <summary>
        /// The initial no-function, enabled, band-info and group-context state is computed first,
        /// and its dirty marks are cleared before any handler is attached, so no event arrives
        /// while the initial values are being built.
        /// </summary>
        protected override void InternalInitialize()
        {
            base.InternalInitialize();

            UpdateNoFunction();
            UpdateEnabled();
            UpdateChannelPlanBandInfos();
            UpdateGroupDataContext();
            ClearPropertiesDirty();

            PropertyChangedEventHelper.Observe(ReceiverStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Observe(ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);

            PropertyChangedEventHelper.Observe(ReceiverChannelStatus.RxStatus, ReceiverChannelRxStatus_PropertyChanged);

            PropertyChangedEventHelper.Observe(DestinationProperty, DestinationProperty_PropertyChanged);
            PropertyChangedEventHelper.Observe(BandBlockProperty, BandBlockProperty_PropertyChanged);
            // The provider's event is joined last; its handler rebuilds both the band infos and
            // the group context.
            BandDataContextProvider.DataContextChanged += BandDataContextProvider_DataContextChanged;;
        }

        /// <summary>
        /// Detaches exactly the handlers added in InternalInitialize, before base.Cleanup runs.
        /// </summary>
        public override void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(ReceiverStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(ReceiverStatus.CommonStatus, ReceiverCommonStatus_PropertyChanged);

            PropertyChangedEventHelper.Unobserve(ReceiverChannelStatus.RxStatus, ReceiverChannelRxStatus_PropertyChanged);

            PropertyChangedEventHelper.Unobserve(DestinationProperty, DestinationProperty_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(BandBlockProperty, BandBlockProperty_PropertyChanged);
            BandDataContextProvider.DataContextChanged -= BandDataContextProvider_DataContextChanged;;
            base.Cleanup();
        }

        /// <summary>
        /// Returns the position in ChannelPlanBandInfos of the entry with the smallest Index, not
        /// the Index itself. Ties keep the first such entry, and an empty list returns -1. Example:
        /// Index values 5, 2, 2 at positions 0, 1, 2 give 1.
        /// </summary>
        protected override int GetDefaultValueIndex()
        {
            int index = -1;
            int channelPlanBandInfoIndex = Int32.MaxValue;
            int i = 0;

            foreach (ChannelPlanBandInfo channelPlanBandInfo in this.ChannelPlanBandInfos)
            {
                if (channelPlanBandInfo.Index < channelPlanBandInfoIndex)
                {
                    channelPlanBandInfoIndex = channelPlanBandInfo.Index;
                    index = i;
                }

                ++i;
            }

            return index;
        }

        protected override BandCode GetSourceBandCode()
        {
            return ReceiverChannelStatus.RxStatus.BandCode;
        }

        /// <summary>
        /// Targets this receiver's channel, so the same command object can serve several channel
        /// properties.
        /// </summary>
        protected override Result<IError> SendCommand(BandCode value)
        {
            return ReceiverCommand.BAND_SELECT(ReceiverChannelStatus.ChannelIndex, value);
        }

        /// <summary>
        /// Only the three models listed have rules; Unknown and every other model are disabled.
        /// </summary>
        protected override bool CheckEnabled()
        {
            DeviceModel deviceModel = ReceiverStatus.DeviceModel;

            switch (deviceModel)
            {
                case DeviceModel.DWR_R02DN:
                case DeviceModel.DWR_R03D:
                    return this.CheckEnabled_R02DN_R03D();

                case DeviceModel.DWR_P01DN:
                    return this.CheckEnabled_P01DN();

                case DeviceModel.Unknown:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Online, the device must be alive. In both modes a FullBlock or UNSP band block disables
        /// the property. Online, an R03D is also disabled when AutoFreqChangeSetting is Client or
        /// Host. Example: online, alive, R03D, band block not blocked, setting Host gives false.
        /// </summary>
        private bool CheckEnabled_R02DN_R03D()
        {
            BandBlockCode bandBlockCode;

            if (ReceiverStatus.OnlineMode)
            {
                if (ReceiverStatus.Alive)
                {
                    bandBlockCode = this.BandBlockProperty.Value.Code;
                    if ((bandBlockCode == BandBlockCode.FullBlock) || (bandBlockCode == BandBlockCode.UNSP))
                    {
                        return false;
                    }

                    // R03D
                    if (ReceiverStatus.DeviceModel == DeviceModel.DWR_R03D)
                    {
                        switch (this.ReceiverStatus.CommonStatus.AutoFreqChangeSetting)
                        {
                            case AutoFreqChangeSetting.Client:
                            case AutoFreqChangeSetting.Host:
                                return false;
                            default:
                                break;
                        }
                    }

                    return true;
                }

                return false;
            }
            else
            {
                bandBlockCode = this.BandBlockProperty.Value.Code;
                if ((bandBlockCode == BandBlockCode.FullBlock) || (bandBlockCode == BandBlockCode.UNSP))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Online, the device must be alive and this channel's power switch must be on. In both
        /// modes a FullBlock destination disables the property. Offline, only the destination
        /// matters.
        /// </summary>
        private bool CheckEnabled_P01DN()
        {
            if (ReceiverStatus.OnlineMode)
            {
                if (ReceiverStatus.Alive)
                {
                    if (this.ReceiverStatus.CommonStatus.IsPowerSwOn(this.ReceiverChannelStatus.ChannelIndex))
                    {
                        if (this.DestinationProperty.Value.Code == DestinationCode.FullBlock)
                        {
                            return false;
                        }

                        return true;
                    }

                    return false;
                }

                return false;
            }
            else
            {
                if (this.DestinationProperty.Value.Code == DestinationCode.FullBlock)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Returns false only for the three supported models, so Unknown and any other model are
        /// marked no-function.
        /// </summary>
        protected override bool CheckNoFunction()
        {
            DeviceModel deviceModel = ReceiverStatus.DeviceModel;

            switch (deviceModel)
            {
                case DeviceModel.DWR_R02DN:
                case DeviceModel.DWR_P01DN:
                case DeviceModel.DWR_R03D:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The list of selectable bands is rebuilt whenever the no-function flag flips.
        /// </summary>
        protected override void OnNoFunctionChanged()
        {
            base.OnNoFunctionChanged();

            UpdateAvailableValues();
        }

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Raised from RaiseAllPropertiesChanged, not when the context is computed.
        /// </summary>
        public event EventHandler DataContextChanged;

        #region PropertyChanged

        /// <summary>
        /// Subscribers hear of a new group context only after the base class has raised the batch,
        /// and only when "GroupDataContext" is among the changed names.
        /// </summary>
        protected override void RaiseAllPropertiesChanged(String[] changedPropertyNames)
        {
            base.RaiseAllPropertiesChanged(changedPropertyNames);

            if (changedPropertyNames.Contains("GroupDataContext"))
            {
                if (DataContextChanged != null)
                {
                    DataContextChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// RunningMode only re-evaluates Enabled. DeviceModel and Alive also re-evaluate
        /// NoFunction, because CheckNoFunction depends on the model. Other names start no batch.
        /// </summary>
        private void ReceiverStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "RunningMode":
                    this.UpdateAndRaiseAllProperties(() =>
                    {
                        switch (e.PropertyName)
                        {
                            case "RunningMode":
                                UpdateEnabled();
                                break;

                            case "DeviceModel":
                            case "Alive":
                                UpdateNoFunction();
                                UpdateEnabled();
                                break;
                        }
                    });
                    break;

                case "DeviceModel":
                case "Alive":
                    this.UpdateAndRaiseAllProperties(() =>
                    {
                        switch (e.PropertyName)
                        {
                            case "RunningMode":
                                UpdateEnabled();
                                break;

                            case "DeviceModel":
                            case "Alive":
                                UpdateNoFunction();
                                UpdateEnabled();
                                break;
                        }
                    });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The power switches feed CheckEnabled_P01DN and AutoFreqChangeSetting feeds the R03D
        /// rule, so each of them only re-evaluates Enabled.
        /// </summary>
        private void ReceiverCommonStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsPowerSwCH1":
                case "IsPowerSwCH2":
                case "AutoFreqChangeSetting":
                    this.UpdateAndRaiseAllProperties(() =>
                    {
                        switch (e.PropertyName)
                        {
                            case "IsPowerSwCH1":
                            case "IsPowerSwCH2":
                                this.UpdateEnabled();
                                break;
                            case "AutoFreqChangeSetting":
                                this.UpdateEnabled();
                                break;
                            default:
                                break;
                        }
                    });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A new band reported by the device refreshes Value from GetSourceBandCode.
        /// </summary>
        private void ReceiverChannelRxStatus_PropertyChanged(
            object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "BandCode":
                    UpdateAndRaiseAllProperties(() =>
                    {
                        if (e.PropertyName == "BandCode")
                        {
                            UpdateValue();
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// The destination code feeds the P01DN enabled rule.
        /// </summary>
        private void DestinationProperty_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Value":
                    UpdateAndRaiseAllProperties(() =>
                    {
                        if (e.PropertyName == "Value")
                        {
                            UpdateEnabled();
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// The band-block code feeds the R02DN/R03D enabled rule.
        /// </summary>
        private void BandBlockProperty_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Value":
                    UpdateAndRaiseAllProperties(() =>
                    {
                        if (e.PropertyName == "Value")
                        {
                            UpdateEnabled();
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// Both values are rebuilt in one batch, so a single RaiseAllPropertiesChanged call covers
        /// them.
        /// </summary>
        private void BandDataContextProvider_DataContextChanged(object sender, EventArgs e)
        {
            UpdateAndRaiseAllProperties(() =>
            {
                UpdateChannelPlanBandInfos();
                UpdateGroupDataContext();
            });
        }

        #endregion PropertyChanged

        // for offline
        protected override ITask<ITaskResult> CreateChangeTaskForOffline(BandCode value)
        {
            // The command, RxStatus object and channel index are read into locals when the task is
            // created; the lambda uses these, not the properties.
            IReceiverCommand command = ReceiverCommand;
            IReceiverChannelRxStatus channelStatus = ReceiverChannelStatus.RxStatus;
            int channelIndex = ReceiverChannelStatus.ChannelIndex;

            return new SimpleOfflineChangeDevicePropertyTask(
                this.PropertyID,
                () =>
                {
                    Result<IError> response = command.BAND_SELECT(channelIndex, value);

                    // On failure the status keeps its old band. On success the new band is written
                    // into the RxStatus object by this code.
                    if (response.IsFailure())
                    {
                        return false;
                    }

                    channelStatus.BandCode = value;
                    return true;
                });
        }

        // for online
        protected override ITask<ITaskResult> CreateChangeTaskForOnline(BandCode value, int? waitStatusTimeout)
        {
            // Like the offline task, the command and status are captured when the task is created.
            IReceiverCommand command = ReceiverCommand;
            IReceiverChannelRxStatus channelStatus = ReceiverChannelStatus.RxStatus;
            int channelIndex = ReceiverChannelStatus.ChannelIndex;
            var task = new SimpleOnlineChangeDevicePropertyTask(
                this.PropertyID,
                () =>
                {
                    Result<IError> response = command.BAND_SELECT(channelIndex, value);

                    // The first lambda sends the command. The second tells the task that the
                    // device has applied the change once RxStatus reports the requested band.
                    return response.IsSuccess();
                },
                () => channelStatus.BandCode == value,
                this.GetErrorBag() as IErrorBagEditor);

            // A null timeout leaves the task's own WaitStatusTimeout unchanged.
            if (waitStatusTimeout != null)
            {
                task.WaitStatusTimeout = waitStatusTimeout.Value;
            }

            return task;
        }

        /// <summary>
        /// Returns null, after a warning, when TaskContainer already has a running task, so callers
        /// must handle null. Otherwise it creates the task and hands TaskContainer a delegate that
        /// starts ExecuteAsync. If ExecuteTask returns false, the caller gets a PseudoTask whose
        /// result code is Error instead of the created task.
        /// </summary>
        private ITask<ITaskResult> ChangeData(Func<ITask<ITaskResult>> taskCreator)
        {
            lock (this)
            {
                if (this.TaskContainer.RunningTask != null)
                {
                    Log.Warn("RunningTask is not null");
                    return null;
                }
            }

            ITask<ITaskResult> task = taskCreator();
            if (
                this.TaskContainer.ExecuteTask(() =>
                {
                    (task as IAsyncExecutableTask).ExecuteAsync();
                    return task;
                }) == false)
            {
                return new PseudoTask<ITaskResult>(new TaskResult { ResultCode = TaskResultCode.Error });
            }

            return task;
        }

        /// <summary>
        /// The option defaults to null and is passed unchanged to CreateChangeTask.
        /// </summary>
        public ITask<ITaskResult> ChangeData(BandCode band, ChangeDevicePropertyOption option = null)
        {
            return ChangeData(() => CreateChangeTask(band, option));
        }

        /// <summary>
        /// Returns false both for the band already selected and for a band not among the available
        /// values, so true means the change is worth requesting.
        /// </summary>
        public bool CheckValue(BandCode band)
        {
            if (this.ValueIsCurrentValue(band))
            {
                return false;
            }

            if (this.ValueIsAvailable(band) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// With the channel's power switch off, loading reports NonError without sending anything
        /// to the device.
        /// </summary>
        protected override Result<IError> InternalLoad(BandCode value)
        {
            if (ReceiverStatus.CommonStatus.IsPowerSwOn(ReceiverChannelStatus.ChannelIndex) == false)
            {
                return ResultConstants.NonError;
            }

            return this.SendCommand(value);
        }
    }
}
