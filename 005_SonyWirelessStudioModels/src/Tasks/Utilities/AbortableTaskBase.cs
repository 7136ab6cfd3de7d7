using System.Reflection;
using System.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Tasks.Utilities
{
	/// <summary>
	/// 
	/// 中断機構を持った ITask の実装クラスです。
	/// 
	/// 継承クラスは、Process() メソッドに中断条件を記載してください。
	/// また、その中断条件の判断には IsAborted プロパティを使用してください。
	/// 
	/// 中断されると、IsAborted プロパティが true となります。
	/// 
	/// </summary>
	/// 
	/// <typeparam name="TTaskResult">
	/// タスク実行結果の型
	/// </typeparam>
	internal abstract class AbortableTaskBase<TTaskResult> : TaskBase<TTaskResult>, IAbortableTask<TTaskResult>
	{
		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// 
		/// 中断されているかどうかを保持します。
		/// 
		/// 同時アクセスに対してLockをかけてください。
		/// 
		/// </summary>
		/// 
		/// <value>
		/// 
		/// true:
		/// 中断されています。
		/// 
		/// false:
		/// 中断されていません。
		/// 
		/// </value>
		private bool InternalIsAborted { get; set; }



		/// <summary>
		/// 
		/// 中断されているかどうかを取得します。
		/// 
		/// </summary>
		/// 
		/// <returns>
		/// 
		/// true:
		/// 中断されています。
		/// 
		/// false:
		/// 中断されていません。
		/// 
		/// </returns>
		public bool IsAborted
		{
			get
			{
				lock (this)
				{
					return InternalIsAborted;
				}
			}
		}

		/// <summary>
		/// 
		/// 中断を要求し、中断を終えるまで待ちます。
		/// 
		/// </summary>
		/// 
		/// <remarks>
		/// 
		/// プロセスが終了した場合に、このメソッドが戻ります。
		/// プロセスが中断されるかどうかは問いません。
		/// 
		/// </remarks>
		/// 
		public void Abort()
		{
			AbortAsync();

			// Waits at most 100 polls of 50 ms, about 5 seconds; on timeout it only logs, so the
			// caller may return while Process is still running.
			if (!WaitUntilFinished(50, 100))
			{
				Log.Warn("Timeout");
			}
		}

		/// <summary>
		/// 
		/// 中断を要求します。
		/// 
		/// </summary>
		/// 
		/// <remarks>
		/// 
		/// InternalAbort に実装を丸投げしています。
		/// 
		/// </remarks>
		/// 
		public void AbortAsync()
		{
			lock (this)
			{
				// Runs under the same lock that Execute uses to set InternalIsRunning, so the
				// running check and the flag write see a consistent state.
				InternalAbort();
			}
		}

		/// <summary>
		/// 
		/// 中断を要求します。
		/// 
		/// 同時アクセスに対してLockをかけてください。
		/// 
		/// </summary>
		/// 
		/// <remarks>
		/// 
		/// InternalIsRunning プロパティにて実行中かどうかを判断しています。
		/// 
		/// </remarks>
		/// 
		protected virtual void InternalAbort()
		{
			// A second abort, or an abort before the task starts or after it ends, is ignored, so
			// IsAborted stays false for a task that never ran.
			if (InternalIsAborted || !InternalIsRunning)
			{
				return;
			}

			Log.InfoFormat("");

			InternalIsAborted = true;
		}

		protected bool WaitUntilFinished(int sleepTimeInMilliSec, int retryCount)
		{
			for (var i = 0; i < retryCount; ++i)
			{
				// The lock is held only for the check and never during the sleep, so the worker
				// can take it to clear InternalIsRunning.
				lock (this)
				{
					if (!InternalIsRunning)
					{
						return true;
					}
				}

				Thread.Sleep(sleepTimeInMilliSec);
			}

			return false;
		}
	}
}
