/*
 * Base class for tasks that change a receiver-level property. It holds the receiver command and
 * status interfaces, both checked for null, and the online flag passed by the caller.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Tasks.Utilities
{
	/// <summary>
	/// 
	/// レシーバーのプロパティを変更するタスクの基底クラスです。
	/// 
	/// </summary>
	/// 
	/// <typeparam name="TTaskResult">
	/// タスク実行結果の型
	/// </typeparam>
	internal abstract class ChangeReceiverPropertyTaskBase<TTaskResult> : ChangeDevicePropertyTaskBase<TTaskResult>
	{
		/// <summary>
		/// The parameterless base constructor runs, so no error sink is set.
		/// </summary>
		public ChangeReceiverPropertyTaskBase(IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, bool online)
		{
			if (null == receiverCommand)
			{
				throw new ArgumentNullException(nameof(receiverCommand));
			}

			if (null == receiverStatus)
			{
				throw new ArgumentNullException(nameof(receiverStatus));
			}

			ReceiverCommand = receiverCommand;
			ReceiverStatus = receiverStatus;
			Online = online;
		}

		protected IReceiverCommand ReceiverCommand { get; }

		protected IReceiverStatus ReceiverStatus { get; }

		protected bool Online { get; }
	}
}
