using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceOperations
{
	/// <summary>
	/// Supports clear channel scan operation.
	/// </summary>
	class ClearChannelScanOperation :
		ChannelScanOperationBase,
		IClearChannelScanOperation
	{
		#region Constructors 

		/// <summary>
		/// Initializes a new instance of the ClearChannelScanOperation class.
		/// </summary>
		/// <param name="receiverCommand">An IReceiverCommand object.</param>
		/// <param name="receiverStatus">An IReceiverStatus object.</param>
		/// <param name="receiverChannelStatus">An IReceiverChannelStatus object.</param>
		/// <param name="bandProperty">A frequency band property.</param>
		/// <param name="gpchProperty">A GroupAndChannel property.</param>
		/// <exception cref="System.ArgumentNullException">
		/// bandProperty or gpchProperty is null.
		/// </exception>
		public ClearChannelScanOperation(
			IReceiverCommand receiverCommand,
			IReceiverStatus receiverStatus,
			IReceiverChannelStatus receiverChannelStatus,
			IDeviceProperty<BandInfo> bandProperty,
			IGroupAndChannelProperty gpchProperty)
			: base(receiverCommand, receiverStatus, receiverChannelStatus)
		{
			if (bandProperty == null)
			{
				throw new System.ArgumentNullException(nameof(bandProperty));
			}
			if (gpchProperty == null)
			{
				throw new System.ArgumentNullException(nameof(gpchProperty));
			}

			BandProperty = bandProperty;
			GroupAndChannelProperty = gpchProperty;
		}
		#endregion

		#region Protected/Private Fields 

		/// <summary>
		/// Gets a band property.
		/// </summary>
		private IDeviceProperty<BandInfo> BandProperty { get; }

		/// <summary>
		/// Gets a GroupAndChannel property.
		/// </summary>
		private IGroupAndChannelProperty GroupAndChannelProperty { get; }
		#endregion

		#region IClearChannelScanOperation Members

		/// <summary>
		/// Executes a clear channel scan operation.
		/// </summary>
		/// <returns>An IAbortableTask object.</returns>
		public IAbortableTask<ITaskResult> Execute()
		{
			// A new task is created and started on every call. Nothing here stops overlapping
			// scans or checks IsEnabled first.
			var task = new ClearChannelScanTask(
				ReceiverStatus, ReceiverChannelStatus, ReceiverCommand, BandProperty, GroupAndChannelProperty);
			task.Execute();
			return task;
		}

		#endregion
	}
}
