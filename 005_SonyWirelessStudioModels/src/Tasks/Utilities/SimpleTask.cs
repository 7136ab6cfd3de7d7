/*
 * Runs a function supplied by the caller as the task body, so it gets TaskBase's synchronous and
 * asynchronous execution, the Finished event and the stored Result.
 */
using System;

namespace Sony.WirelessStudio.Models.Tasks.Utilities
{
	/// <summary>
	/// 
	/// 渡された処理をそのまま実行するタスクです。
	/// 
	/// </summary>
	/// 
	/// <typeparam name="TTaskResult">
	/// タスク実行結果の型
	/// </typeparam>
	internal class SimpleTask<TTaskResult> : TaskBase<TTaskResult>
	{
		public SimpleTask(Func<TTaskResult> process)
		{
			if (null == process)
			{
				throw new ArgumentNullException(nameof(process));
			}

			ProcessFunc = process;
		}

		/// <summary>
		/// 
		/// 実行する処理
		/// 
		/// </summary>
		private Func<TTaskResult> ProcessFunc { get; }

		protected override TTaskResult Process(bool async)
		{
			return ProcessFunc();
		}
	}
}
