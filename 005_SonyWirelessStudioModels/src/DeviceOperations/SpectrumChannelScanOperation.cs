/*
 * Starts spectrum channel scans. Each SpectrumChannelScanTask is built from the receiver command
 * and status held by the base class plus the band and group-and-channel properties supplied at
 * construction. Execute waits for any previous scan, then under the instance lock creates and
 * starts the new task through a TaskContainer and returns it. Cleanup waits for a running scan
 * before cleaning up the base. A scan still registered after the wait causes an
 * InvalidOperationException rather than a busy task.
 */
using log4net;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;

namespace Sony.WirelessStudio.Models.DeviceOperations
{
    /// <summary>
    /// スペクトラムチャンネルスキャンオペレーションのクラスです。
    /// </summary>
    internal class SpectrumChannelScanOperation : ChannelScanOperationBase, ISpectrumChannelScanOperation
    {
        /// <summary>
        /// SpectrumChannelScanOperation クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="receiverCommand">レシーバーのコマンド</param>
        /// <param name="receiverStatus">レシーバーのステータス</param>
        /// <param name="receiverChannelStatus">レシーバーのチャンネルステータス</param>
        /// <param name="bandProperty">バンドプロパティ</param>
        /// <param name="gpchProperty">GPCHプロパティ</param>
        public SpectrumChannelScanOperation(
            IReceiverCommand receiverCommand,
            IReceiverStatus receiverStatus,
            IReceiverChannelStatus receiverChannelStatus,
            IDeviceProperty<BandInfo> bandProperty,
            IGroupAndChannelProperty gpchProperty)
            : base(receiverCommand, receiverStatus, receiverChannelStatus)
        {
            // Both properties go into every scan task, so null is rejected here instead of failing
            // later inside a scan.
            if (bandProperty == null)
            {
                throw new ArgumentNullException("bandProperty");
            }

            if (gpchProperty == null)
            {
                throw new ArgumentNullException("gpchProperty");
            }

            this.BandProperty = bandProperty;
            this.GroupAndChannelProperty = gpchProperty;

            this.TaskContainer = new TaskContainer<ITask>();
        }

        /// <summary>
        /// クリーンアップを行います。
        /// </summary>
        public override void Cleanup()
        {
            // Blocks until a running scan finishes, so base cleanup never runs while a scan is
            // active.
            this.TaskContainer.WaitUntilRunningTaskDone();

            base.Cleanup();
        }

        /// <summary>
        /// バンドプロパティ
        /// </summary>
        private IDeviceProperty<BandInfo> BandProperty { get; set; }

        /// <summary>
        /// GPCHプロパティ
        /// </summary>
        private IGroupAndChannelProperty GroupAndChannelProperty { get; set; }

        /// <summary>
        /// オペレーション生成時に処理が実行されるタスクを排他制御するための
        /// TaskContainer を取得設定します。
        /// </summary>
        private TaskContainer<ITask> TaskContainer { get; set; }

        /// <summary>
        /// オペレーションで現在実行中のタスクを取得します。
        /// </summary>
        public ITask RunningTask
        {
            get
            {
                return this.TaskContainer.RunningTask;
            }
        }

        /// <summary>
        /// オペレーションを実行します。
        /// </summary>
        /// <param name="repeatCount">スキャンの繰り返し回数</param>
        /// <param name="band">バンド</param>
        /// <param name="group">グループ</param>
        /// <param name="startChannel">開始チャンネル</param>
        /// <param name="endChannel">終了チャンネル</param>
        /// <returns>スキャンタスク</returns>
        public IAbortableTask<ITaskResult> Execute(int repeatCount, BandCode band, byte group, ushort startChannel, ushort endChannel)
        {
            // The wait happens outside the lock. Another caller can start a scan between this wait
            // and the lock, and the check below then throws.
            this.TaskContainer.WaitUntilRunningTaskDone();
            SpectrumChannelScanTask task;
            lock (this)
            {
                if (this.TaskContainer.RunningTask != null)
                {
                    throw new InvalidOperationException("RunningTask exists");
                }
                // The task is created inside the container delegate, so it stays null, and null is
                // returned, if the container does not invoke that delegate.
                task = null;

                
                this.TaskContainer.ExecuteTask(() =>
                {
                    // repeatCount, band, group and the start and end channels are passed to the
                    // task as given, without checks here.
                    task = new SpectrumChannelScanTask(this.ReceiverStatus, this.ReceiverCommand, this.ReceiverChannelStatus, this.BandProperty, this.GroupAndChannelProperty, repeatCount, band, group, startChannel, endChannel);
                    task.Execute();
                    return task;
                });
            }

            return task;
        }
    }
}
