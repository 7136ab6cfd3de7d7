/*
 * Watches the running-mode changer and shows progress windows while devices are being connected
 * and searched. When the switch to online mode finishes, it reports device errors, saves dirty RF
 * chart grapher contents and starts grapher capture. Handlers are attached in the constructor and
 * detached by Cleanup. Two lock objects order the handlers: the search handler holds the connect
 * lock while posting its UI work, and the finish handler holds the search lock while posting its
 * own. Every handler does its UI work through CheckBeginInvokeOnUI.
 */
using System;
using System.Reflection;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Services
{
    public class RunningModeChangerEventRecipient : ICleanup
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public RunningModeChangerEventRecipient()
            : this(Context.Instance.ModelLocator.GetInstance<IRunningModeChanger>(), Context.Instance.ModelLocator.GetInstance<IRFChartGrapherManager>())
        {
        }

        public RunningModeChangerEventRecipient(IRunningModeChanger runningModeChanger, IRFChartGrapherManager rfChartGrapherManager)
        {
            if (runningModeChanger == null)
            {
                throw new ArgumentNullException("runningModeChanger");
            }

            if (rfChartGrapherManager == null)
            {
                throw new ArgumentNullException("rfChartGrapherManager");
            }

            RunningModeChanger = runningModeChanger;
            RFChartGrapherManager = rfChartGrapherManager;
            // Unlike the two constructor arguments, this one comes from the model locator and is
            // not null-checked.
            DeveloperConfiguration = Context.Instance.ModelLocator.GetInstance<IDeveloperConfiguration>();

            LockObjectForConnect = new object();
            LockObjectForSearch = new object();

            RunningModeChanger.ConnectDevicesTaskStarted += RunningModeChanger_ConnectDevicesTaskStarted;
            RunningModeChanger.SearchDevicesTaskStarted += RunningModeChanger_SearchDevicesTaskStarted;
            RunningModeChanger.ChangeRunningModeToOnlineTaskFinished += RunningModeChanger_ChangeRunningModeToOnlineTaskFinished;
        }

        public void Cleanup()
        {
            RunningModeChanger.ConnectDevicesTaskStarted -= RunningModeChanger_ConnectDevicesTaskStarted;
            RunningModeChanger.SearchDevicesTaskStarted -= RunningModeChanger_SearchDevicesTaskStarted;
            RunningModeChanger.ChangeRunningModeToOnlineTaskFinished -= RunningModeChanger_ChangeRunningModeToOnlineTaskFinished;
        }

        private IRunningModeChanger RunningModeChanger { get; }

        private IRFChartGrapherManager RFChartGrapherManager { get; }

        private IDeveloperConfiguration DeveloperConfiguration { get; }

        private object LockObjectForConnect { get; set; }

        private object LockObjectForSearch { get; set; }

        private void RunningModeChanger_ConnectDevicesTaskStarted(object sender, GenericEventArgs<ITask<ITaskResult>> e)
        {
            // The connect lock is taken inside the UI callback, so it guards the send on the UI
            // thread, not on the thread that raised the event.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                lock (LockObjectForConnect)
                {
                    var connectTask = e.Content;

                    new OpenProgressWindowMessage()
                        .Do(x => { x.Title = "Connect"; })
                        .Do(x => { x.MessageText = "Now changing to Online mode from Offline mode...\nWait a moment.."; })
                        .Do(x => { x.Task = connectTask; })
                        .Send();
                }
            });
        }

        private void RunningModeChanger_SearchDevicesTaskStarted(object sender, GenericEventArgs<ITask<ITaskResult>> e)
        {
            // The connect lock is held on the raising thread only around CheckBeginInvokeOnUI. On
            // the UI thread the callback runs inside that lock; elsewhere the lock is released
            // once the work is posted. Unlike the connect window, this one also binds
            // ProgressSource to the task's Status.
            lock (LockObjectForConnect)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    lock (LockObjectForSearch)
                    {
                        var searchDevicesTask = e.Content;

                        new OpenProgressWindowMessage()
                            .Do(x => { x.Title = "Search devices"; })
                            .Do(x => { x.MessageText = "Now Searching..."; })
                            .Do(x => { x.ProgressSource = searchDevicesTask.Status; })
                            .Do(x => { x.Task = searchDevicesTask; })
                            .Send();
                    }
                });
            }
        }

        private void RunningModeChanger_ChangeRunningModeToOnlineTaskFinished(object sender, GenericEventArgs<ITask<ITaskResult>> e)
        {
            // Same pattern as the search handler, with the search lock held around the posting.
            lock (LockObjectForSearch)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    var changeTask = e.Content;
                    // This wait runs on the UI thread, so the UI is blocked until the task is
                    // done; the result is read only after it.
                    changeTask.WaitUntilDone();
                    if (changeTask.Result.ResultCode == TaskResultCode.Error)
                    {
                        // Only the Error result code triggers the error report; every code then
                        // falls through to saving and capture.
                        DeviceErrorUtility.RespondErrors(changeTask.Result.Errors);
                    }

                    // Dirty grapher contents are saved before capture starts, and this runs
                    // whether or not the change failed.
                    RFChartGrapherActivity.SaveAllContentsIfDirty(RFChartGrapherManager);
                    StartRFChartGrapherCaptureIfNeeded();
                });
            }
        }

        private void StartRFChartGrapherCaptureIfNeeded()
        {
            // Capture starts unless the developer configuration is enabled and GetBool returns
            // true for RFChartGrapher/DisableCaptureAtOnline, with false passed as its fallback.
            // For example, with IsEnabled false the key is never read and capture starts.
            bool shouldStartCapture = true;
            if (this.DeveloperConfiguration.IsEnabled)
            {
                if (this.DeveloperConfiguration.GetBool("RFChartGrapher", "DisableCaptureAtOnline", false))
                {
                    shouldStartCapture = false;
                }
            }
            if (shouldStartCapture)
            {
                RFChartGrapherManager.StartCapture();
            }
        }
    }
}
