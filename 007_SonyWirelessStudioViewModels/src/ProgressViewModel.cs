/*
 * Drives a progress window from objects supplied by the caller. A string source feeds the message,
 * a progress source feeds the bar, a task's completion is forwarded, and an optional abortable
 * object is handed to the abort command. Each source setter moves its change subscription from the
 * old object to the new one and copies the current value at once. Later updates come through the
 * handlers, which apply the copy on the UI thread. Progress can be applied synchronously, blocking
 * the reporting thread, or queued. Cleanup detaches from both sources and the task and cleans up
 * the abort command.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ViewModels.Commands;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels
{
    public class ProgressViewModel : ViewModelBase, IProgressViewModel
    {
        //LCOV_EXCL_START
        private static readonly ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private string windowTitle;

        private IStringSource messageSource;
        private string message = String.Empty; // LCOV_EXCL_LINE

        private IProgressSource progressSource;
        private double progress;

        private ITask task;

        private IAbortable aborter;

        /// <summary>
        /// Read on whatever thread raises Progress changes and written by callers, so both
        /// accessors lock.
        /// </summary>
        private bool shouldUpdateProgressSynchronously;

        public ProgressViewModel()
            : this(null)
        {
        }

        /// <summary>
        /// A null caption becomes "Abort"; the abort command is created once here and kept for the
        /// life of the view model.
        /// </summary>
        public ProgressViewModel(string abortCaption)
        {
            this.AbortCaption = abortCaption == null ? DefaultAbortCaption : abortCaption;
            this.AbortCommand = new AbortCommand()
            {
                LogMessage = "ProgressWindow/Cancel",
            };
        }

        public override void Cleanup()
        {
            PropertyChangedEventHelper.UnobserveWeakly(this.messageSource, this.MessageSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.progressSource, this.ProgressSource_PropertyChanged);

            // Setting Task to null goes through its setter, which removes the Finished handler
            // from the current task.
            this.Task = null;

            this.AbortCommand.Cleanup();
            base.Cleanup();
        }

        private static string DefaultAbortCaption
        {
            get { return "Abort"; }
        }

        public string WindowTitle
        {
            get
            {
                return this.windowTitle;
            }
            // Every assignment, even of an unchanged value, sends the title through the default
            // Messenger under SetProgressWindowTitleMessage.Token instead of raising
            // PropertyChanged.
            set
            {
                this.windowTitle = value;

                var msg = new SetProgressWindowTitleMessage(this.windowTitle);
                Messenger.Default.Send(msg, SetProgressWindowTitleMessage.Token);
            }
        }

        public IStringSource MessageSource
        {
            get
            {
                return this.messageSource;
            }

            // The old source is unobserved before the field changes, so its events stop; the new
            // source must be non-null, because OnMessageSourceChanged reads its Value right away.
            set
            {
                if (this.messageSource != value)
                {
                    PropertyChangedEventHelper.UnobserveWeakly(this.messageSource, this.MessageSource_PropertyChanged);
                    this.messageSource = value;
                    PropertyChangedEventHelper.ObserveWeakly(this.messageSource, this.MessageSource_PropertyChanged);
                    OnMessageSourceChanged();
                }
            }
        }

        public IProgressSource ProgressSource
        {
            get
            {
                return this.progressSource;
            }

            // Same swap as MessageSource; the new source must be non-null, because
            // OnProgressSourceChanged reads its Progress right away.
            set
            {
                if (this.progressSource != value)
                {
                    PropertyChangedEventHelper.UnobserveWeakly(this.progressSource, this.ProgressSource_PropertyChanged);
                    this.progressSource = value;
                    PropertyChangedEventHelper.ObserveWeakly(this.progressSource, this.ProgressSource_PropertyChanged);
                    OnProgressSourceChanged();
                }
            }
        }

        public ITask Task
        {
            get
            {
                return this.task;
            }

            // Finished is attached through WeakEventManager by event name, so the task holds no
            // strong reference to this view model; the old task is detached before the new one is
            // attached.
            set
            {
                if (this.task != value)
                {
                    if (this.task != null)
                    {
                        WeakEventManager<ITask, EventArgs>.RemoveHandler(this.task, "Finished", this.Task_Finished);
                    }

                    this.task = value;

                    if (this.task != null)
                    {
                        WeakEventManager<ITask, EventArgs>.AddHandler(this.task, "Finished", this.Task_Finished);
                    }
                }
            }
        }

        public IAbortable Aborter
        {
            get
            {
                return this.aborter;
            }
            set
            {
                if (this.aborter != value)
                {
                    this.aborter = value;
                    OnAborterChanged();
                }
            }
        }

        public bool Aborted
        {
            get
            {
                return this.AbortCommand.IsAborted;
            }
        }

        public bool ShouldUpdateProgressSynchronously
        {
            get
            {
                lock (this)
                {
                    return this.shouldUpdateProgressSynchronously;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.shouldUpdateProgressSynchronously != value)
                    {
                        this.shouldUpdateProgressSynchronously = value;
                    }
                }
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }

            // Each distinct message is also logged; assigning the same text again neither notifies
            // nor logs.
            set
            {
                if (this.message != value)
                {
                    this.message = value;
                    this.RaisePropertyChanged("Message");

                    Log.InfoFormat("Message={0}", this.message);
                }
            }
        }

        public double Progress
        {
            get
            {
                return this.progress;
            }

            set
            {
                if (this.progress != value)
                {
                    this.progress = value;
                    this.RaisePropertyChanged("Progress");
                }
            }
        }

        public bool ProgressVisible
        {
            get
            {
                return this.ProgressSource != null;
            }
        }

        /// <summary>
        /// The value is re-read on every get, but its change is announced only when ProgressSource
        /// is replaced.
        /// </summary>
        public bool IsIndeterminate
        {
            get
            {
                return this.ProgressSource != null ? this.ProgressSource.IsIndeterminate : false;
            }
        }

        public bool Abortable
        {
            get
            {
                return this.Aborter != null;
            }
        }

        public AbortCommand AbortCommand
        {
            get;
        }

        public string AbortCaption
        {
            get;
        }

        private void OnMessageSourceChanged()
        {
            this.Message = this.MessageSource.Value;
        }

        /// <summary>
        /// Also announces ProgressVisible and IsIndeterminate, which are computed from the source
        /// and have no setters of their own.
        /// </summary>
        private void OnProgressSourceChanged()
        {
            this.Progress = this.ProgressSource.Progress;
            this.RaisePropertyChanged("ProgressVisible");
            this.RaisePropertyChanged("IsIndeterminate");
        }

        private void OnAborterChanged()
        {
            // Hands the aborter to the command and re-announces Abortable, which is derived from
            // Aborter.
            this.AbortCommand.Aborter = this.Aborter;
            this.RaisePropertyChanged("Abortable");
        }

        public event EventHandler Finished;

        private void MessageSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                Action operation = new Action
                (
                    () =>
                    {
                        this.Message = this.MessageSource.Value;
                    }
                );
                DispatcherHelper.CheckBeginInvokeOnUI(operation);
            }
        }

        /// <summary>
        /// In synchronous mode, Dispatcher.Invoke blocks the raising thread until the UI thread has
        /// stored the value; otherwise the update is queued and the reporting thread goes on.
        /// </summary>
        private void ProgressSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Progress")
            {
                if (this.ShouldUpdateProgressSynchronously)
                {
                    Action operation = new Action
                    (
                        () =>
                        {
                            this.Progress = this.ProgressSource.Progress;
                        }
                    );
                    DispatcherHelper.UIDispatcher.Invoke(operation);
                }
                else
                {
                    Action operation = new Action
                    (
                        () =>
                        {
                            this.Progress = this.ProgressSource.Progress;
                        }
                    );
                    DispatcherHelper.CheckBeginInvokeOnUI(operation);
                }
            }
        }

        /// <summary>
        /// The task may finish on any thread; Finished is raised on the UI thread with this view
        /// model as sender and only when a handler is attached.
        /// </summary>
        private void Task_Finished(object sender, EventArgs e)
        {
            Action operation = new Action
            (
                () =>
                {
                    if (this.Finished != null)
                    {
                        this.Finished(this, EventArgs.Empty);
                    }
                }
            );
            DispatcherHelper.CheckBeginInvokeOnUI(operation);
        }
        //LCOV_EXCL_STOP
    }
}
