/*
 * Connects to a device by passing task creation to the factory supplied at construction, which
 * receives the current core device handle, the device status and an optional ConnectDeviceOption.
 * Execute starts the created task through a TaskContainer and returns it. Cleanup waits for any
 * running task, then unsubscribes from device status changes and cleans up the base. The enabled
 * state follows the base class's dirty flag: a change to RunningMode or Alive marks it dirty, and
 * CheckEnabled recomputes it as online and alive.
 */
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.ComponentModel;
using System.Reflection;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceOperations
{
    /// <summary>
    /// コネクトオペレーションクラスです。
    /// </summary>
    internal class ConnectOperation : DeviceFeatureBase, IStandardDeviceOperation
    {
        /// <summary>
        /// 接続したデバイスのハンドルを示す値を格納します。
        /// </summary>
        private uint coreDeviceHandle;

        /// <summary>
        /// ConnectOperation クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="deviceStatus">デバイスステータス</param>
        /// <param name="taskCreator">タスクの生成メソッド</param>
        public ConnectOperation(IDeviceStatus deviceStatus, Func<uint, IDeviceStatus, ConnectDeviceOption?, IAsyncExecutableTask<ITaskResult>> taskCreator)
            : this(deviceStatus, taskCreator, ServiceLocator.GetInstance<IEngine>(), ServiceLocator.GetInstance<IConfiguration>())
        {
        }

        /// <summary>
        /// ConnectOperation クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="deviceStatus">デバイスステータス</param>
        /// <param name="taskCreator">タスクの生成メソッド</param>
        /// <param name="engine">エンジン</param>
        /// <param name="configuration">コンフィグレーション</param>
        public ConnectOperation(IDeviceStatus deviceStatus, Func<uint, IDeviceStatus, ConnectDeviceOption?, IAsyncExecutableTask<ITaskResult>> taskCreator, IEngine engine, IConfiguration configuration)
            : base(configuration)
        {
            // Engine is checked first, so when several arguments are null the engine is the one
            // reported.
            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            if (deviceStatus == null)
            {
                throw new ArgumentNullException("deviceStatus");
            }

            if (taskCreator == null)
            {
                throw new ArgumentNullException("taskCreator");
            }

            this.Engine = engine;
            this.DeviceStatus = deviceStatus;
            this.TaskCreator = taskCreator;
            this.TaskContainer = new TaskContainer<ITask<ITaskResult>>();
            // The handle starts as the invalid-handle constant until a caller sets
            // CoreDeviceHandle; Execute passes whatever handle is current to the factory.
            this.coreDeviceHandle = CommonConstants.InvalidCoreDeviceHandle;

            // The subscription starts at construction and is removed only in Cleanup.
            PropertyChangedEventHelper.Observe(this.DeviceStatus, DeviceStatus_PropertyChanged);
        }

        /// <summary>
        /// クリーンアップを行います。
        /// </summary>
        public override void Cleanup()
        {
            // Waiting first keeps a connect in progress from running on after its status
            // subscription and base state are torn down.
            this.TaskContainer.WaitUntilRunningTaskDone();

            PropertyChangedEventHelper.Unobserve(this.DeviceStatus, DeviceStatus_PropertyChanged);

            base.Cleanup();
        }

        /// <summary>
        /// デバイスのハンドルを示す値を取得設定します。
        /// </summary>
        public uint CoreDeviceHandle
        {
            get
            {
                // Reads and writes use the instance lock that Execute holds while calling the
                // factory, so a concurrent set cannot fall between reading the handle and creating
                // the task.
                lock (this)
                {
                    return this.coreDeviceHandle;
                }
            }

            set
            {
                lock (this)
                {
                    this.coreDeviceHandle = value;
                }
            }
        }

        /// <summary>
        /// エンジン
        /// </summary>
        private IEngine Engine { get; set; }

        /// <summary>
        /// デバイスステータス
        /// </summary>
        private IDeviceStatus DeviceStatus { get; set; }

        /// <summary>
        /// タスクの生成メソッド
        /// </summary>
        private Func<uint, IDeviceStatus, ConnectDeviceOption?, IAsyncExecutableTask<ITaskResult>> TaskCreator { get; set; }

        /// <summary>
        /// オペレーション生成時に処理が実行されるタスクを排他制御するための
        /// TaskContainer を取得設定します。
        /// </summary>
        private TaskContainer<ITask<ITaskResult>> TaskContainer { get; set; }

        /// <summary>
        /// 使用可能かどうかを判定します。
        /// </summary>
        /// <returns>使用可能ならtrue</returns>
        protected override bool CheckEnabled()
        {
            // Online but not Alive gives false, and so does Alive in any other running mode.
            return this.DeviceStatus.RunningMode == RunningMode.Online && this.DeviceStatus.Alive;    
        }

        /// <summary>
        /// オペレーションで現在実行中のタスクを取得します。
        /// </summary>
        public ITask<ITaskResult> RunningTask
        {
            get 
            {
                return this.TaskContainer.RunningTask;
            }
        }

        /// <summary>
        /// オペレーションの実行を行います。
        /// </summary>
        /// <param name="arg">オペレーション実行に必要なパラメーターをまとめたクラス</param>
        /// <returns>オペレーション実行が返すタスク</returns>
        public ITask<ITaskResult> Execute(object arg)
        {
            // The as-cast to a nullable gives null for a null argument or for any object that is
            // not a boxed ConnectDeviceOption, so the factory then receives no option instead of
            // an exception being thrown.
            ConnectDeviceOption? option = arg as ConnectDeviceOption?;

            // Execute checks neither IsEnabled nor a running task itself. Creating the task under
            // the lock makes the handle and status passed to the factory a consistent pair.
            lock (this)
            {
                IAsyncExecutableTask<ITaskResult> task = this.TaskCreator(this.CoreDeviceHandle, this.DeviceStatus, option);

                this.TaskContainer.ExecuteTask(() =>
                {
                    // The task is started inside the container's delegate so the container can
                    // track it as the running task.
                    task.ExecuteAsync();
                    return task;
                });

                return task;
            }
        }
        #region イベントハンドラ

        /// <summary>
        /// DeviceStatus PropertyChangedのメソッド回りの処理
        /// <param name="propertyName">プロパティ名</param>
        /// </summary>
        private void OnDeviceStatusPropertyChanged(string propertyName)
        {
            // Every status property change arrives here, but only RunningMode and Alive mark the
            // enabled state dirty.
            switch (propertyName)
            {
                case "RunningMode":
                case "Alive":
                    // This only marks the state dirty; the base class decides when CheckEnabled
                    // runs again.
                    this.MakeIsEnabledDirty();
                break;
            }
        }

        /// <summary>
        /// DeviceStatus PropertyChangedのハンドラ
        /// <param name="sender">呼出し元</param>
        /// <param name="e">イベント引数</param>
        /// </summary>
        private void DeviceStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnDeviceStatusPropertyChanged(e.PropertyName);
        }
        #endregion
     
        #region ロガー
        /// <summary>
        /// ロガーオブジェクトを取得します。
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
