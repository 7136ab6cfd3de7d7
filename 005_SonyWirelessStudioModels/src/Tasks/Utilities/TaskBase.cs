/*
 * Drives a task's lifecycle. Execute runs Process on the caller's thread and ExecuteAsync runs it
 * on a thread-pool task; both go through OnStarting, Process, storing the result, OnFinished and
 * the Finished event. Running state, result and progress live in protected properties guarded by
 * locking this instance, which subclasses such as AbortableTaskBase also lock on. A start request
 * made while the task is running is ignored.
 */
using System;
using System.Reflection;
using GalaSoft.MvvmLight;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Tasks.Utilities
{
	/// <summary>
	/// 
	/// 同期・非同期で実行できる ITask の基底クラスです。
	/// 
	/// 継承クラスは、Process() メソッドに処理を記載してください。
	/// 
	/// </summary>
	/// 
	/// <typeparam name="TTaskResult">
	/// タスク実行結果の型
	/// </typeparam>
	internal abstract class TaskBase<TTaskResult> : ObservableObject, ITask<TTaskResult>, Sony.WirelessStudio.Toolkit.ITask, IExecutableTask, IAsyncExecutableTask, ICleanup
	{
		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// 
		/// タスクの処理本体です。
		/// 
		/// </summary>
		/// 
		/// <param name="async">
		/// 呼出し方法が非同期の場合 true
		/// </param>
		protected abstract TTaskResult Process(bool async);

		public TaskBase()
		{
			IsDead = false;
			InternalIsRunning = false;
			InternalStatus = new TaskStatus();
		}

		#region protected properties

		protected TaskStatus InternalStatus { get; }

		protected TTaskResult InternalResult { get; set; }

		protected bool InternalIsRunning { get; set; }

		protected bool ShouldContinue { get; set; }

		protected bool IsDead { get; set; }

		#endregion

		#region public members

		public void Cleanup()
		{
			lock (this)
			{
				// The task is marked dead and ShouldContinue is cleared under the lock, and OnDead
				// is called while the lock is still held.
				IsDead = true;
				ShouldContinue = false;
				OnDead();
			}
		}

		/// <summary>
		/// 
		/// 実行中かどうかを取得します。
		/// 
		/// </summary>
		public bool IsRunning
		{
			get
			{
				lock (this)
				{
					return InternalIsRunning;
				}
			}
		}

		/// <summary>
		/// 
		/// タスクが終了したときに発生します。
		/// 
		/// </summary>
		public event EventHandler Finished;

		public ITaskStatus Status
		{
			get
			{
				lock (this)
				{
					return InternalStatus;
				}
			}
		}

		public TTaskResult Result
		{
			get
			{
				lock (this)
				{
					return InternalResult;
				}
			}
		}

		/// <summary>
		/// 
		/// タスクを同期で実行します。
		/// 
		/// </summary>
		public void Execute()
		{
			lock (this)
			{
				// The check and the setting of InternalIsRunning share one lock, so of two
				// concurrent starts only one goes ahead and the other returns without running.
				if (IsRunning)
				{
					return;
				}

				InternalIsRunning = true;
				ShouldContinue = true;
				InternalStatus.Progress = 0d;
			}

			Log.InfoFormat("Task Starting: {0}", GetType().Name);
			OnStarting();

			// Process runs outside the lock, so Status, Result and IsRunning can still be read
			// while it works.
			var result = Process(false);

			lock (this)
			{
				InternalStatus.Progress = 1d;
				InternalResult = result;
				// In this path the running flag is cleared before OnFinished and Finished. The
				// async path clears it only after OnFinished, so WaitUntilFinished in
				// AbortableTaskBase sees the end at different points in the two paths.
				InternalIsRunning = false;
			}

			OnFinished(false);
			Log.InfoFormat("Task Finished: {0}", GetType().Name);
			RaiseFinished();
		}

		/// <summary>
		/// 
		/// タスクを非同期で実行します。
		/// 
		/// </summary>
		public void ExecuteAsync()
		{
			lock (this)
			{
				if (IsRunning)
				{
					return;
				}

				InternalIsRunning = true;
				ShouldContinue = true;
				InternalStatus.Progress = 0d;
			}

			Log.InfoFormat("Task Starting: {0}", GetType().Name);
			OnStarting();

			// OnStarting has already run on the calling thread; only Process, OnFinished and the
			// Finished event run on the thread-pool task.
			System.Threading.Tasks.Task.Factory.StartNew(() =>
			{
				Log.InfoFormat("Task Starting (Internal): {0}", GetType().Name);

				var result = default(TTaskResult);
				try
				{
					result = Process(true);
				}
				catch (Exception ex)
				{
					Log.FatalFormat("{0}", ex);
					// An exception from Process is logged and the task finishes as usual, with an
					// undefined error as its result where the result type allows it.
					if (TaskResultUtility.CreateWithUndefinedError() is TTaskResult error)
					{
						result = error;
					}
				}

				lock (this)
				{
					InternalResult = result;
				}

				InternalStatus.Progress = 1d;
				OnFinished(true);
				Log.InfoFormat("Task Finished: {0}", GetType().Name);

				lock (this)
				{
					// InternalIsRunning stays true through OnFinished, so a new start cannot begin
					// before OnFinished has completed.
					InternalIsRunning = false;
				}

				RaiseFinished();
			});
		}

		#endregion

		#region protected methods

		protected void RaiseFinished()
		{
			// The event is raised outside any lock and after the running flag is cleared, so a
			// handler can start the task again.
			Finished?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void OnStarting()
		{
		}

		protected virtual void OnFinished(bool async)
		{
		}

		protected virtual void OnDead()
		{
		}

		#endregion
	}
}
