/*
 * Base class for tasks that change a device property. It holds an optional error sink and a wait
 * helper that polls a completion check until the check succeeds, the task is aborted, or the
 * device-status timeout from Constants passes.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Tasks.Utilities
{
	/// <summary>
	/// 
	/// デバイスプロパティを変更するタスクの基底クラスです。
	/// 
	/// </summary>
	/// 
	/// <typeparam name="TTaskResult">
	/// タスク実行結果の型
	/// </typeparam>
	internal abstract class ChangeDevicePropertyTaskBase<TTaskResult> : AbortableTaskBase<TTaskResult>
	{
		public ChangeDevicePropertyTaskBase()
			: this(null)
		{
		}

		/// <summary>
		/// The error editor may be null; the parameterless constructor passes null.
		/// </summary>
		public ChangeDevicePropertyTaskBase(IErrorBagEditor errorBagEditor)
		{
			ErrorBagEditor = errorBagEditor;
		}

		/// <summary>
		/// 
		/// エラー情報の書き込み先
		/// 
		/// </summary>
		protected IErrorBagEditor ErrorBagEditor { get; }

		/// <summary>
		/// 
		/// 完了するか、中断されるか、タイムアウトするまで待ちます。
		/// 
		/// </summary>
		/// 
		/// <param name="checkDone">
		/// 完了したかどうかを判断するメソッド
		/// </param>
		protected WaitResult WaitUntilDone(Func<bool> checkDone)
		{
			// IsAborted is passed as the stop condition, so an Abort on this task can end the wait
			// before the timeout.
			return TaskUtility.WaitUntilDone(
				() => checkDone(),
				() => IsAborted,
				Constants.DeviceStatusWait.TimeoutInMilliSec,
				Constants.DeviceStatusWait.IntervalInMilliSec);
		}
	}
}
