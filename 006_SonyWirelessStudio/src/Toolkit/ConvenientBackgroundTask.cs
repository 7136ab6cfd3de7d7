/*
 * Runs a function on a thread-pool thread and exposes its progress and result. Run reads the Task
 * delegate, sets IsRunning, and queues the function with the shared ProgressState. The function
 * writes progress through IProgressControl, and the screen reads it through IProgressSource. When
 * the function returns or throws, IsRunning is cleared and Finished is raised, through the
 * Dispatcher when one was given. Abort only sets a flag, which the function must poll through
 * IsAborted.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// <see cref="Task"/> をバックグラウンドのスレッドで実行するタスク。Task は進捗を IProgressControl に書き、
    /// 画面は同じ値を <see cref="ProgressSource"/> から読む。Dispatcher を渡すと、進捗の変更通知と
    /// Finished はそのスレッドで発生する。
    /// </summary>
    public class ConvenientBackgroundTask<T> : IAbortableTask
    {
        private readonly ProgressState progress;
        /// <summary>
        /// Marked volatile so that other threads polling IsRunning or IsAborted see the worker's
        /// writes without a lock.
        /// </summary>
        private volatile bool isRunning;
        private volatile bool isAborted;

        public ConvenientBackgroundTask() : this(null)
        {
        }

        public ConvenientBackgroundTask(Dispatcher dispatcher)
        {
            Dispatcher = dispatcher;
            // The progress object gets the same dispatcher, so property-change notifications go to
            // the same thread as Finished.
            this.progress = new ProgressState(dispatcher);
        }

        /// <summary>
        /// 実行する処理。
        /// </summary>
        public Func<IProgressControl, T> Task { get; set; }

        public IProgressSource ProgressSource => this.progress;

        public bool IsRunning => this.isRunning;

        /// <summary>
        /// Abort が呼ばれたか。Task はこれを見て処理を打ち切る。
        /// </summary>
        public bool IsAborted => this.isAborted;

        /// <summary>
        /// Task の戻り値。
        /// </summary>
        public T Result { get; private set; }

        private Dispatcher Dispatcher { get; }

        public event EventHandler Finished;

        /// <summary>
        /// Task をバックグラウンドで開始する。
        /// </summary>
        public void Run()
        {
            // Task is read once into a local, so replacing the property after Run has been called
            // does not change what runs.
            var task = Task ?? throw new InvalidOperationException("Task is not set.");
            // Set before queueing, so IsRunning is already true when Run returns, even if the pool
            // has not started the work yet.
            this.isRunning = true;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    Result = task(this.progress);
                }
                finally
                {
                    // Cleared before Finished is raised, so handlers see IsRunning as false. When
                    // the function throws, the assignment to Result never happens and Result keeps
                    // its previous value.
                    this.isRunning = false;
                    Invoke(() => Finished?.Invoke(this, EventArgs.Empty));
                }
            });
        }

        public void Abort()
        {
            this.isAborted = true;
        }

        private void Invoke(Action action)
        {
            // Runs inline when there is no dispatcher or the caller is already on the dispatcher's
            // thread. Otherwise it queues the action with BeginInvoke, so the worker thread does
            // not wait for the handlers.
            if (Dispatcher == null || Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.BeginInvoke(action);
            }
        }

        private sealed class ProgressState : IProgressSource, IProgressControl, INotifyPropertyChanged
        {
            private readonly Dispatcher dispatcher;
            private double value;
            /// <summary>
            /// The progress value and its message travel together in one immutable tuple, so a
            /// reader gets both from the same assignment.
            /// </summary>
            private Tuple<double, string> syncMessage;
            private bool isIndeterminate;

            public ProgressState(Dispatcher dispatcher)
            {
                this.dispatcher = dispatcher;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public double Progress
            {
                get => this.value;
                set { this.value = value; Raise(nameof(Progress)); }
            }

            public Tuple<double, string> ProgressSyncMessage
            {
                get => this.syncMessage;
                set { this.syncMessage = value; Raise(nameof(ProgressSyncMessage)); }
            }

            public bool IsIndeterminate
            {
                get => this.isIndeterminate;
                set { this.isIndeterminate = value; Raise(nameof(IsIndeterminate)); }
            }

            private void Raise(string propertyName)
            {
                // The property name is captured, so a queued notification still names the property
                // that changed. The value a handler reads when the notification runs may already
                // be newer.
                Action raise = () => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                if (this.dispatcher == null || this.dispatcher.CheckAccess())
                {
                    raise();
                }
                else
                {
                    this.dispatcher.BeginInvoke(raise);
                }
            }
        }
    }
}
