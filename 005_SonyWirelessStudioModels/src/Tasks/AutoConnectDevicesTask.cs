/*
 * Connects the repository's root devices one after another, keyed by IP address string in a
 * first-in, first-out queue. Start queues a snapshot of the devices and launches the first connect
 * task through _taskContainer. Each time the container releases a finished task,
 * ConnectTask_Finished sends notices and then retries the same device after a delay, moves to the
 * next queued device, suspends or finishes. Shared state such as _state, the queue, the current
 * item, the try counter and the suspend flag is read and changed under _sync, and work continues
 * on thread-pool threads after retry delays and after Resume. _signaledOnIdle lets WaitForIdle
 * callers block until the run is suspended, stopped or finished, and Finished is raised when no
 * further work can start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using ITask = Sony.WirelessStudio.Toolkit.ITask;
using IDevice = Sony.WirelessStudio.ModelInterfaces.IDevice;
using IDeviceStatus = Sony.WirelessStudio.Models.Internal.IDeviceStatus;
using IReceiverStatus = Sony.WirelessStudio.Models.Internal.IReceiverStatus;
using IReceiver = Sony.WirelessStudio.ModelInterfaces.IReceiver;
using IPortableBaseUnit = Sony.WirelessStudio.ModelInterfaces.IPortableBaseUnit;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class AutoConnectDevicesTask : ITask, GalaSoft.MvvmLight.ICleanup
    {
        /// <summary>
        /// The retry setting counts extra attempts, so one is added for the first try:
        /// AutoConnectRetryNum 2 gives _tryCountMax 3. With suspended true, Start queues the
        /// devices but connects nothing until Resume.
        /// </summary>
        public AutoConnectDevicesTask(AutoConnectStatus autoConnectStatus, bool suspended)
        {
            if (autoConnectStatus == null)
            {
                throw new ArgumentNullException(nameof(autoConnectStatus));
            }
            _autoConnectStatus = autoConnectStatus;
            _suspended = suspended;
            _deviceRepository = ServiceLocator.GetInstance<IDeviceRepository>();
            _deviceConnector = ServiceLocator.GetInstance<IDeviceConnector>();
            var dwlNcSettings = ServiceLocator.GetInstance<IDwlNc>().General;
            _tryCountMax = dwlNcSettings.AutoConnectRetryNum + 1;
            _retryInterval = dwlNcSettings.AutoConnectRetryInterval;
            _shouldAppendRetryToStatus = true;
        }

        /// <summary>
        /// Stop waits for any running connect task before the idle event it signals is disposed.
        /// </summary>
        public void Cleanup()
        {
            Stop();
            _signaledOnIdle.Dispose();
        }

        public bool IsRunning
        {
            get { lock (_sync) return (_state == State.Running); }
        }

        public event EventHandler Finished;

        public bool Start()
        {
            // The devices are captured before locking, and an empty repository returns false
            // without touching any state.
            var devices = _deviceRepository.RootDevices.ToArray();
            if (devices.Length == 0) return false;

            lock (_sync)
            {
                // Running
                if (_state != State.Stopped) return false;
                // Starting claims the run, so a second Start fails while this one is being set up;
                // StartNextItem then sets Running or Stopped.
                _state = State.Starting;

                _processingItem = null;
                _waitingItems.Clear();
                _waitingItems.AddRange(devices.Select(x => new Item(x.IPAddress.ToString())));
                // The handler is attached before the first connect starts so that task's
                // completion is not missed.
                _taskContainer.RunningTaskReleased += TaskContainer_RunningTaskReleased;

                // Suspendedによりidleとなる場合もある
                if (StartNextItemOrSuspend())
                {
                    _state = State.Running;
                    return true;
                }
                // No queued device could be connected, and StartNextItem has already set _state
                // back to Stopped.
                _taskContainer.RunningTaskReleased -= TaskContainer_RunningTaskReleased;
                return false;
            }
        }

        /// <summary>
        /// 次の処理対象を決定して、接続を開始する。もし、処理対象がなければStoppedとする。
        /// </summary>
        bool StartNextItem()
        {
            _processingItem = StartNextItem(_waitingItems);
            var executed = (_processingItem != null);

            // 処理対象が決まった場合は前準備開始、なければ終了
            if (executed)
            {
                _state = State.Running;
                _executingConnectTask = true;
                // The try count restarts at 1 for each newly started device.
                _tryCount = 1;
                UpdateStatusBrief(AutoConnectStatusBrief.Connecting);
                UpdateStatusDetailText();
            }
            else
            {
                _state = State.Stopped;
            }
            return executed;
        }

        /// <summary>
        /// Pops entries from the front until one starts. Skipped entries are dropped, not queued
        /// again. Example: for queue [A, B, C], where A is missing from the repository and B is
        /// marked disabled, A and B are removed and C is returned, which leaves the queue empty.
        /// Returns null once the queue runs out.
        /// </summary>
        Item StartNextItem(IList<Item> waitingItems)
        {
            Item selectedItem = null;
            while (selectedItem == null)
            {
                if (waitingItems.Count <= 0) break;
                var item = waitingItems[0];
                waitingItems.RemoveAt(0);
                if (StartItem(item))
                {
                    selectedItem = item;
                    break;
                }
            }
            return selectedItem;
        }

        bool StartItem(Item item)
        {
            // The device is looked up again by IP, so a device removed since Start is skipped.
            var device = FindDeviceWithIPAddress(item.IPAddress);
            if (device == null) return false;
            return StartConnect(device);
        }

        /// <summary>
        /// Skips devices that are excluded by status flags or refused by the connector's
        /// CanExecute. The request uses a 500 timeout and no request retries, which leaves retrying
        /// to this class's _tryCount logic. The device is then flagged as an auto-connect target,
        /// and ConnectTask_Finished clears the flag.
        /// </summary>
        bool StartConnect(IDevice device)
        {
            if (DeviceIsMarkedAsAutoConnectDisabled(device)) return false;
            if (!_deviceConnector.CanExecute(device)) return false;

            var option = new ConnectDeviceOption
            {
                ConnectionRequestTimeout = 500,
                ConnectionRequestRetryCount = 0,
            };
            var connectTaskSucceeded = _taskContainer.ExecuteTask(() => _deviceConnector.Execute(device, option));
            MarkDeviceAsAutoConnectTarget(device, true);
            return connectTaskSucceeded;
        }

        /// <summary>
        /// While suspended, this reports success as long as work remains, so the run stays alive
        /// without starting anything. Otherwise the idle event is reset only when a connect
        /// actually starts, so WaitForIdle blocks while it runs.
        /// </summary>
        bool StartNextItemOrSuspend()
        {
            bool executed = false;
            if (_suspended)
            {
                executed = InternalSuspend();
            }
            else
            {
                executed = StartNextItem();
                if (executed)
                {
                    _signaledOnIdle.Reset();
                }
            }
            return executed;
        }

        /// <summary>
        /// Called under _sync from ConnectTask_Finished. The delay runs on a thread-pool thread so
        /// the calling thread is not blocked, and the continuation takes the lock again.
        /// </summary>
        void StartRetry()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                // sleepはuiスレッドで呼び出すとブロックすると困るので別スレッドに移動している
                // このときはretry出来ない期間なので、stateでも管理しておく
                lock (_sync)
                    _isInRetryInterval = true;

                // An interval of zero or less retries at once.
                if (_retryInterval > 0)
                {
                    System.Threading.Thread.Sleep(_retryInterval);
                }

                var retryExecuted = false;
                lock (_sync)
                {
                    _isInRetryInterval = false;

                    // sleepの間に止まっていた場合は何もしなくてよい
                    if (_state != State.Running) return;

                    // If the retry cannot start because the device is gone or now disabled, the
                    // run moves on to the next queued device. Finish is called outside the lock
                    // when neither step starts anything.
                    retryExecuted = RetryCurrentItem();
                    if (!retryExecuted)
                    {
                        retryExecuted = StartNextItemOrSuspend();
                    }
                }
                if (!retryExecuted)
                {
                    Finish();
                }
            });
            // The run stays Running during the delay, so Stop and Resume still treat it as active.
            _state = State.Running;
        }

        /// <summary>
        /// Restarts the connect for the item that just failed and raises _tryCount, for example
        /// from 1 to 2 on the first retry, which the status text shows as "Retry=1". If it cannot
        /// start, the state drops to Stopped and the item is cleared, and callers then fall back to
        /// StartNextItemOrSuspend.
        /// </summary>
        bool RetryCurrentItem()
        {
            var executed = StartItem(_processingItem);
            if (executed)
            {
                _state = State.Running;
                _executingConnectTask = true;
                _tryCount++;
                UpdateStatusBrief(AutoConnectStatusBrief.Connecting);
                if (_shouldAppendRetryToStatus)
                {
                    UpdateStatusDetailText();
                }
            }
            else
            {
                _state = State.Stopped;
                _processingItem = null;
            }
            Log.Info($"Executed={executed}, Try={_tryCount}");
            return executed;
        }

        /// <summary>
        /// While suspended, the failed item stays in _processingItem, so InternalSuspend reports
        /// work left and Resume later retries it through CanRetry.
        /// </summary>
        bool StartRetryOrSuspend()
        {
            bool executed;
            if (_suspended)
            {
                executed = InternalSuspend();
            }
            else
            {
                StartRetry();
                executed = true;
            }
            Log.Info($"Suspended={_suspended}, Continue={executed}");
            return executed;
        }

        /// <summary>
        /// With _tryCountMax 3, attempts 1 and 2 can be retried and attempt 3 cannot. The device is
        /// looked up afresh and its exclusion flags are checked again before each retry.
        /// </summary>
        bool CanRetry()
        {
            if (_tryCount >= _tryCountMax) return false;

            var device = FindDevice(_processingItem);
            if (device == null) return false;

            if (DeviceIsMarkedAsAutoConnectDisabled(device)) return false;

            return true;
        }

        /// <summary>
        /// stopしたらあとはstartしない。
        /// </summary>
        public void Stop()
        {
            InternalStop(false);
        }

        /// <summary>
        /// Returns at once when already Stopped. While the state is Stopping, ConnectTask_Finished
        /// and the retry continuation return without starting work.
        /// </summary>
        void InternalStop(bool abort)
        {
            lock (_sync)
            {
                if (_state == State.Stopped) return;
                _state = State.Stopping;
            }

            if (abort)
            {
                (_taskContainer.RunningTask as IAbortable)?.Abort();
            }

            // The wait happens outside the lock so the completion handler, which locks _sync, can
            // still run.
            _taskContainer.WaitUntilRunningTaskDone();
            lock (_sync)
            {
                _taskContainer.RunningTaskReleased -= TaskContainer_RunningTaskReleased;
                _processingItem = null;
                _waitingItems.Clear();
                _state = State.Stopped;
                _suspended = false;
                _executingConnectTask = false;
            }
            // Wakes any WaitForIdle callers.
            _signaledOnIdle.Set();
        }

        /// <summary>
        /// Only sets the flag and is ignored unless the run is Running. A connect already in
        /// progress is not interrupted; the flag takes effect when that task finishes and the next
        /// step checks _suspended.
        /// </summary>
        public void Suspend()
        {
            Log.Info("");
            lock (_sync)
            {
                if (_state != State.Running) return;
                if (_suspended) return;
                _suspended = true;
            }
        }

        public void Resume()
        {
            Log.Info("");
            lock (_sync)
            {
                if (_state != State.Running) return;
                if (!_suspended) return;
                _suspended = false;
                // Continuing needs the lock and may start a connect, so it runs on a thread-pool
                // thread and checks the state again, since it may have changed in the meantime.
                System.Threading.Tasks.Task.Run(() =>
               {
                   bool isContinuable = false;
                   lock (_sync)
                   {
                        if (_state != State.Running) return;
                        // リトライ間隔中はリトライ処理に任せる
                        if (_isInRetryInterval) return;
                        // 実行中は続きの中で次の処理が始まるので何もしない
                        if (_executingConnectTask) return;
                        // An item left here is one whose attempt failed while suspended. It is
                        // retried if tries remain and dropped otherwise.
                        if (_processingItem != null)
                       {
                            // retry可能か
                            if (CanRetry())
                           {
                                isContinuable = RetryCurrentItem();
                           }
                            else
                           {
                                _processingItem = null;
                           }
                       }
                        if (!isContinuable)
                       {
                            isContinuable = StartNextItemOrSuspend();
                       }
                   }
                   if (!isContinuable)
                   {
                        Finish();
                   }
               });
            }
        }

        /// <summary>
        /// Blocks until suspension, Stop, Abort or Finish sets the event. The event is reset
        /// whenever a new device connect starts, and it starts out unset.
        /// </summary>
        public void WaitForIdle()
        {
            _signaledOnIdle.Wait();
        }

        /// <summary>
        /// Counts as continuing only while work remains, either a current item or queued entries.
        /// In that case it sets the idle event so WaitForIdle returns and shows Suspended. With
        /// nothing left it returns false and the caller finishes.
        /// </summary>
        bool InternalSuspend()
        {
            if (_processingItem != null || _waitingItems.Count > 0)
            {
                _signaledOnIdle.Set();
                UpdateStatusBrief(AutoConnectStatusBrief.Suspended);
                return true;
            }
            return false;
        }

        public void Abort()
        {
            Log.Info("");
            // Works like Stop, but first asks the running connect task to abort when it supports
            // IAbortable, instead of waiting for it to end on its own.
            InternalStop(true);
        }

        /// <summary>
        /// Aborts only when the device's IP matches the item being connected; the task is read
        /// under the lock and aborted outside it. The result returns through ConnectTask_Finished
        /// as Aborted, which moves on to the next device instead of ending the run.
        /// </summary>
        public void AbortTaskFor(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            object task = null;
            lock (_sync)
            {
                if (_processingItem != null && _processingItem.IPAddress == device.IPAddress.ToString())
                {
                    task = _taskContainer.RunningTask;
                }
            }
            Log.Debug($"task={task}");
            (task as IAbortable)?.Abort();
            Log.Debug($"End");
        }

        /// <summary>
        /// Clears suspension, detaches from the container, wakes WaitForIdle callers and raises
        /// Finished. It is called outside _sync.
        /// </summary>
        void Finish()
        {
            Log.Info("");
            lock (_sync)
            {
                _suspended = false;
            }
            _taskContainer.RunningTaskReleased -= TaskContainer_RunningTaskReleased;
            _signaledOnIdle.Set();
            RaiseFinishd();
        }

        void TaskContainer_RunningTaskReleased(object sender, GenericEventArgs<object> e)
        {
            // Released content that is not a result-bearing task is ignored.
            var task = e.Content as ITask<ITaskResult>;
            if (task == null) return;

            ConnectTask_Finished(task);
        }

        void ConnectTask_Finished(ITask<ITaskResult> task)
        {
            Log.Info($"{task.Result.Code}");

            var cont = false;
            lock (_sync)
            {
                _executingConnectTask = false;
                // The target flag is cleared before the state check, so it is reset even while a
                // stop is in progress.
                MarkDeviceAsAutoConnectTarget(FindDevice(_processingItem), false);

                // During Stop or Abort the state is Stopping, so no notices are sent and Finish is
                // not raised; InternalStop does the cleanup.
                if (_state != State.Running) return;

                var taskResult = task.Result;
                if (taskResult.Code != TaskResultCode.Aborted)
                {
                    // Aborted の時は停止処理なので、経過を通知する必要はない
                    SendNewsThatCommnunicationEnabled(task);
                }
                SendNewsThatRegionErrorDetected(task.Result);
                SendNewsThatUnsupportedVersionDetected(task.Result);
                SendNewsThatPBConfigurationChanged(task.Result);
                SendNewsThatIPAddressConflicted(task.Result);

                // Complete and Aborted both advance to the next device. An Error also advances
                // without retry when IsFailed finds it is only a configuration change. Any other
                // code leaves cont false and ends the run.
                switch (taskResult.Code)
                {
                    case TaskResultCode.Complete:
                        cont = ConnectTask_Succeeded();
                        break;
                    case TaskResultCode.Aborted:
                        cont = ConnectTask_Aborted();
                        break;
                    case TaskResultCode.Error:
                        if (IsFailed(taskResult))
                        {
                            cont = ConnectTask_Failed(task);
                        }
                        else
                        {
                            cont = ConnectTask_Succeeded();
                        }
                        break;
                    default:
                        break;
                }
            }
            if (!cont)
            {
                Finish();
            }
        }

        bool ConnectTask_Succeeded()
        {
            _processingItem = null;
            return StartNextItemOrSuspend();
        }

        bool ConnectTask_Aborted()
        {
            _processingItem = null;
            return StartNextItemOrSuspend();
        }

        bool ConnectTask_Failed(ITask<ITaskResult> task)
        {
            if (CanRetry())
            {
                return StartRetryOrSuspend();
            }
            _processingItem = null;
            return StartNextItemOrSuspend();
        }

        /// <summary>
        /// An Error counts as a failure unless its only error is a portable base unit
        /// ConfigurationChanged. Example: [ConfigurationChanged] is not a failure, but
        /// [ConfigurationChanged, any other error] or an empty error list is.
        /// </summary>
        static bool IsFailed(ITaskResult result)
        {
            if (result.Code != TaskResultCode.Error) return false;

            if (Is(result.Errors, PBRegistrationError.Code.ConfigurationChanged)) return false;
            return true;
        }

        /// <summary>
        /// Non-null only while the container holds a running task and an item is being processed.
        /// The device is looked up by IP on each read.
        /// </summary>
        public IDevice ConnectingDevice
        {
            get
            {
                lock (_sync)
                {
                    if (_taskContainer.RunningTask != null && _processingItem != null)
                        return FindDeviceWithIPAddress(_processingItem.IPAddress);
                }
                return null;
            }
        }

        void UpdateStatusBrief(AutoConnectStatusBrief brief)
        {
            _autoConnectStatus.Brief = brief;
        }

        /// <summary>
        /// Example: the third attempt at a device named Rx1 gives "Rx1, Retry=2".
        /// </summary>
        void UpdateStatusDetailText()
        {
            var text = GetConnectingDeviceName();
            if (_shouldAppendRetryToStatus && _tryCount > 1)
            {
                text += $", Retry={_tryCount - 1}";
            }
            _autoConnectStatus.DetailText = text;
        }

        /// <summary>
        /// Requires _processingItem to be set. A device no longer in the repository gives an empty
        /// name.
        /// </summary>
        string GetConnectingDeviceName()
        {
            var device = FindDeviceWithIPAddress(_processingItem.IPAddress);
            return device?.Name ?? string.Empty;
        }

        /// <summary>
        /// Sends one connected-success notice for each device EnumerateConnectedDevice yields, and
        /// nothing when the device can no longer be found.
        /// </summary>
        void SendNewsThatCommnunicationEnabled(ITask<ITaskResult> connectTask)
        {
            var targetDevice = FindDevice(_processingItem);
            if (targetDevice == null) return;

            var news = ServiceLocator.GetInstance<INewsMessenger>();
            var connectedDevices = EnumerateConnectedDevice(targetDevice, connectTask.Result);
            foreach (var device in connectedDevices)
            {
                news.SendNow(MessageLogEventType.NotifyConnectedSuccess, device.Name);
            }
        }

        void SendNewsThatRegionErrorDetected(ITaskResult connectTaskResult)
        {
            var regionErrors = connectTaskResult.Errors.FindAllErrors(DeviceError.Code.RegionError);
            if (regionErrors.Count() > 0)
            {
                var news = ServiceLocator.GetInstance<INewsMessenger>();
                foreach (var regionError in regionErrors)
                {
                    if (regionError.AdditionalInfo is IDeviceRegionErrorInfo regionInfo)
                    {
                        news.SendNow(MessageLogEventType.DeviceRegionError_AboutReceiver, regionInfo.ReceiverName);
                    }
                }
            }
        }

        void SendNewsThatUnsupportedVersionDetected(ITaskResult connectTaskResult)
        {
            var errors = connectTaskResult.Errors.FindAllErrors(DeviceError.Code.UnsupportedVersion);
            if (errors.Count() > 0)
            {
                var targetDevice = FindDevice(_processingItem);

                var news = ServiceLocator.GetInstance<INewsMessenger>();
                foreach (var error in errors)
                {
                    if (error.AdditionalInfo is IDeviceUnsupportedVersionErrorInfo info)
                    {
                        // F2 gives two decimal places, so 1.5 becomes "1.50".
                        var message = string.Format(
                            MessageLogEventType.DeviceUnsupportedVersion_AboutDevice.ToDisplayName(),
                            info.DeviceModel.ToDisplayName(),
                            info.MinimunSupportedVersion.ToString("F2"));
                        news.SendNow(message, targetDevice?.Name ?? string.Empty);
                    }
                }
            }
        }

        void SendNewsThatPBConfigurationChanged(ITaskResult connectTaskResult)
        {
            var pbConfigurationChangedErrors = connectTaskResult.Errors.FindAllErrors(PBRegistrationError.Domain, (int)PBRegistrationError.Code.ConfigurationChanged);
            if (pbConfigurationChangedErrors.Count() > 0)
            {
                var targetDevice = FindDevice(_processingItem);

                var news = ServiceLocator.GetInstance<INewsMessenger>();
                foreach (var error in pbConfigurationChangedErrors)
                {
                    if (error.AdditionalInfo is PBConfigurationChangedInfo info)
                    {
                        news.SendNow(MessageLogEventType.PB_ConfigurationChanged, info.PBName);
                    }
                }
            }
        }

        void SendNewsThatIPAddressConflicted(ITaskResult connectTaskResult)
        {
            var errors = connectTaskResult.Errors.FindAllErrors(DeviceRegistrationError.Domain, (int)DeviceRegistrationError.Code.IPAddressConflicted);
            if (errors.Count() > 0)
            {
                var news = ServiceLocator.GetInstance<INewsMessenger>();
                foreach (var error in errors)
                {
                    if (error.AdditionalInfo is string[] names)
                    {
                        // Duplicate names within one error's list are reported once, but a name
                        // that appears in two errors is reported twice.
                        foreach (var name in names.Distinct())
                        {
                            news.SendNow(MessageLogEventType.DeviceIPAddressConflict.ToDisplayName(), name);
                        }
                    }
                }
            }
        }

        // クライアント機器は１つのIDevice
        // PBの場合は、PBそのものが落ちている場合と、複数の受信機が接続できていない場合がある。
        static IEnumerable<IDevice> EnumerateConnectedDevice(IDevice targetDevice, ITaskResult connectTaskResult)
        {
            // For a portable base unit, the result's Detail, when it is a device list, gives the
            // devices to report whatever the error list holds. Any other device is reported only
            // when the result has no errors. Enumeration is deferred until the caller iterates.
            if (targetDevice is IPortableBaseUnit)
            {
                var list = connectTaskResult.Detail as IList<IDevice>;
                if (list != null)
                {
                    foreach (var device in list)
                    {
                        yield return device;
                    }
                }
            }
            else if (connectTaskResult.Errors.Count() == 0)
            {
                yield return targetDevice;
            }
        }

        /// <summary>
        /// AutoConnectから除外する条件のチェック
        /// </summary>
        static bool DeviceIsMarkedAsAutoConnectDisabled(IDevice device)
        {
            // Receivers are excluded after a region or unsupported-version detection. Any device
            // is excluded after an IP conflict or when marked to be ignored.
            if (device is IReceiver)
            {
                if ((device as IReceiver).Status is IReceiverStatus receiverStatus)
                {
                    if (receiverStatus.RegionErrorDetected)
                    {
                        return true;
                    }
                    if (receiverStatus.UnsupportedVersionDetected)
                    {
                        return true;
                    }
                }
            }

            // IReceiverを継承しているが、CommandDataBaseの方は参照先で判定してくれることに注意。
            if (device.DeviceStatus is IDeviceStatus deviceStatus)
            {
                if (deviceStatus.IPAddressConflictDetected)
                {
                    return true;
                }
                if (deviceStatus.AutoConnectIgnored)
                {
                    return true;
                }
            }
            return false;
        }

        void RaiseFinishd()
        {
            Finished?.Invoke(this, EventArgs.Empty);
        }

        IDevice FindDeviceWithIPAddress(string ipAddress)
        {
            // Matches on the string form of the IP, the same form Items store, and returns the
            // first match.
            return _deviceRepository.FindFirstDevice(x => x.IPAddress.ToString().Equals(ipAddress));
        }

        IDevice FindDevice(Item item)
        {
            if (item == null) return null;
            return FindDeviceWithIPAddress(item.IPAddress);
        }

        /// <summary>
        /// Two or more errors never match, so a match means the list holds exactly that one error.
        /// </summary>
        static bool Is(IEnumerable<IError> errors, PBRegistrationError.Code errorCode)
        {
            if (errors.Count() > 1) return false;
            return (errors.FindAllErrors(PBRegistrationError.Domain, (int)errorCode).Count() > 0);
        }

        /// <summary>
        /// A null device changes nothing. For a portable base unit the flag is also set,
        /// recursively, on each non-null receiver across its channels.
        /// </summary>
        static void MarkDeviceAsAutoConnectTarget(IDevice device, bool on)
        {
            if ((device?.DeviceStatus as IDeviceStatus) is IDeviceStatus deviceStatus)
            {
                deviceStatus.IsAutoConnectTarget = on;
            }
            if (device is IPortableBaseUnit)
            {
                var pb = device as IPortableBaseUnit;
                var channelLength = pb.NumberOfChannels;
                for (var i = 0; i < channelLength; i++)
                {
                    var receiver = pb.ReceiverAt(i);
                    if (receiver != null)
                    {
                        MarkDeviceAsAutoConnectTarget(receiver, on);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only the IP string; the device is looked up again each time it is needed.
        /// </summary>
        class Item
        {
            public Item(string ipAddress)
            {
                if (ipAddress == null)
                {
                    throw new ArgumentNullException(nameof(ipAddress));
                }
                IPAddress = ipAddress;
            }

            public string IPAddress { get; }
        }

        /// <summary>
        /// Starting is used only inside Start, and Stopping only inside InternalStop.
        /// </summary>
        enum State
        {
            Stopped = 0,
            Starting,
            Running,
            Stopping,
        }

        private readonly IDeviceRepository _deviceRepository;
        private readonly IDeviceConnector _deviceConnector;
        private readonly AutoConnectStatus _autoConnectStatus;
        readonly object _sync = new object();
        readonly TaskContainer<ITask<ITaskResult>> _taskContainer = new TaskContainer<ITask<ITaskResult>>();
        readonly List<Item> _waitingItems = new List<Item>();
        /// <summary>
        /// Set when the run is idle (suspended, stopped or finished) and reset when a connect
        /// starts.
        /// </summary>
        readonly System.Threading.ManualResetEventSlim _signaledOnIdle = new System.Threading.ManualResetEventSlim(false);
        private Item _processingItem = null;
        private State _state = State.Stopped;
        /// <summary>
        /// True from a connect start until its completion handler runs; while it is set, Resume
        /// leaves continuing to that handler.
        /// </summary>
        private bool _executingConnectTask;
        private bool _suspended;
        private int _tryCount = 0;
        private readonly int _tryCountMax;
        private readonly int _retryInterval;
        private readonly bool _shouldAppendRetryToStatus;
        /// <summary>
        /// True while StartRetry is sleeping; Resume then leaves the retry to that thread.
        /// </summary>
        private bool _isInRetryInterval = false;

        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
