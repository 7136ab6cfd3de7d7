using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceOperations
{
	/// <summary>
	/// Shared enablement rules for the clear and active channel scans: online mode, a live
	/// receiver, channel power when the model has a power switch, and automatic frequency change
	/// turned on.
	/// </summary>
	class ChannelScanOperationBase :
		ReceiverChannelFeatureBase
	{
		#region Constructors 

		/// <summary>
		/// Initializes a new instance of the ChannelScanOperationBase class.
		/// </summary>
		/// <param name="receiverCommand">An IReceiverCommand object.</param>
		/// <param name="receiverStatus">An IReceiverStatus object.</param>
		/// <param name="receiverChannelStatus">An IReceiverChannelStatus object.</param>
		/// <exception cref="System.ArgumentNullException">
		/// receiverCommand or receiverStatus or receiverChannelStatus is null.
		/// </exception>
		public ChannelScanOperationBase(
			IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
				: this(receiverCommand, receiverStatus, receiverChannelStatus, ServiceLocator.GetInstance<IConfiguration>())
		{
		}

		/// <summary>
		/// Initializes a new instance of the ChannelScanOperationBase class.
		/// </summary>
		/// <param name="receiverCommand">An IReceiverCommand object.</param>
		/// <param name="receiverStatus">An IReceiverStatus object.</param>
		/// <param name="receiverChannelStatus">An IReceiverChannelStatus object.</param>
		/// <param name="configuration">An instance of IConfiguration interface.</param>
		/// <exception cref="System.ArgumentNullException">
		/// receiverCommand or receiverStatus or receiverChannelStatus is null.
		/// </exception>
		public ChannelScanOperationBase(
			IReceiverCommand receiverCommand,
			IReceiverStatus receiverStatus,
			IReceiverChannelStatus receiverChannelStatus,
			IConfiguration configuration) : base(configuration, receiverStatus, receiverCommand, receiverChannelStatus)
		{
		}
		#endregion

		#region DeviceOperationBase Members 

		/// <summary>
		/// Checks whether this instance is enabled.
		/// </summary>
		/// <returns>True if it is enabled; otherwise false.</returns>
		protected override bool CheckEnabled()
		{
			// OnlineMode
			if (!Configuration.OnlineMode)
			{
				return false;
			}
			// Alive
			if (!ReceiverStatus.Alive)
			{
				return false;
			}
			// IsPowerSwCH1/IsPowerSwCH2 on the channel when the receiver supports a power switch,
			// and the automatic frequency change setting of the receiver.
			DeviceModel model = ReceiverStatus.DeviceModel;
			bool supports = ReceiverUtility.SupportsPowerSwitch(model);
			if (supports && !ReceiverStatus.CommonStatus.IsPowerSwOn(ReceiverChannelStatus.ChannelIndex))
			{
				return false;
			}
			AutoFreqChangeSetting setting = ReceiverStatus.CommonStatus.AutoFreqChangeSetting;
			// While automatic frequency change runs (client or host) the receiver can't scan, as
			// GroupAndChannelProperty locks GP/CH then. Off and NoFunction leave scanning enabled.
			switch (setting)
			{
			case AutoFreqChangeSetting.Client:
			case AutoFreqChangeSetting.Host:
				return false;
			default:
				break;
			}
			return true;
		}

		/// <summary>
		/// Fires when ReceiverStatus.PropertyChange is invoked.
		/// </summary>
		/// <param name="propertyName">The property name.</param>
		protected override void OnReceiverStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
			// DeviceModel is watched because it decides whether the power switch check applies.
			case nameof(IReceiverStatus.DeviceModel):
			case nameof(IReceiverStatus.Alive):
				MakeIsEnabledDirty();
				break;
			}
		}

		/// <summary>
		/// Monitors the IsPowerSwCH and AutoFreqChangeSetting attributes
		/// </summary>
		/// <param name="propertyName">The property name.</param>
		protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
			case nameof(IReceiverCommonStatus.IsPowerSwCH1):
			case nameof(IReceiverCommonStatus.IsPowerSwCH2):
			case nameof(IReceiverCommonStatus.AutoFreqChangeSetting):
				MakeIsEnabledDirty();
				break;
			}
		}

		/// <summary>
		/// Fires when Configuration.PropertyChanged is invoked.
		/// </summary>
		/// <param name="propertyName">The property name.</param>
		protected override void OnConfigurationPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
			case nameof(IConfiguration.OnlineMode):
				MakeIsEnabledDirty();
				break;
			}
		}
		#endregion
	}
}
