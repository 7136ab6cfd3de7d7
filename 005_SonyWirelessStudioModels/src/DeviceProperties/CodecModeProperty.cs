/*
 * Exposes one receiver channel's codec mode as a selectable property. It reports which modes the
 * receiver model offers and whether the setting is enabled. It changes the mode through tasks,
 * loads a value straight to the receiver, and decides whether the mode may be forwarded to a
 * paired transmitter. Per-model rules live in a nested trait object picked from the device model;
 * the base-class hooks delegate to it. Status change notifications mark cached state dirty, and
 * public entry points lock on the instance and return pseudo error tasks instead of starting work
 * when busy or not allowed.
 */
namespace Sony.WirelessStudio.Models.DeviceProperties
{
    using System;
    using System.Collections.Generic;
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Models.Constants;
    using Sony.WirelessStudio.Models.Tasks;
    using Sony.WirelessStudio.Models.Utilities;

    using log4net;
    
    /// <summary>
    /// Adds the editor, async editor, setting loader and load checker interfaces on top of the base
    /// selectable receiver channel property; the generic value type is CodecMode.
    /// </summary>
    internal class CodecModeProperty
        : SelectableReceiverChannelPropertyBase<CodecMode>
        , ICodecModeProperty
        , ISelectableDeviceProperty<CodecMode>
        , IDevicePropertySettingLoader<CodecMode>
        , IDevicePropertyLoadChecker, IDevicePropertyEditor<CodecMode>, IDevicePropertyAsyncEditor<CodecMode>
    {
        // ********************************************************
        // private static fields
        // ********************************************************

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // ********************************************************
        // Constructors / Destructor
        // ********************************************************

        public CodecModeProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
            : base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
            // The trait is chosen from the device model known at construction; UpdateTrait
            // replaces it later only when the model changes.
            this.Trait = this.CreateDeviceModelTrait();
        }

        // ********************************************************
        // Properties
        // ********************************************************

        private DeviceModelTrait Trait { get; set; }

        // ********************************************************
        // Public methods
        // ********************************************************

        public void SetValue(CodecMode value)
        {
            // With no additional info, the online path decides for itself whether to forward the
            // mode to the transmitter, using CanSendDataToTransmitter on the new value.
            var task = this.ChangeValue(value, null);
            if (task != null)
            {
                // Blocks the calling thread until the task finishes; an error pseudo task returned
                // by ChangeValue goes through this same wait.
                task.WaitUntilDone();
            }
            else
            {
                // A null task is only logged; the caller gets no exception and no result.
                Log.Debug("@WARN task is null");
            }
        }

        public ITask<ITaskResult> ChangeValue(CodecMode value, object additionalInfo)
        {
            // Null is accepted and means no option; any other type that is not
            // CodecModePropertyChangeOption throws before the lock is taken.
            if (additionalInfo != null && false == additionalInfo is CodecModePropertyChangeOption)
            {
                throw new ArgumentException("Invalid additional info");
            }

            // Holding the instance lock from the busy check through ExecuteTask keeps another
            // caller of this class's locked methods from starting a second task in between.
            lock (this)
            {
                // The checks run in this order: a running task gives BusyErrorTask; a disabled
                // property or a mode outside the available values gives UndefinedErrorTask.
                if (this.TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }
                else if (false == this.IsEnabled)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                else if (false == this.ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // The task type depends on the running mode, and CreateChangeTask throws for any
                // mode other than Offline or Online. The as cast yields a null option when
                // additionalInfo is null.
                var task = this.CreateChangeTask(value, additionalInfo as CodecModePropertyChangeOption);

                // ExecuteTask is given a callback that starts the task with ExecuteAsync and
                // returns it; if ExecuteTask reports false, the caller gets UndefinedErrorTask
                // instead of the task.
                if (false == this.TaskContainer.ExecuteTask(() =>
                {
                    (task as Models.Utilities.IAsyncExecutableTask).ExecuteAsync();
                    return task;
                }))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // The started task is returned so the caller can wait on it, as SetValue does.
                return task;
            }
        }

        /// <summary>
        /// Returns true only when the device is online, the property is enabled, the current
        /// model's trait supports the mode, and the channel's link status meets that mode's version
        /// rule. The lock is re-entrant, so SendDataToTransmitter and CreateChangeTaskForOnline can
        /// call this while they already hold it.
        /// </summary>
        public bool CanSendDataToTransmitter(CodecMode codecMode)
        {
            lock (this)
            {
                if (this.DeviceStatus.RunningMode != RunningMode.Online)
                {
                    return false;
                }
                else if (false == this.IsEnabled)
                {
                    return false;
                }
                else if (false == this.Trait.SupportsCodecMode(codecMode))
                {
                    return false;
                }

                // Any mode not listed here, such as NoFunction, is never forwarded.
                switch (codecMode)
                {
                    default:
                        return false;

                    case CodecMode.Mode1:
                    case CodecMode.Mode2:
                    case CodecMode.Mode3:
                        // Example: Mode2 with an ST link, setting On, link established, and a
                        // pairing TX version that supports 3.04 gives true; with an NT link the
                        // link RMU version must also support 3.04.
                        return CanSendCodecModeToTransmitter_Mode1_3(this.ReceiverChannelStatus.RmStatus);
                    
                    case CodecMode.Mode4:
                        // Mode4 needs version 5 support instead of 3.04 and is only supported by
                        // the R03D trait.
                        return CanSendCodecModeToTransmitter_Mode4(this.ReceiverChannelStatus.RmStatus);
                }
            }
        }

        /// <summary>
        /// Forwards the channel's current codec mode, not a new one, to the transmitter.
        /// </summary>
        public ITask<ITaskResult> SendDataToTransmitter()
        {
            lock (this)
            {
                // Offline gives an error before the busy check, so an offline caller never sees
                // BusyErrorTask here.
                if (false == this.DeviceStatus.OnlineMode)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                else if (this.TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }
                else if (false == this.CanSendDataToTransmitter(this.Value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // This task is started with Execute directly rather than through
                // TaskContainer.ExecuteTask as in ChangeValue.
                var task = new SendCodecModeToTransmitterTask(this.ReceiverCommand, this.ReceiverChannelIndex);
                task.Execute();
                return task;
            }
        }

        /// <summary>
        /// Writes the value straight to the receiver with the CODEC_MODE command instead of
        /// building a task. The outcome is reported as a finished pseudo task, and additionalInfo
        /// is not used.
        /// </summary>
        public ITask<ITaskResult> Load(CodecMode value, object additionalInfo)
        {
            lock (this)
            {
                if (false == this.DeviceStatus.OnlineMode)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                else if (this.TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }
                else if (false == this.ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                else if (false == this.IsEnabled)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                else if (false == this.ReceiverCommand.CODEC_MODE(this.ReceiverChannelIndex, value))
                {
                    return PseudoTaskConstants.ConnectionErrorTask;
                }

                // Returning CompleteTask means the command was accepted.
                return PseudoTaskConstants.CompleteTask;
            }
        }

        /// <summary>
        /// Not locked. shouldVerifyValue is false when the property has no function or is disabled,
        /// and true when the power switch is off or loading is allowed. Example: power off returns
        /// false with shouldVerifyValue true. ignoreEnabled skips only the enabled check, not the
        /// no-function or power checks.
        /// </summary>
        public bool CanLoad(bool ignoreEnabled, out bool shouldVerifyValue)
        {
            if (this.IsNoFunction)
            {
                Log.InfoFormat("Cannot execute because of no function: {0}", this.PropertyID);
                shouldVerifyValue = false;
                return false;
            }
            else if (false == this.IsPowerSwOn)
            {
                shouldVerifyValue = true;
                return false;
            }
            else if (false == ignoreEnabled && false == this.IsEnabled)
            {
                Log.InfoFormat("Cannot execute because of disabled: {0}", this.PropertyID);
                shouldVerifyValue = false;
                return false;
            }

            shouldVerifyValue = true;
            return true;
        }

        // ********************************************************
        // Protected methods
        // ********************************************************

        protected override bool CheckEnabled()
        {
            // Enablement is entirely model specific; an unrecognized model's base trait always
            // reports disabled.
            return this.Trait.CheckEnabled();
        }

        protected override bool CheckNoFunction()
        {
            // The base trait used for unrecognized models reports no function.
            return this.Trait.CheckNoFunction();
        }

        protected override void MakeIsNoFunctionDirtyWithoutLock()
        {
            // The available values depend on the no-function state, since CreateAvailableValues
            // returns an empty list when there is no function, so both are invalidated together.
            base.MakeIsNoFunctionDirtyWithoutLock();
            this.MakeAvailableValuesDirtyWithoutLock();
        }

        protected override CodecMode InvalidValue()
        {
            // NoFunction is the invalid marker and appears in no trait's available list.
            return CodecMode.NoFunction;
        }

        protected override bool ValueIsCurrentValue(CodecMode value)
        {
            // The current value is whatever the receiver's Rx status reports for this channel.
            return value == this.ReceiverChannelStatus.RxStatus.CodecMode;
        }

        protected override bool ValuesEqual(CodecMode value1, CodecMode value2)
        {
            return value1 == value2;
        }

        protected override int AdjustCurrentValue(IReadOnlyList<CodecMode> availableValues)
        {
            // Replaces the channel's Rx status value with the first available mode and reports
            // index 0. The list must not be empty, or the index access throws. Only the local
            // status is written; no command is sent here.
            this.ReceiverChannelStatus.RxStatus.CodecMode = availableValues[0];
            return 0;
        }

        protected override List<CodecMode> CreateAvailableValues()
        {
            // With no function the list is empty whatever the trait says.
            if (this.IsNoFunction)
            {
                return new List<CodecMode>();
            }

            return this.Trait.CreateAvailableValues();
        }

        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                default:
                    return false;

                // Only these three device status properties are handled; all other names are
                // ignored.
                case "RunningMode":
                case "DeviceModel":
                case "Alive":
                    return true;
            }
        }

        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                default:
                    break;

                case "RunningMode":
                    this.MakeIsEnabledDirty();
                    break;

                case "DeviceModel":
                    // The trait is replaced first because the enabled and no-function checks
                    // delegate to it and would otherwise still use the old model's rules.
                    this.UpdateTrait();
                    this.MakeIsEnabledDirty();
                    this.MakeIsNoFunctionDirty();
                    break;

                case "Alive":
                    this.MakeIsEnabledDirty();
                    break;
            }
        }

        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                default:
                    return false;

                // The power switches of both channels and the band block code feed the model
                // traits' enabled rules: power for P01DN and band block for R02DN.
                case "IsPowerSwCH1":
                case "IsPowerSwCH2":
                case "BandBlockCode":
                    return true;
            }
        }

        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                default:
                    break;

                case "IsPowerSwCH1":
                case "IsPowerSwCH2":
                case "BandBlockCode":
                    // These changes only re-evaluate enablement; the value and available list are
                    // left alone.
                    this.MakeIsEnabledDirty();
                    break;
            }
        }

        protected override bool ShouldHandleReceiverChannelRxStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                default:
                    return false;

                // Only a change of the channel's reported codec mode refreshes the value.
                case "CodecMode":
                    return true;
            }
        }

        protected override void OnReceiverChannelRxStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                default:
                    break;

                case "CodecMode":
                    this.MakeValueDirty();
                    break;
            }
        }

        // ********************************************************
        // Private static methods
        // ********************************************************

        private static bool CanSendCodecModeToTransmitter_Mode1_3(IReceiverChannelRmStatus rmStatus)
        {
            // An ST link needs setting On, an established link, and a pairing TX version
            // supporting 3.04. An NT link also needs the link RMU version to support 3.04. Any
            // other link mode returns false.
            switch (rmStatus.LinkMode)
            {
                default:
                    break;

                case RMLinkMode.ST:
                    if (rmStatus.Setting == RMSetting.On && rmStatus.IsLink && RMVersionUtility.SupportsWSVer3_04(rmStatus.PairingTXVersion))
                    {
                        return true;
                    }
                    break;

                case RMLinkMode.NT:
                    if (rmStatus.Setting == RMSetting.On && rmStatus.IsLink && RMVersionUtility.SupportsWSVer3_04(rmStatus.PairingTXVersion) && RMVersionUtility.SupportsWSVer3_04(rmStatus.LinkRmuVersion))
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Same structure as the Mode1_3 check, but each version must support WSVer5.
        /// </summary>
        private static bool CanSendCodecModeToTransmitter_Mode4(IReceiverChannelRmStatus rmStatus)
        {
            switch (rmStatus.LinkMode)
            {
                default:
                    break;

                case RMLinkMode.ST:
                    if (rmStatus.Setting == RMSetting.On && rmStatus.IsLink && RMVersionUtility.SupportsWSVer5(rmStatus.PairingTXVersion))
                    {
                        return true;
                    }
                    break;

                case RMLinkMode.NT:
                    if (rmStatus.Setting == RMSetting.On && rmStatus.IsLink && RMVersionUtility.SupportsWSVer5(rmStatus.PairingTXVersion) && RMVersionUtility.SupportsWSVer5(rmStatus.LinkRmuVersion))
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        // ********************************************************
        // Private methods
        // ********************************************************

        private DeviceModelTrait CreateDeviceModelTrait()
        {
            // Only these three models get a specific trait. Any other model falls back to the base
            // trait, which reports disabled, no function, no available values and no supported
            // mode.
            switch (this.ReceiverStatus.DeviceModel)
            {
                default:
                    break;

                case DeviceModel.DWR_R02DN:
                    return new R02DNTrait(this.ReceiverStatus, this.ReceiverChannelStatus);

                case DeviceModel.DWR_P01DN:
                    return new P01DNTrait(this.ReceiverStatus, this.ReceiverChannelStatus);

                case DeviceModel.DWR_R03D:
                    return new R03DTrait(this.ReceiverStatus, this.ReceiverChannelStatus);
            }

            return new DeviceModelTrait(this.ReceiverStatus, this.ReceiverChannelStatus);
        }

        private void UpdateTrait()
        {
            // Compares the current model with the one the trait captured when it was built; an
            // unchanged model keeps the existing trait.
            if (this.DeviceStatus.DeviceModel != this.Trait.DeviceModel)
            {
                this.Trait = this.CreateDeviceModelTrait();
            }
        }

        private ITask<ITaskResult> CreateChangeTask(CodecMode value, CodecModePropertyChangeOption option)
        {
            // Only Offline and Online are handled. Since this runs inside ChangeValue's lock, the
            // exception for any other mode leaves ChangeValue as well.
            switch (this.DeviceStatus.RunningMode)
            {
                default:
                    throw new InvalidOperationException("Invalid running mode");

                case RunningMode.Offline:
                    return this.CreateChangeTaskForOffline(value);

                case RunningMode.Online:
                    return this.CreateChangeTaskForOnline(value, option);
            }
        }

        private ITask<ITaskResult> CreateChangeTaskForOffline(CodecMode value)
        {
            // The closure captures these references, not this object's properties.
            var command = this.ReceiverCommand;
            var channelStatus = this.ReceiverChannelStatus;

            // The delegate sends the command and writes the local Rx status only after it
            // succeeds; a failed command leaves the status unchanged and returns false.
            return new SimpleOfflineChangeDevicePropertyTask(RXPropertyIDs.CodecMode, () =>
            {
                if (false == command.CODEC_MODE(channelStatus.ChannelIndex, value))
                {
                    return false;
                }
                channelStatus.RxStatus.CodecMode = value;
                return true;
            });
        }

        private ITask<ITaskResult> CreateChangeTaskForOnline(CodecMode value, CodecModePropertyChangeOption option)
        {
            // An explicit option wins. Without one, the decision uses the new value, so on an
            // online R02DN receiver Mode4 is not supported and is never forwarded.
            var shouldSendDataToTransmitter = option != null ? option.ShouldSendDataToTransmitter : this.CanSendDataToTransmitter(value);
            return new ChangeCodecModeOnlineTask(this.ReceiverCommand, this.ReceiverStatus, this.ReceiverChannelStatus, value, shouldSendDataToTransmitter);
        }

        // ********************************************************
        // Sub-classes
        // ********************************************************

        private class DeviceModelTrait
        {
            // ********************************************************
            // Constructors / Destructor
            // ********************************************************

            public DeviceModelTrait(IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
            {
                // Both status objects are required; the traits read them for every check.
                if (receiverStatus == null)
                {
                    throw new ArgumentNullException("receiverStatus");
                }
                else if (receiverChannelStatus == null)
                {
                    throw new ArgumentNullException("receiverChannelStatus");
                }

                this.ReceiverStatus = receiverStatus;
                this.ReceiverChannelStatus = receiverChannelStatus;
                // The model is captured once; UpdateTrait compares against it to decide whether a
                // new trait is needed.
                this.DeviceModel = this.ReceiverStatus.DeviceModel;
            }

            // ********************************************************
            // Properties
            // ********************************************************

            public DeviceModel DeviceModel { get; private set; }

            protected IReceiverStatus ReceiverStatus { get; private set; }

            protected IReceiverChannelStatus ReceiverChannelStatus { get; private set; }

            protected int ReceiverChannelIndex
            {
                get
                {
                    return this.ReceiverChannelStatus.ChannelIndex;
                }
            }

            // ********************************************************
            // Public methods
            // ********************************************************

            public virtual bool CheckEnabled()
            {
                // The base defaults (disabled, no function, no values, nothing supported) describe
                // an unrecognized model.
                return false;
            }

            public virtual bool CheckNoFunction()
            {
                return true;
            }

            public virtual List<CodecMode> CreateAvailableValues()
            {
                return new List<CodecMode>();
            }

            public virtual bool SupportsCodecMode(CodecMode codecMode)
            {
                return false;
            }
        }

        private class R02DNTrait : DeviceModelTrait
        {
            public R02DNTrait(IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
                : base(receiverStatus, receiverChannelStatus)
            {
            }

            /// <summary>
            /// Offline is always enabled. When online, the receiver must be alive. A system version
            /// of 1.12 or higher is enabled; below that, band block M disables the setting.
            /// Example: online, alive, version 1.10 and band M gives false; version 1.12 and band M
            /// gives true.
            /// </summary>
            public override bool CheckEnabled()
            {
                if (!this.ReceiverStatus.OnlineMode)
                {
                    // noop.
                }
                else if (!this.ReceiverStatus.Alive)
                {
                    return false;
                }
                else if (!SystemVersionUtility.LessThan(this.ReceiverStatus.SystemVersion, 1.12f))
                {
                    // noop.
                }
                else if (this.ReceiverStatus.CommonStatus.BandBlockCode == BandBlockCode.M)
                {
                    return false;
                }

                return true;
            }

            public override bool CheckNoFunction()
            {
                return false;
            }

            public override List<CodecMode> CreateAvailableValues()
            {
                return new List<CodecMode>()
                {
                    CodecMode.Mode1,
                    CodecMode.Mode2,
                    CodecMode.Mode3,
                };
            }

            public override bool SupportsCodecMode(CodecMode codecMode)
            {
                switch (codecMode)
                {
                    default:
                        return false;

                    case CodecMode.Mode1:
                    case CodecMode.Mode2:
                    case CodecMode.Mode3:
                        return true;
                }
            }
        }

        private class P01DNTrait : DeviceModelTrait
        {
            public P01DNTrait(IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
                : base(receiverStatus, receiverChannelStatus)
            {
            }

            /// <summary>
            /// Offline is always enabled. When online, the receiver must be alive and the power
            /// switch for this channel must be on.
            /// </summary>
            public override bool CheckEnabled()
            {
                if (!this.ReceiverStatus.OnlineMode)
                {
                    // noop.
                }
                else if (!this.ReceiverStatus.Alive)
                {
                    return false;
                }
                else if (!this.ReceiverStatus.CommonStatus.IsPowerSwOn(this.ReceiverChannelIndex))
                {
                    return false;
                }

                return true;
            }

            public override bool CheckNoFunction()
            {
                return false;
            }

            public override List<CodecMode> CreateAvailableValues()
            {
                return new List<CodecMode>()
                {
                    CodecMode.Mode1,
                    CodecMode.Mode2,
                    CodecMode.Mode3,
                };
            }

            public override bool SupportsCodecMode(CodecMode codecMode)
            {
                switch (codecMode)
                {
                    default:
                        return false;

                    case CodecMode.Mode1:
                    case CodecMode.Mode2:
                    case CodecMode.Mode3:
                        return true;
                }
            }
        }

        private class R03DTrait : DeviceModelTrait
        {
            public R03DTrait(IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
                : base(receiverStatus, receiverChannelStatus)
            {
            }

            /// <summary>
            /// Offline is always enabled. When online, only the alive state matters.
            /// </summary>
            public override bool CheckEnabled()
            {
                if (!this.ReceiverStatus.OnlineMode)
                {
                    // noop.
                }
                else if (!this.ReceiverStatus.Alive)
                {
                    return false;
                }

                return true;
            }

            public override bool CheckNoFunction()
            {
                return false;
            }

            /// <summary>
            /// Only this model adds Mode4, which matches its SupportsCodecMode.
            /// </summary>
            public override List<CodecMode> CreateAvailableValues()
            {
                return new List<CodecMode>()
                {
                    CodecMode.Mode1,
                    CodecMode.Mode2,
                    CodecMode.Mode3,
                    CodecMode.Mode4,
                };
            }

            public override bool SupportsCodecMode(CodecMode codecMode)
            {
                switch (codecMode)
                {
                    default:
                        return false;

                    case CodecMode.Mode1:
                    case CodecMode.Mode2:
                    case CodecMode.Mode3:
                    case CodecMode.Mode4:
                        return true;
                }
            }
        }
    }
}
