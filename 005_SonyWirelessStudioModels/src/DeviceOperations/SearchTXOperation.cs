using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceOperations
{
	/// <summary>
	/// Supports search TX operation of a receiver channel.
	/// </summary>
	class SearchTXOperation :
		ReceiverChannelFeatureBase,
		ISearchTXOperation
	{
		/// <summary>
		/// Initializes a new instance of the SearchTXOperation class.
		/// </summary>
		/// <param name="configuration">An IConfiguration object.</param>
		/// <param name="receiverStatus">An IReceiverStatus object.</param>
		/// <param name="receiverChannelStatus">An IReceiverChannelStatus object.</param>
		/// <param name="receiverCommand">An IReceiverCommand object.</param>
		/// <exception cref="System.Exception">
		/// No instance of IReceiverTraitProvider is available.
		/// </exception>
		public SearchTXOperation(
			IConfiguration configuration,
			IReceiverStatus receiverStatus,
			IReceiverChannelStatus receiverChannelStatus,
			IReceiverCommand receiverCommand)
			: base(configuration, receiverStatus, receiverCommand, receiverChannelStatus)
		{
			// The trait provider is required at construction. Without it the operation cannot
			// decide whether search is supported.
			IReceiverTraitProvider provider = ServiceLocator.GetInstance<IReceiverTraitProvider>();
			if (provider == null)
			{
				throw new System.Exception("Failed to get an instance of IReceiverTraitProvider");
			}
			ReceiverTraitProvider = provider;

			// The trait is resolved from the device model here and again whenever the model
			// changes. CheckEnabled and CheckNoFunction dereference it without a null check.
			UpdateReceiverTrait();
		}

		#region Destructor
		/// <summary>
		/// Releases all the resources.
		/// </summary>
		public override void Cleanup()
		{
			// The task is detached under the lock but cleaned up outside it, so task cleanup never
			// runs while this instance is locked.
			SearchTXTask task = null;
			lock (this)
			{
				task = Task;
				Task = null;
			}

			task?.Cleanup();
			base.Cleanup();
		}
		#endregion

		#region Property 
		/// <summary>
		/// Gets an IReceiverTraitProvider object.
		/// </summary>
		private IReceiverTraitProvider ReceiverTraitProvider { get; }

		/// <summary>
		/// Gets or sets the receiver trait.
		/// </summary>
		private IReceiverTrait ReceiverTrait { get; set; }

		/// <summary>
		/// Gets or sets a SearchTXTask object.
		/// </summary>
		private SearchTXTask Task { get; set; }
		#endregion

		#region DeviceOperationBase Members 
		/// <summary>
		/// Checks whether this is enabled or not.
		/// </summary>
		/// <returns>True if enabled; otherwise false.</returns>
		/// <remarks>
		/// SearchTXOperation.CheckEnabled has dependent properties as follows:
		///
		/// ReceiverStatus.PropertyChanged
		///    RunningMode
		///    Alive
		///
		/// ReceiverChannelStatus.RmStatus.PropertyChanged
		///    IsLink
		///    Version
		/// </remarks>
		protected override bool CheckEnabled()
		{
			// Search needs model support, Online mode, a live receiver, a linked transmitter
			// and a transmitter on remote protocol version 5 or later.
			if (!ReceiverTrait.SupportsSearchTX())
			{
				return false;
			}
			if (ReceiverStatus.RunningMode != RunningMode.Online)
			{
				return false;
			}
			if (!ReceiverStatus.Alive)
			{
				return false;
			}
			if (!ReceiverChannelStatus.RmStatus.IsLink)
			{
				return false;
			}
			byte version = ReceiverChannelStatus.RmStatus.Version;
			if (!RMVersionUtility.SupportsWSVer5(version))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks whether this instance is not implemented.
		/// </summary>
		/// <returns>True of it is not implemented; otherwise false.</returns>
		protected override bool CheckNoFunction()
		{
			return !ReceiverTrait.SupportsSearchTX();
		}

		/// <summary>
		/// Updates receiver trait.
		/// </summary>
		private void UpdateReceiverTrait()
		{
			ReceiverTrait = ReceiverTraitProvider.Request(ReceiverStatus.DeviceModel);
		}
		#endregion

		#region ISearchTXCommand Members 

		/// <summary>
		/// Executes a search TX command.
		/// </summary>
		/// <returns>A IConvenientTask object that represents a single task for this command.</returns>
		/// <remarks>
		/// Returns null if a task is already running.
		/// </remarks>
		public ITask<ITaskResult> Execute()
		{
			lock (this)
			{
				// Returns null rather than an error task when a search is already running, unlike
				// ResetUptimeOperation.
				if (Task != null && Task.IsRunning)
				{
					return null;
				}
				CleanupUtility.Cleanup(Task);
				SearchTXTask task = new SearchTXTask(ReceiverChannelStatus, ReceiverCommand);
				task.ExecuteAsync();
				// A search that has already finished is returned but not stored.
				if (task.IsRunning) //タスクが動いている場合
				{
					Task = task;
				}
				return task;
			}
		}
		#endregion

		#region ISearchTXOperation Members 
		/// <summary>
		/// Gets an executed task.
		/// </summary>
		/// <returns>A IConvenientTask object that represents a task for the command.</returns>
		public ITask<ITaskResult> GetExucutedTask()
		{
			lock (this)
			{
				return Task;
			}
		}
		#endregion

		#region ReceiverChannelFeatureBase Template methods
		/// <summary>
		/// Notifies that a receiver status changed.
		/// </summary>
		/// <param name="propertyName">The status property name changed.</param>
		protected override void OnReceiverStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
			case nameof(IReceiverStatus.RunningMode):
				MakeIsEnabledDirty();
				break;
			// A model change swaps the trait first, because both the enabled and the no-function
			// checks read it.
			case nameof(IReceiverStatus.DeviceModel):
				UpdateReceiverTrait();
				MakeIsEnabledDirty();
				MakeIsNoFunctionDirty();
				break;
			case nameof(IReceiverStatus.Alive):
				MakeIsEnabledDirty();
				break;
			}
		}

		/// <summary>
		/// Notifies that the receiver channel rm status is changed.
		/// </summary>
		/// <param name="propertyName">The changed receiver channel rm status property name.</param>
		protected override void OnReceiverChannelRmStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
			case nameof(IReceiverChannelRmStatus.IsLink):
			case nameof(IReceiverChannelRmStatus.Version):
				MakeIsEnabledDirty();
				break;
			}
		}
		#endregion
	}
}
