/*
 * Exposes one receiver channel's output-1 level as a selectable int display value and converts it
 * to and from the Output1Level enum through Output1LevelUtility. The value source built in the
 * constructor reads and writes the channel's RxStatus, while change tasks send OUTPUT1_LEVEL
 * through the channel command. InternalInitialize computes the no-function flag, available values,
 * value and enabled state once, clears the dirty flags, and then subscribes weakly to the root
 * status, the channel RxStatus and the receiver context. Later changes to RunningMode, Alive,
 * Output1Level or Trait refresh only the matching state. Cleanup removes those subscriptions
 * before the base cleanup runs.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;

using Sony.WirelessStudio.Models.DeviceProperties.Utilities.Ex;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class Output1LevelProperty : StandardSelectableDevicePropertyBase<int>, IDeviceProperty<Output1Level>, IDevicePropertySettingLoader<int>
    {
        /// <summary>
        /// Base arguments are evaluated before the constructor body runs, so context is
        /// dereferenced conditionally here to avoid a NullReferenceException while the value source
        /// is being built.
        /// </summary>
        public Output1LevelProperty(IReceiverChannelContext context)
            : base(RXPropertyIDs.Output1Level, new Output1LevelPropertyValueSource(context == null ? (IReceiverChannelStatus)null : context.Status, context == null ? (IReceiverCommand)null : context.Command))
        {
            if (context == null)
                throw new ArgumentNullException("context");

            Context = context;
        }

        private IReceiverChannelContext Context
        {
            get;
        }

        /// <summary>
        /// Order matters: the no-function flag comes first because CreateAvailableValues returns an
        /// empty list when IsNoFunction is set. The value and enabled updates then run against that
        /// list.
        /// </summary>
        protected override void InternalInitialize()
        {
            base.InternalInitialize();

            UpdateNoFunction();
            UpdateAvailableValuesIfNecessary();
            UpdateValueIfNecessary();
            UpdateEnabledIfNecessary();

            // Marks the state computed above as not dirty before any observer is attached.
            ClearPropertiesDirty();

            // Subscriptions start only after the initial state exists, so a handler never runs
            // against an uninitialised property.
            Context.RootStatus.ObserveWeakly(ReceiverStatus_PropertyChanged);
            Context.Status.RxStatus.ObserveWeakly(ReceiverChannelRxStatus_PropertyChanged);
            Context.ReceiverContext.ObserveWeakly(ReceiverContext_PropertyChanged);
        }

        public override void Cleanup()
        {
            Context.RootStatus.UnobserveWeakly(ReceiverStatus_PropertyChanged);
            Context.Status.RxStatus.UnobserveWeakly(ReceiverChannelRxStatus_PropertyChanged);
            Context.ReceiverContext.UnobserveWeakly(ReceiverContext_PropertyChanged);

            base.Cleanup();
        }

        #region IDeviceProperty<Output1Level> Members

        /// <summary>
        /// The stored int display value is converted back to the enum for callers of the typed
        /// interface.
        /// </summary>
        Output1Level IDeviceProperty<Output1Level>.Value
        {
            get { return Output1LevelUtility.DisplayValueToOutput1Level(Value); }
        }

        /// <summary>
        /// Blocks the caller until the change task finishes, and ignores the task result.
        /// </summary>
        public void SetValue(Output1Level value)
        {
            ChangeValue(value, null).WaitUntilDone();
        }

        public ITask<ITaskResult> ChangeValue(Output1Level value, object param)
        {
            return base.ChangeValue(Output1LevelUtility.Output1LevelToDisplayValue(value), param);
        }

        #endregion

        #region IDevicePropertySettingLoader<int> Members

        /// <summary>
        /// Locks on this instance, so a load cannot interleave with other code that locks on the
        /// same object.
        /// </summary>
        public ITask<ITaskResult> Load(int value, object additionalInfo)
        {
            lock (this)
            {
                return SettingLoader_Load(value, additionalInfo, false, false);
            }
        }
        #endregion

        protected override bool CheckEnabled()
        {
            // Offline edits always apply locally. Online edits need a live receiver, and
            // InternalOnline, ForceOffline and unknown modes disable editing.
            switch (Context.RootStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return true;

                case RunningMode.Online:
                    return Context.RootStatus.Alive;

                case RunningMode.InternalOnline:
                case RunningMode.ForceOffline:
                default:
                    return false;
            }
        }

        /// <summary>
        /// The property has no function whenever the receiver's trait reports no output-1 level
        /// support.
        /// </summary>
        protected override bool CheckNoFunction()
        {
            return !Context.ReceiverContext.Trait.SupportsOutput1Level();
        }

        /// <summary>
        /// Rebuilds the list before base handling, so it is empty when the function disappears and
        /// refilled when it returns.
        /// </summary>
        protected override void OnNoFunctionChanged()
        {
            UpdateAvailableValues();

            base.OnNoFunctionChanged();
        }

        /// <summary>
        /// Prefers the ValueMax display value whenever it is in the available list, whatever value
        /// was passed in. Only when it is missing, for example when the list is empty under
        /// no-function, does the base adjustment decide.
        /// </summary>
        protected override int GetAdjustedValue(int value)
        {
            int defaultValue = Output1LevelUtility.Output1LevelToDisplayValue(Output1Level.ValueMax);
            if (ValueIsAvailable(defaultValue))
                return defaultValue;

            return base.GetAdjustedValue(value);
        }

        /// <summary>
        /// Outside Online mode the adjusted value is pushed to the device with OUTPUT1_LEVEL
        /// through the value source. In Online mode nothing is sent from here.
        /// </summary>
        protected override void OnValueAdjusted()
        {
            if (Context.RootStatus.RunningMode != RunningMode.Online)
            {
                ValueSource.SendValueToRemove(Value);
            }
        }

        /// <summary>
        /// Values run from the highest raw level down to the lowest, so the first entry is the
        /// display value of ValueMax.
        /// </summary>
        protected override IList<int> CreateAvailableValues()
        {
            var values = new List<int>();

            if (IsNoFunction)
                return values;

            var minOutput1Level = Output1Level.ValueMin.ToRaw();
            var maxOutput1Level = Output1Level.ValueMax.ToRaw();
            for (byte level = maxOutput1Level; level >= minOutput1Level; level--)
            {
                values.Add(Output1LevelUtility.Output1LevelToDisplayValue(level.ToOutput1Level()));
            }

            return values;
        }

        /// <summary>
        /// The base class works in display ints, so the value is turned back into the enum before
        /// the task is built.
        /// </summary>
        protected override IChangeDevicePropertyTask CreateChangeTask(int value)
        {
            return CreateChangeTask(Output1LevelUtility.DisplayValueToOutput1Level(value));
        }

        private IChangeDevicePropertyTask CreateChangeTask(Output1Level value)
        {
            // The status and command are captured in locals, so the task lambdas keep using these
            // instances when they run later.
            var channelStatus = Context.Status;
            var command = Context.Command;

            switch (Context.RootStatus.RunningMode)
            {
                // In Offline mode nothing echoes the value back, so RxStatus is written locally,
                // and only after the command reports success.
                case RunningMode.Offline:
                    return new SimpleOfflineChangeDevicePropertyTask(
                                            RXPropertyIDs.Output1Level,
                                            () =>
                                            {
                                                if (!command.OUTPUT1_LEVEL(channelStatus.ChannelIndex, value))
                                                    return false;
                                                channelStatus.RxStatus.Output1Level = value;
                                                return true;
                                            });

                // In Online mode the task succeeds once RxStatus, updated from the device, equals
                // the requested value. Errors go to the property's error bag.
                case RunningMode.Online:
                    return new SimpleOnlineChangeDevicePropertyTask(
                                            RXPropertyIDs.Output1Level,
                                            () => command.OUTPUT1_LEVEL(channelStatus.ChannelIndex, value),
                                            () => channelStatus.RxStatus.Output1Level == value,
                                            GetErrorBag() as IErrorBagEditor);

                // InternalOnline, ForceOffline and unknown modes throw here. CheckEnabled returns
                // false for those modes.
                default:
                    throw new InvalidOperationException("Invalid running mode");
            }
        }

        protected override bool SupportsInterruptibleAsyncEdit
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only RunningMode and Alive matter here, and both just re-evaluate the enabled state
        /// through CheckEnabled.
        /// </summary>
        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "RunningMode":
                case "Alive":
                    UpdateAndRaiseAllProperties(() =>
                    {
                        switch (e.PropertyName)
                        {
                            case "RunningMode":
                                UpdateEnabled();
                                break;

                            case "Alive":
                                UpdateEnabled();
                                break;
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// A new Output1Level in the channel status re-reads the value through the value source.
        /// </summary>
        private void ReceiverChannelRxStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Output1Level":
                    UpdateAndRaiseAllProperties(() =>
                    {
                        switch (e.PropertyName)
                        {
                            case "Output1Level":
                                UpdateValue();
                                break;
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// A Trait change re-evaluates no-function. When the flag changes, OnNoFunctionChanged
        /// rebuilds the available values.
        /// </summary>
        private void ReceiverContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Trait":
                    UpdateAndRaiseAllProperties(() =>
                    {
                        switch (e.PropertyName)
                        {
                            case "Trait":
                                UpdateNoFunction();
                                break;
                        }
                    });
                    break;
            }
        }
    }
}
