using System;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceOperations
{
	/// <summary>
	/// Supports the common pairing logic among all the receivers.
	/// </summary>
	/// <remarks>
	/// The parent ReceiverChannelFeatureBase class implements a common logic of
	/// calculation of IsEnabled. This one overrides some methods to customize the
	/// calculation.
	///
	/// The deriver classes can customize the derived pairing task classes with
	/// the template methods.
	/// </remarks>
	internal abstract class PairingOperationBase :
		ReceiverChannelFeatureBase,
		IPairingOperation
	{
		#region Constructors 

		/// <summary>
		/// Initializes a new instance of the PairingOperationBase class.
		/// </summary>
		/// <param name="configuration">An IConfiguration object.</param>
		/// <param name="receiverStatus">An IReceiverStatus object.</param>
		/// <param name="receiverCommand">An IReceiverCommand object.</param>
		/// <param name="receiverChannelStatus">An IReceiverChannelStatus object.</param>
		/// <exception cref="System.ArgumentNullException">
		/// At least one of input arguments is null.
		/// </exception>
		public PairingOperationBase(
			IConfiguration configuration,
			IReceiverStatus receiverStatus,
			IReceiverCommand receiverCommand,
			IReceiverChannelStatus receiverChannelStatus) :
			base(configuration, receiverStatus, receiverCommand, receiverChannelStatus)
		{
			// Pairing must be initialized explicitly through InitializePairing before either scan
			// or pairing can start.
			PairingInitialized = false;
			ShouldScanPairingList = false;
		}
		#endregion

		#region Protected/Private Properties 

		/// <summary>
		/// Gets or sets a flag of whether pairing is initialized.
		/// </summary>
		/// <remarks>
		/// When setting some states "dirty" by event handler, be sure
		/// to call MakeIsEnabledDirtyWithoutLock not to dead-lock.
		/// </remarks>
		protected bool PairingInitialized
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets whether this is destructed or not.
		/// </summary>
		private bool IsDead
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a flag of whether start scanning a pairing list.
		/// </summary>
		private bool ShouldScanPairingList
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the pairing list scan task.
		/// </summary>
		protected IPairingListScanTaskInternal PairingListScanTask
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the pairing task.
		/// </summary>
		protected IPairingTaskInternal PairingTask
		{
			get;
			set;
		}
		#endregion

		#region Destructor 

		/// <summary>
		/// Releases all the resources.
		/// </summary>
		public override void Cleanup()
		{
			lock (this)
			{
				CleanupUtility.Cleanup(PairingListScanTask);
				// Once dead, the start methods throw. The flag is set under the same lock those
				// methods take.
				IsDead = true;
				base.Cleanup();
			}
		}
		#endregion

		#region ReceiverChannelFeatureBase Members 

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

			// Only DWR_P01DN requires the channel power switch to be on for pairing.
			if (ReceiverStatus.DeviceModel == DeviceModel.DWR_P01DN)
			{
				if (!ReceiverStatus.CommonStatus.IsPowerSwOn(ReceiverChannelStatus.ChannelIndex))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Initializes the pairing operation.
		/// </summary>
		/// <returns>A Result object.</returns>
		public virtual Result<IError> InitializePairing()
		{
			lock (this)
			{
				PairingInitialized = true;
				return ResultConstants.NonError;
			}
		}

		/// <summary>
		/// Finalizes this pairing operation.
		/// </summary>
		/// <returns>A Result object.</returns>
		public virtual Result<IError> FinalizePairing()
		{
			lock (this)
			{
				PairingInitialized = false;
				return ResultConstants.NonError;
			}
		}
		#endregion

		#region IPairingOperation Members

		/// <summary>
		/// Gets whether the pairing operation is initialized.
		/// </summary>
		bool IPairingOperation.PairingInitialized
		{
			get
			{
				lock (this)
				{
					return PairingInitialized;
				}
			}
		}

		/// <summary>
		/// Starts scanning a pairing list.
		/// </summary>
		/// <remarks>
		/// Asynchronous call.
		/// </remarks>
		public bool StartPairingListScan()
		{
			lock (this)
			{
				if (IsDead)
				{
					throw new InvalidOperationException("The object is dead");
				}
				if (!PairingInitialized)
				{
					throw new InvalidOperationException("The pairing operation is not initialized");
				}
				// The scan task is created lazily and reused across starts. StopPairingListScan
				// discards it, so the next start creates a new one.
				if (PairingListScanTask == null)
				{
					PairingListScanTask = CreatePairingListScanTask();
				}
				PairingListScanTask.Start();
				return true;
			}
		}

		/// <summary>
		/// Stops scanning the pairing list
		/// </summary>
		public void StopPairingListScan()
		{
			lock (this)
			{
				if (PairingListScanTask != null)
				{
					PairingListScanTask.Stop();
				}
				CleanupUtility.Cleanup(PairingListScanTask);
				PairingListScanTask = null;
			}
		}

		/// <summary>
		/// Gets the pairing list scan task.
		/// </summary>
		/// <returns>The pairing list scan task.</returns>
		IPairingListScanTask IPairingOperation.GetPairingListScanTask()
		{
			lock (this)
			{
				// Callers see the scan task only while it is running. A stopped or missing task
				// reads as null.
				if (PairingListScanTask == null || !PairingListScanTask.IsRunning)
				{
					return null;
				}
				return PairingListScanTask;
			}
		}

		/// <summary>
		/// Starts pairing.
		/// </summary>
		/// <param name="pairingListIndex">Pairing list index.</param>
		/// <param name="transmitterName">Transmitter name.</param>
		/// <remarks>
		/// - Asynchronus call.
		/// - Returns false if a pairing task is already running.
		/// </remarks>
		public bool StartPairing(int pairingListIndex, string transmitterName)
		{
			lock (this)
			{
				if (IsDead)
				{
					throw new InvalidOperationException("The object is dead");
				}
				if (!PairingInitialized)
				{
					throw new InvalidOperationException("The pairing operation is not initialized");
				}
				// A running pairing is never replaced. The previous finished task is cleaned up
				// only when a new one is started.
				if (PairingTask != null && PairingTask.IsRunning)
				{
					return false;
				}

				CleanupUtility.Cleanup(PairingTask);
				PairingTask = CreatePairingTask(pairingListIndex, transmitterName);
				PairingTask.Start();
				return true;
			}
		}

		/// <summary>
		/// Gets the current pairing task.
		/// </summary>
		/// <returns>The current pairing task.</returns>
		IPairingTask IPairingOperation.GetPairingTask()
		{
			lock (this)
			{
				return PairingTask;
			}
		}
		#endregion

		#region ReceiverChannelFeatureBase Template methods 

		/// <summary>
		/// Notifies that a receiver common status is changed.
		/// </summary>
		/// <param name="propertyName">The changed status property name.</param>
		protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
			case nameof(IReceiverCommonStatus.IsPowerSwCH1):
			case nameof(IReceiverCommonStatus.IsPowerSwCH2):
				MakeIsEnabledDirty();
				break;
			}
		}

		/// <summary>
		/// Notifies that the application settings are changed.
		/// </summary>
		/// <param name="propertyName">The changed configuration property name.</param>
		protected override void OnConfigurationPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
			case nameof(IConfiguration.OnlineMode):
				MakeIsEnabledDirty();
				break;
			}
		}

		/// <summary>
		/// Notifies that a receiver status is changed.
		/// </summary>
		/// <param name="propertyName">The changed status property name.</param>
		protected override void OnReceiverStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
			case nameof(IReceiverStatus.Alive):
				MakeIsEnabledDirty();
				break;
			}
		}
		#endregion

		#region Deriver Class Interface Template Methods

		/// <summary>
		/// Creates a receiver-specific pairing list scan task instance.
		/// </summary>
		/// <returns>The receiver-specific pairing list scan task instance.</returns>
		protected abstract IPairingListScanTaskInternal CreatePairingListScanTask();

		/// <summary>
		/// Creates a receiver-specific pairing task instance.
		/// </summary>
		/// <param name="pairingListIndex">The pairing list index.</param>
		/// <param name="transmitterName">The transmitter name.</param>
		/// <returns>The receiver-specific pairing task instance.</returns>
		protected abstract IPairingTaskInternal CreatePairingTask(
			int pairingListIndex, string transmitterName);

		#endregion
	}
}
