using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// デバイスプロパティの値変更処理（同期・非同期）を持つデバイスプロパティソースのベースクラス。
    /// </summary>
    /// <typeparam name="TDeviceProperty"></typeparam>
    public class StandardDevicePropertySourceBase<TDeviceProperty> : DevicePropertySourceBase<TDeviceProperty>
        where TDeviceProperty : IDeviceProperty
    {
        #region メンバ変数
        /// <summary>
        /// <see cref="DeviceProperty"/> の Value を書き換える非同期処理。
        /// </summary>
        private ITask<ITaskResult> valueChangerTask;

        #endregion //メンバ変数

        #region コンストラクタ
        /// <summary>
        /// 指定した <see cref="IDeviceProperty"/> を利用するソースを初期化する。
        /// </summary>
        /// <param name="deviceProperty">
        /// このソースで利用する <see cref="ModelInterfaces.IDeviceProperty"/>。
        /// </param>
        public StandardDevicePropertySourceBase( TDeviceProperty deviceProperty ) : base( deviceProperty )
        {
        }

        /// <summary>
        /// <see cref="IDevicePropertySource.DeviceProperty"/> を持たないインスタンスを
        /// 初期化する。これを利用する場合は、あらゆるプロパティの利用を避けなければならない。
        /// </summary>
        public StandardDevicePropertySourceBase()
        {
        }
        #endregion //コンストラクタ

        #region メソッド
        /// <summary>
        /// 全てのイベントの解除、全ての内部リソースを解放する。
        /// 利用している値変更処理を完了待ちの非同期処理もキャンセルする。
        /// </summary>
        public override void Cleanup()
        {
            // Setting null detaches the Finished handler, so a write that finishes after cleanup
            // refreshes nothing.
            ValueChangerTask = null;

            base.Cleanup();
        }

        /// <summary>
        /// <see cref="DeviceProperty"/> の変更を非同期で行うかどうかを取得する。
        /// </summary>
        protected bool SupportsAsyncEdit {
            get {
                return DeviceProperty is IDevicePropertyAsyncEditor;
            }
        }

        /// <summary>
        /// <see cref="DeviceProperty"/> の変更を完了を待つ非同期処理。
        /// </summary>
        protected ITask<ITaskResult> ValueChangerTask
        {
            get { return valueChangerTask; }
            set {
                // Replacing a pending task drops its handler; only the latest write's completion
                // is acted on.
                if( valueChangerTask != value ) {
                    if( valueChangerTask != null ) {
                        valueChangerTask.Finished -= ValueChangerTask_Finished;
                    }
                    valueChangerTask = value;
                    if( valueChangerTask != null ) {
                        valueChangerTask.Finished += ValueChangerTask_Finished;
                    }
                }
            }
        }

        /// <summary>
        /// <see cref="IDeviceProperty{TValue}"/> の <see cref="IDeviceProperty{TValue}.Value"/> の
        /// 値変更処理を行う。
        /// </summary>
        /// <typeparam name="TValue">
        /// <see cref="IDeviceProperty{TValue}"/> の型情報。
        /// </typeparam>
        /// <param name="value">
        /// 新しい値。
        /// </param>
        /// <remarks>
        /// 既定の編集モードでは、このインスタンスの初期化時に <see cref="IDevicePropertyAsyncEditor"/>
        /// の実装を含まないオブジェクトを渡した場合は、常に同期の値変更処理を行い、
        /// 含んだオブジェクトを渡した場合は、非同期の値変更処理を行う。
        /// </remarks>
        protected virtual void ChangeValue<TValue>( TValue value )
        {
            switch( EditMode ) {
                case DevicePropertySourceEditMode.Sync:
                    // If the property has no editor for this value type, nothing is written and no
                    // refresh follows.
                    if( DeviceProperty is IDevicePropertyEditor<TValue> editor ) {
                        editor.SetValue( value );
                        OnChangeValueSync();
                    }
                    break;

                case DevicePropertySourceEditMode.Async:
                    // A null task means no async editor for this type or no write started; the
                    // hook is skipped then.
                    if( ChangeValueAsync( value ) != null ) {
                        OnChangeValueAsync();
                    }
                    break;

                case DevicePropertySourceEditMode.Default:
                    // Default mode picks async whenever the property implements the async editor
                    // interface at all.
                    if( SupportsAsyncEdit ) {
                        if( ChangeValueAsync( value ) != null ) {
                            OnChangeValueAsync();
                        }
                    }
                    else {
                        if( DeviceProperty is IDevicePropertyEditor<TValue> editor2 ) {
                            editor2.SetValue( value );
                            OnChangeValueSync();
                        }
                    }
                    break;
            }
         }

        /// <summary>
        /// <see cref="IDevicePropertyAsyncEditor{TValue}"/> の <see cref="IDevicePropertyAsyncEditor{TValue}.ChangeValue( TValue, object )"/>
        /// を呼んで、非同期の値変更処理を行う。
        /// </summary>
        /// <typeparam name="TValue">
        /// <see cref="IDeviceProperty{T}"/> の型情報と同じ型。
        /// </typeparam>
        /// <param name="value">
        /// 新しい値。
        /// </param>
        /// <returns>
        /// 作られた非同期処理。
        /// </returns>
        /// <remarks>
        /// このメソッドで値変更待ちが行われると、
        /// <see cref="ValueChangerTask"/> は、この処理を返し、
        /// 値変更処理の待ちはそれが完了するまで続く。
        /// </remarks>
        protected virtual ITask<ITaskResult> ChangeValueAsync<TValue>( TValue value )
        {
            var task = ( DeviceProperty as IDevicePropertyAsyncEditor<TValue> )?.ChangeValue( value, null );
            if( task != null ) {
                TrackValueChangerTask( task );
            }
            return task;
        }

        /// <summary>
        /// A running task is tracked for completion; a task that has already finished is not
        /// tracked, and its completion handling runs at once.
        /// </summary>
        protected void TrackValueChangerTask( ITask<ITaskResult> task )
        {
            if( task.IsRunning ) {
                ValueChangerTask = task;
            }
            else {
                ValueChangerTask = null;
                ValueChangerTask_Finished( task );
            }
        }

        /// <summary>
        /// <see cref="ChangeValue{TValue}"/> によって同期でデバイスプロパティの値が変更された直後に呼ばれる処理。
        /// </summary>
        protected virtual void OnChangeValueSync()
        {
        }

        /// <summary>
        /// <see cref="ChangeValueAsync{TValue}"/> によって非同期の値変更処理が開始された直後に呼ばれる処理。
        /// <para>非同期の値変更処理が完了した後の処理は、<see cref="ValueChangerTask_Finished(ITask)"/></para>
        /// <para>で行う。</para>
        /// </summary>
        protected virtual void OnChangeValueAsync()
        {
        }

        #endregion //メソッド

        #region イベントハンドラ
        /// <summary>
        /// 値変更処理を完了を待つ非同期処理が終わったときの処理。
        /// </summary>
        /// <param name="sender"><see cref="valueChangerTask"/> であると想定している。</param>
        /// <param name="e">使用しない。</param>
        private void ValueChangerTask_Finished( object sender, System.EventArgs e )
        {
            // Completion can arrive on any thread; the check runs on the UI thread so it sees the
            // current task.
            DispatcherHelper.CheckBeginInvokeOnUI( () => {
                // A task that was replaced or cleared is ignored, so a stale completion cannot
                // overwrite a newer display.
                if( sender != ValueChangerTask ) {
                    return;
                }
                // Cleared before the override runs, so a new write started from there is tracked
                // separately.
                ValueChangerTask = null;
                ValueChangerTask_Finished( sender as ITask<ITaskResult> );
            } );
        }

        /// <summary>
        /// 値変更処理を完了を待つ非同期処理が終わったときの処理。
        /// 派生クラスでオーバーライドする。
        /// </summary>
        /// <param name="task">終了した非同期処理。</param>
        protected virtual void ValueChangerTask_Finished( ITask<ITaskResult> task )
        {
        }
        #endregion //イベントハンドラ
    }
}
