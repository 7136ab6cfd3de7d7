/*
 * Presents one receiver channel's internal SG on/off setting as a selectable device property. Its
 * value, choices, enabled state and no-data state are all worked out from the receiver's status
 * objects. Initialization computes that state once and then weakly subscribes to four status
 * objects, and Cleanup unsubscribes the same four before calling the base. Each event handler
 * first filters on the property name and then recomputes only the parts that name affects, inside
 * UpdateAndRaiseAllProperties. A change is applied by a task chosen by running mode, and each task
 * sends TX_INTERNAL_SG for this channel's index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities.Ex;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// 内部SG(Selectable形式デバイスプロパティ)を表現するクラス
    /// </summary>
    internal class InternalSGProperty : StandardSelectableDevicePropertyBase<InternalSG>, IDevicePropertyEditor<InternalSG>, IDevicePropertyInterruptibleAsyncEditor<InternalSG>, IDevicePropertyAsyncEditor<InternalSG>, IDevicePropertyAsyncEditor, IDevicePropertySettingLoader<InternalSG>
    {
        #region constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="receiverStatus"></param>
        /// <param name="receiverChannelStatus"></param>
        /// <param name="receiverCommand"></param>
        internal InternalSGProperty(IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus, IReceiverCommand receiverCommand)
            : base(TXPropertyIDs.InternalSG, new InternalSGPropertyValueSource(receiverChannelStatus, receiverCommand))
        {
            // receiverChannelStatus is not checked here because the InternalSGPropertyValueSource
            // built in the base call above already throws on a null one, before this body runs.
            if (receiverStatus == null)
            {
                throw new ArgumentNullException("receiverStatus");
            }
            if (receiverCommand == null)
            {
                throw new ArgumentNullException("receiverCommand");
            }

            this.ReceiverStatus = receiverStatus;
            this.ReceiverChannelStatus = receiverChannelStatus;
            this.ReceiverCommand = receiverCommand;
        }

        #endregion constructors

        /// <summary>
        /// レシーバのステータスオブジェクトを取得します。
        /// </summary>
        private IReceiverStatus ReceiverStatus { get; }

        /// <summary>
        /// レシーバのバンク固有のステータスオブジェクトを取得します。
        /// </summary>
        private IReceiverChannelStatus ReceiverChannelStatus { get; }

        /// <summary>
        /// レシーバのコマンド送受信オブジェクトを取得します。
        /// </summary>
        private IReceiverCommand ReceiverCommand { get; }

        #region InitializableBase

        /// <summary>
        /// The order matters: no-data state comes first because CreateAvailableValues returns an
        /// empty list while IsNoData is true, and the dirty flags raised by these first
        /// computations are cleared before any event subscription can raise more.
        /// </summary>
        protected override void InternalInitialize()
        {
            base.InternalInitialize();

            UpdateNoData();
            UpdateAvailableValuesIfNecessary();
            UpdateValueIfNecessary();
            UpdateEnabledIfNecessary();
            ClearPropertiesDirty();

            // Subscriptions start only after the initial state is computed, and they are weak.
            // Cleanup must unobserve these same four instances with the same handlers.
            PropertyChangedEventHelper.ObserveWeakly(this.ReceiverStatus, this.ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.ReceiverStatus.CommonStatus, this.ReceiverCommonStatus_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.ReceiverChannelStatus.RmStatus, this.ReceiverChannelRmStatus_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.ReceiverChannelStatus.Metadata, this.ReceiverChannelMetadata_PropertyChanged);
        }

        public override void Cleanup()
        {
            PropertyChangedEventHelper.UnobserveWeakly(this.ReceiverStatus, this.ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.ReceiverStatus.CommonStatus, this.ReceiverCommonStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.ReceiverChannelStatus.RmStatus, this.ReceiverChannelRmStatus_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.ReceiverChannelStatus.Metadata, this.ReceiverChannelMetadata_PropertyChanged);

            base.Cleanup();
        }

        #endregion InitializableBase

        #region IDevicePropertySettingLoader

        public ITask<ITaskResult> Load(InternalSG value, object additionalInfo)
        {
            // Loading is serialized on this instance and is accepted in both online and offline
            // running modes.
            lock (this)
            {
                return SettingLoader_Load(value, additionalInfo, isOnlineSupported: true, isOfflineSupported: true);
            }
        }

        #endregion IDevicePropertySettingLoader

        #region StandardDevicePropertyEditorBase

        protected override IChangeDevicePropertyTask CreateChangeTask(InternalSG value)
        {
            // Fields are copied into locals so the task delegates capture fixed references instead
            // of reading this instance later.
            var receiverCommand = this.ReceiverCommand;
            var receiverChannelStatus = this.ReceiverChannelStatus;

            var valueSource = this.ValueSource;

            IChangeDevicePropertyTask task = null;
            switch (ReceiverStatus.RunningMode)
            {
                case RunningMode.Offline:
                    // In offline mode the command is sent first, and channel metadata is written
                    // only when it succeeds. A false result leaves the stored value unchanged.
                    task = new SimpleOfflineChangeDevicePropertyTask(this.PropertyID, () =>
                    {
                        if (!receiverCommand.TX_INTERNAL_SG(receiverChannelStatus.ChannelIndex, value))
                        {
                            return false;
                        }
                        valueSource.SetValue(value);
                        return true;
                    });
                    break;
                case RunningMode.Online:
                    // In online mode metadata is not written here. The first delegate sends the
                    // command, and the second reports whether channel metadata already holds the
                    // requested value.
                    task = new SimpleOnlineChangeTransmitterPropertyTask(this.PropertyID, () =>
                        {
                            return (receiverCommand.TX_INTERNAL_SG(receiverChannelStatus.ChannelIndex, value));
                        }, () =>
                        {
                            return (value == valueSource.GetValue());
                        })
                        .Do(x => x.ErrorBagEditor = this.GetErrorBag() as IErrorBagEditor);
                    break;
                default:
                    // Any running mode other than Offline or Online gets no task and throws
                    // instead.
                    throw new InvalidOperationException("Invalid running mode");
            }

            return task;
        }

        protected override bool CheckEnabled()
        {
            // Each model has its own enabled rule: a DWRR01D below system version 1.20 is enabled
            // only outside online mode, four model cases share the standard checks, a DWRP01DN
            // also needs its power switch, and any other model is disabled.
            switch (this.ReceiverStatus.DeviceModel)
            {
                case DeviceModel.DWRR01D:
                    if (SystemVersionUtility.LessThan1_20(ReceiverStatus.SystemVersion))
                    {
                        return this.CheckEnabled_DWR_R01D_LessThanVer1_20();
                    }
                    else
                    {
                        return this.CheckEnabled_Standard();
                    }

                case DeviceModel.DWRRX2:
                case DeviceModel.URX:
                case DeviceModel.DWRR03D:
                    return this.CheckEnabled_Standard();

                case DeviceModel.DWRP01DN:
                    return this.CheckEnabled_DWR_P01DN();

                default:
                    return false;
            }
        }

        private bool CheckEnabled_DWR_R01D_LessThanVer1_20()
        {
            return (this.ReceiverStatus.OnlineMode == false);
        }

        private bool CheckEnabled_Standard()
        {
            // Outside online mode the property is always editable. In online mode every condition
            // below must hold, and the first one that fails returns false.
            if (this.ReceiverStatus.OnlineMode == false)
            {
                return true;
            }

            if (this.ReceiverStatus.Alive == false) { return false; }
            if (this.ReceiverChannelStatus.Metadata.MetaSync == false) { return false; }
            if (this.ReceiverChannelStatus.RmStatus.IsLink == false) { return false; }
            if (RMVersionUtility.SupportsWSVer3(this.ReceiverChannelStatus.RmStatus.Version) == false) { return false; }
            if (this.ReceiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion == OtherRemoteSetting.FlgVersionType.Invalid) { return false; }

            return true;
        }

        private bool CheckEnabled_DWR_P01DN()
        {
            if (this.ReceiverStatus.OnlineMode == false)
            {
                return true;
            }

            if (this.ReceiverStatus.Alive == false) { return false; }
            if (this.ReceiverChannelStatus.Metadata.MetaSync == false) { return false; }
            if (this.ReceiverChannelStatus.RmStatus.IsLink == false) { return false; }
            if (RMVersionUtility.SupportsWSVer3(this.ReceiverChannelStatus.RmStatus.Version) == false) { return false; }
            if (this.ReceiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion == OtherRemoteSetting.FlgVersionType.Invalid) { return false; }
            // This is the only extra condition beyond the standard checks: the power switch for
            // this channel index must be on.
            if (!this.ReceiverStatus.CommonStatus.IsPowerSwOn(this.ReceiverChannelStatus.ChannelIndex)) { return false; }

            return true;
        }

        protected override bool CheckNoData()
        {
            // No data is reported only for a live receiver in online mode whose metadata is not
            // synced or whose flag version is Invalid. For example, online, alive and MetaSync
            // false gives true, while offline or not alive always gives false.
            if (this.ReceiverStatus.OnlineMode == false)
            {
                return false;
            }

            if (this.ReceiverStatus.Alive == false) { return false; }

            if (this.ReceiverChannelStatus.Metadata.MetaSync == false)
            {
                return true;
            }
            // 受信設定フラグ取得失敗(Not support WS ver.3.00 or Communication error or unknown)
            if (this.ReceiverChannelStatus.Metadata.OtherRemoteSetting.FlgVersion == OtherRemoteSetting.FlgVersionType.Invalid)
            {
                return true;
            }

            return false;
        }

        protected override IList<InternalSG> CreateAvailableValues()
        {
            var availableValues = new List<InternalSG>();

            if (this.IsNoData)
            {
                return availableValues;
            }

            // When data is present the choices are always exactly Off and then On.
            availableValues.Add(InternalSG.Off);
            availableValues.Add(InternalSG.On);

            return availableValues;
        }

        #endregion StandardDevicePropertyEditorBase

        #region ReceiverStatus event handlers

        private void ReceiverStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only RunningMode, DeviceModel and Alive lead to any recomputation. Every other
            // property name returns without raising anything.
            switch (e.PropertyName)
            {
                case "RunningMode":
                case "DeviceModel":
                case "Alive":
                    break;

                default:
                    return;
            }

            this.UpdateAndRaiseAllProperties(() =>
            {
                switch (e.PropertyName)
                {
                    case "RunningMode":
                    case "DeviceModel":
                    case "Alive":
                        // When Alive turns false, no-data is deliberately left as it was, since
                        // CheckNoData would report false for a dead receiver. Available values,
                        // value and enabled are still rechecked.
                        if (e.PropertyName != "Alive" || ReceiverStatus.Alive) { this.UpdateNoData(); }

                        this.UpdateAvailableValuesIfNecessary();
                        this.UpdateValueIfNecessary();
                        this.UpdateEnabledIfNecessary();
                        break;
                }
            });
        }
        #endregion ReceiverStatus event handlers


        #region ReceiverCommonStatus event handlers

        private void ReceiverCommonStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Either channel's power switch change rechecks only the enabled state, which
            // CheckEnabled_DWR_P01DN depends on.
            switch (e.PropertyName)
            {
                case "IsPowerSwCH1":
                case "IsPowerSwCH2":
                    break;

                default:
                    return;
            }

            this.UpdateAndRaiseAllProperties(() =>
            {
                switch (e.PropertyName)
                {
                    case "IsPowerSwCH1":
                    case "IsPowerSwCH2":
                        this.UpdateEnabled();
                        break;
                }
            });
        }
        #endregion ReceiverCommonStatus event handlers

        #region ReceiverChannelRmStatus event handlers

        private void ReceiverChannelRmStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A link change affects only the enabled state. A version change also rebuilds the
            // choices and rechecks the value, because enabled depends on WS ver.3 support.
            switch (e.PropertyName)
            {
                case "IsLink":
                case "Version":
                    break;

                default:
                    return;
            }

            this.UpdateAndRaiseAllProperties(() =>
            {
                switch (e.PropertyName)
                {
                    case "IsLink":
                        this.UpdateEnabled();
                        break;

                    case "Version":
                        this.UpdateAvailableValues();
                        this.UpdateValueIfNecessary();
                        this.UpdateEnabled();
                        break;
                }
            });
        }

        #endregion ReceiverChannelRmStatus event handlers

        #region ReceiverChannelMetadata event handlers

        private void ReceiverChannelMetadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // MetaSync and the flag version both feed CheckNoData and the enabled checks, so they
            // recompute those two states. An InternalSG change only refreshes the value read from
            // metadata.
            switch (e.PropertyName)
            {
                case "MetaSync":
                case "InternalSG":
                case "OtherRemoteSettingFlgVersion":
                    break;

                default:
                    return;
            }

            this.UpdateAndRaiseAllProperties(() =>
            {
                switch (e.PropertyName)
                {
                    case "MetaSync":
                        this.UpdateNoData();
                        this.UpdateEnabledIfNecessary();
                        break;

                    case "InternalSG":
                        this.UpdateValue();
                        break;

                    case "OtherRemoteSettingFlgVersion":
                        this.UpdateNoData();
                        this.UpdateEnabledIfNecessary();
                        break;
                }
            });
        }

        #endregion ReceiverChannelMetadata event handlers
    }
}
