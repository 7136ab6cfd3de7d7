/*
 * Exposes a receiver channel's RF remote setting both as a bool, where true means On, and as an
 * RMSetting, and lets callers change it synchronously, asynchronously or by a direct load. The
 * bool view is cached behind a Dirty/Default/Updated flag that RmStatus Setting change events
 * drive, while the RMSetting view reads the channel status directly. Edits go through ChangeValue,
 * which refuses while another channel-setting task runs or the property is disabled, succeeds at
 * once when the value is already current, and otherwise builds and starts a change task. CanLoad
 * and CheckEnabled combine running mode, receiver liveness, device model and the per-channel power
 * switch to decide whether writes are allowed.
 */
using System.Reflection;
using System.Collections.Generic;
using log4net;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using IReceiverStatus = Sony.WirelessStudio.ModelInterfaces.IReceiverStatus;
using IReceiverChannelStatus = Sony.WirelessStudio.ModelInterfaces.IReceiverChannelStatus;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    #region Internal
    
    /// <summary>
    /// TransceiverSettingのRFRemoteの状態を管理するクラスです。
    /// </summary>
    internal class RFRemoteProperty : ReceiverChannelPropertyBase, 
        IDeviceProperty<bool>,
        IDeviceProperty<RMSetting>,
        IDevicePropertyEditor<bool>,
        IDevicePropertyEditor<RMSetting>,
        IDevicePropertyAsyncEditor<bool>,
        IDevicePropertyAsyncEditor<RMSetting>,
        IDevicePropertySettingLoader<RMSetting>,
        IDevicePropertyLoadChecker
    {
        #region Properties

        /// <summary>
        /// Logger for this type; CanLoad uses it to record why a load was refused.
        /// </summary>
        private static readonly log4net.ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Cached bool view: true only when RmStatus.Setting is On. Only UpdateValue replaces it.
        /// </summary>
        private bool value;

        #endregion
        #region Constructors
        
        /// <summary>
        /// RFRemotePropertyのインスタンスを生成します。
        /// </summary>
        /// <param name="configuration">Configuration。</param>
        /// <param name="receiverCommand">ReceiverCommand。</param>
        /// <param name="receiverStatus">ReceiverStatus。</param>
        /// <param name="receiverChannelStatus">ReceiverChannelStatus。</param>
        public RFRemoteProperty(
            IConfiguration configuration,
            IReceiverCommand receiverCommand,
            IReceiverStatus receiverStatus,
            IReceiverChannelStatus receiverChannelStatus)
            : base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
            // デフォルト値は不定。
            this.ValueState = ValueState.Dirty;
        }

        #endregion

        #region Initialize Implementation

        /// <summary>
        /// プロパティを初期化します。
        /// </summary>
        protected override void InitializeProperties()
        {
            base.InitializeProperties();
            // InitializeValue turns an Unknown setting into Off before computing the first cached
            // value.
            this.InitializeValue();
        }

        #endregion

        #region IDeviceProperty<bool> Members

        /// <summary>
        /// 値を取得します。
        /// </summary>

        public bool Value
        {
            get
            {
                lock (this)
                {
                    return this.value;
                }
            }
        }

        #endregion

        #region IDeviceProperty<RMSetting> Members

        /// <summary>
        /// Not cached, unlike the bool view: it reads the shared channel status on every call, so
        /// it can show a change before UpdateDirtyProperties refreshes the bool field.
        /// </summary>
        RMSetting IDeviceProperty<RMSetting>.Value
        {
            get
            {
                lock (this)
                {
                    return this.ReceiverChannelStatus.RmStatus.Setting;
                }
            }
        }

        #endregion

        #region IDevicePropertyEditor<bool> メンバ

        public void SetValue(bool valueAsBool)
        {
            // Maps true to On and false to Off, so the bool interface can only ever request one of
            // the two values ValueIsAvailable accepts.
            RMSetting value = valueAsBool ? RMSetting.On : RMSetting.Off;
            this.SetValue(value);
        }

        #endregion

        #region IDevicePropertyEditor<RMSetting> メンバ

        public void SetValue(RMSetting value)
        {
            // Blocks until the task from ChangeValue finishes. The task's result is not inspected,
            // so failures reach the caller only through that task's own error handling.
            ITask<ITaskResult> task = ChangeValue(value, null);

            if (task == null)
            {
                return;
            }

            task.WaitUntilDone();        
        }

        #endregion

        #region IDevicePropertyAsyncEditor<bool> メンバ

        public ITask<ITaskResult> ChangeValue(bool valueAsBool, object additionalInfo)
        {
            // additionalInfo is not forwarded; null is always passed on.
            RMSetting value = valueAsBool ? RMSetting.On : RMSetting.Off;

            return ChangeValue(value, null);
        }

        #endregion

        #region IDevicePropertyAsyncEditor<RMSetting> メンバ

        /// <summary>
        /// Checks run in a fixed order under the lock: busy, then disabled, then already current,
        /// then validity. Example: asking for On while RmStatus.Setting is already On and no task
        /// runs returns the complete task without sending anything. Because the current-value check
        /// comes before the Off/On check, a request equal to the current setting completes even
        /// when it is neither Off nor On.
        /// </summary>
        public ITask<ITaskResult> ChangeValue(RMSetting value, object additionalInfo)
        {
            lock (this)
            {
                // NOTE: チャンネル設定の変更処理実行中なら、失敗タスクを返す。
                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                // NOTE: プロパティが有効でないなら、このまま失敗タスクを返す。
                if (!this.IsEnabled)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // NOTE: 現在値か？それとも現在値でないか？
                if (this.ValueIsCurrentValue(value))
                {
                    // NOTE: 現在値なら、完了タスクを返す。
                    return PseudoTaskConstants.CompleteTask;
                }

                // NOTE: 指定値の有効性チェック
                if (!ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // NOTE: 値変更コマンドを実行する準備タスクを作成する。
                IReceiverCommand receiverCommand = this.ReceiverCommand;
                // Copied into locals so the task delegates use these instances when they run
                // later.
                IReceiverChannelStatus receiverChannelStatus = this.ReceiverChannelStatus;
                // The creator receives three delegates. The first only sends RF_REMOTE for this
                // channel. The second checks whether the channel status now equals the requested
                // value. The third sends the command and, on success, writes the value into
                // RmStatus.Setting itself.
                var task = SimpleChangeDevicePropertyTaskCreator.Create(
                    RFRemotePropertyIDs.RFRemote,
                    this.DeviceStatus.RunningMode,
                    () => receiverCommand.RF_REMOTE(receiverChannelStatus.ChannelIndex, value),
                    () => receiverChannelStatus.RmStatus.Setting == value,
                    () =>
                    {
                        if (receiverCommand.RF_REMOTE(receiverChannelStatus.ChannelIndex, value))
                        {
                            receiverChannelStatus.RmStatus.Setting = value;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    },
                    GetErrorBag() as IErrorBagEditor);

                if (task == null)
                {
                    // NOTE: 準備タスクが得られないなら、失敗タスクを返す。
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // NOTE: 準備タスクを起動する。
                if (!TaskContainer.ExecuteTask(() =>
                {
                    task.ExecuteAsync();
                    return task;
                }))
                {
                    // NOTE: 失敗した場合、失敗タスクを返す。
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // NOTE: 準備タスクを返す。
                return task;
            }
        }

        #endregion

        #region IDevicePropertySettingLoader メンバ

        /// <summary>
        /// Unlike ChangeValue, this requires online mode, skips the already-current and Off/On
        /// checks, and sends RF_REMOTE straight to the receiver. It neither creates a tracked task
        /// nor writes RmStatus.Setting.
        /// </summary>
        public ITask<ITaskResult> Load(RMSetting value, object additionalInfo)
        {
            lock (this)
            {
                // NOTE: オンラインでなければ、失敗タスクを返す。
                if (!this.DeviceStatus.OnlineMode)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // NOTE: チャンネル設定の変更処理実行中なら、失敗タスクを返す。
                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                // NOTE: プロパティが有効でないなら、失敗タスクを返す。
                if (!this.IsEnabled)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // NOTE: 指定値をセットする。失敗したら、接続失敗タスクを返す。
                if (!this.ReceiverCommand.RF_REMOTE(this.ReceiverChannelIndex, value))
                {
                    return PseudoTaskConstants.ConnectionErrorTask;
                }

                // NOTE: 設定に成功したら。イベント発生を伴っていないが、完了タスクを返す。
                return PseudoTaskConstants.CompleteTask;
            }
        }

        #endregion
        
        #region Value Utility

        /// <summary>
        /// Only Off and On are accepted; Pairing, Unknown and any other value are rejected.
        /// </summary>
        private static bool ValueIsAvailable(RMSetting value)
        {
            switch (value)
            {
                case RMSetting.Off:
                case RMSetting.On:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Compares against the live channel status rather than the cached bool, so it stays
        /// accurate even while the bool view is still Dirty.
        /// </summary>
        private bool ValueIsCurrentValue(RMSetting value)
        {
            return this.ReceiverChannelStatus.RmStatus.Setting == value;
        }

        #endregion

        #region IDevicePropertyLoadChecker Members

        /// <summary>
        /// Checks run in order. No function refuses without asking for verification. Power switch
        /// off refuses but still asks for verification. Disabled refuses unless ignoreEnabled is
        /// true. Because the power switch check comes first, ignoreEnabled cannot bypass it.
        /// Example: switch on, disabled, ignoreEnabled true gives true with shouldVerifyValue true.
        /// </summary>
        public bool CanLoad(bool ignoreEnabled, out bool shouldVerifyValue)
        {
            if (this.IsNoFunction)
            {
                Log.InfoFormat("Cannot execute because of no function: {0}", this.PropertyID);
                shouldVerifyValue = false;
                return false;
            }

            if (!this.IsPowerSwOn)
            {
                shouldVerifyValue = true;
                return false;
            }

            if (ignoreEnabled == false && this.IsEnabled == false)
            {
                Log.InfoFormat("Cannot execute because of disabled: {0}", this.PropertyID);
                shouldVerifyValue = false;
                return false;
            }

            shouldVerifyValue = true;
            return true;
        }

        #endregion

        #region Overrides for OnlyIDevicePropertyEditor

        /// <summary>
        /// Offline mode always allows editing. In Online mode the receiver must be alive, and only
        /// the DWR_P01DN model also requires this channel's power switch to be on.
        /// </summary>
        protected override bool CheckEnabled()
        {
            switch (this.DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return true;

                case RunningMode.Online:
                    if (this.ReceiverStatus.Alive == false)
                    {
                        return false;
                    }
                    else
                    {
                        // Example: an online, alive receiver of any other model is enabled
                        // whatever its switches say, while a DWR_P01DN whose switch for this
                        // channel is off is disabled.
                        return (this.ReceiverStatus.DeviceModel != DeviceModel.DWR_P01DN) ?
                                true :
                                this.ReceiverStatus.CommonStatus.IsPowerSwOn(this.ReceiverChannelIndex);                
                    }

                // Any running mode other than Offline or Online counts as disabled.
                default:
                    return false;
            }
        }

        #endregion

        #region Optimized Property Access

        /// <summary>
        /// Dirty from construction until InitializeValue, then Default. It becomes Updated after a
        /// detected change and Dirty again on each Setting event.
        /// </summary>
        private ValueState ValueState
        {
            get;
            set;
        }

        #endregion

        #region Optimized Property Update

        private void InitializeValue()
        {
            if (this.ReceiverChannelStatus.RmStatus.Setting == RMSetting.Unknown)
            {
                // The Off is written back into the shared channel status, so both views and later
                // ValueIsCurrentValue comparisons start from Off.
                this.ReceiverChannelStatus.RmStatus.Setting = RMSetting.Off;
            }

            this.UpdateValue();
            // Forced to Default so the initial value is not reported as an update.
            this.ValueState = ValueState.Default;
        }

        private void UpdateValue()
        {
            // バリューステートの更新
            if (this.ValueState != ValueState.Dirty)
            {
                return;
            }

            // Example: the cache holds false and Setting is now On, so true is stored and marked
            // Updated, and "Value" is then collected. If Setting is Pairing, GetValue gives false,
            // so a cached false just returns to Default.
            bool newValue = this.GetValue();
            if (this.value == newValue)
            {
                this.ValueState = ValueState.Default;
            }
            else
            {
                this.value = newValue;
                this.ValueState = ValueState.Updated;
            }
        }

        private bool GetValue()
        {
            return this.ReceiverChannelStatus.RmStatus.Setting == RMSetting.On;
        }

        private void MakeValueDirty()
        {
            lock (this)
            {
                this.MakeValueDirtyWithoutLock();
            }
        }

        private void MakeValueDirtyWithoutLock()
        {
            this.ValueState = ValueState.Dirty;
        }

        #endregion


        #region OnlyIDeviceProperty

        protected override void UpdateDirtyProperties()
        {
            base.UpdateDirtyProperties();

            // Recomputes the cached bool only after a Setting event has marked it Dirty.
            if (this.ValueState == ValueState.Dirty)
            {
                this.UpdateValue();
            }
        }

        protected override void CollectUpdatedPropertyNames(
            ISet<string> updatedPropertyNames)
        {
            base.CollectUpdatedPropertyNames(updatedPropertyNames);

            // Reported only while Updated; MakeUpdatedPropertiesDefault then returns the flag to
            // Default.
            if (this.ValueState == ValueState.Updated)
            {
                updatedPropertyNames.Add("Value");
            }
        }

        protected override void MakeUpdatedPropertiesDefault()
        {
            base.MakeUpdatedPropertiesDefault();
            if (this.ValueState == ValueState.Updated)
            {
                this.ValueState = ValueState.Default;
            }
        }

        #endregion

        #region OnlyIDevicePropertyEditor

        #region IDeviceStatus

        protected override bool ShouldHandleDeviceStatusPropertyChanged(
            string propertyName)
        {
            return
                (propertyName == "RunningMode") ||
                (propertyName == "DeviceModel") ||
                (propertyName == "Alive");
        }

        protected override void OnDeviceStatusPropertyChanged(
            string propertyName)
        {
            // All three names are inputs to CheckEnabled, so each marks only IsEnabled dirty; none
            // of them affects the cached value.
            switch (propertyName)
            {
                case "RunningMode":
                    this.MakeIsEnabledDirty();
                    break;

                case "DeviceModel":
                    this.MakeIsEnabledDirty();
                    break;

                case "Alive":
                    this.MakeIsEnabledDirty();
                    break;
            }
        }

        #endregion

        #region ReceiverCommonStatus

        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(
            string propertyName)
        {
            // Both channel switches are watched whichever channel this property serves, because
            // CheckEnabled looks up the switch through ReceiverChannelIndex.
            return
                (propertyName == "IsPowerSwCH1") ||
                (propertyName == "IsPowerSwCH2");
        }

        protected override void OnReceiverCommonStatusPropertyChanged(
            string propertyName)
        {
            switch (propertyName)
            {
                case "IsPowerSwCH1":
                    this.MakeIsEnabledDirty();
                    break;

                case "IsPowerSwCH2":
                    this.MakeIsEnabledDirty();
                    break;
            }
        }

        #endregion

        #region ReceiverChannelRmStatus

        protected override bool ShouldHandleReceiverChannelRmStatusPropertyChanged(
            string propertyName)
        {
            return
                (propertyName == "Setting");
        }

        protected override void OnReceiverChannelRmStatusPropertyChanged(
            string propertyName)
        {
            // A Setting change dirties only the bool cache; the RMSetting view reads the status
            // live and needs no refresh.
            switch (propertyName)
            {
                case "Setting":
                    this.MakeValueDirty();
                    break;
            }
        }

        #endregion

        #endregion
    }
    #endregion
}
