/*
 * Drives the receiver-wide band selection for the DWR_R01D and DWR_R02D models only, reading the
 * current band from CommonStatus.BandCode and changing it with BAND_SELECT; every other model is
 * NoFunction. It also acts as a group data context provider: when the band data context provider
 * changes, it rebuilds its band infos and group data context and re-announces them through
 * DataContextChanged. InternalInitialize computes state before subscribing to ReceiverStatus,
 * CommonStatus and the band provider, and Cleanup must undo all three. Offline changes write the
 * band into status after a successful send, while online changes wait for the device to report it.
 */
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities.Ex;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class UtilityBandProperty : BandPropertyBase, IChannelPlanDataContextProvider<IChannelPlanGroupDataContext>
    {
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType!);

        internal UtilityBandProperty(IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IChannelPlanDataContextProvider<IChannelPlanBandDataContext> bandDataContextProvider, IConfiguration configuration) :
            base(RXPropertyIDs.UtilityBand, receiverCommand, receiverStatus, bandDataContextProvider)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            Configuration = configuration;
        }

        private IConfiguration Configuration { get; }

        protected override void InternalInitialize()
        {
            base.InternalInitialize();

            // Band infos are updated before the group data context, in the same order the band
            // provider handler uses.
            UpdateNoFunction();
            UpdateEnabled();
            UpdateChannelPlanBandInfos();
            UpdateGroupDataContext();

            ClearPropertiesDirty();

            // register change event is raised after initialize because of target property
            PropertyChangedEventHelper.Observe(ReceiverStatus, this.ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Observe(ReceiverStatus.CommonStatus, this.ReceiverCommonStatus_PropertyChanged);
            BandDataContextProvider.DataContextChanged += this.BandDataContextProvider_DataContextChanged;
        }

        public override void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(ReceiverStatus, this.ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(ReceiverStatus.CommonStatus, this.ReceiverCommonStatus_PropertyChanged);
            BandDataContextProvider.DataContextChanged -= this.BandDataContextProvider_DataContextChanged;

            base.Cleanup();
        }

        protected override bool CheckEnabled()
        {
            var deviceModel = ReceiverStatus.DeviceModel;
            // Only DWR_R01D and DWR_R02D support this; offline editing is always allowed, online
            // requires the device to be alive.
            return (deviceModel == DeviceModel.DWR_R01D || deviceModel == DeviceModel.DWR_R02D) && (!ReceiverStatus.OnlineMode || ReceiverStatus.Alive);
        }

        protected override bool CheckNoFunction()
        {
            var deviceModel = ReceiverStatus.DeviceModel;
            // This is the exact complement of the model test in CheckEnabled, so an unsupported
            // model is both NoFunction and disabled.
            return deviceModel != DeviceModel.DWR_R01D && deviceModel != DeviceModel.DWR_R02D;
        }

        protected override void OnNoFunctionChanged()
        {
            // Unlike UnbalOutAttProperty, the base notification runs here before the available
            // values are rebuilt.
            base.OnNoFunctionChanged();

            UpdateAvailableValues();
        }

        /// <summary>
        /// Picks the position in ChannelPlanBandInfos to use as the default. In Japan it is the
        /// first entry with band code A. Elsewhere, or when no A entry exists, it is the position
        /// of the entry with the smallest Index, and the first such entry wins ties. For example,
        /// Index values 5, 2, 2 give position 1, and an empty list yields -1.
        /// </summary>
        protected override int GetDefaultValueIndex()
        {
            int index = -1;

            if (Configuration.Location == Location.Japan)
            {
                index = ChannelPlanBandInfos.FindIndex(x => x.Code == BandCode.A);
            }

            if (index == -1)
            {
                int minIndex = int.MaxValue;
                int i = 0;

                foreach (var info in ChannelPlanBandInfos)
                {
                    if (info.Index < minIndex)
                    {
                        minIndex = info.Index;
                        // Stores the list position i, not info.Index.
                        index = i;
                    }

                    i++;
                }
            }

            return index;
        }

        protected override BandCode GetSourceBandCode()
        {
            // Band state lives in CommonStatus, shared across the receiver, so BAND_SELECT takes
            // no channel index.
            return ReceiverStatus.CommonStatus.BandCode;
        }

        protected override Result<IError> SendCommand(BandCode value)
        {
            return ReceiverCommand.BAND_SELECT(value);
        }

        public event EventHandler? DataContextChanged;

        /// <summary>
        /// After the base raises its property changes, DataContextChanged fires only when
        /// GroupDataContext was among them. This way consumers of this provider are told of a new
        /// group context alongside the normal property notifications.
        /// </summary>
        protected override void RaiseAllPropertiesChanged(string[] changedPropertyNames)
        {
            base.RaiseAllPropertiesChanged(changedPropertyNames);

            if (changedPropertyNames.Contains(nameof(GroupDataContext)))
            {
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [SuppressMessage("Design", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Groups event handler.")]
        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IReceiverStatus.RunningMode):
                case nameof(IReceiverStatus.DeviceModel):
                case nameof(IReceiverStatus.Alive):
                    UpdateAndRaiseAllProperties(() =>
                    {
                        // RunningMode and Alive feed the online and alive test in CheckEnabled,
                        // while DeviceModel decides NoFunction.
                        switch (e.PropertyName)
                        {
                            case nameof(IReceiverStatus.RunningMode):
                            case nameof(IReceiverStatus.Alive):
                                // しかし、上の二つは現状組み合わされて変更されることが多いので、
                                // Online/Offline変更に引っかけた実装をしている
                                UpdateEnabled();
                                break;
                            case nameof(IReceiverStatus.DeviceModel):
                                UpdateNoFunction();
                                break;
                        }
                    });
                    break;
            }
        }

        [SuppressMessage("Design", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Groups event handler.")]
        private void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IReceiverCommonStatus.BandCode):
                    UpdateAndRaiseAllProperties(() =>
                    {
                        switch (e.PropertyName)
                        {
                            case nameof(IReceiverCommonStatus.BandCode):
                                UpdateValue();
                                break;
                        }
                    });
                    break;
            }
        }

        [SuppressMessage("Design", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Groups event handler.")]
        private void BandDataContextProvider_DataContextChanged(object sender, EventArgs e)
        {
            // Band infos are rebuilt before the group data context, and both updates run inside a
            // single UpdateAndRaiseAllProperties call.
            UpdateAndRaiseAllProperties(() =>
            {
                UpdateChannelPlanBandInfos();
                UpdateGroupDataContext();
            });
        }

        protected override ModelInterfaces.ITask<ITaskResult> CreateChangeTaskForOffline(BandCode value)
        {
            var command = ReceiverCommand;
            var receiverStatus = ReceiverStatus;

            // Status is written only after BAND_SELECT succeeds. On failure the task returns false
            // and CommonStatus keeps the old band.
            return new SimpleOfflineChangeDevicePropertyTask(PropertyID, () =>
            {
                if (command.BAND_SELECT(value).IsFailure())
                {
                    return false;
                }

                receiverStatus.CommonStatus.BandCode = value;
                return true;
            });
        }

        protected override ModelInterfaces.ITask<ITaskResult> CreateChangeTaskForOnline(BandCode value, int? waitStatusTimeout)
        {
            var command = ReceiverCommand;
            var receiverStatus = ReceiverStatus;

            // The first lambda sends the selection, and the second reports completion once
            // CommonStatus shows the requested band.
            var task = new SimpleOnlineChangeDevicePropertyTask(PropertyID, () =>
            {
                return command.BAND_SELECT(value).IsSuccess();
            }, () =>
            {
                return receiverStatus.CommonStatus.BandCode == value;
            }, GetErrorBag() as IErrorBagEditor);

            // The task keeps its own WaitStatusTimeout unless the caller supplies one.
            if (waitStatusTimeout.HasValue)
            {
                task.WaitStatusTimeout = waitStatusTimeout.Value;
            }

            return task;
        }
    }
}
