/*
 * Exposes a receiver's monitoring mode as a selectable device property: it offers four choices,
 * applies a change either locally or by sending a command to the receiver, and keeps its state in
 * step with status notifications. A change enters through ChangeValue (SetValue blocks on it), is
 * checked under the object's lock, and is turned by CreateChangeTask into an offline or online
 * task that TaskContainer runs. Device status events on running mode and aliveness mark IsEnabled
 * dirty, and a device model event marks IsNoFunction dirty, which also invalidates the
 * available-value list; that list is empty unless the model is DWR_R03D.
 */
using System;
using System.Collections.Generic;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// 受信機のモニタリングの設定を担当するクラスです。
    /// </summary>
    internal class MonitoringModeProperty : SelectableReceiverPropertyBase<MonitoringMode>,
                                            IDevicePropertyEditor<MonitoringMode>, IDevicePropertyAsyncEditor<MonitoringMode>, IDevicePropertySettingLoader<MonitoringMode>
    {


        #region Constructor and Destructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="configuration">設定</param>
        /// <param name="receiverCommand">Receiverコマンドオブジェクト</param>
        /// <param name="receiverStatus">Receiverステータスオブジェクト</param>
        public MonitoringModeProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus) : base(configuration, receiverCommand, receiverStatus) { }
        #endregion

        #region IDevicePropertyEditor<MonitoringMode> members
        /// <summary>
        /// 値を変更します。
        /// </summary>
        /// <param name="value">ユーザプロパティの値</param>
        public void SetValue(MonitoringMode value) { this.ChangeValue(value, null).WaitUntilDone(); }

        /// <summary>
        /// 値を変更します。
        /// </summary>
        /// <param name="value">ユーザプロパティの値</param>
        /// <param name="additionalInfo">機器プロパティに追加の情報。無い場合は <c>null</c>。</param>
        public ITask<ITaskResult> ChangeValue(MonitoringMode value, object? additionalInfo)
        {
            // The whole check-and-start sequence runs under the object's lock, so two callers
            // cannot both see TaskContainer idle and start competing tasks.
            lock (this)
            {
                // The checks run in a fixed order and the first match decides the result: a
                // running task yields BusyErrorTask even when the property is also disabled or the
                // value is unavailable. For example, a second call made while an earlier change
                // task is still running returns BusyErrorTask without looking at the value.
                if (this.TaskContainer.RunningTask != null) {
                    return PseudoTaskConstants.BusyErrorTask;
                }
                else if (!this.IsEnabled) {
                    return PseudoTaskConstants.ErrorTask;
                }
                else if (!this.ValueIsAvailable(value)) {
                    // Values the property does not currently offer are refused with
                    // UndefinedErrorTask rather than ErrorTask, so callers can tell this refusal
                    // apart from the disabled case.
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // The task is built for the running mode in effect at this moment; a later switch
                // between Offline and Online does not alter a task already created.
                var task = this.CreateChangeTask(value);
                // ExecuteTask gets a factory that starts the task asynchronously and hands it
                // back; when ExecuteTask reports false, the task built above is dropped and
                // ErrorTask is returned instead. The cast expects the task from CreateChangeTask
                // to implement IAsyncExecutableTask.
                if (!this.TaskContainer.ExecuteTask(()=> { (task as IAsyncExecutableTask)!.ExecuteAsync(); return task; })) {
                    return PseudoTaskConstants.ErrorTask;
                }

                // The started task is handed back so the caller can wait on it, as SetValue does,
                // or read its result.
                return task;
            }
        }
        #endregion

        #region IDevicePropertySettingLoader<MonitoringMode> members

        /// <summary>
        /// 値を設定値から読み込みます。
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="additionalInfo">機器プロパティに追加の情報。無い場合は <c>null</c>。</param>
        /// <returns>
        /// モニタリングモードの変更が完了するとSucceededが結果として設定されたタスクが完了状態になります。
        /// 制御機の通信エラーなどの実行時エラーが発生するとFailedが結果として設定されたタスクが完了状態になります。
        /// <para>
        /// タスクの結果がFailedだった場合は <see cref="ICustomErrorTaskResult"/> にキャストすると失敗理由がわかります。
        /// 以下は <see cref="ICustomErrorTaskResult"/> にキャストしてメッセージを表示しています。
        /// </para>
        /// <code>
        /// var errorResult = task.Result as ICustomErrorTaskResult;
        /// if (errorResult != null) {
        ///   errorResult.ErrorBag.GetMessages().ForEach((message) => {
        ///     System.Diagnostics.Debug.WriteLine(message);
        ///   });
        /// }
        /// </code>
        /// <para>
        /// 値を設定できない状態、タスクが既に動作しているデバイスプロパティを持っている場合は異常なタスクオブジェクトが返されます。
        /// その場合は直ちに完了状態となり、結果はUndefinedになっています。また <see cref="ICustomErrorTaskResult"/> にキャストしてもErrorBagが含まれていません。
        /// 値を設定できない状態については <see cref="IDevicePropertyStateInfo"/> を参照してください。
        /// </para>
        /// </returns>
        public ITask<ITaskResult> Load(MonitoringMode value, object? additionalInfo)
        {
            lock (this)
            {
                // Takes the same lock as ChangeValue, so a load and a change cannot run their
                // checks at the same time through this object.
                return SettingLoader_Load(value, additionalInfo, false);
            }
        }

        #endregion


        #region Overrides of SelectableReceiverPropertyBase<MonitoringMode>
        /// <summary>
        /// 値の変更のタスクオブジェクトを生成します。
        /// </summary>
        /// <param name="value">ユーザプロパティの値</param>
        /// <returns>値の変更のタスクオブジェクトを返します。</returns>
        private ITask<ITaskResult> CreateChangeTask(MonitoringMode value)
        {
            // The status and command objects are copied into locals so the task delegates, which
            // may run after this method returns, keep using these instances.
            var receiverStatus = this.ReceiverStatus;
            var receiverCommand = this.ReceiverCommand;

            switch (this.DeviceStatus.RunningMode)
            {
                case RunningMode.Offline: // 設定のみモード
                    // Offline, the command is sent first and the local status is updated only when
                    // it succeeds; a false from MONITORING_MODE leaves the status untouched and
                    // makes the delegate report failure.
                    return new SimpleOfflineChangeDevicePropertyTask(RXPropertyIDs.MonitoringMode, () =>
                    {
                        if (!receiverCommand.MONITORING_MODE(value)) { return false; }

                        receiverStatus.CommonStatus.MonitoringMode = value;
                        return true;
                    });

                case RunningMode.Online: // 接続モード
                    // Online, the task gets the send delegate, a check that compares the
                    // receiver's reported MonitoringMode with the requested value, and the error
                    // bag; the as cast yields null when GetErrorBag returns something that is not
                    // an IErrorBagEditor.
                    return new SimpleOnlineChangeDevicePropertyTask(RXPropertyIDs.MonitoringMode, () => receiverCommand.MONITORING_MODE(value),
                                                                      () => receiverStatus.CommonStatus.MonitoringMode == value, this.GetErrorBag() as IErrorBagEditor);

                default:
                    // CheckEnabled reports false for every running mode other than these two.
                    throw new InvalidOperationException("Invalid running mode");
            }
        }
        #endregion

        #region Overrides of ReceiverPropertyBase
        /// <summary>
        /// 操作可能な状態であるかを確認するピュアメソッド
        /// </summary>
        /// <returns><c>true</c> ならば操作可能な状態</returns>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override bool CheckEnabled()
        {
            // Offline edits never touch a live device, so they are always allowed; Online edits
            // need the device to be alive; any other mode is disabled.
            switch (this.DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return true;

                case RunningMode.Online:
                    return this.DeviceStatus.Alive;

                default:
                    return false;
            }
        }

        /// <summary>
        /// 設定値が機能しない状態であるかを確認するピュアメソッド
        /// </summary>
        /// <returns><c>true</c> ならば値が機能しない状態</returns>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override bool CheckNoFunction() { return (this.DeviceStatus.DeviceModel != DeviceModel.DWR_R03D); }

        /// <summary>
        /// 値が機能しない状態になったら呼び出し、関係のある状態を更新させるメソッド
        /// </summary>
        protected override void MakeIsNoFunctionDirtyWithoutLock()
        {
            // CreateAvailableValues returns an empty list when IsNoFunction is true, so a change
            // in the no-function state must also invalidate the cached list. The base update runs
            // first.
            base.MakeIsNoFunctionDirtyWithoutLock();

            // 利用可能な値を無効にします
            this.MakeAvailableValuesDirtyWithoutLock();
        }
        #endregion


        #region Implementation of SelectableDevicePropertyBase<MonitoringMode>
        /// <summary>
        /// 利用可能な値を生成して返すピュアメソッド
        /// </summary>
        /// <returns>利用可能な値のリスト</returns>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override List<MonitoringMode> CreateAvailableValues()
        {
            var v = new List<MonitoringMode>();

            // A no-function device gets an empty list, so nothing can be selected; for example,
            // any model other than DWR_R03D offers zero values.
            if (this.IsNoFunction) { return v; }

            // 受信機側のスペックに依存しない
            v.Add(MonitoringMode._1DividedBy2);
            v.Add(MonitoringMode._1Plus2);
            v.Add(MonitoringMode.DanteSolo);
            v.Add(MonitoringMode.DanteMix);

            return v;
        }

        /// <summary>
        /// 値のアドレス領域バイト数分だけ使用するフィールドデータにより意味のない値を返すピュアメソッド
        /// </summary>
        /// <returns>意味のない値</returns>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override MonitoringMode InvalidValue() { return MonitoringMode.NoFunction; }

        /// <summary>
        /// ローカルの値を扱う必要があるかを確認するピュアメソッド
        /// </summary>
        /// <param name="value">値</param>
        /// <returns><c>true</c> ならばローカルの値を扱う</returns>
        /// <remarks>
        /// 現在の値との差チェックはロックされていることが保証された中から <see cref="IsCurrentValue"/> で行われるので気にしなくて良いです。
        /// </remarks>
        protected override bool ValueIsCurrentValue(MonitoringMode value) { return value == this.DeviceStatus.CommonStatus.MonitoringMode; }

        /// <summary>
        /// 値が同じであるかを確認するピュアメソッド
        /// </summary>
        /// <param name="value1">Value1</param>
        /// <param name="value2">比較対象の値</param>
        /// <returns><c>true</c> ならば値が同じだということになる</returns>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override bool ValuesEqual(MonitoringMode value1, MonitoringMode value2) { return value1 == value2; }

        /// <summary>
        /// 現在の値を利用可能な値のリストにフィットするように合せる必要があるかを確認して必要ならば現在の値を調整するメソッド
        /// </summary>
        /// <param name="availableValues">調整する値のリストに渡す利用可能な値のリスト</param>
        /// <returns>調整後の現在の値のインデックスか、生産終了などを理由に値がなくなっていることを示す <c>-1</c></returns>
        /// <remarks>
        /// <para>この関数はロックされていることが保証された中から呼ばれます</para>
        /// <para>調整する値のリストも引数で得た利用可能な値のリストも、注意深い方ならば、変更したくなることでしょう。</para>
        /// </remarks>
        protected override int AdjustCurrentValue(IReadOnlyList<MonitoringMode> availableValues)
        {
            // The current value is always reset to _1DividedBy2, whatever it was before, whenever
            // _1DividedBy2 is in the list.
            var index = availableValues.FindIndex((value) => (value == MonitoringMode._1DividedBy2));
            // An empty list, as built for a no-function device, gives -1 here and leaves the
            // stored mode unchanged.
            if (index == -1) {
                return index;
            }

            // Writes into DeviceStatus.CommonStatus, the same status that ValueIsCurrentValue
            // compares against.
            this.DeviceStatus.CommonStatus.MonitoringMode = availableValues[index];

            return index;
        }

        /// <summary>
        /// ローカルの値の変更に対するピュアメソッド
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>変更結果</returns>
        /// <remarks>現在の値との差チェックはロックされていることが保証された中から行われているので気にしなくて良いです。</remarks>
        protected override CommonResult SetLocalValue(MonitoringMode value)
        {
            // A local change writes only into the receiver status and always reports success.
            this.ReceiverStatus.CommonStatus.MonitoringMode = value;

            return CommonResult.Succeeded;
        }

        /// <summary>
        /// リモートの値の変更に対するピュアメソッド
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>変更結果</returns>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override CommonResult SendValueToRemove(MonitoringMode value) { return CommonResult.FromBool(this.ReceiverCommand.MONITORING_MODE(value)); }
        #endregion


        #region Overrides of SelectableDevicePropertyBase<MonitoringMode>
        /// <summary>
        /// 機器ステータスオブジェクトのプロパティの値の変更に反応するかを確認するピュアメソッド
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        /// <returns><c>true</c> ならば反応する</returns>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string? propertyName) {
            // RunningMode and Alive feed CheckEnabled, and DeviceModel feeds CheckNoFunction;
            // every other device status change is ignored. This list must match the cases in
            // OnDeviceStatusPropertyChanged, or an accepted name would do nothing.
            switch (propertyName) {
                case nameof(ModelInterfaces.IDeviceStatus.RunningMode):
                case nameof(ModelInterfaces.IDeviceStatus.DeviceModel):
                case nameof(ModelInterfaces.IDeviceStatus.Alive):
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// 機器ステータスオブジェクトのプロパティの値が変更された時に呼び出される反応を作って返すピュアメソッド
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override void OnDeviceStatusPropertyChanged(string? propertyName)
        {
            // RunningMode and Alive both invalidate IsEnabled because CheckEnabled reads both;
            // DeviceModel invalidates IsNoFunction because CheckNoFunction reads it.
            switch (propertyName) {
                case nameof(ModelInterfaces.IDeviceStatus.RunningMode):
                    this.MakeIsEnabledDirty();
                    break;

                case nameof(ModelInterfaces.IDeviceStatus.DeviceModel):
                    this.MakeIsNoFunctionDirty();
                    break;

                case nameof(ModelInterfaces.IDeviceStatus.Alive):
                    this.MakeIsEnabledDirty();
                    break;
            }
        }

        /// <summary>
        /// 受信機ステータスオブジェクトの受信機共通ステータスオブジェクトのプロパティの値の変更に反応するかを確認するピュアメソッド
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        /// <returns><c>true</c> ならば反応する</returns>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string? propertyName) {
            // Only the MonitoringMode field of the common status concerns this property.
            switch (propertyName) {
                case nameof(ModelInterfaces.IReceiverCommonStatus.MonitoringMode):
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// 受信機ステータスオブジェクトの受信機共通ステータスオブジェクトのプロパティの値が変更された時に呼び出される反応を作って返すピュアメソッド
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        /// <remarks>この関数はロックされていることが保証された中から呼ばれます</remarks>
        protected override void OnReceiverCommonStatusPropertyChanged(string? propertyName) {
            switch (propertyName) {
                case nameof(ModelInterfaces.IReceiverCommonStatus.MonitoringMode):
                    // A newly reported mode marks the value dirty so it is taken again from the
                    // status.
                    this.MakeValueDirty();
                    break;
            }
        }
        #endregion
    }
}
