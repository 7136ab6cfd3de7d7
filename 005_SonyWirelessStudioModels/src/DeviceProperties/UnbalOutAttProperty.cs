/*
 * Exposes a receiver channel's unbalanced-output attenuation as a selectable int property whose
 * values are decibels, converted to and from the UnbalOutAtt enum through UnbalOutAttUtility.
 * Reads and local writes go through UnbalOutAttPropertyValueSource over the channel's RxStatus.
 * Edits become change tasks, and Load sends UNBAL_OUT_ATT straight to the channel.
 * InternalInitialize settles NoFunction, available values, value and enabled state before it
 * subscribes to the root status, the channel RxStatus and the receiver context, and Cleanup must
 * detach those same three handlers. After that, each status event refreshes only the piece of
 * state that the change affects.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities.Ex;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System.Collections.Generic;
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class UnbalOutAttProperty : StandardSelectableDevicePropertyBase<int>, IDevicePropertyEditor<int>, IDevicePropertySettingLoader<int>
    {
        /// <summary>
        /// The base arguments are evaluated before this body runs, so a null context first reaches
        /// the UnbalOutAttPropertyValueSource constructor, which throws ArgumentNullException
        /// naming receiverChannelStatus.
        /// </summary>
        public UnbalOutAttProperty(IReceiverChannelContext context)
            : base(RXPropertyIDs.UnbalOutAtt, new UnbalOutAttPropertyValueSource(context?.Status, context?.Command))
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            Context = context;
        }

        private IReceiverChannelContext Context { get; }

        protected override void InternalInitialize()
        {
            base.InternalInitialize();

            // NoFunction must be settled first, because CreateAvailableValues returns an empty
            // list and CheckEnabled returns false while IsNoFunction is set.
            UpdateNoFunction();

            UpdateAvailableValuesIfNecessary();
            UpdateValueIfNecessary();
            UpdateEnabledIfNecessary();

            ClearPropertiesDirty();

            // register change event is raised after initialize because of target property
            PropertyChangedEventHelper.ObserveWeakly(Context.RootStatus, this.ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(Context.Status.RxStatus, this.ReceiverChannelRxStatus_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(Context.ReceiverContext, this.ReceiverContext_PropertyChanged);
        }

        public override void Cleanup()
        {
            // Detaches exactly the handlers registered in InternalInitialize, and does so before
            // the base cleanup runs.
            PropertyChangedEventHelper.UnobserveWeakly(Context.RootStatus, this.ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(Context.Status.RxStatus, this.ReceiverChannelRxStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(Context.ReceiverContext, this.ReceiverContext_PropertyChanged);

            base.Cleanup();
        }

        /// <summary>
        /// Sends a loaded setting directly to the device and answers with a pseudo task instead of
        /// running a change task. The checks run in order under a lock on this: offline gives
        /// UndefinedErrorTask, a running task gives BusyErrorTask, a value outside the available
        /// list or a disabled property gives UndefinedErrorTask, and a rejected command gives
        /// ConnectionErrorTask. RxStatus is not written here, so the value refreshes only when the
        /// channel reports the new attenuation.
        /// </summary>
        public ModelInterfaces.ITask<ITaskResult> Load(int value, object? additionalInfo)
        {
            lock (this)
            {
                if (!Context.RootStatus.OnlineMode)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                // For example, while IsNoFunction is set the available list is empty, so every
                // value fails this check.
                if (!ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (!IsEnabled)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                var unbalOutAtt = ValueToUnbalOutAtt(value);
                if (!Context.Command.UNBAL_OUT_ATT(Context.ChannelIndex, unbalOutAtt))
                {
                    return PseudoTaskConstants.ConnectionErrorTask;
                }

                return PseudoTaskConstants.CompleteTask;
            }
        }

        protected override bool CheckEnabled()
        {
            if (IsNoFunction)
            {
                return false;
            }

            // Offline editing is allowed whatever the Alive flag says, while online editing
            // requires the device to be alive.
            if (!Context.RootStatus.OnlineMode)
            {
                return true;
            }
            else if (!Context.RootStatus.Alive)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Support comes from the receiver trait, which is why a Trait change in ReceiverContext
        /// re-runs this check.
        /// </summary>
        protected override bool CheckNoFunction()
        {
            return !Context.ReceiverContext.Trait.SupportsUnbalOutAtt();
        }

        protected override void OnNoFunctionChanged()
        {
            // The available list is rebuilt before base.OnNoFunctionChanged runs, so it is already
            // empty or full when the base notification happens.
            UpdateAvailableValues();

            base.OnNoFunctionChanged();
        }

        protected override IList<int> CreateAvailableValues()
        {
            var values = new List<int>();

            if (IsNoFunction)
            {
                return values;
            }

            // Walks the raw enum values 0 through 7 and stores each one in decibels, so the list
            // holds eight entries in enum order.
            for (byte i = 0; i < 8; i++)
            {
                var attValue = UnbalOutAttToValue((UnbalOutAtt)i);
                values.Add(attValue);
            }

            return values;
        }

        protected override IChangeDevicePropertyTask CreateChangeTask(int value)
        {
            // The command and status are copied into locals so the lambdas capture them rather
            // than the Context property. The second lambda reports completion once RxStatus
            // matches the target. The third lambda sends the command and, only if the send
            // succeeds, writes the target into RxStatus itself.
            var changeUnbalOutAtt = ValueToUnbalOutAtt(value);
            var receiverCommand = Context.Command;
            var receiverChannelStatus = Context.Status;

            return Sony.WirelessStudio.Models.Utilities.SimpleChangeDevicePropertyTaskCreator.Create(
                RXPropertyIDs.UnbalOutAtt,
                Context.RootStatus.RunningMode,
                () => receiverCommand.UNBAL_OUT_ATT(receiverChannelStatus.ChannelIndex, changeUnbalOutAtt),
                () => receiverChannelStatus.RxStatus.UnbalOutAtt == changeUnbalOutAtt,
                () =>
                {
                    if (!receiverCommand.UNBAL_OUT_ATT(receiverChannelStatus.ChannelIndex, changeUnbalOutAtt))
                    {
                        return false;
                    }

                    receiverChannelStatus.RxStatus.UnbalOutAtt = changeUnbalOutAtt;
                    return true;
                },
                GetErrorBag() as IErrorBagEditor);
        }

        protected override bool SupportsInterruptibleAsyncEdit { get { return true; } }

        [SuppressMessage("Design", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Groups event handler.")]
        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The outer switch drops unrelated property names before UpdateAndRaiseAllProperties
            // is entered, and the inner switch picks the refresh. All three names refresh only the
            // enabled state, which CheckEnabled derives from OnlineMode and Alive.
            switch (e.PropertyName)
            {
                case nameof(IReceiverStatus.RunningMode):
                case nameof(IReceiverStatus.DeviceModel):
                case nameof(IReceiverStatus.Alive):
                    UpdateAndRaiseAllProperties(() =>
                    {
                        switch (e.PropertyName)
                        {
                            case nameof(IReceiverStatus.RunningMode):
                            case nameof(IReceiverStatus.DeviceModel):
                                // しかし、上の二つは現状組み合わされて変更されることが多いので、
                                // Online/Offline変更に引っかけた実装をしている
                                UpdateEnabled();
                                break;
                            case nameof(IReceiverStatus.Alive):
                                UpdateEnabled();
                                break;
                        }
                    });
                    break;
            }
        }

        [SuppressMessage("Design", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Groups event handler.")]
        private void ReceiverChannelRxStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A new attenuation reported by the device is re-read through the value source.
                case nameof(IReceiverChannelRxStatus.UnbalOutAtt):
                    UpdateAndRaiseAllProperties(() =>
                    {
                        switch (e.PropertyName)
                        {
                            case nameof(IReceiverChannelRxStatus.UnbalOutAtt):
                                UpdateValue();
                                break;
                        }
                    });
                    break;
            }
        }

        [SuppressMessage("Design", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Groups event handler.")]
        private void ReceiverContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A new Trait can change SupportsUnbalOutAtt, so NoFunction is re-evaluated.
                case nameof(IReceiverContext.Trait):
                    UpdateAndRaiseAllProperties(() =>
                    {
                        switch (e.PropertyName)
                        {
                            case nameof(IReceiverContext.Trait):
                                UpdateNoFunction();
                                break;
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// The property's int is a decibel figure. Both conversions go through UnbalOutAttUtility,
        /// so the available list, the value source and the commands all use the same mapping.
        /// </summary>
        private static UnbalOutAtt ValueToUnbalOutAtt(int value)
        {
            return Sony.WirelessStudio.Models.Utilities.UnbalOutAttUtility.ToUnbalOutAtt(value);
        }

        private static int UnbalOutAttToValue(UnbalOutAtt unbalOutAtt)
        {
            return Sony.WirelessStudio.Models.Utilities.UnbalOutAttUtility.ToDecibel(unbalOutAtt);
        }
    }
}
