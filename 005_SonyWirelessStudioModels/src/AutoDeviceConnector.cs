/*
 * Drives automatic device connection from configuration. The constructor reads the enable flag and
 * limits, watches the running mode, and arms a one-shot trigger when the mode is Online. Each time
 * the trigger fires, an AutoConnectDevicesTask is started, but only in Online mode and when no
 * task is already running. When that task finishes or fails to start, the trigger is re-armed if
 * still allowed, which gives a repeating cycle. The shared _task, _suspended and busy flag are
 * guarded by _sync. The connector sets the status to Idle when it arms the trigger, and to
 * Disabled when arming is not allowed or the trigger is cancelled.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Threading;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// デバイスの自動接続を行うクラスです。
    /// </summary>
    public class AutoDeviceConnector : IAutoDeviceConnector, ICleanup
    {
        #region Constructor

        /// <summary>
        /// シングルトンインスタンスを初期化する。
        /// </summary>
        public AutoDeviceConnector()
        {
            _configuration = ServiceLocator.GetInstance<IConfiguration>();
            var dwlncGen = ServiceLocator.GetInstance<IDwlNc>().General;

            _enabled = dwlncGen.AutoConnectEnable;
            // The configured count is clamped to 0..255, and 255 means unlimited. For example, -1
            // becomes 0, and 300 becomes 255, which removes the limit.
            int count = dwlncGen.AutoConnectNumber;
            if (count < 0)
                count = 0;
            else if (AutoConnectCountUnlimited < count)
                count = AutoConnectCountUnlimited;
            _execCountMax = count;
            // In this class these three values are only written to the log by LogCurrentState.
            _execInterval = dwlncGen.AutoConnectInterval;
            _retryCount = dwlncGen.AutoConnectRetryNum;
            _retryInterval = dwlncGen.AutoConnectRetryInterval;

            PropertyChangedEventHelper.Observe(
                _configuration, Configuration_PropertyChanged);

            // The handler is attached before the first possible Set, so no pull is missed.
            _trigger.Pulled += this.AutoDeviceConnectTrigger_Pulled;
            // The trigger is armed only in Online mode; in other modes the
            // Configuration_PropertyChanged handler arms it later.
            if (_configuration.RunningModeState == RunningModeState.Online)
                SetTriggerIfPossible();
        }

        public void Cleanup()
        {
            // Detaching the handlers first keeps a trigger pull or a mode change from starting or
            // touching the task while it is being aborted.
            _trigger.Pulled -= this.AutoDeviceConnectTrigger_Pulled;
            PropertyChangedEventHelper.Unobserve(
                _configuration, Configuration_PropertyChanged);
            _trigger.Cleanup();

            AbortTask();
        }
        #endregion

        #region IAutoDeviceConnector Members

        public bool AutoConnectEnabled { get { return _enabled; } }

        /// <summary>
        /// The flag is remembered even when no task is running, so the next task created in
        /// AutoDeviceConnectTrigger_Pulled starts suspended. Repeated calls do nothing.
        /// </summary>
        public void RequestSuspend()
        {
            Log.Info("");
            lock (_sync)
            {
                if (_suspended == false)
                {
                    _suspended = true;
                    if (_task != null)
                        _task.Suspend();
                }
            }
        }

        /// <summary>
        /// Mirrors RequestSuspend: it clears the flag and resumes the current task only if the
        /// connector was suspended.
        /// </summary>
        public void RequestResume()
        {
            Log.Info("");
            lock (_sync)
            {
                if (_suspended)
                {
                    _suspended = false;
                    if (_task != null)
                        _task.Resume();
                }
            }
        }

        /// <summary>
        /// Waits on the current task while holding _sync, so other members that take _sync block
        /// until the task reports idle. With no task it returns at once.
        /// </summary>
        public void WaitForIdle()
        {
            Log.Info("Enter");
            lock (_sync)
            {
                if (_task != null)
                    _task.WaitForIdle();
            }
            Log.Info("Leave");
        }

        /// <summary>
        /// オートコネクトタスクを中止する。
        /// </summary>
        public void AbortAllTasks()
        {
            // Aborts the current task outside the lock. Unlike AbortTask, it neither detaches
            // Finished nor clears _task.
            Log.Info("");
            AutoConnectDevicesTask task;
            lock (_sync)
            {
                task = _task;
            }
            if (task != null)
                task.Abort();
        }

        public void AbortTaskFor(IDevice device)
        {
            Log.Info(device.IPAddress.ToString() ?? "");
            AutoConnectDevicesTask task;
            lock (_sync)
            {
                task = _task;
            }
            if (task != null)
                task.AbortTaskFor(device);
        }

        /// <summary>
        /// Sets AutoConnectIgnored on the device status. Only statuses implementing the internal
        /// IDeviceStatus are accepted; any other status, including null, throws ArgumentException.
        /// </summary>
        public void Ignore(IDevice device)
        {
            var deviceStatus = device.DeviceStatus;
            if (deviceStatus is Internal.IDeviceStatus)
                (deviceStatus as Internal.IDeviceStatus).AutoConnectIgnored = true;
            else
                throw new ArgumentException("Invalid device", "device");
        }

        public void Unignore(IDevice device)
        {
            var deviceStatus = device.DeviceStatus;
            if (deviceStatus is Internal.IDeviceStatus)
                (deviceStatus as Internal.IDeviceStatus).AutoConnectIgnored = false;
            else
                throw new ArgumentException("Invalid device", "device");
        }

        #endregion

        #region Private functions

        /// <summary>
        /// IConfiguration インターフェイスのプロパティ変更通知イベントハンドラです。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only running-mode changes matter here. Offline and ChangingOnlineToOffline both
            // abort the task and cancel the trigger, which sets the status to Disabled. Online
            // re-arms the trigger, and other modes leave everything as it is.
            if (e.PropertyName == nameof(IConfiguration.RunningModeState))
            {
                switch (_configuration.RunningModeState)
                {
                    case RunningModeState.Offline:
                        // Offline also clears the detail text; ChangingOnlineToOffline keeps it.
                        _status.DetailText = string.Empty;
                        AbortTask();
                        CancelTrigger();
                        break;

                    case RunningModeState.ChangingOnlineToOffline:
                        AbortTask();
                        CancelTrigger();
                        break;

                    case RunningModeState.Online:
                        LogCurrentState();
                        SetTriggerIfPossible();
                        break;
                }
            }
        }

        /// <summary>
        /// デバイス自動接続トリガを設定する。
        /// </summary>
        private void SetTriggerIfPossible()
        {
            // When arming is allowed the status becomes Idle, otherwise Disabled. This is also how
            // the status moves to Disabled once the count limit is reached.
            if (this.CanSetTrigger())
            {
                _trigger.Set();
                SetStatusBrief(AutoConnectStatusBrief.Idle);
            }
            else
            {
                SetStatusBrief(AutoConnectStatusBrief.Disabled);
            }
        }

        /// <summary>
        /// デバイス自動接続トリガを設定できるか判定する。
        /// </summary>
        private bool CanSetTrigger()
        {
            if (_enabled == false)
                return false;
            if (_configuration.RunningModeState != RunningModeState.Online)
                return false;
            // With a limit of 3, the trigger is armed while fewer than 3 pulls have been counted,
            // and after the third pull this returns false. A limit of 0 never arms.
            if (AutoConnectCountIsLimited && (AutoConnectCount >= _execCountMax))
                return false;

            return true;
        }

        /// <summary>
        /// デバイス自動接続トリガを解除する。
        /// </summary>
        private void CancelTrigger()
        {
            Log.Info("");
            _trigger.Cancel();
            SetStatusBrief(AutoConnectStatusBrief.Disabled);
        }

        /// <summary>
        /// デバイス自動接続トリガが発動したときのイベントです。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void AutoDeviceConnectTrigger_Pulled(object sender, EventArgs e)
        {
            // The count is raised on every pull, before the busy and mode checks below, so a pull
            // that starts no task still counts toward the limit.
            if (AutoConnectCountIsLimited)
                IncrementAutoConnectCount();

            AutoConnectDevicesTask task;
            lock (_sync)
            {
                if (_task != null)
                    // タスク実行中は無視。
                    return;

                if (_configuration.RunningModeState != RunningModeState.Online)
                    return;

                // The task is created under the lock so that a second pull sees it and returns.
                // The new task inherits the current suspend flag.
                _task = new AutoConnectDevicesTask(_status, _suspended);
                task = _task;
            }

            task.Finished += this.Task_Finished;
            if (task.Start())
            {
                this.IsExecutingConnectTask = true;
            }
            else
            {
                // On a failed start the task is discarded and the trigger is re-armed if allowed,
                // so the cycle continues at the next interval.
                task.Finished -= this.Task_Finished;
                lock (_sync)
                {
                    _task.Cleanup();
                    _task = null;
                }
                this.IsExecutingConnectTask = false;
                SetTriggerIfPossible();
            }
        }

        /// <summary>
        /// オートコネクトタスクを中止する。
        /// </summary>
        private void AbortTask()
        {
            // Finished is detached under the lock before aborting, so Task_Finished does not also
            // run its cleanup and re-arm the trigger for this task.
            AutoConnectDevicesTask task;
            lock (_sync)
            {
                if (_task == null)
                    return;
                task = _task;
                _task.Finished -= this.Task_Finished;
            }
            task?.Abort();
            lock (_sync)
            {
                _task.Cleanup();
                _task = null;
            }
            // Clearing the busy flag raises ConnectTaskEnd if a task had been marked as executing.
            this.IsExecutingConnectTask = false;
        }

        /// <summary>
        /// オートコネクトの完了を処理する。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void Task_Finished(object sender, EventArgs e)
        {
            Log.Debug("AutoConnectDevicesTask Finished");

            // Releases the finished task and re-arms the trigger in one locked block.
            // IsExecutingConnectTask is set while _sync is held, so ConnectTaskEnd handlers run
            // under that lock.
            lock (_sync)
            {
                _task.Finished -= this.Task_Finished;
                _task.Cleanup();
                _task = null;
                this.IsExecutingConnectTask = false;

                SetTriggerIfPossible();
            }
        }

        /// <summary>
        /// デバイス自動接続回数を取得/設定する。
        /// </summary>
        private int AutoConnectCount
        {
            // CompareExchange with equal value and comparand reads _execCount atomically without
            // changing it.
            get { return Interlocked.CompareExchange(ref _execCount, 0, 0); }
            set
            {
                Interlocked.CompareExchange(ref _execCount, value, _execCount);
            }
        }

        /// <summary>
        /// Increments atomically because pulls arrive on thread-pool tasks.
        /// </summary>
        private void IncrementAutoConnectCount()
        {
            Interlocked.Increment(ref _execCount);
        }

        /// <summary>
        /// デバイス自動接続回数が制限されているか？
        /// </summary>
        private bool AutoConnectCountIsLimited
        { get { return (_execCountMax != AutoConnectCountUnlimited); } }

        /// <summary>
        /// デバイス接続タスクを実行中か?
        /// </summary>
        public bool IsExecutingConnectTask
        {
            get
            {
                lock (_sync)
                {
                    return _executingConnectTask;
                }
            }
            // Compares and stores under the lock, then raises ConnectTaskBegin for true or
            // ConnectTaskEnd for false. These events fire only when the value changed, so setting
            // false twice raises one event.
            set
            {
                bool changed;
                lock (_sync)
                {
                    if (_executingConnectTask != value)
                    {
                        _executingConnectTask = value;
                        changed = true;
                    }
                    else
                        changed = false;
                }
                if (changed)
                {
                    if (value)
                        ConnectTaskBegin?.Invoke(this, EventArgs.Empty);
                    else
                        ConnectTaskEnd?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 接続中のデバイスのインスタンスを取得する
        /// </summary>
        public IDevice ConnectingDevice
        { get { lock (_sync) { return _task?.ConnectingDevice; } } }

        /// <summary>
        /// オートコネクトの状態を取得する。
        /// </summary>
        public IAutoConnectStatus Status { get { return _status; } }

        /// <summary>
        /// オートコネクトの表示用状態を設定する。
        /// </summary>
        private void SetStatusBrief(AutoConnectStatusBrief brief)
        {
            _status.Brief = brief;
        }

        #endregion

        #region Events

        public event EventHandler ConnectTaskBegin;
        public event EventHandler ConnectTaskEnd;

        #endregion

        #region Fields

        private static readonly ILog Log = LogUtility.GetLogger(
                MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Upper bound of the configured count; a configured count equal to this disables the
        /// limit.
        /// </summary>
        private const int AutoConnectCountUnlimited = 255;

        private readonly IConfiguration _configuration;

        private bool _enabled;
        private int _execCount;
        private readonly int _execCountMax;
        private int _execInterval;
        private int _retryCount;
        private int _retryInterval;
        private bool _executingConnectTask;

        private readonly AutoDeviceConnectTrigger _trigger = new AutoDeviceConnectTrigger();
        private readonly AutoConnectStatus _status = new AutoConnectStatus();

        private readonly object _sync = new object();

        /// <summary>
        /// The single running task, or null. At most one exists, because it is only created in
        /// AutoDeviceConnectTrigger_Pulled when null, under _sync.
        /// </summary>
        private AutoConnectDevicesTask _task;
        private bool _suspended;

        #endregion

        #region for Debug

        /// <summary>
        /// Writes one info line. With auto-connect enabled it reads, for example, "Enable = True,
        /// Count = 1, CountMax = 3, Interval = 30sec, Retry = 2, RetryInterval = 500msec"; when
        /// disabled it reads only "Enable = False".
        /// </summary>
        private void LogCurrentState()
        {
            var sb = new StringBuilder();

            sb.Append(string.Format("Enable = {0}", _enabled));
            if (_enabled)
            {
                sb.Append(", ");
                sb.Append(string.Format("Count = {0}", this.AutoConnectCount));
                sb.Append(", ");
                sb.Append(string.Format("CountMax = {0}", _execCountMax));
                sb.Append(", ");
                sb.Append(string.Format("Interval = {0}sec", _execInterval));
                sb.Append(", ");
                sb.Append(string.Format("Retry = {0}", _retryCount));
                sb.Append(", ");
                sb.Append(string.Format("RetryInterval = {0}msec", _retryInterval));
            }

            Log.Info(sb.ToString());
        }

        #endregion
    }
}
