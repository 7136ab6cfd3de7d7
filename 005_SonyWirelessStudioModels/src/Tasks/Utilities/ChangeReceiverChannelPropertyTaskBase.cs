/*
 * Base class for tasks that change one receiver channel's property. It checks the receiver command
 * interface, the receiver status and the channel status for null and stores them together with the
 * online flag. It also exposes the channel's index, which it reads from the channel status.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Tasks.Utilities
{
	/// <summary>
	/// 
	/// レシーバーチャンネルのプロパティを変更するタスクの基底クラスです。
	/// 
	/// </summary>
	/// 
	/// <typeparam name="TTaskResult">
	/// タスク実行結果の型
	/// </typeparam>
	internal abstract class ChangeReceiverChannelPropertyTaskBase<TTaskResult> : ChangeDevicePropertyTaskBase<TTaskResult>
	{
		/// <summary>
		/// This constructor chains to the parameterless base constructor, so ErrorBagEditor stays
		/// null for these tasks.
		/// </summary>
		public ChangeReceiverChannelPropertyTaskBase(IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus, bool online)
		{
			if (null == receiverCommand)
			{
				throw new ArgumentNullException(nameof(receiverCommand));
			}

			if (null == receiverStatus)
			{
				throw new ArgumentNullException(nameof(receiverStatus));
			}

			if (null == receiverChannelStatus)
			{
				throw new ArgumentNullException(nameof(receiverChannelStatus));
			}

			ReceiverCommand = receiverCommand;
			ReceiverStatus = receiverStatus;
			ReceiverChannelStatus = receiverChannelStatus;
			Online = online;
		}

		protected IReceiverCommand ReceiverCommand { get; }

		protected IReceiverStatus ReceiverStatus { get; }

		/// <summary>
		/// ReceiverChannelIndex reads this object on every access, so it always reflects the
		/// object's current ChannelIndex.
		/// </summary>
		protected IReceiverChannelStatus ReceiverChannelStatus { get; }

		protected bool Online { get; }

		/// <summary>
		/// 
		/// レシーバーチャンネルのインデックス
		/// 
		/// </summary>
		protected int ReceiverChannelIndex => ReceiverChannelStatus.ChannelIndex;
	}
}
