/*
 * Holds a device property's current value, reading it from an IDevicePropertyValueSource and
 * comparing values through an IDevicePropertyValueTrait. ChangeValue sets the new value locally at
 * once, then runs a change task from CreateChangeTask in an abortable task container. While a
 * change task is registered, refreshes from the source are skipped, and when the container
 * releases the task the value is read again. Subclasses supply the change task, may restrict
 * accepted values through ValueIsAvailable, and can hook OnValueChanging and OnValueChanged.
 * SettingLoader_Load is a separate path: after busy, availability, enabled and equality checks it
 * either sends the value straight to the source or runs a transmitter load task.
 */
using GalaSoft.MvvmLight;
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceProperties.Ex;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Reflection;
using System.Windows;

namespace Sony.WirelessStudio.Models.DeviceProperties.Utilities.Ex
{
    /// <summary>
    /// デバイスプロパティの標準基底ユーティリティクラスです。
    /// </summary>
    /// <typeparam name="TValue">値の型</typeparam>
    internal abstract class StandardDevicePropertyBase<TValue> : DevicePropertyBase, IDeviceProperty<TValue>
    {
        /// <summary>
        /// 初期化処理を行います。
        /// </summary>
        protected override void InternalInitialize()
        {
            // Base initialization runs first.
            base.InternalInitialize();

            // The value is then read once from the source before the release handler is attached,
            // so the first refresh after a change task finds a value already in place.
            InitializeValue();

            // ChnageTaskContainer.RunningTaskReleased イベントハンドラの登録
            WeakEventManager<ITaskContainer, EventArgs>.AddHandler(ChangeTaskContainer, "RunningTaskReleased", ChangeTaskContainer_RunningTaskReleased);
        }

        /// <summary>
        /// クリーンアップを行います。
        /// </summary>
        public override void Cleanup()
        {
            // ChnageTaskContainer.RunningTaskReleased イベントハンドラの登録解除
            WeakEventManager<ITaskContainer, EventArgs>.RemoveHandler(ChangeTaskContainer, "RunningTaskReleased", this.ChangeTaskContainer_RunningTaskReleased);

            base.Cleanup();
        }

        /// <summary>
        /// プロパティID、値取得オブジェクトで StandardDevicePropertyBase クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="propertyID">デバイスプロパティのID</param>
        /// <param name="valueSource">値取得オブジェクト</param>
        /// <param name="valueTrait">値特性オブジェクト</param>
        internal StandardDevicePropertyBase(string propertyID, IDevicePropertyValueSource<TValue> valueSource, IDevicePropertyValueTrait<TValue> valueTrait)
            : base(propertyID)
        {
            // Both are required because value reads, equality checks and change tasks all go
            // through them without null checks.
            if (valueSource == null)
            {
                throw new ArgumentNullException("valueSource");
            }

            if (valueTrait == null)
            {
                throw new ArgumentNullException("valueTrait");
            }

            this.ValueSource = valueSource;
            this.ValueTrait = valueTrait;
            // Each property instance owns its own change container.
            this.ChangeTaskContainer = new AbortableTaskContainer<IAbortableTask<ITaskResult>>();
        }

        /// <summary>
        /// プロパティID、値取得オブジェクトで StandardDevicePropertyBase クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="propertyID">デバイスプロパティのID</param>
        /// <param name="valueSource">値取得オブジェクト</param>
        internal StandardDevicePropertyBase(string propertyID, IDevicePropertyValueSource<TValue> valueSource)
            : this(propertyID, valueSource, DevicePropertyValueTrait<TValue>.Default) 
        {
        }

        /// <summary>
        /// 値取得オブジェクトを取得します。
        /// </summary>
        protected IDevicePropertyValueSource<TValue> ValueSource { get; private set; }

        /// <summary>
        /// 値特性オブジェクトを取得します。
        /// </summary>
        protected IDevicePropertyValueTrait<TValue> ValueTrait { get; private set; }

        /// <summary>
        /// 値変更タスクコンテナーを取得します。
        /// </summary>
        private AbortableTaskContainer<IAbortableTask<ITaskResult>> ChangeTaskContainer { get; set; }


        #region 値

        /// <summary>
        /// 現在値を格納します。
        /// </summary>
        private TValue _value;

        /// <summary>
        /// 現在値を取得します。
        /// </summary>
        public TValue Value
        {
            get
            {
                lock (this)
                {
                    return this._value;
                }
            }
            protected set
            {
                // Assigning a value that ValueTrait finds equal does nothing: no hook runs and the
                // property is not marked dirty.
                if (!this.ValueTrait.Equals(this._value, value))
                {
                    // Order matters: OnValueChanging runs while the old value is still in the
                    // field and gets the new one as its argument, and OnValueChanged runs after
                    // the field and the dirty mark are updated.
                    OnValueChanging(value);
                    this._value = value;
                    MakePropertyDirty("Value");
                    OnValueChanged();
                }
            }
        }

        /// <summary>
        /// 値を初期化します。
        /// </summary>
        private void InitializeValue()
        {
            // The field is written directly, bypassing the setter, so the initial read sets no
            // dirty mark and calls neither hook.
            this._value = GetValue();
        }

        /// <summary>
        /// 値を更新します。
        /// </summary>
        protected void UpdateValue()
        {
            // The refresh is skipped while a change task is registered so the value set by
            // ChangeValue is kept; once the container releases the task, the RunningTaskReleased
            // handler calls this again.
            if (this.ChangeTaskContainer.RunningTask != null)
            {
                return;
            }

            this.Value = GetValue();
        }

        /// <summary>
        /// 値を（必要なら）更新します。
        /// </summary>
        protected void UpdateValueIfNecessary()
        {
            // Reads from the source only when Value is not already marked changed, so a value set
            // earlier is not overwritten by a reread.
            if (!PropertyIsChanged("Value"))
            {
                UpdateValue();
            }
        }

        /// <summary>
        /// 値を取得します。
        /// </summary>
        /// <returns>値</returns>
        protected virtual TValue GetValue()
        {
            // InitializeValue and UpdateValue both read through this method, so an override
            // changes what both of them see.
            return this.ValueSource.GetValue();
        }

        /// <summary>
        /// 値が変更される直前に行う処理を定義します。
        /// </summary>
        /// <param name="newValue">新しい値</param>
        protected virtual void OnValueChanging(TValue newValue)
        {
        }

        /// <summary>
        /// 値が変更された直後に行う処理を定義します。
        /// </summary>
        protected virtual void OnValueChanged()
        {
        }

        /// <summary>
        /// 値が有効かどうかを取得します。
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>true:有効、false:無効</returns>
        protected virtual bool ValueIsAvailable(TValue value)
        {
            // The default accepts every value; the selectable subclass narrows it to its available
            // values.
            return true;
        }

        /// <summary>
        /// 値変更タスクを取得します。
        /// </summary>
        public override ITask<ITaskResult> ValueChanger
        {
            get
            {
                // Null when no change task is registered.
                return this.ChangeTaskContainer.RunningTask;
            }
        }

        /// <summary>
        /// 値を変更します。
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="additionalInfo">追加情報</param>
        /// <returns>値の変更</returns>
        public ITask<ITaskResult> ChangeValue(TValue value, object additionalInfo)
        {
            ITask<ITaskResult> resultTask = null;

            // All checks and the start of the change run inside UpdateAndRaiseAllProperties, which
            // handles the notifications caused by assigning Value below.
            this.UpdateAndRaiseAllProperties(
                () =>
                {
                    // A disabled property records an undefined error in the error bag, when one
                    // exists, and returns an error pseudo task without touching the value.
                    if (!this.IsEnabled)
                    {
                        var errorBag = this.GetErrorBag();
                        if (errorBag != null)
                        {
                            errorBag.AddError(ErrorUtility.CreateUndefinedError());
                        }

                        resultTask = PseudoTaskConstants.UndefinedErrorTask;
                        return;
                    }

                    // Checks run in this order: disabled, equal, unavailable, busy. So an equal
                    // value completes at once even while another change task is running.
                    if (this.ValueTrait.Equals(this.Value, value))
                    {
                        resultTask = PseudoTaskConstants.CompleteTask;
                        return;
                    }

                    if (!this.ValueIsAvailable(value))
                    {
                        resultTask = PseudoTaskConstants.UndefinedErrorTask;
                        return;
                    }

                    // SupportsInterruptibleAsyncEdit is a get-only auto property with no
                    // initializer, so it is false unless a subclass overrides it. Only when it is
                    // true is a running change task aborted for the new one instead of returning
                    // busy.
                    if (!this.SupportsInterruptibleAsyncEdit && this.ChangeTaskContainer.RunningTask != null)
                    {
                        // 前回の変更タスクが実行中なら、実行を開始しない
                        resultTask = PseudoTaskConstants.BusyErrorTask;
                        return;
                    }

                    // The value is set locally before the change task starts, so readers see the
                    // requested value at once.
                    this.Value = value;

                    IChangeDevicePropertyTask task = null;
                    // The factory delegate runs only if the container accepts the new task. The
                    // task variable is assigned inside that delegate, so it is used only after a
                    // true return.
                    if (!this.ChangeTaskContainer.AbortRunningTaskAndExecuteNewTask(() =>
                    {
                        task = this.CreateChangeTask(value);
                        task.ExecuteAsync();
                        return task;
                    }))
                    {
                        // 前回の変更タスクが中断できなかった場合や、オペレーションがタイムアウトした場合
                        resultTask = PseudoTaskConstants.UndefinedErrorTask;
                        return;
                    }

                    resultTask = task;
                });

            return resultTask;
        }

        /// <summary>
        /// 値を同期版で変更します。(IDevicePropertyの実装に必要です)
        /// </summary>
        /// <param name="value">値</param>
        public void SetValue(TValue value)
        {
            // Blocks the calling thread until the returned task, real or pseudo, is done;
            // additionalInfo is passed as null.
            this.ChangeValue(value, null).WaitUntilDone();
        }

        /// <summary>
        /// 値変更用のタスクを生成するメソッドです。
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>値変更用のタスクを返します。</returns>
        protected virtual IChangeDevicePropertyTask CreateChangeTask(TValue value)
        {
            // Subclasses that can change the value must override this; otherwise the call from
            // ChangeValue's container delegate throws NotSupportedException once all the checks
            // have passed.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 中断可能な非同期編集をサポートしているかどうかを取得します。
        /// </summary>
        protected virtual bool SupportsInterruptibleAsyncEdit { get; }

        /// <summary>
        /// ChangeTaskContainer.RunningTaskReleased のハンドラです。
        /// </summary>
        /// <param name="sender">呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void ChangeTaskContainer_RunningTaskReleased(object sender, EventArgs e)
        {
            // When a change task is released, the value is read again from the source through the
            // same notification helper that ChangeValue uses.
            this.UpdateAndRaiseAllProperties(() =>
            {
                this.UpdateValue();
            });
        }
        #endregion
      
        #region Log
        /// <summary>
        /// ロガーオブジェクトを取得します。
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        /// <summary>
        /// Checks run in this order: busy, unavailable, disabled, then equality unless
        /// compareWithCurrentValue is false. Loading the current value with compareWithCurrentValue
        /// true completes at once without sending anything; with false it is sent anyway. Each
        /// refusal is logged with the PropertyID. Value itself is not set here, and the busy check
        /// looks at TaskContainer, not ChangeTaskContainer.
        /// </summary>
        protected virtual ITask<ITaskResult> SettingLoader_Load(TValue value, object additionalInfo,bool forTransmitter = false, bool compareWithCurrentValue = true)
        {
            lock (this)
            {
                if (this.TaskContainer.RunningTask != null)
                {
                    Log.ErrorFormat("Busy : ID=[{0}]", PropertyID);
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!this.ValueIsAvailable(value))
                {
                    Log.ErrorFormat("Value is not available : ID=[{0}]", PropertyID);
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (!this.IsEnabled)
                {
                    Log.ErrorFormat("Disabled : ID=[{0}]", PropertyID);
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (compareWithCurrentValue)
                {
                    if (this.ValueTrait.Equals(this.Value, value))
                    {
                        Log.InfoFormat("Values equal : ID=[{0}]", PropertyID);
                        return PseudoTaskConstants.CompleteTask;
                    }
                }

                // forTransmitter chooses between a direct synchronous send and a transmitter load
                // task that is checked by reading the value back.
                if (forTransmitter)
                {
                    return CreateLoadTransmitterSettingTask(value, additionalInfo);
                }
                else
                {
                    return CreateLoadStandardSettingTask(value, additionalInfo);
                }
            }
            
        }

        protected virtual ITask<ITaskResult> CreateLoadStandardSettingTask(TValue value, object additionalInfo)
        {
            // Sends synchronously and returns an already finished pseudo task: connection error on
            // failure, complete otherwise.
            if (this.ValueSource.SendValueToRemove(value).IsFailure())
            {
                Log.ErrorFormat("Connection error : ID=[{0}]", PropertyID);
                return PseudoTaskConstants.ConnectionErrorTask;
            }

            return PseudoTaskConstants.CompleteTask;
        }

        protected ITask<ITaskResult> CreateLoadTransmitterSettingTask(TValue value, object additionalInfo)
        {
            // The first delegate sends the value. The second reads it back from the source and
            // compares it using ValueTrait.
            var task = new StandardLoadTransmitterPropertyTask(
                PropertyID,
                () =>
                {
                    return this.ValueSource.SendValueToRemove(value).IsSuccess();
                },
                () =>
                {
                    return this.ValueTrait.Equals(this.ValueSource.GetValue(), value);
                });

            // ロード用タスクはここで設定
            if (!this.TaskContainer.ExecuteTask(() =>
            {
                // The task is started inside the container delegate so the container holds it as
                // the running task that the busy check in SettingLoader_Load looks at.
                task.ExecuteAsync();
                return task;
            }))
            {
                // 設定用のタスクの実行に失敗した場合
                return PseudoTaskConstants.UndefinedErrorTask;
            }

            return task;
        }
    }
}
