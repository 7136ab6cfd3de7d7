/*
 * Exposes the receiver's setting-lock state as a selectable property with two choices, Unlock and
 * Lock. SetValue and ChangeValue check under a lock for a busy task, enablement and an allowed
 * value, then build a change task for the current running mode and start it through the shared
 * task container. Offline, the task sends the command and writes the value into the local receiver
 * status. Online, it sends the command and then compares the status the device reports. Settings
 * can also arrive through Load, which calls the base SettingLoader_Load under the same lock.
 * SetLocalValue and SendValueToRemove give the base a direct local write and a direct command
 * send. Change-notification overrides invalidate enablement, model support and the value.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    #region クラスの実装
    internal class RXSettingLockProperty : SelectableReceiverPropertyBase<RXSettingLock>, IDevicePropertyEditor<RXSettingLock>, IDevicePropertySettingLoader<RXSettingLock>, IDevicePropertyAsyncEditor<RXSettingLock>
    {
        #region コンストラクタ
        // コンストラクタ
        public RXSettingLockProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus)
            : base(configuration, receiverCommand, receiverStatus)
        {
        }
        #endregion

        #region IPropertyEditor<TValue>の実装
        #region IDevicePropertyEditor<TValue>の実装
        /// <summary>
        /// Calling WaitUntilDone without a null check relies on ChangeValue returning a task on
        /// every path that does not throw. Busy returns BusyErrorTask here, not null. The task's
        /// result is discarded.
        /// </summary>
        public void SetValue(RXSettingLock value)
        {
            this.ChangeValue(value, null).WaitUntilDone();

            return;
        }

        public ITask<ITaskResult> ChangeValue(RXSettingLock value, object param)
        {
            // Locking on the instance makes the busy check and the task start one step, so two
            // callers cannot both see no running task and each start a change.
            lock (this)
            {
                if (this.TaskContainer.RunningTask != null)
                {
                    // A busy property yields BusyErrorTask, which lets callers tell a busy
                    // property apart from the undefined-error cases below.
                    return PseudoTaskConstants.BusyErrorTask;
                }

                // In debug builds Debug.Assert(false) stops here; in release builds the request
                // ends with the undefined-error pseudo task and no command is sent.
                if (this.IsEnabled == false)
                {
                    Debug.Assert(false);

                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // A value that fails ValueIsAvailable is handled the same way as a disabled
                // property: assert in debug, undefined-error task in release.
                if (this.ValueIsAvailable(value) == false)
                {
                    Debug.Assert(false);

                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // 変更処理のタスク
                var task = this.CreateChangeTask(value);
                // The container receives a factory that starts the task asynchronously and returns
                // it; if the container reports false, the caller gets the undefined-error pseudo
                // task instead of the task built above.
                if (this.TaskContainer.ExecuteTask(() =>
                {
                    (task as IAsyncExecutableTask).ExecuteAsync();

                    return task;
                }) == false)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                return task;
            }
        }

        #endregion
        #endregion

        #region IDevicePropertySettingLoader<TValue>
        /// <summary>
        /// Loading holds the same instance lock that ChangeValue takes, so a load and a change
        /// never run their entry steps at the same time.
        /// </summary>
        public ITask<ITaskResult> Load(RXSettingLock value, object additionalInfo)
        {
            lock (this)
            {
                return this.SettingLoader_Load(value, additionalInfo, false);
            }
        }
        #endregion

        /// <summary>
        /// The status and command objects are copied into locals, so the closures below use these
        /// same objects whenever the task later runs them.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTask(RXSettingLock value)
        {
            var receiverStatus = this.ReceiverStatus;
            var receiverCommand = this.ReceiverCommand;

            // The running mode is read only once, here, so a mode switch after the task is built
            // does not change which kind of task runs.
            switch (this.DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    // The local status is written only after RX_SETTING_LOCK succeeds, so a failed
                    // command leaves the simulated lock state unchanged.
                    return new SimpleOfflineChangeDevicePropertyTask(
                            RXPropertyIDs.RXSettingLock,
                            () =>
                            {
                                // ローカルのコマンドを送信

                                // ローカルのコマンドを送信し、成功したかどうかを返す
                                bool success = receiverCommand.RX_SETTING_LOCK(value);
                                if (success == false)
                                {
                                    return false;
                                }

                                // 成功した場合は、ローカルのステータスを更新する
                                receiverStatus.CommonStatus.RXSettingLock = value;

                                // 成功を返す
                                return true;
                            }
                        );
                case RunningMode.Online:
                    // The first delegate sends the command. The second reports success only when
                    // the status reported by the device equals the requested value. The error bag
                    // is passed to the task.
                    return new SimpleOnlineChangeDevicePropertyTask(
                            RXPropertyIDs.RXSettingLock,
                            () =>
                            {
                                // 実機にコマンドを送信

                                // 実機にコマンドを送信し、成功したかどうかを返す
                                bool success = receiverCommand.RX_SETTING_LOCK(value);

                                return success;
                            },
                            () =>
                            {
                                // 実機から通知されたステータスを確認

                                // 実機から通知されたステータスを確認し、成功したかどうかを返す
                                bool success = (receiverStatus.CommonStatus.RXSettingLock == value);

                                return success;
                            },
                            this.GetErrorBag() as IErrorBagEditor
                        );
                default:
                    // Any mode other than Offline and Online throws here, and ChangeValue does not
                    // catch the exception, so it propagates out of the lock to the caller.
                    throw new InvalidOperationException("Invalid running mode");
            }
        }

        #region IPropertyEditorBase<TValue>の実装
        /// <summary>
        /// Offline is always enabled, Online is enabled only while the device reports Alive, and
        /// any other mode is disabled.
        /// </summary>
        protected override bool CheckEnabled()
        {
            switch (this.DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    {
                        // シミュレータなので無条件で有効
                        return true;
                    }
                case RunningMode.Online:
                    {
                        // 実機の場合は、デバイスが通信出来ているか
                        bool enabled = this.DeviceStatus.Alive;
                        return enabled;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        protected override bool CheckNoFunction()
        {
            // Every model except DWR_R03D reports no function, which leaves the list of choices empty.
            bool noFunction = (this.DeviceStatus.DeviceModel != DeviceModel.DWR_R03D);
            return noFunction;
        }

        /// <summary>
        /// CreateAvailableValues reads IsNoFunction, so invalidating model support must also
        /// invalidate the cached choice list. The base invalidation runs first.
        /// </summary>
        protected override void MakeIsNoFunctionDirtyWithoutLock()
        {
            base.MakeIsNoFunctionDirtyWithoutLock();

            this.MakeAvailableValuesDirtyWithoutLock();
        }
        #endregion

        #region SelectablePropertyBase<TValue>の実装
        /// <summary>
        /// Unlock is index 0 and Lock is index 1; AdjustCurrentValue returns one of these indexes.
        /// A model without the function gets an empty list.
        /// </summary>
        protected override List<RXSettingLock> CreateAvailableValues()
        {
            var values = new List<RXSettingLock>();

            if (this.IsNoFunction == true)
            {
                return values;
            }

            values.Add(RXSettingLock.Unlock);
            values.Add(RXSettingLock.Lock);

            return values;
        }

        /// <summary>
        /// NoFunction serves as this property's invalid value.
        /// </summary>
        protected override RXSettingLock InvalidValue()
        {
            return RXSettingLock.NoFunction;
        }

        /// <summary>
        /// The current value is read from DeviceStatus.CommonStatus.
        /// </summary>
        protected override bool ValueIsCurrentValue(RXSettingLock value)
        {
            return (value == this.DeviceStatus.CommonStatus.RXSettingLock);
        }

        protected override bool ValuesEqual(RXSettingLock value1, RXSettingLock value2)
        {
            return (value1 == value2);
        }

        /// <summary>
        /// Falls back to Unlock. With [Unlock, Lock], the search finds index 0, writes Unlock into
        /// the status and returns 0. With the empty list of a model without the function, it
        /// returns -1 and leaves the status untouched.
        /// </summary>
        protected override int AdjustCurrentValue(IReadOnlyList<RXSettingLock> availableValues)
        {
            // とりあえず unlock を探す
            int index = availableValues.FindIndex(value =>
            {
                return (value == RXSettingLock.Unlock);
            });

            if (index == -1)
            {
                // なかったら RXSetting を変更できない
                return -1;
            }

            // 見つかった値をケータイにセットする
            // だってケータイの値を見て SetValue するんだから
            this.DeviceStatus.CommonStatus.RXSettingLock = availableValues[index];

            return index;
        }
        #endregion

        #region オーバーライドメソッドの実装
        #region PropertyBase<RXSettingLock>のオーバーライドメソッドの実装
        /// <summary>
        /// Writes the value straight into ReceiverStatus.CommonStatus without sending any command,
        /// and always reports success.
        /// </summary>
        protected override CommonResult SetLocalValue(RXSettingLock value)
        {
            this.ReceiverStatus.CommonStatus.RXSettingLock = value;

            return CommonResult.Succeeded;
        }

        /// <summary>
        /// Sends RX_SETTING_LOCK and turns its boolean result into a CommonResult. This method does
        /// not write the local status.
        /// </summary>
        protected override CommonResult SendValueToRemove(RXSettingLock value)
        {
            return CommonResult.FromBool(this.ReceiverCommand.RX_SETTING_LOCK(value));
        }

        // デバイス状態の変化を検出するプロパティのリスト
        // このリストの中のものが変化すると Enabled の状態をリセットする
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            // Only these three device-status names are accepted, and each one is handled in
            // OnDeviceStatusPropertyChanged.
            if (propertyName == "RunningMode"
                || propertyName == "DeviceModel"
                || propertyName == "Alive")
            {
                return true;
            }

            return false;
        }

        // デバイス状態の変化によって再計算する必要がある Property 名を引数にして呼ばれる
        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            // RunningMode and Alive both feed CheckEnabled, so they only invalidate IsEnabled.
            // DeviceModel feeds CheckNoFunction, so it invalidates IsNoFunction instead.
            if (propertyName == "RunningMode")
            {
                this.MakeIsEnabledDirty();
            }
            else if (propertyName == "DeviceModel")
            {
                this.MakeIsNoFunctionDirty();
            }
            else if (propertyName == "Alive")
            {
                this.MakeIsEnabledDirty();
            }
        }
        #endregion

        #region ReceiverPropertyBase<RXSettingLock>のオーバーライドメソッドの実装
        // レシーバー共通ステータスの変化を検出するプロパティのリスト
        // このリストの中のものが変化すると Value の状態をリセットする
        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "RXSettingLock")
            {
                return true;
            }

            return false;
        }

        // レシーバー共通ステータスの変化によって再計算する必要がある Property 名を引数にして呼ばれる
        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "RXSettingLock")
            {
                // Marking Value dirty makes the value be recomputed after the RXSettingLock status
                // changes, whether a local write set it or the device reported it.
                this.MakeValueDirty();
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
