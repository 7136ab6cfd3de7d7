/*
 * Exposes a receiver channel's transmitter name as two strings computed on demand. Value is read
 * from the channel metadata. DisplayValue can instead be a no-data marker, the RM status TXName or
 * "SLEEP" while the transmitter sleeps in power-save. Each string has a state of Dirty, Updated or
 * Default. Change handlers only mark states dirty, UpdateDirtyProperties recomputes the dirty
 * ones, CollectUpdatedPropertyNames reports the ones now Updated, and MakeUpdatedPropertiesDefault
 * resets them. ChangeValue and Load build a task that sends TX_NAME for this channel and run it
 * through TaskContainer, returning a busy pseudo task while another task is running.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using CommonConstants = Sony.WirelessStudio.Models.Constants.CommonConstants;
using PseudoTaskConstants = Sony.WirelessStudio.Models.Constants.PseudoTaskConstants;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// 送信機名称のプロパティを実装したクラスです.
    /// </summary>
    internal class TransmitterNameProperty : ReceiverChannelPropertyBase,
        ITransmitterNameProperty,
        IDevicePropertySettingLoader<string>, IDevicePropertyEditor<string>, IDevicePropertyAsyncEditor<string>
    {
        /// <summary>
        /// コンストラクタです.
        /// </summary>
        /// <param name="configuration">コンフィギュレーションのインスタンス</param>
        /// <param name="receiverCommand">受信機コマンドのインスタンス</param>
        /// <param name="receiverStatus">受信機ステータスのインスタンス</param>
        /// <param name="receiverChannelStatus">受信機チャンネルステータスのインスタンス</param>
        /// <param name="powerSaveProperty">省力動作モードプロパティのインスタンス</param>
        public TransmitterNameProperty(
            IConfiguration configuration,
            IReceiverCommand receiverCommand,
            IReceiverStatus receiverStatus,
            IReceiverChannelStatus receiverChannelStatus,
            IDeviceProperty<PowerSave> powerSaveProperty) :
            base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
            if (powerSaveProperty == null)
            {
                throw new ArgumentNullException("powerSaveProperty");
            }

            PowerSaveProperty = powerSaveProperty;

            // Both states start Dirty so that the first UpdateValue and UpdateDisplayValue in
            // InitializeProperties compute a value instead of returning early.
            ValueState = ValueState.Dirty;
            DisplayValueState = ValueState.Dirty;
        }

        /// <summary>
        /// ログ取得用のクラス.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// コードで使用する固定値を保持したクラス.
        /// </summary>
        private static class Constants
        {
            /// <summary>
            /// SLEEPを保持.
            /// </summary>
            public static readonly string Sleep = "SLEEP";
        }

        /// <summary>
        /// プロパティを初期化します.
        /// </summary>
        protected override void InitializeProperties()
        {
            base.InitializeProperties();

            // The value is refreshed before the display value, and GetDisplayValue reads Value
            // anyway.
            UpdateValue();
            UpdateDisplayValue();

            // Both states are reset to Default, so the values computed at initialization are not
            // reported as Updated.
            ValueState = ValueState.Default;
            DisplayValueState = ValueState.Default;
        }

        /// <summary>
        /// プロパティの変更通知を監視します.
        /// </summary>
        protected override void StartObservingEvents()
        {
            base.StartObservingEvents();

            // Power-save changes feed both CheckNoData and the sleep branch of GetDisplayValue, so
            // they are observed alongside the base's status sources.
            ObservePropertyChanged(PowerSaveProperty, PowerSaveProperty_PropertyChanged);
        }

        /// <summary>
        /// プロパティの変更通知を監視を止めます.
        /// </summary>
        protected override void StopObservingEvents()
        {
            // This unsubscribes in the reverse order of StartObservingEvents: this class's own
            // handler first, then the base.
            UnobservePropertyChanged(PowerSaveProperty, PowerSaveProperty_PropertyChanged);

            base.StopObservingEvents();
        }

        /// <summary>
        /// 省力動作モードプロパティを取得します.
        /// </summary>
        private IDeviceProperty<PowerSave> PowerSaveProperty { get; }

        /// <summary>
        /// 値を取得します.
        /// </summary>
        string IDeviceProperty<string>.Value
        {
            // The explicit interface returns the cached field under the lock without recomputing
            // it. The private Value property is the one that refreshes a dirty value.
            get { lock (this) return value; }
        }

        /// <summary>
        /// 表示用の値を取得します.
        /// </summary>
        string ITransmitterNameProperty.DisplayValue
        {
            get { lock (this) return displayValue; }
        }

        /// <summary>
        /// 値を設定します.
        /// </summary>
        /// <param name="value">値</param>
        /// <exception cref="ArgumentNullException">value が null.</exception>
        public void SetValue(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // SetValue blocks until the task is done, but the task's result is not examined here.
            // A busy or error pseudo task therefore does not throw.
            ChangeValue(value, null).WaitUntilDone();
        }

        /// <summary>
        /// 値を変更します.
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="additionalInfo">追加情報</param>
        public ITask<ITaskResult> ChangeValue(string value, object additionalInfo)
        {
            lock (this)
            {
                // The checks run in a fixed order: busy, then disabled (which also records an
                // undefined error in the error bag when one exists), then unchanged, then not
                // available.
                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!IsEnabled)
                {
                    GetErrorBag()
                        ?.AddError(ErrorUtility.CreateUndefinedError());
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // This reads the private Value, which first recomputes a dirty value. If the
                // requested name already equals it, the call completes without sending any
                // command.
                if (string.Equals(Value, value))
                {
                    return PseudoTaskConstants.CompleteTask;
                }

                // ValueIsAvailable rejects only null, and null reaches it only when ChangeValue is
                // called directly, because SetValue throws first.
                if (!ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // The command and channel status are copied into locals, so the task delegates use
                // these instances even though they run after this method returns.
                var receiverCommand = ReceiverCommand;
                var receiverChannelStatus = ReceiverChannelStatus;
                ITask<ITaskResult> task = null;
                switch (DeviceStatus.RunningMode)
                {
                    case RunningMode.Offline:
                        // Offline: the delegate sends TX_NAME. Only when the command succeeds does
                        // it write the new name into the metadata itself and report success.
                        task = new SimpleOfflineChangeDevicePropertyTask(
                            ModelInterfaces.TXPropertyIDs.TransmitterName,
                            () =>
                            {
                                if (!receiverCommand.TX_NAME(receiverChannelStatus.ChannelIndex, value))
                                {
                                    return false;
                                }

                                receiverChannelStatus.Metadata.TransmitterName = value;
                                return true;
                            });
                        break;
                    case RunningMode.Online:
                        // Online: the first delegate sends TX_NAME, and the second reports whether
                        // the metadata already holds the new name. The task is also given the
                        // error bag when that bag is an IErrorBagEditor.
                        task = new SimpleOnlineChangeTransmitterPropertyTask(
                            ModelInterfaces.TXPropertyIDs.TransmitterName,
                            () => receiverCommand.TX_NAME(receiverChannelStatus.ChannelIndex, value),
                            () => value == receiverChannelStatus.Metadata.TransmitterName)
                            .Do(t => t.ErrorBagEditor = GetErrorBag() as IErrorBagEditor);
                        break;
                    default:
                        // Any running mode other than Offline or Online throws while the lock is
                        // still held.
                        throw new InvalidOperationException("Invalid running mode");
                }

                // ExecuteTask receives a factory that starts the task asynchronously and returns
                // it. If ExecuteTask returns false, the caller gets the undefined-error pseudo
                // task instead of the built one.
                if (!TaskContainer.ExecuteTask((Func<ITask<ITaskResult>>)(() =>
                {
                    ((IAsyncExecutableTask)task)
                        .ExecuteAsync();
                    return task;
                })))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                return task;
            }
        }

        /// <summary>
        /// 再読み込みを行います.
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="additionalInfo">追加情報</param>
        public ITask<ITaskResult> Load(string value, object additionalInfo)
        {
            // Unlike ChangeValue, Load throws on null itself and refuses offline mode. It adds
            // nothing to the error bag when disabled, skips the availability check and always
            // builds the same load task.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            lock (this)
            {
                // The offline check comes first, so an offline Load reports an undefined error
                // even while another task is running.
                if (!DeviceStatus.OnlineMode)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!IsEnabled)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (string.Equals(Value, value))
                {
                    return PseudoTaskConstants.CompleteTask;
                }

                var receiverCommand = ReceiverCommand;
                var receiverChannelStatus = ReceiverChannelStatus;
                // The second delegate reports whether the metadata already holds the requested
                // name.
                var task = new StandardLoadTransmitterPropertyTask(
                    ModelInterfaces.TXPropertyIDs.TransmitterName,
                    () => receiverCommand.TX_NAME(receiverChannelStatus.ChannelIndex, value),
                    () => receiverChannelStatus.Metadata.TransmitterName == value);

                if (!TaskContainer.ExecuteTask((Func<ITask<ITaskResult>>)(() =>
                {
                    ((IAsyncExecutableTask)task)
                        .ExecuteAsync();
                    return task;
                })))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                return task;
            }
        }

        /// <summary>
        /// 有効な状態を確認します.
        /// </summary>
        protected override bool CheckEnabled()
        {
            // Enabled state depends on the receiver model. DWR_R01D below system version 1.20 uses
            // the offline-only rule, later versions use the common rule, and models not listed are
            // never enabled.
            switch (ReceiverStatus.DeviceModel)
            {
                case DeviceModel.DWR_R01D:
                    return SystemVersionUtility.LessThan1_20(ReceiverStatus.SystemVersion) ?
                        CheckEnabled_DWR_R01D_LessThanVer1_20() :
                        CheckEnabled_Major();
                case DeviceModel.DWR_R02D:
                case DeviceModel.DWR_R02DN:
                case DeviceModel.DWR_R03D:
                    return CheckEnabled_Major();
                case DeviceModel.DWR_P01DN:
                    return CheckEnabled_DWR_P01DN();
                default:
                    return false;
            }
        }

        private bool CheckEnabled_DWR_R01D_LessThanVer1_20()
        {
            // For this older firmware, the name can be edited only in the offline running mode.
            if (DeviceStatus.RunningMode == RunningMode.Offline)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// When not in online mode the property is enabled without further checks. Online, it needs
        /// a live receiver, MetaSync set, an RM link and an RM version that supports WSVer3,
        /// checked in that order.
        /// </summary>
        private bool CheckEnabled_Major()
        {
            if (!DeviceStatus.OnlineMode)
            {
                return true;
            }

            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            if (!ReceiverChannelStatus.Metadata.MetaSync)
            {
                return false;
            }

            if (!ReceiverChannelStatus.RmStatus.IsLink)
            {
                return false;
            }

            if (!RMVersionUtility.SupportsWSVer3(ReceiverChannelStatus.RmStatus.Version))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// These are the same checks as CheckEnabled_Major, plus the receiver's power switch must
        /// be on for this channel's index.
        /// </summary>
        private bool CheckEnabled_DWR_P01DN()
        {
            if (!DeviceStatus.OnlineMode)
            {
                return true;
            }

            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            if (!ReceiverChannelStatus.Metadata.MetaSync)
            {
                return false;
            }

            if (!ReceiverChannelStatus.RmStatus.IsLink)
            {
                return false;
            }

            if (!RMVersionUtility.SupportsWSVer3(ReceiverChannelStatus.RmStatus.Version))
            {
                return false;
            }

            if (!ReceiverStatus.CommonStatus.IsPowerSwOn(ReceiverChannelIndex))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// データなし状態変更フラグをダーティにします.
        /// </summary>
        protected override void MakeIsNoDataDirtyWithoutLock()
        {
            base.MakeIsNoDataDirtyWithoutLock();

            // GetDisplayValue starts from IsNoData, so every no-data mark through this hook also
            // dirties the display value.
            MakeDisplayValueDirtyWithoutLock();
        }

        /// <summary>
        /// 必要に応じて、データがないことを確認します.
        /// </summary>
        /// <returns>
        /// データなしである場合は <c>true</c> を返します.
        /// そうでない場合は <c>false</c> を返します.
        /// </returns>
        protected override bool CheckNoData()
        {
            // When not online, or when the receiver is not alive, there is no data exactly when
            // the metadata name is null. An empty name counts as data here.
            if (!DeviceStatus.OnlineMode)
            {
                return ReceiverChannelStatus.Metadata.TransmitterName == null;
            }

            if (!ReceiverStatus.Alive)
            {
                return ReceiverChannelStatus.Metadata.TransmitterName == null;
            }

            // 同期中は、以前のデータをそのまま使用する
            if (ReceiverChannelStatus.Metadata.MetaSync)
            {
                return false;
            }

            // 無線接続していない場合にデータなしにする
            if (!ReceiverChannelStatus.RmStatus.IsLink)
            {
                return true;
            }

            // A power-save state that is itself unknown or unsupported is ignored here; only a
            // known Sleep value means no data.
            if (!PowerSaveProperty.IsNoData &&
                !PowerSaveProperty.IsNoFunction)
            {
                // Example: online, alive, not syncing, linked, and the power-save property known
                // with value Sleep gives no data. Any other power-save value falls through to data
                // present.
                if (PowerSaveProperty.Value == PowerSave.Sleep)
                {
                    return true;
                }
            }

            // 判定しきれなかった場合はデータありと判定する
            return false;
        }

        /// <summary>
        /// 値を取得します.
        /// </summary>
        private string Value
        {
            get
            {
                // Reading Value can update the field and move its state from Dirty to Updated or
                // Default as a side effect.
                UpdateValue();
                return value;
            }
        }
        private string value;

        /// <summary>
        /// 値の状態を取得するか設定します.
        /// </summary>
        private ValueState ValueState { get; set; }

        /// <summary>
        /// 値の状態変更フラグをダーティにします.
        /// </summary>
        private void MakeValueDirty()
        {
            lock (this)
            {
                MakeValueDirtyWithoutLock();
            }
        }

        /// <summary>
        /// ロック情報取得なしで、
        /// 値の状態変更フラグをダーティにします.
        /// </summary>
        private void MakeValueDirtyWithoutLock()
        {
            ValueState = ValueState.Dirty;

            MakeDisplayValueDirtyWithoutLock();
        }

        /// <summary>
        /// 必要に応じて、
        /// 値を更新します.
        /// </summary>
        private void UpdateValue()
        {
            // Only a Dirty state is recomputed. An unchanged result goes to Default, and a changed
            // one stores the new value and goes to Updated. Example: the field holds "MIC1" and
            // the metadata now holds "MIC2", so the field becomes "MIC2" and the state becomes
            // Updated.
            if (ValueState != ValueState.Dirty)
            {
                return;
            }

            var newValue = GetValue();
            if (this.value == newValue)
            {
                ValueState = ValueState.Default;
                return;
            }

            this.value = newValue;
            ValueState = ValueState.Updated;
        }

        /// <summary>
        /// 値を取得します.
        /// </summary>
        private string GetValue()
        {
            // A null name gives the no-data marker. An empty name gives it only when the receiver
            // is not alive, so a live receiver with an empty name yields an empty string.
            if (ReceiverChannelStatus.Metadata.TransmitterName == null)
            {
                return CommonConstants.NoData;
            }

            if (ReceiverChannelStatus.Metadata.TransmitterName == string.Empty &&
                !ReceiverStatus.Alive)
            {
                return CommonConstants.NoData;
            }

            return ReceiverChannelStatus.Metadata.TransmitterName;
        }

        /// <summary>
        /// 表示用の値を取得します.
        /// </summary>
        private string DisplayValue
        {
            get
            {
                UpdateDisplayValue();
                return displayValue;
            }
        }
        private string displayValue;

        /// <summary>
        /// 表示用の値の状態を取得または設定します.
        /// </summary>
        private ValueState DisplayValueState { get; set; }

        /// <summary>
        /// 表示用の値の状態変更フラグをダーティにします.
        /// </summary>
        private void MakeDisplayValueDirty()
        {
            lock (this)
            {
                MakeDisplayValueDirtyWithoutLock();
            }
        }

        /// <summary>
        /// ロック情報取得なしで、
        /// 表示用の値の状態変更フラグをダーティにします.
        /// </summary>
        private void MakeDisplayValueDirtyWithoutLock()
        {
            DisplayValueState = ValueState.Dirty;
        }

        /// <summary>
        /// 必要に応じて、表示用の値を更新します.
        /// </summary>
        private void UpdateDisplayValue()
        {
            if (DisplayValueState != ValueState.Dirty)
            {
                return;
            }

            // This uses the same Dirty to Default or Updated transitions as UpdateValue, applied
            // to the display value.
            var newDisplayValue = GetDisplayValue();
            if (displayValue == newDisplayValue)
            {
                DisplayValueState = ValueState.Default;
                return;
            }

            displayValue = newDisplayValue;
            DisplayValueState = ValueState.Updated;
        }

        /// <summary>
        /// 表示用の値を取得します.
        /// </summary>
        private string GetDisplayValue()
        {
            // データなしの場合
            if (IsNoData)
            {
                // No data wins over every other case, so even a sleeping transmitter shows the
                // no-data marker while IsNoData is true.
                return CommonConstants.NoData;
            }

            // オフラインの場合
            if (!DeviceStatus.OnlineMode)
            {
                return Value;
            }

            // 受信機が切断されている場合
            if (!ReceiverStatus.Alive)
            {
                return Value;
            }

            // 同期中の場合
            if (ReceiverChannelStatus.Metadata.MetaSync)
            {
                return Value;
            }

            // 無線接続していない場合
            if (!ReceiverChannelStatus.RmStatus.IsLink)
            {
                return Value;
            }

            // 以下のケースの場合、
            // 取得した値をそのまま利用できます。
            if (PowerSaveProperty.IsNoData ||
                PowerSaveProperty.IsNoFunction)
            {
                return Value;
            }

            // 以下のケースの場合、
            // 取得した値をそのまま利用できます。
            if (PowerSaveProperty.Value != PowerSave.Sleep)
            {
                return Value;
            }

            // 以下のケースの場合
            // 送信機の名称を画面に表示する。
            if (ReceiverChannelStatus.RmStatus.IsSleepDispEnabled)
            {
                // Example: a sleeping transmitter with IsSleepDispEnabled shows the RM status
                // TXName. Without it, the display shows "SLEEP".
                return ReceiverChannelStatus.RmStatus.TXName;
            }

            // 以下のケースの場合
            // SLEEPを表示する。
            return Constants.Sleep;
        }

        protected override void UpdateDirtyProperties()
        {
            // The base state is updated first, then each dirty value here. The value comes before
            // the display value because GetDisplayValue reads Value.
            base.UpdateDirtyProperties();

            if (ValueState == ValueState.Dirty)
            {
                UpdateValue();
            }

            if (DisplayValueState == ValueState.Dirty)
            {
                UpdateDisplayValue();
            }
        }

        protected override void CollectUpdatedPropertyNames(ISet<string> updatedPropertyNames)
        {
            base.CollectUpdatedPropertyNames(updatedPropertyNames);
            
            if (ValueState == ValueState.Updated)
            {
                // The names are reported as string literals and must match the interface property
                // names that listeners expect.
                updatedPropertyNames.Add("Value");
            }
            
            if (DisplayValueState == ValueState.Updated)
            {
                updatedPropertyNames.Add("DisplayValue");
            }
        }

        protected override void MakeUpdatedPropertiesDefault()
        {
            base.MakeUpdatedPropertiesDefault();

            // Only Updated states are reset, and Dirty states are left alone so that their
            // recomputation stays pending.
            if (ValueState == ValueState.Updated)
            {
                ValueState = ValueState.Default;
            }

            if (DisplayValueState == ValueState.Updated)
            {
                DisplayValueState = ValueState.Default;
            }
        }

        /// <summary>
        /// 値利用可能ならtrue。
        /// </summary>
        /// <param name="value">値</param>
        private bool ValueIsAvailable(string value)
        {
            if (value == null)
            {
                // Only null is rejected, so any other string, the empty string included, is
                // accepted.
                return false;
            }

            // チェック条件無し
            return true;
        }

        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(DeviceStatus.DeviceModel) ||
                propertyName == nameof(DeviceStatus.Alive) ||
                propertyName == nameof(DeviceStatus.RunningMode))
            {
                return true;
            }

            return false;
        }

        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(DeviceStatus.DeviceModel) ||
                propertyName == nameof(DeviceStatus.Alive))
            {
                // A change to the device model or to Alive always marks enabled dirty.
                MakeIsEnabledDirty();

                if (propertyName == nameof(DeviceStatus.Alive) && !DeviceStatus.Alive)
                {
                    // When the receiver goes dead, only the enabled state is marked, and the
                    // no-data state and value are left as they were.
                    return;
                }

                MakeIsNoDataDirty();
                MakeValueDirty();
            }
            else if (propertyName == nameof(DeviceStatus.RunningMode))
            {
                // A running mode change affects only the enabled state.
                MakeIsEnabledDirty();
            }
        }

        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            // Both channel power switches are watched whatever this channel's index is, and either
            // one marks enabled dirty.
            if (propertyName == nameof(ReceiverCommonStatus.IsPowerSwCH1) ||
                propertyName == nameof(ReceiverCommonStatus.IsPowerSwCH2))
            {
                return true;
            }

            return false;
        }

        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(ReceiverCommonStatus.IsPowerSwCH1) ||
                propertyName == nameof(ReceiverCommonStatus.IsPowerSwCH2))
            {
                MakeIsEnabledDirty();
            }
        }

        protected override bool ShouldHandleReceiverChannelRmStatusPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(ReceiverChannelRmStatus.IsLink) ||
                propertyName == nameof(ReceiverChannelRmStatus.Version) ||
                propertyName == nameof(ReceiverChannelRmStatus.IsSleepDispEnabled) ||
                propertyName == nameof(ReceiverChannelRmStatus.TXName))
            {
                return true;
            }

            return false;
        }

        protected override void OnReceiverChannelRmStatusPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(ReceiverChannelRmStatus.IsLink))
            {
                // A link change affects enabled, no-data and value. Marking the value dirty also
                // dirties the display value through MakeValueDirtyWithoutLock.
                MakeIsEnabledDirty();

                MakeIsNoDataDirty();
                MakeValueDirty();
            }
            else if (propertyName == nameof(ReceiverChannelRmStatus.Version))
            {
                MakeIsEnabledDirty();
            }
            else if (propertyName == nameof(ReceiverChannelRmStatus.IsSleepDispEnabled))
            {
                // GetValue does not read IsSleepDispEnabled or TXName, but marking the value dirty
                // cascades to the display value, which does read them.
                MakeValueDirty();
            }
            else if (propertyName == nameof(ReceiverChannelRmStatus.TXName))
            {
                MakeValueDirty();
            }
        }

        protected override bool ShouldHandleReceiverChannelMetadataPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(ReceiverChannelMetadata.MetaSync) ||
                propertyName == nameof(ReceiverChannelMetadata.TransmitterName))
            {
                return true;
            }

            return false;
        }

        protected override void OnReceiverChannelMetadataPropertyChanged(string propertyName)
        {
            if (propertyName == nameof(ReceiverChannelMetadata.MetaSync))
            {
                // MetaSync affects the enabled and no-data checks but not GetValue, so the value
                // itself is not marked.
                MakeIsEnabledDirty();
                MakeIsNoDataDirty();
            }
            else if (propertyName == nameof(ReceiverChannelMetadata.TransmitterName))
            {
                // A metadata name change affects both the no-data check and the value, and the
                // display value through the cascade.
                MakeIsNoDataDirty();
                MakeValueDirty();
            }
        }

        /// <summary>
        /// 省力動作モードのプロパティが変更されたときに呼び出されます.
        /// </summary>
        /// <param name="sender">プロパティ変更イベントの送信者</param>
        /// <param name="e">プロパティ変更イベント情報</param>
        private void PowerSaveProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these three power-save properties continue; any others return before an update
            // pass.
            switch (e.PropertyName)
            {
                case nameof(PowerSaveProperty.IsNoData):
                case nameof(PowerSaveProperty.IsNoFunction):
                case nameof(PowerSaveProperty.Value):
                    break;
                default:
                    return;
            }

            UpdateAndRaiseAllProperties(() =>
            {
                switch (e.PropertyName)
                {
                    case nameof(PowerSaveProperty.IsNoData):
                    case nameof(PowerSaveProperty.IsNoFunction):
                    case nameof(PowerSaveProperty.Value):
                        // Each of the three feeds CheckNoData and the sleep branch of
                        // GetDisplayValue, so no-data and value are marked, and the value mark
                        // also dirties the display value.
                        MakeIsNoDataDirty();
                        MakeValueDirty();
                        break;
                }
            });
        }
    }
}
