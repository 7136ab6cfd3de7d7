/*
 * Models a wireless receiver's name as a device property. The value is read from the receiver's
 * common status, and a cached display name is derived from that value and the device IP address.
 * ChangeValue checks its preconditions, builds an offline or online change task to suit the
 * running mode, and runs it through the task container. Load sends the name command directly.
 * Status change notifications mark the value, enabled or no-function state dirty. Because value
 * invalidation also marks the display name dirty, the display name moves through Dirty, Updated
 * and Default in step with the base class's update, collect and reset cycle. Most state access is
 * serialized by locking on the instance.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Sony.WirelessStudio.Models.DeviceProperties {

    /// <summary>
    /// Acts as a display-name provider, a settings loader and a synchronous and asynchronous editor
    /// for the same string value, all sharing one lock on this instance.
    /// </summary>
    internal class ReceiverNameProperty : StandardReceiverPropertyBase<string>, IDeviceNameProperty, IDevicePropertySettingLoader<string>, IDevicePropertyEditor<string>, IDevicePropertyAsyncEditor<string> {

        // ==================== private フィールド ====================

        private string _displayName = null;

        // ==================== public メソッド ====================

        #region constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="configuration">コンフィグ</param>
        /// <param name="receiverCommand">受信機コマンド</param>
        /// <param name="receiverStatus">受信機ステータス</param>
        public ReceiverNameProperty(IConfiguration configuration,
                                    IReceiverCommand receiverCommand,
                                    IReceiverStatus receiverStatus)
            : base(configuration, receiverCommand, receiverStatus) {

            // UpdateDisplayName returns early unless the state is Dirty, so the display name is
            // only computed once it has been marked Dirty, as here.
            this.DisplayNameState = ValueState.Dirty;
        }

        /// <summary>
        /// プロパティを初期化する
        /// </summary>
        protected override void InitializeProperties() {
            base.InitializeProperties();

            // The display name is computed after the base initialization so that it is built from
            // the values the base has just initialized.
            this.UpdateDisplayName();
            // Forcing Default discards the Updated state that the first computation sets when the
            // name differs from the initial null, so the initial name is not reported as a change.
            this.DisplayNameState = ValueState.Default;
        }

        #endregion // constructor 

        #region IDeviceNamePropertyの実装

        #region プロパティ

        /// <summary>
        /// 表示名を取得する
        /// </summary>
        string IDeviceNameProperty.DisplayName {
            get {
                lock (this) {
                    // Returns the cached field without refreshing it, so the result can be stale
                    // or null until an update cycle or the protected getter has recomputed it.
                    return this._displayName;
                }
            }
        }

        #endregion // プロパティ

        #region メソッド

        /// <summary>
        /// 値を設定する
        /// </summary>
        /// <param name="value">値</param>
        public void SetValue(string value) {
            // Blocks the caller until the task ChangeValue returns, real or pseudo, is done; the
            // task's result is discarded.
            var task = this.ChangeValue(value, null);
            if (task == null) {
                return;
            }
            task.WaitUntilDone();
        }

        #endregion // メソッド 

        #endregion // IDeviceNamePropertyの実装

        #region IDevicePropertyEditorの実装

        #region メソッド

        /// <summary>
        /// 値が変更できるかどうかの状態を元に実際に値の変更処理（タスク）を生成して返す
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="additionalInfo">付加情報</param>
        /// <returns>タスク</returns>
        public ITask<ITaskResult> ChangeValue(string value, object additionalInfo) {
            // The lock keeps ChangeValue, Load and the display-name reader from interleaving their
            // checks and task start.
            lock (this) {
                // A null name is rejected before the busy and enabled checks, so it never reaches
                // the receiver command.
                if (value == null) {
                    ReceiverNameProperty.Log.Error("Not available : null");
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }
                // Only one change may run at a time; while the container holds a running task,
                // both ChangeValue and Load report busy.
                if (this.TaskContainer.RunningTask != null) {
                    ReceiverNameProperty.Log.Error("Busy");
                    return PseudoTaskConstants.BusyErrorTask;
                }
                if (!this.IsEnabled) {
                    ReceiverNameProperty.Log.Error("Disabled");
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }

                // An unchanged name completes at once without sending a command; for example, a
                // current name "A" and a request of "A" returns CompleteTask. The comparison is
                // ordinal and case-sensitive.
                if (this.Value == value) {
                    return PseudoTaskConstants.CompleteTask;
                }

                // タスクを生成する
                var task = this.CreateChangeTask(value);
                // CreateChangeTask throws for an unknown running mode rather than returning null;
                // the InvalidOperationException leaves this method, and the lock is released as
                // the exception unwinds.
                if (task == null) {
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }

                // The container is handed a factory that starts the task asynchronously. If the
                // container accepts it, the live task is returned for the caller to wait on; if it
                // refuses, an error pseudo task is returned instead.
                if (this.TaskContainer.ExecuteTask(() => {
                    (task as IAsyncExecutableTask).ExecuteAsync();
                    return task; })) {
                    return task;
                }
                return PseudoTaskConstants.UnspecifiedErrorTask;
            }
        }

        #endregion // メソッド

        #endregion // IDevicePropertyEditorの実装

        #region IDevicePropertySettingLoaderの実装

        #region メソッド

        /// <summary>
        /// プロパティ値を反映する
        /// </summary>
        /// <param name="value">プロパティ値の文字列表現</param>
        /// <param name="additionalInfo">付加情報</param>
        /// <returns>実行結果</returns>
        public ITask<ITaskResult> Load(string value, object additionalInfo) {
            // Unlike ChangeValue, Load requires online mode, does not skip an unchanged value, and
            // sends the command synchronously. It does not write the status or wait for the device
            // to confirm the name.
            lock (this) {
                if (value == null) {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                if (!this.DeviceStatus.OnlineMode) {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                if (this.TaskContainer.RunningTask != null) {
                    return PseudoTaskConstants.BusyErrorTask;
                }
                if (!this.IsEnabled) {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // プロパティ値を反映する
                if (!this.ReceiverCommand.RECEIVER_NAME(value)) {
                    // A failed receiver command is mapped to a connection error, while failed
                    // preconditions give the undefined error.
                    return PseudoTaskConstants.ConnectionErrorTask;
                }

                return PseudoTaskConstants.CompleteTask;
            }
        }

        #endregion // メソッド

        #endregion // IDevicePropertySettingLoaderの実装

        // ==================== protected/private プロパティ ====================

        /// <summary>
        /// 表示名を取得する
        /// </summary>
        protected string DisplayName {
            get {
                // Recomputes the display name lazily if it is dirty before returning it; unlike
                // the interface getter, this refresh does not take the lock.
                this.UpdateDisplayName();
                return this._displayName; 
            }
        }

        /// <summary>
        /// 表示名の状態を取得/設定する
        /// </summary>
        private ValueState DisplayNameState {
            // Dirty means the display name must be recomputed, Updated means it changed and has
            // not yet been announced, and Default means it is current and already announced.
            get;
            set;
        }

        // ==================== private メソッド ====================

        /// <summary>
        /// 表示名をDirty状態にする
        /// </summary>
        private void MakeDisplayNameDirty() {
            // Locking wrapper around the state change, for callers that do not already hold the
            // lock.
            lock (this) {
                this.MakeDisplayNameDirtyWithoutLock();
            }
        }

        /// <summary>
        /// 表示名をDirty状態にする(ロックなし)
        /// </summary>
        private void MakeDisplayNameDirtyWithoutLock() {
            this.DisplayNameState = ValueState.Dirty;
        }

        /// <summary>
        /// 表示名を更新する
        /// </summary>
        private void UpdateDisplayName() {
            // Skips work unless the name is Dirty, so repeated reads do not call DeviceUtility
            // again.
            if (this.DisplayNameState != ValueState.Dirty) {
                return;
            }

            var displayName = this.GetDisplayName();
            // If the recomputed name equals the cached one, the state returns to Default and no
            // DisplayName change is reported.
            if (this._displayName == displayName) {
                this.DisplayNameState = ValueState.Default;
                return;
            }

            this._displayName = displayName;
            // Updated makes CollectUpdatedPropertyNames report DisplayName;
            // MakeUpdatedPropertiesDefault then resets the state.
            this.DisplayNameState = ValueState.Updated;
        }

        /// <summary>
        /// 表示名を取得する
        /// </summary>
        /// <returns>新しい表示名</returns>
        private string GetDisplayName() {
            // Devices without this function get an empty display name, matching the empty value
            // that GetValue returns for them.
            if (this.IsNoFunction) {
                return string.Empty;
            }
            // The display name is built from Value, which comes from GetValue, and the current IP
            // address, so a change to either must leave the name Dirty.
            return DeviceUtility.GetDisplayName(this.Value, this.DeviceStatus.IPAddress);
        }

        #region IDevicePropertyEditorの実装

        #region メソッド

        /// <summary>
        /// 値の変更タスクを生成する
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>タスク</returns>
        private ITask<ITaskResult> CreateChangeTask(string value) {
            // Offline and online modes need different tasks; any other mode throws.
            switch (this.DeviceStatus.RunningMode) {
                case RunningMode.Offline:
                    return CreateChangeTaskForOffline(value);
                case RunningMode.Online:
                    return CreateChangeTaskForOnline(value);
                default:
                    throw new InvalidOperationException("Invalid running mode");
            }
        }

        /// <summary>
        /// 値の変更タスクを生成する（オフライン用）
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>タスク</returns>
        private ITask<ITaskResult> CreateChangeTaskForOffline(string value) {
            // The command and status objects are captured in locals, so the task's delegate uses
            // these references when it runs later.
            var receiverCommand = this.ReceiverCommand;
            var receiverStatus = this.ReceiverStatus;

            // Offline, no device reports the name back, so on command success the delegate writes
            // the name into the status itself; on failure the status is left unchanged.
            return new SimpleOfflineChangeDevicePropertyTask(RXPropertyIDs.ReceiverName, () => {
                if (!receiverCommand.RECEIVER_NAME(value)) {
                    return false;
                }
                receiverStatus.CommonStatus.ReceiverName = value;
                return true;
            });
        }

        /// <summary>
        /// 値の変更タスクを生成する（オンライン用）
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>タスク</returns>
        private ITask<ITaskResult> CreateChangeTaskForOnline(string value) {
            var receiverCommand = this.ReceiverCommand;
            var receiverStatus = this.ReceiverStatus;

            // Online, the first delegate sends the command, the second judges completion by
            // whether the reported status name equals the requested value, and errors are recorded
            // in the property's error bag.
            return new SimpleOnlineChangeDevicePropertyTask(RXPropertyIDs.ReceiverName,
                                              () => receiverCommand.RECEIVER_NAME(value),
                                              () => receiverStatus.CommonStatus.ReceiverName == value,
                                              this.GetErrorBag() as IErrorBagEditor);
        }

        #endregion // メソッド

        #endregion // IDevicePropertyEditorの実装

        #region LockablePropertyの実装

        #region プロパティ

        /// <summary>
        /// 値を取得する
        /// </summary>
        /// <returns>値</returns>
        protected override string GetValue() {
            // For devices without the function the value is always empty, whatever the status
            // holds.
            if (this.IsNoFunction) {
                return string.Empty;
            }
            // A null status name is turned into an empty string, so Value is never null.
            // ChangeValue relies on this when it compares against the requested name.
            return this.ReceiverStatus.CommonStatus.ReceiverName ?? string.Empty;
        }

        #endregion // プロパティ

        #region メソッド

        /// <summary>
        /// Value2つが等しいかどうか
        /// </summary>
        /// <param name="value1">値1</param>
        /// <param name="value2">値2</param>
        /// <returns>等しければtrue</returns>
        protected override bool ValuesEqual(string value1, string value2) {
            // Plain string equality: ordinal and case-sensitive, and true when both values are
            // null.
            return value1 == value2;
        }

        #endregion // メソッド

        #endregion // LockablePropertyの実装

        #region StandardDevicePropertyBaseの実装

        #region プロパティ

        /// <summary>
        /// 機能が使えるかどうかを取得する
        /// </summary>
        /// <returns>機能が使えるかどうか</returns>
        protected override bool CheckEnabled() {
            // The no-function check comes first, so a device without this function is disabled in
            // every running mode.
            if (this.IsNoFunction) {
                return false;
            }
            // Offline editing is always allowed, online editing needs the device to be alive, and
            // any other running mode disables the property.
            switch (this.DeviceStatus.RunningMode) {
                case RunningMode.Offline:
                    return true;
                case RunningMode.Online:
                    return this.DeviceStatus.Alive;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 機能がないかどうかを取得する
        /// </summary>
        /// <returns>機能がないかどうか</returns>
        protected override bool CheckNoFunction() {
            // The function exists only for device models whose IsForDWR returns true; every other
            // model is treated as having no function.
            return !this.DeviceStatus.DeviceModel.IsForDWR();
        }

        #endregion // プロパティ

        #region メソッド

        /// <summary>
        /// 実際の値の変更に関連する値のDirty状態を一括で設定する(ロックなし)
        /// </summary>
        protected override void MakeValueDirtyWithoutLock() {
            // Tying display-name invalidation to value invalidation means that every value change,
            // including one caused by an IP address change, also leads to a display-name
            // recompute.
            base.MakeValueDirtyWithoutLock();

            this.MakeDisplayNameDirtyWithoutLock();
        }

        #endregion // メソッド

        #endregion // StandardDevicePropertyBaseの実装

        #region ObservablePropertyBaseの実装

        #region メソッド

        /// <summary>
        /// すべてのプロパティの変更を通知する
        /// </summary>
        /// <param name="propertyNames">プロパティ名の集合</param>
        protected override void RaiseAllProperties(ISet<string> propertyNames) {
            base.RaiseAllProperties(propertyNames);

            // A DisplayName notification is raised whenever Value is announced, even if the cached
            // display name itself did not change.
            if (propertyNames.Contains("Value")) {
                this.RaisePropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Dirty状態のプロパティを更新する
        /// </summary>
        protected override void UpdateDirtyProperties() {
            // The base class refreshes its own dirty properties first; only then is the display
            // name recomputed, if it is still Dirty.
            base.UpdateDirtyProperties();

            if (this.DisplayNameState == ValueState.Dirty) {
                this.UpdateDisplayName();
            }
        }

        /// <summary>
        /// 更新のあったプロパティ名を収集する
        /// </summary>
        /// <param name="updatedPropertyNames">更新のあったプロパティ名</param>
        protected override void CollectUpdatedPropertyNames(ISet<string> updatedPropertyNames) {
            base.CollectUpdatedPropertyNames(updatedPropertyNames);

            // Only an Updated display name is reported; a recompute that found the same text has
            // already gone back to Default.
            if (this.DisplayNameState == ValueState.Updated) {
                updatedPropertyNames.Add("DisplayName");
            }
        }

        /// <summary>
        /// 更新のあったプロパティをDefaultにする
        /// </summary>
        protected override void MakeUpdatedPropertiesDefault() {
            base.MakeUpdatedPropertiesDefault();

            // Resets the state once the change has been collected, so the same display-name change
            // is not reported again in the next cycle.
            if (this.DisplayNameState == ValueState.Updated) {
                this.DisplayNameState = ValueState.Default;
            }
        }

        #endregion // メソッド 

        #endregion // ObservablePropertyBaseの実装

        #region MultiEventHandlingModelBaseの実装

        #region メソッド

        /// <summary>
        /// DeviceStatusのプロパティ変更を処理すべきかどうか
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        /// <returns>処理すべきならtrue、そうでなければfalse</returns>
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName) {
            // Only these four device-status properties affect this property; all other names are
            // ignored.
            switch (propertyName) {
                case "RunningMode":
                case "IPAddress":
                case "DeviceModel":
                case "Alive":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// DeviceStatusのあるプロパティが変化した
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        protected override void OnDeviceStatusPropertyChanged(string propertyName) {
            // RunningMode and Alive only change whether editing is allowed. IPAddress changes the
            // display name through value invalidation. DeviceModel can change both enabled and
            // no-function state.
            switch (propertyName) {
                case "RunningMode":
                    this.MakeIsEnabledDirty();
                    break;
                case "IPAddress":
                    this.MakeValueDirty();
                    break;
                case "DeviceModel":
                    this.MakeIsEnabledDirty();
                    this.MakeIsNoFunctionDirty();
                    break;
                case "Alive":
                    this.MakeIsEnabledDirty();
                    break;
            }
        }

        /// <summary>
        /// ReceiverCommonStatusのプロパティ変更を処理すべきかどうか
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        /// <returns>処理すべきならtrue、そうでなければfalse</returns>
        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName) {
            // Of the receiver's common status, only the name is relevant here.
            switch (propertyName) {
                case "ReceiverName":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// ReceiverCommonStatusのあるプロパティが変化した
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName) {
            switch (propertyName) {
                case "ReceiverName":
                    // A reported name change invalidates Value, and through
                    // MakeValueDirtyWithoutLock also the display name.
                    this.MakeValueDirty();
                    break;
            }
        }

        #endregion // メソッド 

        #endregion // MultiEventHandlingModelBaseの実装

        // ==================== フィールド ====================

        // Logger
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
