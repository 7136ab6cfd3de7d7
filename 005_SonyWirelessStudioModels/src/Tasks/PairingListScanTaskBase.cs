/*
 * Holds the pairable transmitter names, shared between the scanning thread and readers, and locks
 * the task object for every access. Start runs the task asynchronously and Stop aborts it.
 * Subclasses refill the list through UpdatePairableTransmitterNames and use CheckTimeout to judge
 * an empty scan.
 */
namespace Sony.WirelessStudio.Models.Tasks
{
	using Sony.WirelessStudio.ModelInterfaces;
	using Sony.WirelessStudio.Models.Tasks.Utilities;
	using System;
	using System.Collections.Generic;

	internal abstract class PairingListScanTaskBase : AbortableTaskBase<ITaskResult>, IPairingListScanTaskInternal
	{
		public PairingListScanTaskBase()
		{
			this.PairableTransmitterNames = new List<string>();
		}

		protected List<string> PairableTransmitterNames
		{
			get;
			set;
		}

		protected int NumberOfPairableTransmitters
		{
			get
			{
				lock (this)
				{
					return this.PairableTransmitterNames.Count;
				}
			}
		}

		/// <summary>
		/// Returns a copy taken under the lock, so callers do not see it cleared or refilled after the
		/// lock is released.
		/// </summary>
		IEnumerable<string> IPairingListScanTask.PairableTransmitterNames
		{
			get
			{
				lock (this)
				{
					return new List<string>(this.PairableTransmitterNames);
				}
			}
		}

		public void Start()
		{
			this.ExecuteAsync();
		}

		public void Stop()
		{
			this.Abort();
		}

		/// <summary>
		/// A null list just clears the names. The change notification is raised after the lock is
		/// released, on every call, even when the names did not change.
		/// </summary>
		protected void UpdatePairableTransmitterNames(IEnumerable<string> newPairingList)
		{
			lock (this)
			{
				this.PairableTransmitterNames.Clear();
				if (newPairingList != null)
				{
					this.PairableTransmitterNames.AddRange(newPairingList);
				}
			}

			this.RaisePropertyChanged("PairableTransmitterNames");
		}

		/// <summary>
		/// Returns true only when nothing was found and more time than the span has elapsed. For
		/// example, with a 30-second span, 0 names after 31 seconds gives true, while 1 name always
		/// gives false.
		/// </summary>
		protected static bool CheckTimeout(int numberOfPairableTransmitters, TimeSpan timeoutSpan, DateTime startTime)
		{
			return numberOfPairableTransmitters == 0 && (DateTime.Now - startTime > timeoutSpan);
		}
	}
}
