/*
 * Runs identification for one battery charger slot. Execute starts a background task that sends
 * IDENTIFICATION for the slot given at construction, and IsEnabled tracks whether the charger
 * status is online and alive. Initialize must be called to compute the first enabled state and to
 * subscribe to status changes, and Cleanup removes that subscription. Until Initialize runs,
 * IsEnabled stays false and Execute returns an error task. A TaskContainer keeps identifications
 * one at a time, and the instance lock guards both the enabled flag and the check-and-start
 * sequence in Execute.
 */
using GalaSoft.MvvmLight;
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;
using System.ComponentModel;
using System.Reflection;

namespace Sony.WirelessStudio.Models.DeviceOperations
{
    /// <summary>
    /// 充電器の BC 識別を行うためのデバイスオペレーションのクラスです。
    /// </summary>
    internal class BCIdentificationOperation : ObservableObject, IStandardDeviceOperation
    {
        /// <summary>
        /// 使用可否を示す値を設定します。
        /// </summary>
        private bool isEnabled;

        /// <summary>
        /// BCIdentificationOperation クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="command">充電器の動作に関連するコマンド</param>
        /// <param name="status">充電器のステータス</param>
        /// <param name="slotIndex">Battery Charger Slot index</param>
        public BCIdentificationOperation(IBatteryChargerCommand command, IBatteryChargerStatus status, int slotIndex)
        {
            // Both dependencies are checked here because Execute and CheckEnabled use them without
            // further null checks; slotIndex is stored as given with no range check.
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (status == null)
            {
                throw new ArgumentNullException("status");
            }

            this.Command = command;
            this.Status = status;
            this.SlotIndex = slotIndex;
            this.TaskContainer = new TaskContainer<ITask<ITaskResult>>();
        }

        /// <summary>
        /// 充電器の動作に関連するコマンドを取得設定します。
        /// </summary>
        private IBatteryChargerCommand Command { get; set; }

        /// <summary>
        /// 充電器のステータスを取得設定します。
        /// </summary>
        private IBatteryChargerStatus Status { get; set; }

        /// <summary>
        /// Battery Charger Slot index
        /// </summary>
        private int SlotIndex { get; set; }

        /// <summary>
        /// オペレーション生成時に処理が実行されるタスクを排他制御するための
        /// TaskContainer を取得設定します。
        /// </summary>
        private TaskContainer<ITask<ITaskResult>> TaskContainer { get; set; }

        /// <summary>
        /// IStandardDeviceOperation のメンバを初期化します。
        /// </summary>
        public void Initialize()
        {
            // The enabled state is computed before subscribing, so the flag is correct even if
            // RunningMode and Alive never change afterwards.
            this.UpdateEnabled();

            // From here on, changes to RunningMode or Alive recompute IsEnabled; Cleanup must be
            // called to remove this subscription.
            PropertyChangedEventHelper.Observe(this.Status, this.BatteryChargerStatus_PropertyChanged);
        }

        /// <summary>
        /// IStandardDeviceOperation のメンバをクリーンアップします。
        /// </summary>
        public void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(this.Status, this.BatteryChargerStatus_PropertyChanged);
        }

        /// <summary>
        /// 使用可否を示す値を取得設定します。
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // This is the same instance lock that Execute holds, so a reader on another thread
                // blocks until Execute has finished its checks.
                lock (this)
                {
                    return this.isEnabled;
                }
            }

            private set
            {
                // The change is detected inside the lock but the notification is raised after the
                // lock is released, so handlers do not run while it is held; an unchanged value
                // raises nothing.
                bool raisePropertyChanged = false;
                lock (this)
                {
                    if (this.isEnabled != value)
                    {
                        this.isEnabled = value;
                        raisePropertyChanged = true;
                    }
                }

                if (raisePropertyChanged)
                {
                    this.RaisePropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// IdeleOperation であることを示す値を取得します。
        /// </summary>
        /// <remarks>
        /// このオペレーションではそのような状態はないため、falseを返します。
        /// </remarks>
        public bool IsNoFunction
        {
            get
            {
                return false;
            }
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
        /// 排他的に他のオペレーションも実行されないオペレーションで
        /// 実行中でないかぎり、オペレーションの実行を行います。
        /// </summary>
        /// <param name="arg">オペレーション実行に必要なパラメーターをまとめたクラス</param>
        /// <returns>オペレーション実行が返すタスク</returns>
        public ITask<ITaskResult> Execute(object arg)
        {
            // Waits outside the instance lock until the previous identification finishes; a
            // caller that another one beats to the lock after the wait gets the busy task below.
            this.TaskContainer.WaitUntilRunningTaskDone();

            lock (this)
            {
                // Reading IsEnabled takes the same lock again, which a monitor allows on the
                // thread that already holds it.
                if (!this.IsEnabled)
                {
                    Log.Error("Disabled");
                    // Refusals come back as ready-made pseudo tasks rather than exceptions, so
                    // callers always get a task to wait on.
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }

                if (this.TaskContainer.RunningTask != null)
                {
                    Log.Error("Busy");
                    return PseudoTaskConstants.BusyErrorTask;
                }

                // Command and slot are copied to locals so the background delegate captures these
                // values rather than the instance.
                IBatteryChargerCommand command = this.Command;
                int slotIndex = this.SlotIndex;
                var task = new SimpleTask<ITaskResult>(() =>
                {
                    // The second argument is always true here. A false return is turned into a
                    // connection error result; otherwise the task completes.
                    if (!command.IDENTIFICATION(slotIndex, true))
                    {
                        Log.Warn("IDENTIFICATION: {0}");
                        return TaskResultUtility.Create(CommonError.Code.ConnectionError);
                    }

                    return TaskResultConstants.Complete;
                });

                // Registering through the container is what lets RunningTask and the busy check
                // above see this task while it runs; it is started inside the registering
                // delegate.
                this.TaskContainer.ExecuteTask(() =>
                {
                    task.ExecuteAsync();
                    return task;
                });

                return task;
            }
        }
        #region 使用可否

        /// <summary>
        /// 使用可否を更新します。
        /// </summary>
        private void UpdateEnabled()
        {
            this.IsEnabled = this.CheckEnabled();
        }

        /// <summary>
        /// 使用可能かどうかを判定します。
        /// </summary>
        /// <returns>使用可能ならtrue</returns>
        private bool CheckEnabled()
        {
            // Both conditions must hold: an Online charger that is not Alive is disabled, and so
            // is an Alive charger in any other running mode.
            if (this.Status.RunningMode != RunningMode.Online)
            {
                return false;
            }

            if (!this.Status.Alive)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Status のHandler
        /// RunningMode・Alive がdirty状態になったら、
        /// 使用可否を更新します。
        /// </summary>
        /// <param name="sender">呼出し元</param>
        /// <param name="e">イベント引数</param>
        private void BatteryChargerStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names are ignored, so only RunningMode and Alive trigger a recompute.
            switch (e.PropertyName)
            {
                case "RunningMode":
                case "Alive":
                    this.UpdateEnabled();
                    break;
            }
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
