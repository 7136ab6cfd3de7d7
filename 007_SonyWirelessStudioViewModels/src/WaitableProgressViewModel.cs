/*
 * Drives a progress window for a running task and paces how fast progress reaches the view.
 * Progress values, and progress-with-message pairs, are captured as the progress source raises
 * them and queued on the UI thread. A small phase machine then shows them one per wait-timer
 * interval. The first display waits one interval. Once the task has signalled completion and both
 * queues are empty, the view model raises Finished. Message text, aborter and window title pass
 * straight through, and the event subscriptions are weak and released in Cleanup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using log4net;
using log4net.Core;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Commands;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    public class WaitableProgressViewModel : ViewModelBase, IProgressViewModel
    {
        /// <summary>
        /// Default pause between displayed updates, in milliseconds.
        /// </summary>
        private static int DefaultWaitTime = 10;

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string windowTitle;
        private IStringSource messageSource;
        private IProgressSource progressSource;
        private ITask task;
        private IAbortable aborter;
        private int waitTime;
        private string message = string.Empty;
        private double progress;
        private Phase phase;

        public WaitableProgressViewModel()
            : this(null)
        {
        }

        /// <summary>
        /// A null caption falls back to "Abort". The timer's Tick is subscribed weakly, so the
        /// timer does not keep this object alive.
        /// </summary>
        public WaitableProgressViewModel(string abortCaption)
        {
            AbortCaption = abortCaption == null ? DefaultAbortCaption : abortCaption;
            TaskFinished = false;
            ProgressQueue = new List<double>();
            ProgressSyncMessageQueue = new List<Tuple<double, string>>();
            waitTime = DefaultWaitTime;
            WaitTimer = new DispatcherTimer();
            WaitTimer.Interval = TimeSpan.FromMilliseconds(waitTime);
            WeakEventManager<DispatcherTimer, EventArgs>.AddHandler(WaitTimer, "Tick", WaitTimer_Tick);
            AbortCommand = new AbortCommand { LogMessage = "ProgressWindow/Cancel" };
        }

        /// <summary>
        /// Init lasts until the first update request. Starting covers the first interval, and
        /// Started lasts while queued values are shown. Finished is set once Finished has been
        /// raised; later updates show nothing.
        /// </summary>
        private enum Phase
        {
            Init,
            Starting,
            Started,
            Finished,
        }

        private static string DefaultAbortCaption
        {
            get
            {
                return "Abort";
            }
        }

        public string WindowTitle
        {
            get
            {
                return windowTitle;
            }

            set
            {
                windowTitle = value;
                // The title reaches the window through a messenger token, not a property change,
                // so no PropertyChanged is raised.
                Messenger.Default.Send<SetProgressWindowTitleMessage>(new SetProgressWindowTitleMessage(windowTitle), SetProgressWindowTitleMessage.Token);
            }
        }

        public IStringSource MessageSource
        {
            get
            {
                return messageSource;
            }

            set
            {
                // The old source is unobserved before the new one is observed. The current value
                // is copied at once, so the view does not wait for the next change.
                if (messageSource != value)
                {
                    PropertyChangedEventHelper.UnobserveWeakly(messageSource, MessageSource_PropertyChanged);
                    messageSource = value;
                    PropertyChangedEventHelper.ObserveWeakly(messageSource, MessageSource_PropertyChanged);
                    OnMessageSourceChanged();
                }
            }
        }

        public IProgressSource ProgressSource
        {
            get
            {
                return progressSource;
            }

            set
            {
                if (progressSource != value)
                {
                    PropertyChangedEventHelper.UnobserveWeakly(progressSource, ProgressSource_PropertyChanged);
                    progressSource = value;
                    PropertyChangedEventHelper.ObserveWeakly(progressSource, ProgressSource_PropertyChanged);
                    OnProgressSourceChanged();
                }
            }
        }

        public ITask Task
        {
            get
            {
                return task;
            }

            set
            {
                if (task != value)
                {
                    if (task != null)
                    {
                        // Swapping tasks removes the old handler, so only the current task's
                        // completion reaches this view model.
                        WeakEventManager<ITask, EventArgs>.RemoveHandler(task, "Finished", Task_Finished);
                    }

                    task = value;
                    if (task != null)
                    {
                        WeakEventManager<ITask, EventArgs>.AddHandler(task, "Finished", Task_Finished);
                    }
                }
            }
        }

        public IAbortable Aborter
        {
            get
            {
                return aborter;
            }

            set
            {
                if (aborter != value)
                {
                    aborter = value;
                    OnAborterChanged();
                }
            }
        }

        public bool Aborted
        {
            get
            {
                return AbortCommand.IsAborted;
            }
        }

        public int WaitTime
        {
            get
            {
                return waitTime;
            }

            set
            {
                if (waitTime != value)
                {
                    waitTime = value;
                    // Sets how long each displayed value stays before the next one is taken.
                    WaitTimer.Interval = TimeSpan.FromMilliseconds(waitTime);
                }
            }
        }

        public string Message
        {
            get
            {
                return message;
            }

            set
            {
                if (message != value)
                {
                    message = value;
                    this.RaisePropertyChanged("Message");
                    Log.InfoFormat("Message={0}", message);
                }
            }
        }

        public double Progress
        {
            get
            {
                return progress;
            }

            set
            {
                if (progress != value)
                {
                    progress = value;
                    this.RaisePropertyChanged("Progress");
                }
            }
        }

        public bool ProgressVisible
        {
            get
            {
                return ProgressSource != null;
            }
        }

        public bool IsIndeterminate
        {
            get
            {
                // Without a source the bar counts as determinate. The view is told to re-read this
                // only when a new source is assigned, because the source handler ignores other
                // property names.
                if (ProgressSource == null)
                {
                    return false;
                }

                return ProgressSource.IsIndeterminate;
            }
        }

        public bool Abortable
        {
            get
            {
                return Aborter != null;
            }
        }

        public AbortCommand AbortCommand { get; }

        public string AbortCaption { get; }

        private List<double> ProgressQueue { get; }

        private List<Tuple<double, string>> ProgressSyncMessageQueue { get; }

        /// <summary>
        /// True from the first update request until both queues drain. While it is set, new values
        /// are only queued, and the running timer loop picks them up.
        /// </summary>
        private bool IsUpdating { get; set; }

        private bool IsWaiting
        {
            get
            {
                return WaitTimer.IsEnabled;
            }
        }

        private DispatcherTimer WaitTimer { get; set; }

        private bool TaskFinished { get; set; }

        public override void Cleanup()
        {
            // Releases every subscription this object made: the timer, both sources, and, through
            // the Task setter, the task's Finished event.
            WeakEventManager<DispatcherTimer, EventArgs>.RemoveHandler(WaitTimer, "Tick", WaitTimer_Tick);
            PropertyChangedEventHelper.UnobserveWeakly(messageSource, MessageSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(progressSource, ProgressSource_PropertyChanged);
            Task = null;
            AbortCommand.Cleanup();
            base.Cleanup();
        }

        public event EventHandler Finished;

        private void OnMessageSourceChanged()
        {
            Message = MessageSource.Value;
        }

        private void OnProgressSourceChanged()
        {
            Progress = ProgressSource.Progress;
            this.RaisePropertyChanged("ProgressVisible");
            this.RaisePropertyChanged("IsIndeterminate");
        }

        private void OnAborterChanged()
        {
            AbortCommand.Aborter = Aborter;
            this.RaisePropertyChanged("Abortable");
        }

        private void UpdateIfNecessary()
        {
            // Starts the update loop only when it is idle; otherwise the queued item waits for the
            // loop's next tick.
            if (!IsUpdating)
            {
                IsUpdating = true;
                Update();
            }
        }

        private void Update()
        {
            switch (phase)
            {
                case Phase.Init:
                    {
                        // The first request never shows a value directly; it waits one interval,
                        // so items arriving together are queued first.
                        phase = Phase.Starting;
                        WaitTimer.Start();
                        break;
                    }

                case Phase.Starting:
                    {
                        // On a tick the timer has just been stopped, so this advances to Started
                        // and shows the first queued value.
                        if (!IsWaiting)
                        {
                            phase = Phase.Started;
                            UpdateProgress();
                        }

                        break;
                    }

                case Phase.Started:
                    {
                        if (!IsWaiting)
                        {
                            UpdateProgress();
                        }

                        break;
                    }

                case Phase.Finished:
                    {
                        // Once finished, update requests are accepted and cleared again without
                        // showing anything, so values arriving after Finished stay queued.
                        IsUpdating = false;
                        break;
                    }
            }
        }

        private void UpdateProgress()
        {
            // Plain progress values drain before any progress-with-message pair, whatever their
            // arrival order, and each shown value restarts the timer. With 10 ms, values 0.2, 0.5
            // and 0.9 arriving together are shown at about 10, 20 and 30 ms. At the 40 ms tick the
            // queues are empty and the loop stops, and Finished follows if the task is done.
            if (ProgressQueue.Count > 0)
            {
                Progress = ProgressQueue[0];
                ProgressQueue.RemoveAt(0);
                WaitTimer.Start();
                return;
            }

            if (ProgressSyncMessageQueue.Count > 0)
            {
                Progress = ProgressSyncMessageQueue[0].Item1;
                Message = ProgressSyncMessageQueue[0].Item2;
                ProgressSyncMessageQueue.RemoveAt(0);
                WaitTimer.Start();
            }
            else
            {
                IsUpdating = false;
                // With nothing left to show, a finished task ends here. A task that reported no
                // progress at all still waits one interval before reaching this point.
                if (TaskFinished)
                {
                    Finish();
                }
            }
        }

        private void WaitTimer_Tick(object sender, EventArgs e)
        {
            WaitTimer.Stop();
            Update();
        }

        private void Finish()
        {
            phase = Phase.Finished;
            Finished?.Invoke(this, EventArgs.Empty);
        }

        private void MessageSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // The value is read again on the UI thread, so rapid changes collapse to the
                // latest message instead of being queued.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    Message = MessageSource.Value;
                });
            }
        }

        private void ProgressSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Progress")
            {
                // The value is captured on the raising thread before dispatching, so every
                // reported value is queued even if the source moves on first.
                double progress = ProgressSource.Progress;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    ProgressQueue.Add(progress);
                    UpdateIfNecessary();
                });
            }
            else if (e.PropertyName == "ProgressSyncMessage")
            {
                Tuple<double, string> progressSyncMessage = ProgressSource.ProgressSyncMessage;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    ProgressSyncMessageQueue.Add(progressSyncMessage);
                    UpdateIfNecessary();
                });
            }
        }

        private void Task_Finished(object sender, EventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Completion also kicks the loop, so an idle view model already in Started
                // finishes at once.
                TaskFinished = true;
                UpdateIfNecessary();
            });
        }
    }
}
