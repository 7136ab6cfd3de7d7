/*
 * Runs a spectrum scan of one band as a sequence of group ranges on a single receiver channel.
 * SpectrumScanUnit first checks that the channel's scan operation is enabled, then lets its band
 * selector switch bands. It then hands each group unit, in list order, the channel, the shared
 * scan status and its Progress, stopping at the first result that is not Complete. Each group unit
 * tunes to its start channel and starts the device scan task. On a worker thread, it polls partial
 * results into the scan status until the task ends. A stop works through scanStatus.StopRequested
 * and by aborting the running task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

using log4net;

using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// 指定したBandのスペクトラムスキャンを実行するクラスです。
    /// </summary>
    internal class SpectrumScanUnit
    {
        /// <summary>
        /// The group sequence is copied to a list, so later changes to the passed sequence do not
        /// affect the scan; a null selector or group sequence throws.
        /// </summary>
        public SpectrumScanUnit(SpectrumScanBandSelector bandSelector, BandCode band, IEnumerable<SpectrumScanGroupUnit> groupUnits)
        {
            if (bandSelector == null) { throw new ArgumentNullException(nameof(bandSelector)); }
            if (groupUnits == null) { throw new ArgumentNullException(nameof(groupUnits)); }

            BandSelector = bandSelector;
            Band = band;
            GroupUnits = groupUnits.ToList();
            InternalErrors = new List<IError>();
        }

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Read once per group in ExecuteGroupUnits, so a value set mid-scan reaches only groups
        /// that have not yet started.
        /// </summary>
        public Progress Progress
        {
            get { lock (this) { return _progress; } }
            set { lock (this) { if (_progress != value) { _progress = value; } } }
        }
        private Progress _progress;

        /// <summary>
        /// 実行中であることを示すプロパティです。
        /// </summary>
        public bool IsRunning
        {
            get { lock (this) { return _isRunning; } }
            set { lock (this) { if (_isRunning != value) { _isRunning = value; } } }
        }
        private bool _isRunning;

        /// <summary>
        /// エラーのリストを取得します。ClearErrorsメソッドでクリアされるまで永続的に保持されます。
        /// </summary>
        public IEnumerable<IError> Errors { get { lock (this) { return InternalErrors.ToArray(); } } }

        private SpectrumScanBandSelector BandSelector { get; }

        private BandCode Band { get; }

        private List<SpectrumScanGroupUnit> GroupUnits { get; }

        private List<IError> InternalErrors { get; }

        /// <summary>
        /// Sums each group's count; for example, groups spanning 1 to 10 and 20 to 30 give 9 + 10 =
        /// 19.
        /// </summary>
        public int GetChannelCountToScan()
        {
            lock (this)
            {
                return GroupUnits.Sum(x => x.GetChannelCountToScan());
            }
        }

        /// <summary>
        /// スペクトラムスキャンを実行します。
        /// </summary>
        public ITaskResult Execute(IReceiver receiver, IReceiverChannel receiverChannel, MultipleSpectrumChannelScanStatus scanStatus)
        {
            try
            {
                Log.InfoFormat("Enter: Band = {0}", Band);

                // Set before any check and reset in finally, so it falls back to false on every
                // return path and on exceptions.
                IsRunning = true;

                if (!IsScannable(receiver, receiverChannel))
                {
                    // An unscannable channel is reported as UnspecifiedError, and its errors join
                    // the persistent list like any other failure.
                    var result = TaskResultConstants.UnspecifiedError;

                    InternalErrors.AddRange(result.Errors);

                    Log.ErrorFormat("Unscannable: Band = {0}", Band);

                    return result;
                }

                //
                // スペクトラムスキャンの準備
                //
                var taskResult = BandSelector.Execute(receiver, receiverChannel);
                if (taskResult.ResultCode != TaskResultCode.Complete)
                {
                    InternalErrors.AddRange(taskResult.Errors);

                    Log.ErrorFormat("BandSelector failed: Band = {0}", Band);

                    return taskResult;
                }

                // Checked after band switching and before any group starts; a stop here returns
                // Aborted and adds nothing to the errors.
                if (scanStatus.StopRequested)
                {
                    Log.InfoFormat("Stop: Band = {0}", Band);

                    return TaskResultConstants.Aborted;
                }

                //
                // スペクトラムスキャン
                //
                taskResult = ExecuteGroupUnits(receiverChannel, scanStatus);
                // Errors of any non-Complete group result are appended, and the result itself is
                // returned unchanged.
                if (taskResult.ResultCode != TaskResultCode.Complete)
                {
                    InternalErrors.AddRange(taskResult.Errors);
                }

                Log.InfoFormat("Leave: Band = {0}", Band);

                return taskResult;
            }
            finally
            {
                IsRunning = false;
            }
        }

        /// <summary>
        /// エラーのリストをクリアします。
        /// </summary>
        public void ClearErrors()
        {
            lock (this) { InternalErrors.Clear(); }
        }

        /// <summary>
        /// Runs groups in list order and returns the last result, which is Complete only when every
        /// group completed. With no groups, the initial UndefinedError is returned.
        /// </summary>
        private ITaskResult ExecuteGroupUnits(IReceiverChannel receiverChannel, MultipleSpectrumChannelScanStatus scanStatus)
        {
            ITaskResult taskResult = TaskResultConstants.UndefinedError;

            foreach (var group in GroupUnits)
            {
                taskResult = group.Execute(receiverChannel, scanStatus, Progress);
                if (taskResult.ResultCode != TaskResultCode.Complete)
                {
                    // 続行すると、終了状態がCompleteで確定してしまうので中断(Rev:GlobalとRev:Jpの両方において)
                    return taskResult;
                }
            }

            return taskResult;
        }


        /// <summary>
        /// 実行中のタスクを中止します。
        /// </summary>
        public void Stop()
        {
            // Only a group with a running task is affected, since groups that have not started
            // hold no task and return at once.
            Log.InfoFormat("Band = {0}", Band);

            lock (this)
            {
                GroupUnits.ForEach(x => { x.Stop(); });
            }
        }

        private static bool IsScannable(IReceiver receiver, IReceiverChannel receiverChannel)
        {
            // Scannability depends only on whether the channel's spectrum channel scan operation
            // is enabled; the receiver argument is not consulted.
            return receiverChannel.SpectrumChannelScanOperation.IsEnabled;
        }
    }

    /// <summary>
    /// Scans one group's channel range and keeps the device task so Stop can abort it from another
    /// thread.
    /// </summary>
    internal class SpectrumScanGroupUnit
    {
        //
        // メンバフィールド
        //

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Holds a value only while a device scan task is in flight; it is accessed through
        /// SingleScanTask under the instance lock.
        /// </summary>
        private IAbortableTask<ITaskResult> singleScanTask;

        //
        // コンストラクタ
        //

        public SpectrumScanGroupUnit(BandCode band, byte groupIndex, ushort startChannel, ushort endChannel)
        {
            Band = band;
            GroupIndex = groupIndex;
            StartChannel = startChannel;
            EndChannel = endChannel;
        }

        //
        // プロパティ
        //
        private BandCode Band { get; set; }

        private byte GroupIndex { get; set; }

        private ushort StartChannel { get; set; }

        private ushort EndChannel { get; set; }

        private IAbortableTask<ITaskResult> SingleScanTask
        {
            get { lock (this) { return singleScanTask; } }
            set { lock (this) { if (singleScanTask != value) { singleScanTask = value; } } }
        }

        //
        // メソッド
        //
        public int GetChannelCountToScan()
        {
            // Returns the difference of the bounds, e.g. start 1 and end 10 give 9. The ushort
            // operands are promoted to int, so an end below the start gives a negative count.
            return EndChannel - StartChannel;
        }

        public ITaskResult Execute(IReceiverChannel receiverChannel, MultipleSpectrumChannelScanStatus scanStatus, Progress progress)
        {
            Log.InfoFormat("Enter: Group = {0}", GroupIndex);

            //
            // スキャン呼び出し
            //
            var result = receiverChannel.ChangeGroupAndChannel(Band, GroupIndex, StartChannel, false, new ChangeDevicePropertyOption(DeviceStatusWait.TimeoutForSpectrumScan))?.WaitUntilDone().Result;
            // The null-conditional chain yields null when ChangeGroupAndChannel returns no task or
            // the finished task has no result; that case is reported as UndefinedError.
            if (result == null)
            {
                Log.ErrorFormat("Change GP/CH failed: {0} UndefinedError", BandGpChToString());
                return TaskResultConstants.UndefinedError;
            }

            if (result.ResultCode != TaskResultCode.Complete)
            {
                Log.ErrorFormat("Change GP/CH failed: {0}", BandGpChToString());
                return result;
            }

            // Checked after tuning and before the scan starts, so a stop requested while the group
            // and channel change never launches the device scan.
            if (scanStatus.StopRequested)
            {
                Log.InfoFormat("Stop: Group = {0}", GroupIndex);
                return TaskResultConstants.Aborted;
            }

            result = ExecuteChannelScan(receiverChannel, scanStatus, progress);

            Log.InfoFormat("Leave: Group = {0}", GroupIndex);

            return result;
        }

        private ITaskResult ExecuteChannelScan(IReceiverChannel receiverChannel, MultipleSpectrumChannelScanStatus scanStatus, Progress progress)
        {
            Log.InfoFormat("Enter: Group = {0}", GroupIndex);

            //
            // スペクトラムスキャン機能で呼び出す
            //

            var spectrumScanOperation = receiverChannel.SpectrumChannelScanOperation;

            var spectrumChannelNo = 1;

            // タスクの実行
            var singleTask = spectrumScanOperation.Execute(spectrumChannelNo, Band, GroupIndex, StartChannel, EndChannel);

            // Published before monitoring so Stop can abort the task while this thread is blocked.
            // It is cleared after completion, so a late Stop finds nothing to abort.
            SingleScanTask = singleTask;

            // Only tasks implementing ISpectrumChannelScanTask get partial-result polling and stop
            // handling; any other task is just waited on.
            if (singleTask is ISpectrumChannelScanTask spectrumScanTask)
            {
                MonitorScanResultUntilScanTaskDone(spectrumScanTask, scanStatus, progress);
            }

            // タスクの完了を待つ
            singleTask.WaitUntilDone();
            SingleScanTask = null;

            // タスクの結果を受け取る
            var result = singleTask.Result;

            // スキャン結果
            switch (result.ResultCode)
            {
                case TaskResultCode.Complete:
                    // ISpectrumChannelScanResultのスキャン結果コードを確認する
                    scanStatus.UpdateScanResult(result.Detail as ISpectrumChannelScanResult);
                    break;
                case TaskResultCode.Error:
                    Log.ErrorFormat("{0}, ChannelIndex = {1}", receiverChannel.Receiver?.IPAddress, receiverChannel.ChannelIndex);
                    break;
            }

            Log.InfoFormat("Leave: Group = {0}", GroupIndex);

            return result;
        }

        /// <summary>
        /// Polls on a separate task and blocks until it ends, so the calling thread stays here for
        /// the whole scan.
        /// </summary>
        private void MonitorScanResultUntilScanTaskDone(ISpectrumChannelScanTask spectrumScanTask, MultipleSpectrumChannelScanStatus scanStatus, Progress progress)
        {
            Log.InfoFormat("Enter: Group = {0}", GroupIndex);

            var groupIndex = GroupIndex;

            // スペクトラムスキャンのタスクが完了するまでスキャン結果をスキャン結果を監視する
            var monitorScanResultTask = Task.Factory.StartNew(
                () =>
                {
                    var wait = 0;

                    while (spectrumScanTask.IsRunning)
                    {
                        if (scanStatus.StopRequested)
                        {
                            spectrumScanTask.Abort();
                            Log.InfoFormat("Stop: Group = {0}", groupIndex);
                            return;
                        }

                        // wait grows by 100 with each 100 ms sleep and must exceed 2000. The first
                        // partial result is therefore read after 21 sleeps, about 2.1 s, and again
                        // every 21 sleeps after each reset.
                        if (wait > (2 * 1000))
                        {
                            var scanResult = spectrumScanTask.GetScanResult();
                            // A Canceled result sets StopRequested without resetting wait; the
                            // next loop pass then sees the request, aborts the device task and
                            // returns.
                            if (scanResult.Code == ChannelScanResultCode.Canceled)
                            {
                                // ページ切り替え中はスキャンを中止する必要がある
                                scanStatus.StopRequested = true;
                            }
                            else
                            {
                                scanStatus.UpdateScanResult(scanResult);

                                // プログレスバーにステップ数を設定する
                                progress?.StepIt();

                                wait = 0;
                            }
                        }

                        System.Threading.Thread.Sleep(100);
                        wait += 100;
                    }
                }
            );

            // Wait blocks until polling ends and rethrows any exception from the polling task
            // wrapped in an AggregateException.
            monitorScanResultTask.Wait();
            Log.InfoFormat("Leave: Group = {0}", GroupIndex);
        }

        /// <summary>
        /// 実行中のタスクを中止します。
        /// </summary>
        public void Stop()
        {
            Log.InfoFormat("Group = {0}", GroupIndex);

            lock (this)
            {
                // Reads the task under the same lock its setter uses; a null task means no scan is
                // in flight, and Stop does nothing.
                var task = SingleScanTask;

                if (task == null) { return; }

                task.Abort();
            }
        }

        #region ログ用

        private string BandGpChToString()
        {
            return $"BAND={Band} GP={GroupIndex} START_CH={StartChannel} END_CH={EndChannel}";
        }

        #endregion
    }
}
