/*
 * Exposes the receiver's output-swap setting as a selectable property with two choices, Normal and
 * Swap. SetValue and ChangeValue check under a lock that no task is running, that the property is
 * enabled and that the value is allowed, then build a change task for the current running mode and
 * start it through the shared task container. Offline, the task sends the command and writes the
 * value into the local receiver status itself. Online, it sends the command and then checks the
 * status the device has reported. The remaining overrides supply enablement, model support and the
 * choice list, and mark those results dirty when RunningMode, DeviceModel, Alive or OutputSwap
 * change.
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
    internal class OutputSwapProperty : SelectableReceiverPropertyBase<OutputSwap>, IDevicePropertyEditor<OutputSwap>, IDevicePropertyAsyncEditor<OutputSwap>
    {
        #region コンストラクタ
        // コンストラクタ
        public OutputSwapProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus)
            : base(configuration, receiverCommand, receiverStatus)
        {
        }
        #endregion

        #region IPropertyEditor<TValue>の実装
        #region IDevicePropertyEditor<TValue>の実装
        /// <summary>
        /// Blocks on WaitUntilDone until the change task has finished and discards its result, so a
        /// caller that needs to know whether the change succeeded must use ChangeValue instead.
        /// </summary>
        public void SetValue(OutputSwap value)
        {
            // ChangeValue returns null when another task is running, so there is nothing to wait
            // for in that case.
            var task = this.ChangeValue(value, null);
            if (task == null)
            {
                return;
            }

            task.WaitUntilDone();

            return;
        }

        public ITask<ITaskResult> ChangeValue(OutputSwap value, object param)
        {
            // Locking on the instance makes the busy check and the task start one step, so two
            // callers cannot both see no running task and each start a change.
            lock (this)
            {
                // A busy property yields null, not an error task, so every caller of ChangeValue
                // must check for null before waiting, as SetValue does.
                if (this.TaskContainer.RunningTask != null)
                {
                    return null;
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

        /// <summary>
        /// The status and command objects are copied into locals, so the closures below use these
        /// same objects whenever the task later runs them.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTask(OutputSwap value)
        {
            var receiverStatus = this.ReceiverStatus;
            var receiverCommand = this.ReceiverCommand;

            // The running mode is read only once, here, so a mode switch after the task is built
            // does not change which kind of task runs.
            switch (this.DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    // The local status is written only after OUTPUT_SWAP succeeds, so a failed
                    // command leaves the simulated state unchanged.
                    return new SimpleOfflineChangeDevicePropertyTask(
                            RXPropertyIDs.OutputSwap,
                            () =>
                            {
                                // ローカルのコマンドを送信

                                // ローカルのコマンドを送信し、成功したかどうかを返す
                                bool success = receiverCommand.OUTPUT_SWAP(value);
                                if (success == false)
                                {
                                    return false;
                                }

                                // 成功した場合は、ローカルのステータスを更新する
                                receiverStatus.CommonStatus.OutputSwap = value;

                                // 成功を返す
                                return true;
                            }
                        );
                case RunningMode.Online:
                    // The first delegate sends the command. The second reports success only when
                    // the status reported by the device equals the requested value. The error bag
                    // is passed to the task.
                    return new SimpleOnlineChangeDevicePropertyTask(
                            RXPropertyIDs.OutputSwap,
                            () =>
                            {
                                // 実機にコマンドを送信

                                // 実機にコマンドを送信し、成功したかどうかを返す
                                bool success = receiverCommand.OUTPUT_SWAP(value);

                                return success;
                            },
                            () =>
                            {
                                // 実機から通知されたステータスを確認

                                // 実機から通知されたステータスを確認し、成功したかどうかを返す
                                bool success = (receiverStatus.CommonStatus.OutputSwap == value);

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

        #endregion
        #endregion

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
            // Every model except DWR_R03D is treated as having no such function.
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
        /// Normal is index 0 and Swap is index 1; AdjustCurrentValue returns one of these indexes.
        /// A model without the function gets an empty list.
        /// </summary>
        protected override List<OutputSwap> CreateAvailableValues()
        {
            var values = new List<OutputSwap>();

            if (this.IsNoFunction == true)
            {
                return values;
            }

            values.Add(OutputSwap.Normal);
            values.Add(OutputSwap.Swap);

            return values;
        }

        /// <summary>
        /// Unknown serves as this property's invalid value.
        /// </summary>
        protected override OutputSwap InvalidValue()
        {
            return OutputSwap.Unknown;
        }

        /// <summary>
        /// The current value is read from DeviceStatus.CommonStatus.
        /// </summary>
        protected override bool ValueIsCurrentValue(OutputSwap value)
        {
            return (value == this.DeviceStatus.CommonStatus.OutputSwap);
        }

        protected override bool ValuesEqual(OutputSwap value1, OutputSwap value2)
        {
            return (value1 == value2);
        }

        /// <summary>
        /// Falls back to Normal. With [Normal, Swap], the search finds index 0, writes Normal into
        /// the status and returns 0. With the empty list of a model without the function, it
        /// returns -1 and leaves the status untouched.
        /// </summary>
        protected override int AdjustCurrentValue(IReadOnlyList<OutputSwap> availableValues)
        {
            // とりあえず Normal を探す
            int index = availableValues.FindIndex(value =>
            {
                return (value == OutputSwap.Normal);
            });

            if (index == -1)
            {
                // なかったら OutputSwap を変更できない
                return -1;
            }

            // 見つかった値をケータイにセットする
            // だってケータイの値を見て SetValue するんだから
            this.DeviceStatus.CommonStatus.OutputSwap = availableValues[index];

            return index;
        }
        #endregion

        #region オーバーライドメソッドの実装
        #region PropertyBase<OutputSwap>のオーバーライドメソッドの実装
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

        #region ReceiverPropertyBase<OutputSwap>のオーバーライドメソッドの実装
        // レシーバー共通ステータスの変化を検出するプロパティのリスト
        // このリストの中のものが変化すると Value の状態をリセットする
        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "OutputSwap")
            {
                return true;
            }

            return false;
        }

        // レシーバー共通ステータスの変化によって再計算する必要がある Property 名を引数にして呼ばれる
        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "OutputSwap")
            {
                // Marking Value dirty makes the value be recomputed after the OutputSwap status
                // changes, whether the offline task wrote it or the device reported it.
                this.MakeValueDirty();
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
