/*
 * Keeps a band selection for a receiver, chosen from a channel-plan data context, and changes it
 * on request. Band data flows in one chain: UpdateChannelPlanBandInfos refills the band list from
 * the provider, UpdateAvailableValues rebuilds the selectable list only when its codes differ, and
 * UpdateValue then picks the current band. Setting Value to a band with a new code sends the band
 * command in offline mode, marks the property dirty and rebuilds the group data context for that
 * band. Callers change the band through ChangeValue, which checks guards and then runs an
 * asynchronous task in the task container. Load sends a band directly in online mode. Subclasses
 * supply the device's band code, the default index, the command and the change tasks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceProperties.Ex;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal abstract class BandPropertyBase : DevicePropertyBase, ISelectableDeviceProperty<BandInfo>, ISelectableDeviceProperty<IChannelPlanBand>, IDeviceProperty<BandCode>, IDevicePropertyEditor<BandCode>, IDevicePropertyAsyncEditor<BandCode>, IDevicePropertySettingLoader<BandCode>, IDevicePropertySettingLoader<BandInfo>
    {
        /// <summary>
        /// Used as Value whenever the available list is empty, so Value is not left null.
        /// </summary>
        protected static readonly IChannelPlanBand InvalidValue = ChannelPlanBand.Empty;

        private IChannelPlanBand _value = InvalidValue;
        public IChannelPlanBand Value
        {
            get
            {
                lock (this)
                {
                    return _value;
                }
            }
            private set
            {
                // Values are compared by Code only, so a different instance with the same code
                // leaves _value alone and raises nothing.
                if (!ValuesEqual(_value, value))
                {
                    // Runs before _value is replaced, so an override gets the old band in
                    // currentValue and the new band in newValue.
                    OnValueChanging(_value, value);
                    _value = value;

                    // _value must already hold the new band here, because OnValueChanged builds
                    // the group data context from Value.Code.
                    MakePropertyDirty("Value");
                    OnValueChanged();
                }
            }
        }

        BandInfo IDeviceProperty<BandInfo>.Value
        {
            get { return ValueToBandInfo(Value); }
        }

        BandCode IDeviceProperty<BandCode>.Value
        {
            get { return Value.Code; }
        }

        public IEnumerable<IChannelPlanBand> AvailableValues
        {
            get 
            { 
                lock (this)
                {
                    // Returns a copy, so a caller enumerating it is unaffected when
                    // UpdateAvailableValues later clears and refills the list.
                    return InternalAvailableValues.ToArray();
                }
            }
        }

        IEnumerable<BandInfo> ISelectableDeviceProperty<BandInfo>.AvailableValues
        {
            get
            {
                lock (this)
                {
                    // Built on first read and reused; UpdateAvailableValues sets the cache back to
                    // null whenever the list really changes.
                    if (ReadOnlyAvailableBandInfos == null)
                    {
                        var availableBandInfos = new List<BandInfo>();

                        foreach (var v in InternalAvailableValues)
                            availableBandInfos.Add(ValueToBandInfo(v));

                        ReadOnlyAvailableBandInfos = new ReadOnlyCollection<BandInfo>(availableBandInfos);
                    }

                    return ReadOnlyAvailableBandInfos;
                }
            }
        }

        /// <summary>
        /// Cached BandInfo view of InternalAvailableValues; null means it must be rebuilt on the
        /// next read.
        /// </summary>
        protected IReadOnlyCollection<BandInfo> ReadOnlyAvailableBandInfos { get; set; }

        /// <summary>
        /// Blocks the caller until the change task finishes; guard failures come back as pseudo
        /// tasks from ChangeValue.
        /// </summary>
        public void SetValue(BandCode value)
        {
            var task = ChangeValue(value, null);

            if (task == null)
                return;

            task.WaitUntilDone();
        }

        public void SetValue(BandInfo value)
        {
            SetValue(value.Code);
        }

        public void SetValue(IChannelPlanBand value)
        {
            SetValue(value.Code);
        }

        /// <summary>
        /// The guards run in a fixed order: busy, disabled, already current, unavailable. For
        /// example, while a task is running, even a request for the current band returns
        /// BusyErrorTask. A band equal to the device's reported code completes at once, without a
        /// task.
        /// </summary>
        public ITask<ITaskResult> ChangeValue(BandCode value, object additionalInfo)
        {
            lock (this)
            {
                if (TaskContainer.RunningTask != null)
                    return PseudoTaskConstants.BusyErrorTask;

                if (!IsEnabled)
                    return PseudoTaskConstants.UndefinedErrorTask;

                if (ValueIsCurrentValue(value))
                    return PseudoTaskConstants.CompleteTask;

                if (!ValueIsAvailable(value))
                    return PseudoTaskConstants.UndefinedErrorTask;

                var task = CreateChangeTask(value, additionalInfo);
                if (task == null)
                    return PseudoTaskConstants.UndefinedErrorTask;

                // The lambda starts the task and hands it to the container, which holds it as
                // RunningTask; later ChangeValue and Load calls return BusyErrorTask while that
                // holds.
                if (!TaskContainer.ExecuteTask(() =>
                    {
                        (task as IAsyncExecutableTask).ExecuteAsync();
                        return task;
                    }))
                    return PseudoTaskConstants.UndefinedErrorTask;

                return task;
            }
        }

        public ITask<ITaskResult> ChangeValue(BandInfo value, object additionalInfo)
        {
            return ChangeValue(value.Code, additionalInfo);
        }

        public ITask<ITaskResult> ChangeValue(IChannelPlanBand value, object additionalInfo)
        {
            return ChangeValue(value.Code, additionalInfo);
        }

        /// <summary>
        /// Runs only in online mode and does not check IsEnabled or availability. The band is sent
        /// at once through InternalLoad, and a failing result is wrapped in a finished pseudo task
        /// that carries its error content.
        /// </summary>
        public ITask<ITaskResult> Load(BandCode value, object additionalInfo)
        {
            lock (this)
            {
                if (!ReceiverStatus.OnlineMode)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (TaskContainer.RunningTask != null)
                    return PseudoTaskConstants.BusyErrorTask;


                var result = InternalLoad(value);
                if (result.IsFailure())
                {
                    return new PseudoTask<ITaskResult>(TaskResultUtility.Create(result.Content));
                }
                else
                {
                    return PseudoTaskConstants.CompleteTask;
                }
            }
        }

        public ITask<ITaskResult> Load(BandInfo value, object additionalInfo)
        {
            return Load(value.Code, additionalInfo);
        }

        /// <summary>
        /// All three dependencies are required; both lists start empty so the update methods can
        /// Clear and AddRange them without null checks.
        /// </summary>
        internal BandPropertyBase(string propertyID, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IChannelPlanDataContextProvider<IChannelPlanBandDataContext> bandDataContextProvider)
            : base(propertyID)
        {
            if (receiverCommand == null) throw new ArgumentNullException("receiverCommand");
            if (receiverStatus == null) throw new ArgumentNullException("receiverStatus");
            if (bandDataContextProvider == null) throw new ArgumentNullException("bandDataContextProvider");

            ReceiverCommand = receiverCommand;
            ReceiverStatus = receiverStatus;
            BandDataContextProvider = bandDataContextProvider;

            ChannelPlanBandInfos = new List<ChannelPlanBandInfo>();
            InternalAvailableValues = new List<IChannelPlanBand>();
        }

        protected IReceiverCommand ReceiverCommand { get; private set; }
        protected IReceiverStatus ReceiverStatus { get; private set; }
        protected IChannelPlanDataContextProvider<IChannelPlanBandDataContext> BandDataContextProvider { get; private set; }

        protected override void InternalInitialize()
        {
            base.InternalInitialize();
        }

        public override void Cleanup()
        {
            base.Cleanup();
        }

        /// <summary>
        /// Picks the band in three steps. Example with available codes [A, B, C]: a source code of
        /// B selects B; a source code of Z with GetDefaultValueIndex returning 2 selects C; if it
        /// returns -1, A is selected.
        /// </summary>
        protected void UpdateValue()
        {
            if (InternalAvailableValues.Count == 0)
            {
                Value = InvalidValue;
                return;
            }

            var sourceBandCode = GetSourceBandCode();
            var index = InternalAvailableValues.FindIndex(x => x.Code == sourceBandCode);
            if (index != -1)
            {
                Value = InternalAvailableValues[index];
                return;
            }

            index = GetDefaultValueIndex();
            // GetDefaultValueIndex must return -1 or a valid index; any other value makes the
            // indexer throw.
            Value = ((index != -1) ? InternalAvailableValues[index] : InternalAvailableValues[0]);
        }

        /// <summary>
        /// The command result is ignored here, so a failed send in offline mode still lets the new
        /// value be stored.
        /// </summary>
        protected virtual void OnValueChanging(IChannelPlanBand currentValue, IChannelPlanBand newValue)
        {
            if (ReceiverStatus.RunningMode == RunningMode.Offline)
            {
                SendCommand(newValue.Code);
            }
        }

        protected virtual void OnValueChanged()
        {
            UpdateGroupDataContext();
        }

        protected static bool ValuesEqual(IChannelPlanBand value1, IChannelPlanBand value2)
        {
            return value1.Code == value2.Code;
        }

        protected static bool ValuesEqual(BandInfo value1, BandInfo value2)
        {
            return value1.Code == value2.Code;
        }

        protected static BandInfo ValueToBandInfo(IChannelPlanBand value)
        {
            return new BandInfo(value.Code, value.Name);
        }


        protected List<IChannelPlanBand> InternalAvailableValues { get; private set; }

        /// <summary>
        /// Returns an empty list when the property has no function; otherwise it copies the
        /// channel-plan bands in their order.
        /// </summary>
        protected List<IChannelPlanBand> CreateAvailableValues()
        {
            var list = new List<IChannelPlanBand>();

            if (IsNoFunction)
                return list;

            foreach (var v in ChannelPlanBandInfos)
            {
                list.Add(v);
            }

            return list;
        }

        protected void UpdateAvailableValues()
        {
            var newValues = CreateAvailableValues();

            // The comparison is by code and order, so an unchanged list keeps the cached BandInfos
            // and raises no notification.
            if (!ValueCollectionsEqual(newValues, InternalAvailableValues))
            {
                InternalAvailableValues.Clear();
                InternalAvailableValues.AddRange(newValues);

                ReadOnlyAvailableBandInfos = null;
                MakePropertyDirty("AvailableValues");
                // Runs after the list is refilled, so UpdateValue chooses the band from the new
                // list.
                OnAvailableValuesChanged();
            }
        }

        protected void OnAvailableValuesChanged()
        {
            UpdateValue();
        }

        /// <summary>
        /// The comparison depends on order: [A, B] and [B, A] count as different, and the list is
        /// rebuilt.
        /// </summary>
        protected static bool ValueCollectionsEqual(IList<IChannelPlanBand> c1, IList<IChannelPlanBand> c2)
        {
            if (c1.Count != c2.Count)
                return false;

            for (var i = 0; i < c1.Count; i++)
            {
                if (!ValuesEqual(c1[i], c2[i]))
                    return false;
            }

            return true;
        }

        protected static bool ValueCollectionsEqual(IList<BandInfo> c1, IList<BandInfo> c2)
        {
            if (c1.Count != c2.Count)
                return false;

            for (var i = 0; i < c1.Count; i++)
            {
                if (!ValuesEqual(c1[i], c2[i]))
                    return false;
            }

            return true;
        }

        public IChannelPlanGroupDataContext RequestDataContext()
        {
            return GroupDataContext;
        }

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private IChannelPlanGroupDataContext groupDataContext;
        protected List<ChannelPlanBandInfo> ChannelPlanBandInfos { get; private set; }

        /// <summary>
        /// Starts the whole refresh chain: band infos, then available values, then Value, then the
        /// group data context if the band code changed.
        /// </summary>
        protected void UpdateChannelPlanBandInfos()
        {
            ChannelPlanBandInfos.Clear();

            var context = BandDataContextProvider.RequestDataContext();
            ChannelPlanBandInfos.AddRange(context.AvailableBandInfos);

            OnChannelPlanBandInfosChanged();
        }

        protected void OnChannelPlanBandInfosChanged()
        {
            UpdateAvailableValues();
        }

        protected IChannelPlanGroupDataContext GroupDataContext
        {
            get
            {
                lock (this)
                {
                    return groupDataContext;
                }
            }
            set
            {
                lock (this)
                {
                    // Compares references, so any new context object marks GroupDataContext dirty,
                    // even if it holds the same content.
                    if (groupDataContext != value)
                    {
                        groupDataContext = value;

                        MakePropertyDirty("GroupDataContext");
                    }
                }
            }
        }

        private IChannelPlanGroupDataContext CreateGroupDataContext()
        {
            // Uses the current Value, so with an empty list the context is created for
            // InvalidValue's code.
            return BandDataContextProvider.RequestDataContext().CreateGroupDataContext(this.Value.Code);
        }

        protected void UpdateGroupDataContext()
        {
            GroupDataContext = CreateGroupDataContext();
        }

        /// <summary>
        /// A running mode other than Offline or Online throws, and the exception passes out of
        /// ChangeValue.
        /// </summary>
        protected virtual ITask<ITaskResult> CreateChangeTask(BandCode value, object additionalInfo)
        {
            switch (ReceiverStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return CreateChangeTaskForOffline(value);
                case RunningMode.Online:
                    return CreateChangeTaskForOnline(value, additionalInfo);
                default:
                    throw new InvalidOperationException("Invalid running mode");
            }
        }

        /// <summary>
        /// Only a ChangeDevicePropertyOption supplies a status wait timeout; any other
        /// additionalInfo, null included, gives a null timeout.
        /// </summary>
        protected virtual ITask<ITaskResult> CreateChangeTaskForOnline(BandCode value, object additionalInfo)
        {
            int? waitStatusTimeout = null;
            if (additionalInfo is ChangeDevicePropertyOption)
            {
                waitStatusTimeout = (additionalInfo as ChangeDevicePropertyOption).WaitStatusTimeout;
            }

            return CreateChangeTaskForOnline(value, waitStatusTimeout);
        }

        protected abstract int GetDefaultValueIndex();
        protected abstract BandCode GetSourceBandCode();

        protected abstract Result<IError> SendCommand(BandCode value);

        protected virtual Result<IError> InternalLoad(BandCode value)
        { 
            return  SendCommand(value);
        }

        protected abstract ITask<ITaskResult> CreateChangeTaskForOffline(BandCode value);
        protected abstract ITask<ITaskResult> CreateChangeTaskForOnline(BandCode value, int? waitStatusTimeout);

        /// <summary>
        /// Compares with the code the device reports, not the cached Value, so a stale Value does
        /// not block a resend.
        /// </summary>
        protected bool ValueIsCurrentValue(BandCode value)
        {
            return value == GetSourceBandCode();
        }

        /// <summary>
        /// Reads AvailableValues, which takes lock (this) again; this works inside ChangeValue's
        /// lock because Monitor locks are re-entrant.
        /// </summary>
        protected bool ValueIsAvailable(BandCode value)
        {
            foreach (var v in AvailableValues)
            {
                if (v.Code == value)
                    return true;
            }

            return false;
        }
    }
}
