/*
 * Exposes the internal signal generator setting of one receiver channel (1 kHz or Off) as a
 * selectable device property, reading and writing the value through a value source built over the
 * channel status. Whether the property has data, which values it offers and whether it is enabled
 * are derived from the running mode, device model, system version, receiver liveness, remote link,
 * remote version and metadata flags. InternalInitialize computes these states once, then
 * subscribes to receiver, channel and configuration change events, and each handler recomputes
 * only the states its property affects. Cleanup removes the same subscriptions. Changes go through
 * CreateChangeTask, which builds an offline or online task, while Load starts a verifying load
 * task through the shared task container.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities.Ex;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;
using Sony.WirelessStudio.Models.Tasks;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties.Ex
{
    /// <summary>
    /// Selectable InternalSG property that also implements the editor, async editor and
    /// setting-loader interfaces, so one instance serves both interactive changes and loading of
    /// stored settings.
    /// </summary>
    internal class InternalSGProperty
        : StandardSelectableDevicePropertyBase<InternalSG>,
        IDevicePropertyEditor<InternalSG>,
        IDevicePropertyInterruptibleAsyncEditor<InternalSG>,
        IDevicePropertyAsyncEditor<InternalSG>,
        IDevicePropertySettingLoader<InternalSG>
    {
        /// <summary>
        /// The base constructor, which receives a value source built over the channel status and
        /// command, runs before these null checks; receiverChannelStatus is not checked in this
        /// body.
        /// </summary>
        internal InternalSGProperty(IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus, IReceiverCommand receiverCommand, IConfiguration configuration)
            : base(TXPropertyIDs.InternalSG, new InternalSGPropertyValueSource(receiverChannelStatus, receiverCommand))
        {
            if (receiverStatus == null)
            {
                throw new ArgumentNullException("receiverStatus");
            }

            if (receiverCommand == null)
            {
                throw new ArgumentNullException("receiverCommand");
            }

            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            ReceiverStatus = receiverStatus;
            ReceiverChannelStatus = receiverChannelStatus;
            ReceiverCommand = receiverCommand;
            Configuration = configuration;
        }

        /// <summary>
        /// Overload that takes the configuration from the service locator instead of a parameter.
        /// </summary>
        internal InternalSGProperty(IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus, IReceiverCommand receiverCommand)
            : this(receiverStatus, receiverChannelStatus, receiverCommand, ServiceLocator.GetInstance<IConfiguration>())
        {
        }

        private IReceiverStatus ReceiverStatus { get; }
        private IReceiverChannelStatus ReceiverChannelStatus { get; }
        private IReceiverCommand ReceiverCommand { get; }
        private IConfiguration Configuration { get; }

        protected override void InternalInitialize()
        {
            base.InternalInitialize();

            // Initialize dependent value only.
            UpdateNoData();
            // NoData is updated first because CreateAvailableValues returns an empty list while
            // IsNoData is set; the value and enabled state are then refreshed on top of those
            // results.
            UpdateAvailableValuesIfNecessary();
            UpdateValueIfNecessary();
            UpdateEnabledIfNecessary();
            // Clears the dirty marks left by the updates above, so the initially computed state
            // starts clean.
            ClearPropertiesDirty();

            // register eventhandler to dependent object.
            ReceiverStatus.ObserveWeakly(ReceiverStatus_PropertyChanged);
            // Each subscription here is matched by an UnobserveWeakly call with the same handler
            // in Cleanup.
            ReceiverStatus.CommonStatus.ObserveWeakly(ReceiverCommonStatus_PropertyChanged);
            ReceiverChannelStatus.RmStatus.ObserveWeakly(ReceiverChannelRmStatus_PropertyChanged);
            ReceiverChannelStatus.Metadata.ObserveWeakly(ReceiverChannelMetadata_PropertyChanged);
            Configuration.ObserveWeakly(Configuration_PropertyChanged);
        }

        public override void Cleanup()
        {
            // unregister eventhandler from dependent object.
            ReceiverStatus.UnobserveWeakly(ReceiverStatus_PropertyChanged);
            ReceiverStatus.CommonStatus.UnobserveWeakly(ReceiverCommonStatus_PropertyChanged);
            ReceiverChannelStatus.RmStatus.UnobserveWeakly(ReceiverChannelRmStatus_PropertyChanged);
            ReceiverChannelStatus.Metadata.UnobserveWeakly(ReceiverChannelMetadata_PropertyChanged);
            Configuration.UnobserveWeakly(Configuration_PropertyChanged);

            // Handlers are detached before base cleanup runs, the reverse of InternalInitialize,
            // where the base ran first.
            base.Cleanup();
        }


        #region IDevicePropertyEditor (Setting Loader)
        /// <summary>
        /// Loads a setting onto the transmitter only in online mode, with no other task running and
        /// the property enabled, otherwise it throws. The checks and task start run under a lock on
        /// this instance, so concurrent Load calls are serialized. A value equal to the current one
        /// returns the completed pseudo task without sending anything; additionalInfo is not used.
        /// </summary>
        public Sony.WirelessStudio.ModelInterfaces.ITask<Sony.WirelessStudio.ModelInterfaces.ITaskResult> Load(InternalSG value, object additionalInfo)
        {
            lock (this)
            {
                if (Configuration.RunningMode != RunningMode.Online)
                {
                    throw new InvalidOperationException("RunningMode is not online");
                }

                if (TaskContainer.RunningTask != null)
                {
                    throw new InvalidOperationException("Another task is running");
                }

                if (IsEnabled == false)
                {
                    throw new InvalidOperationException("Property not enabled");
                }

                // Equality is checked before ValueIsAvailable, so loading the current value
                // succeeds without consulting the available list.
                if (value == Value)
                {
                    return PseudoTaskConstants.CompleteTask;
                }

                if (!ValueIsAvailable(value))
                {
                    throw new ArgumentException("Invalid value", "value");
                }


                // Copied into locals so the lambdas below capture these references rather than
                // this instance.
                var receiverCommand = ReceiverCommand;
                var receiverChannelStatus = ReceiverChannelStatus;

                // Sends TX_INTERNAL_SG for this channel, and the load counts as confirmed once the
                // channel metadata reports the requested value.
                var task = new StandardLoadTransmitterPropertyTask(
                    TXPropertyIDs.InternalSG,
                    () => receiverCommand.TX_INTERNAL_SG(receiverChannelStatus.ChannelIndex, value),
                    () => receiverChannelStatus.Metadata.InternalSG == value);
                // When ExecuteTask returns false the caller gets the error pseudo task instead of
                // the task created above.
                if (!TaskContainer.ExecuteTask(() =>
                {
                    task.ExecuteAsync();
                    return task;
                }))
                {
                    return PseudoTaskConstants.ErrorTask;
                }

                return task;
            }
        }
        #endregion

        #region StandardSelectableDevicePropertyBase
        /// <summary>
        /// Builds the change task for the current running mode; any mode other than Offline or
        /// Online throws InvalidOperationException.
        /// </summary>
        protected override IChangeDevicePropertyTask CreateChangeTask(InternalSG value)
        {
            var receiverCommand = ReceiverCommand;
            var receiverChannelStatus = ReceiverChannelStatus;
            var valueSource = ValueSource;

            IChangeDevicePropertyTask task = null;

            switch (Configuration.RunningMode)
            {
                case RunningMode.Offline:
                    // Offline: the command result decides success, and the value is written into
                    // the channel metadata through the value source only after the command
                    // succeeds, so a failed command leaves the stored value unchanged.
                    task = new SimpleOfflineChangeDevicePropertyTask(
                        TXPropertyIDs.InternalSG, 
                        () =>
                        {
                            if (receiverCommand.TX_INTERNAL_SG(receiverChannelStatus.ChannelIndex, value) == false)
                            {
                                return false;
                            }

                            // update device-status-data value
                            valueSource.SetValue(value);

                            return true;
                        });
                    break;
                case RunningMode.Online:
                    // Online: the command is sent, and the change counts as confirmed when the
                    // value source, that is the channel metadata, reads back the requested value.
                    task = new SimpleOnlineChangeTransmitterPropertyTask(
                TXPropertyIDs.InternalSG,
                () => receiverCommand.TX_INTERNAL_SG(receiverChannelStatus.ChannelIndex, value),
                () => value == valueSource.GetValue()).
                Do(t =>
                {
                    // The as cast leaves ErrorBagEditor null when the error bag does not implement
                    // IErrorBagEditor.
                    t.ErrorBagEditor = GetErrorBag() as IErrorBagEditor;    // To reflect error state to UI.
                });
                    break;
                default:
                    throw new InvalidOperationException("Invalid running mode");
            }

            return task;
        }
        /// <summary>
        /// DWR_R01D below system version 1.20 uses only the offline check, later DWR_R01D and the
        /// R02D, R02DN and R03D models use the standard checks, DWR_P01DN adds a power switch
        /// check, and any other model is never enabled.
        /// </summary>
        protected override bool CheckEnabled()
        {
            switch (ReceiverStatus.DeviceModel)
            {
                case DeviceModel.DWR_R01D:

                    if (SystemVersionUtility.LessThan1_20(ReceiverStatus.SystemVersion))
                    {
                        return CheckEnabled_DWR_R01D_LessThanVer1_20();
                    }
                    else
                    {
                        return CheckEnabled_Standard();
                    }

                case DeviceModel.DWR_R02D:
                case DeviceModel.DWR_R02DN:
                case DeviceModel.DWR_R03D:
                    return CheckEnabled_Standard();

                case DeviceModel.DWR_P01DN:
                    return CheckEnabled_DWR_P01DN();

                default:
                    return false;
            }
        }
        private bool CheckEnabled_DWR_R01D_LessThanVer1_20()
        {
            // Enabled only while not in online mode; no device state is consulted.
            return (Configuration.OnlineMode == false);
        }
        /// <summary>
        /// Offline the property is always enabled. Online every condition must hold, in this order:
        /// receiver alive, metadata synced, remote linked, remote version supporting WSVer3, and a
        /// flag version other than Invalid; the first failing one returns false.
        /// </summary>
        private bool CheckEnabled_Standard()
        {
            if (Configuration.OnlineMode == false)
            {
                return true;
            }

            if (ReceiverStatus.Alive == false)
            {
                return false;
            }
            if (ReceiverChannelStatus.Metadata.MetaSync == false)
            {
                return false;
            }
            if (ReceiverChannelStatus.RmStatus.IsLink == false)
            {
                return false;
            }
            if (RMVersionUtility.SupportsWSVer3(ReceiverChannelStatus.RmStatus.Version) == false)
            {
                return false;
            }
            if (ReceiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion == OtherRemoteSetting.FlgVersionType.Invalid)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// The same conditions as CheckEnabled_Standard, followed by a check that the power switch
        /// for this channel's index is on.
        /// </summary>
        private bool CheckEnabled_DWR_P01DN()
        {
            if (Configuration.OnlineMode == false)
            {
                return true;
            }

            if (ReceiverStatus.Alive == false)
            {
                return false;
            }
            if (ReceiverChannelStatus.Metadata.MetaSync == false)
            {
                return false;
            }
            if (ReceiverChannelStatus.RmStatus.IsLink == false)
            {
                return false;
            }

            if (RMVersionUtility.SupportsWSVer3(ReceiverChannelStatus.RmStatus.Version) == false)
            {
                return false;
            }

            if (ReceiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion == OtherRemoteSetting.FlgVersionType.Invalid)
            {
                return false;
            }

            // Can't change when POWER-SW is off.
            if (ReceiverStatus.CommonStatus.IsPowerSwOn(ReceiverChannelStatus.ChannelIndex) == false)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// NoData is true only online with a live receiver whose metadata is unsynced or whose flag
        /// version is Invalid. For example, online, alive, MetaSync true and FlgVersion Invalid
        /// gives true, while offline or with a receiver that is not alive it is false.
        /// </summary>
        protected override bool CheckNoData()
        {
            if (Configuration.OnlineMode == false)
            {
                return false;
            }

            if (ReceiverStatus.Alive == false)
            {
                return false;
            }
            if (ReceiverChannelStatus.Metadata.MetaSync == false)
            {
                return true;
            }

            if (ReceiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion == OtherRemoteSetting.FlgVersionType.Invalid)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns an empty list while IsNoData is set, otherwise 1 kHz followed by Off; None is
        /// not included.
        /// </summary>
        protected override System.Collections.Generic.IList<InternalSG> CreateAvailableValues()
        {
            List<InternalSG> list = new List<InternalSG>();

            if (IsNoData)
            {
                return list;
            }

            list.Add(InternalSG._1kHz);
            list.Add(InternalSG.Off);

            return list;
        }
        #endregion

        #region Intance Member
        // Update-method for DependentObject update.
        void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only OnlineMode changes trigger recomputation; other configuration properties,
            // RunningMode included, pass through UpdateAndRaiseAllProperties with no update.
            UpdateAndRaiseAllProperties(() =>
            {
                switch (e.PropertyName)
                {
                    case nameof(IConfiguration.OnlineMode):
                        {
                            UpdateNoData();
                            UpdateAvailableValuesIfNecessary();
                            UpdateValueIfNecessary();
                            UpdateEnabledIfNecessary();
                            break;
                        }
                }
            });
        }
        void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateAndRaiseAllProperties(() =>
            {
                switch (e.PropertyName)
                {
                    // Model and liveness feed the NoData and enable checks, so the full chain runs
                    // in the same order as in initialization.
                    case nameof(IDeviceStatus.DeviceModel):
                    case nameof(IReceiverStatus.Alive):
                        {
                            UpdateNoData();
                            UpdateAvailableValuesIfNecessary();
                            UpdateValueIfNecessary();
                            UpdateEnabledIfNecessary();
                            break;
                        }
                }
            });
        }
        void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateAndRaiseAllProperties(() =>
            {
                switch (e.PropertyName)
                {
                    // Power switch flags only matter to CheckEnabled_DWR_P01DN, so only the
                    // enabled state is recomputed.
                    case "IsPowerSwCH1":
                    case "IsPowerSwCH2":
                        {
                            UpdateEnabled();
                            break;
                        }
                }
            });
        }
        void ReceiverChannelRmStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateAndRaiseAllProperties(() =>
            {
                switch (e.PropertyName)
                {
                    // A link change affects only enablement.
                    case nameof(IReceiverChannelRmStatus.IsLink):
                        {
                            UpdateEnabled();
                            break;
                        }
                    // A version change uses the unconditional UpdateAvailableValues and
                    // UpdateEnabled, together with UpdateValueIfNecessary, since the version is
                    // one of the enable conditions.
                    case nameof(IReceiverChannelRmStatus.Version):
                        {
                            UpdateAvailableValues();
                            UpdateValueIfNecessary();
                            UpdateEnabled();
                            break;
                        }
                }
            });
        }
        void ReceiverChannelMetadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateAndRaiseAllProperties(() =>
            {
                switch (e.PropertyName)
                {
                    // MetaSync feeds both CheckNoData and the enable checks, so the whole chain is
                    // rerun.
                    case nameof(IReceiverChannelMetadata.MetaSync):
                        {
                            UpdateNoData();
                            UpdateAvailableValuesIfNecessary();
                            UpdateValueIfNecessary();
                            UpdateEnabledIfNecessary();

                            break;
                        }

                    // A newly reported InternalSG changes only the value; availability and
                    // enablement stay as they are.
                    case nameof(IReceiverChannelMetadata.InternalSG):
                        {
                            UpdateValue();

                            break;
                        }

                    // The flag version feeds CheckNoData and the enable checks but not the value,
                    // so only those two states are refreshed.
                    case nameof(IReceiverChannelMetadata.OtherRemoteSettingFlgVersion):
                        {
                            UpdateNoData();
                            UpdateEnabledIfNecessary();

                            break;
                        }
                }
            });
        }
        #endregion
    }
}
