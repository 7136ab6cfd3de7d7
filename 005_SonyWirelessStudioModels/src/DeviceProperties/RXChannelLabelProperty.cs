/*
 * Exposes the label of one receiver channel as a device property that can be read, changed
 * asynchronously and loaded. Two fields hold the state: the basic state (NoFunction, Disabled or
 * Enabled), worked out from the root receiver status, and the label, taken from the channel's Rx
 * status. Change events from both status objects recompute the state, swap it under _sync, and
 * then raise notifications outside the lock. ChangeValue builds its task through
 * SimpleChangeDevicePropertyTaskCreator and runs it in _taskContainer, while Load sends the label
 * command straight away in online mode. Cleanup must be called to remove the two event
 * subscriptions made by the constructor.
 */
using System;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using log4net;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceProperties.Ex;
using Sony.WirelessStudio.Models.Utilities;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class RXChannelLabelProperty : ObservableObject, ICleanup, IDeviceProperty<string>, IDevicePropertyEditor<string>, IDevicePropertyAsyncEditor<string>, IDevicePropertySettingLoader<string>, IGetErrorBag
    {
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Identifies this property to the task creator in CreateChangeTask.
        /// </summary>
        private static readonly string Id = RXPropertyIDs.ChannelLabel;

        private readonly IReceiverChannelContext _context;

        private BasicDevicePropertyState _basicState;
        private string _value = string.Empty;

        public RXChannelLabelProperty(IReceiverChannelContext context)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));

            // The state is computed before subscribing, so Value and IsEnabled are valid as soon
            // as construction ends.
            _basicState = JudgeBasicState(_context.RootStatus);
            _value = JudgeValue(_basicState, _context.Status.RxStatus);

            // These subscriptions keep this object reachable from both status objects until
            // Cleanup removes them.
            PropertyChangedEventHelper.Observe(_context.RootStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Observe(_context.Status.RxStatus, ReceiverChannelRxStatus_PropertyChanged);
        }

        public void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(_context.RootStatus, ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(_context.Status.RxStatus, ReceiverChannelRxStatus_PropertyChanged);
        }

        private readonly object _sync = new object();
        private readonly TaskContainer<ITask<ITaskResult>> _taskContainer = new TaskContainer<ITask<ITaskResult>>();
        private readonly SingleErrorBag _errorBag = new SingleErrorBag();

        public bool IsEnabled
        {
            get
            {
                lock (_sync)
                {
                    return _basicState == BasicDevicePropertyState.Enabled;
                }
            }
        }

        public bool IsNoFunction
        {
            get
            {
                lock (_sync)
                {
                    return _basicState == BasicDevicePropertyState.NoFunction;
                }
            }
        }

        /// <summary>
        /// This property always has data; IsNoData is false in every state.
        /// </summary>
        public bool IsNoData
        {
            get
            {
                return false;
            }
        }

        public string Value
        {
            get
            {
                lock (_sync)
                {
                    return _value;
                }
            }
        }

        /// <summary>
        /// Every path through ChangeValue returns a task, so this waits on a pseudo task when a
        /// guard rejects the value.
        /// </summary>
        public void SetValue(string value)
        {
            var task = ChangeValue(value, null);
            task.WaitUntilDone();
        }

        public ITask<ITaskResult> ValueChanger
        {
            get
            {
                return _taskContainer.RunningTask;
            }
        }

        /// <summary>
        /// The guards run in a fixed order: a null value, then busy, then disabled, then an
        /// unchanged label, which returns IgnoredTask. Equality is an ordinal string comparison
        /// with the cached label.
        /// </summary>
        public ITask<ITaskResult> ChangeValue(string value, object additionalInfo)
        {
            if (value == null)
            {
                return PseudoTaskConstants.UnspecifiedErrorTask;
            }

            if (_taskContainer.RunningTask != null)
            {
                Log.Error("Busy");
                return PseudoTaskConstants.BusyErrorTask;
            }

            if (!IsEnabled)
            {
                Log.Error("Disabled");
                return PseudoTaskConstants.UnspecifiedErrorTask;
            }

            if (this.Value == value)
            {
                return PseudoTaskConstants.IgnoredTask;
            }

            var task = CreateChangeTask(value);
            if (task == null)
                return PseudoTaskConstants.UnspecifiedErrorTask;

            // If the container refuses to execute, the caller gets an error pseudo task even
            // though the task has been created.
            if (!_taskContainer.ExecuteTask(() =>
            {
                (task as IAsyncExecutableTask).ExecuteAsync();
                return task;
            }))
            {
                return PseudoTaskConstants.UnspecifiedErrorTask;
            }

            return task;
        }

        /// <summary>
        /// Unlike ChangeValue, this sends even an unchanged label, and it refuses every running
        /// mode other than Online. It sends the command synchronously; a false result becomes
        /// ConnectionErrorTask.
        /// </summary>
        public ITask<ITaskResult> Load(string value, object additionalInfo)
        {
            if (value == null)
            {
                return PseudoTaskConstants.UndefinedErrorTask;
            }

            if (_context.RootStatus.RunningMode != RunningMode.Online)
            {
                Log.Error("Offline");
                return PseudoTaskConstants.UndefinedErrorTask;
            }

            if (_taskContainer.RunningTask != null)
            {
                Log.Error("Busy");
                return PseudoTaskConstants.BusyErrorTask;
            }

            if (!IsEnabled)
            {
                Log.Error("Disabled");
                return PseudoTaskConstants.UndefinedErrorTask;
            }

            if (!_context.Command.CHANNEL_LABEL(_context.Status.ChannelIndex, value))
            {
                return PseudoTaskConstants.ConnectionErrorTask;
            }

            return PseudoTaskConstants.CompleteTask;
        }

        private ITask<ITaskResult> CreateChangeTask(string value)
        {
            // These are captured into locals, so the lambdas use the channel index, command and
            // status as they were when the task was created.
            var chIndex = _context.Status.ChannelIndex;
            var command = _context.Command;
            var rxStatus = _context.Status.RxStatus;
            // The first lambda sends the label, and the second reports whether the Rx status
            // already shows it. The third sends the label and, on success, writes it into rxStatus
            // itself. Errors go to _errorBag.
            return SimpleChangeDevicePropertyTaskCreator.Create
            (
                Id,
                _context.RootStatus.RunningMode,
                () => command.CHANNEL_LABEL(chIndex, value),
                () => rxStatus.ChannelLabel == value,
                () =>
                {
                    if (!command.CHANNEL_LABEL(chIndex, value))
                    {
                        return false;
                    }

                    rxStatus.ChannelLabel = value;
                    return true;
                },
                _errorBag
            );
        }

        /// <summary>
        /// The new state is computed without the lock, and events are raised after it is released,
        /// so handlers that read Value or IsEnabled run without _sync held.
        /// </summary>
        private void UpdateState()
        {
            var newBasicState = JudgeBasicState(_context.RootStatus);
            var newValue = JudgeValue(newBasicState, _context.Status.RxStatus);

            BasicDevicePropertyState oldBasicState;
            string oldValue;

            lock (_sync)
            {
                oldBasicState = _basicState;
                oldValue = _value;

                _basicState = newBasicState;
                _value = newValue;
            }

            RaiseEvents(oldBasicState, oldValue, newBasicState, newValue);
        }

        /// <summary>
        /// Any model other than DWR_R03D has no label function, and offline mode is always enabled.
        /// Online, the version string is trimmed at its last "B" and given a dot after the first
        /// character if it has none. Example: "131B2" becomes "131", then "1.31", which is 1.31 and
        /// passes the minimum.
        /// </summary>
        private static BasicDevicePropertyState JudgeBasicState(IReceiverStatus rootStatus)
        {
            if (rootStatus.DeviceModel != DeviceModel.DWR_R03D)
            {
                return BasicDevicePropertyState.NoFunction;
            }

            // Offline Mode
            if (rootStatus.RunningMode == RunningMode.Offline)
            {
                return BasicDevicePropertyState.Enabled;
            }

            var systemVersion = rootStatus.SystemVersion;
            if (systemVersion != null && systemVersion.Length > 0)
            {
                var bIndex = systemVersion.LastIndexOf("B");
                if (bIndex != -1)
                {
                    systemVersion = systemVersion.Remove(bIndex);
                }

                if (systemVersion.Length > 0 && !systemVersion.Contains("."))
                {
                    systemVersion = systemVersion.Insert(1, ".");
                }
            }

            var versionNum = SystemVersionUtility.ToFloat(systemVersion);
            // A version that does not parse to a number, or one below 1.31, means the receiver has
            // no label function.
            if
            (
                float.IsNaN(versionNum) ||
                versionNum < 1.31f
            )
            {
                return BasicDevicePropertyState.NoFunction;
            }

            // The Alive check runs only after the version check passes, so a dead receiver with
            // old firmware is NoFunction, not Disabled.
            if (!rootStatus.Alive)
            {
                return BasicDevicePropertyState.Disabled;
            }

            return BasicDevicePropertyState.Enabled;
        }

        /// <summary>
        /// A disabled receiver still reports its last known label; only NoFunction blanks it.
        /// </summary>
        private static string JudgeValue(BasicDevicePropertyState newBasicState, IReceiverChannelRxStatus rxStatus)
        {
            switch (newBasicState)
            {
                case BasicDevicePropertyState.NoFunction:
                    return string.Empty;
                case BasicDevicePropertyState.Disabled:
                case BasicDevicePropertyState.Enabled:
                    return rxStatus.ChannelLabel;
            }

            return string.Empty;
        }

        /// <summary>
        /// Sets each flag when the matching boolean property flips. A move between NoFunction and
        /// Disabled changes only IsNoFunction, since IsEnabled is false in both. A move between
        /// Enabled and NoFunction changes both flags.
        /// </summary>
        private static void JudgeStateChanges(BasicDevicePropertyState oldState, BasicDevicePropertyState newState, out bool noFuncChanged, out bool enabledChanged)
        {
            noFuncChanged = false;
            enabledChanged = false;

            if (oldState != newState)
            {
                switch (oldState)
                {
                    case BasicDevicePropertyState.NoFunction:
                        switch (newState)
                        {
                            case BasicDevicePropertyState.Disabled:
                                noFuncChanged = true;
                                break;
                            case BasicDevicePropertyState.Enabled:
                                noFuncChanged = true;
                                enabledChanged = true;
                                break;
                        }
                        break;
                    case BasicDevicePropertyState.Disabled:
                        switch (newState)
                        {
                            case BasicDevicePropertyState.NoFunction:
                                noFuncChanged = true;
                                break;
                            case BasicDevicePropertyState.Enabled:
                                enabledChanged = true;
                                break;
                        }
                        break;
                    case BasicDevicePropertyState.Enabled:
                        switch (newState)
                        {
                            case BasicDevicePropertyState.NoFunction:
                                noFuncChanged = true;
                                enabledChanged = true;
                                break;
                            case BasicDevicePropertyState.Disabled:
                                enabledChanged = true;
                                break;
                        }
                        break;
                }
            }
        }

        private void RaiseEvents(BasicDevicePropertyState oldState, string oldValue, BasicDevicePropertyState newState, string newValue)
        {
            JudgeStateChanges(oldState, newState, out bool noFuncChanged, out bool enabledChanged);

            if(noFuncChanged)
            { 
                RaisePropertyChanged("IsNoFunction");
            }

            if(enabledChanged)
            {
                RaisePropertyChanged("IsEnabled");
            }

            // Ordinal string inequality; a label changed only by a NoFunction move to or from
            // empty also raises Value.
            if(oldValue != newValue)
            {
                RaisePropertyChanged("Value");
            }
        }

        public IErrorBag GetErrorBag()
        {
            return _errorBag;
        }

        /// <summary>
        /// Only these four root-status properties take part in JudgeBasicState; other changes are
        /// ignored.
        /// </summary>
        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Alive":
                case "DeviceModel":
                case "RunningMode":
                case "SystemVersion":
                    UpdateState();
                    break;
            }
        }

        private void ReceiverChannelRxStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ChannelLabel":
                    UpdateState();
                    break;
            }
        }
    }
}
