/*
 * Keeps the set of selected receiver channels, at most one entry per receiver and channel index,
 * plus the entries added by the most recent public Add. Private Add and Remove overloads do the
 * list work for a single channel, all channels of a receiver, or all receivers in a portable base
 * unit. The interface methods wrap them with null checks, the enabled check, the instance lock and
 * the Changed event. Changed is raised after the lock is released, normally only when the list
 * changed, and two Add overloads let the caller suppress it. Disabling the selection clears it,
 * and any device removal in the repository empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	public class ChannelSelection : IChannelSelection
	{
		public ChannelSelection(IDeviceRepository deviceRepository)
		{
			if (deviceRepository == null)
			{
				throw new ArgumentNullException("deviceRepository");
			}

			DeviceRepository = deviceRepository;
			Items = new List<ChannelSelectionItem>();
			LastAddedItems = new List<ChannelSelectionItem>();

			DeviceRepository.DeviceRemoved += DeviceRepository_DeviceRemoved;

			// The field starts false, so this assignment goes through the setter and raises
			// Changed; no handler can be attached yet, so the only effect is enabling the
			// selection.
			IsEnabled = true;
		}

		private List<ChannelSelectionItem> Items { get; set; }
		private List<ChannelSelectionItem> LastAddedItems { get; set; } // 最後に追加したアイテム
		private IDeviceRepository DeviceRepository { get; set; }

		// 内部用のAdd。直近の追加アイテムは替わらない。
		private bool Add(IReceiver receiver, int channelIndex)
		{
			// Matching uses the device's Equals and a one-element path, so adding the same
			// receiver channel twice leaves a single entry and returns false.
			if (Items.Find(
				item => item.IsForSameReceiverChannelAs(receiver, channelIndex)) != null)
			{
				return false;
			}

			Items.Add(new ChannelSelectionItem(receiver, channelIndex));
			return true;
		}

		/// <summary>
		/// Adds channels 0 through NumberOfChannels-1 and reports true if at least one was new; a
		/// receiver with zero channels adds nothing and returns false.
		/// </summary>
		private bool Add(IReceiver receiver)
		{
			bool isAdded = false;

			int numberOfChannels = receiver.NumberOfChannels;
			for (int i = 0; i < numberOfChannels; ++i)
			{
				if (Add(receiver, i))
				{
					isAdded = true;
				}
			}

			return isAdded;
		}

		private bool Add(IPortableBaseUnit portableBaseUnit)
		{
			bool isAdded = false;

			// The unit's NumberOfChannels serves as the number of receiver slots, and empty slots,
			// where ReceiverAt returns null, are skipped.
			int numberOfReceiverSlots = portableBaseUnit.NumberOfChannels;
			for (int i = 0; i < numberOfReceiverSlots; ++i)
			{
				IReceiver receiver = portableBaseUnit.ReceiverAt(i);
				if (receiver != null)
				{
					if (Add(receiver))
					{
						isAdded = true;
					}
				}
			}

			return isAdded;
		}

		// 内部用のRemove。直近の追加アイテムは替わらない。
		private bool Remove(IReceiver receiver, int channelIndex)
		{
			// Because Add never stores duplicates, removing the first match removes the only one.
			int index = Items.FindIndex(
				item => item.IsForSameReceiverChannelAs(receiver, channelIndex));
			if (index == -1)
			{
				return false;
			}
			Items.RemoveAt(index);
			return true;
		}

		private bool Remove(IReceiver receiver)
		{
			// Drops every entry whose device is this receiver, whatever its channel index.
			int eraseCount = Items.RemoveAll(
					item => item.IsForReceiverChannelOf(receiver));

			return eraseCount > 0;
		}

		private bool Remove(IPortableBaseUnit portableBaseUnit)
		{
			// Matches entries whose device is a direct child of the unit.
			int eraseCount = Items.RemoveAll(
					item => item.IsForReceiverChannelIn(portableBaseUnit));

			return eraseCount > 0;
		}

		private void InternalClear()
		{
			Items.Clear();
			LastAddedItems.Clear();
		}

		private void RaiseChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}

		// IChannelSelection

		int IChannelSelection.NumberOfItems
		{
			get
			{
				lock (this)
				{
					return Items.Count;
				}
			}
		}

		IEnumerable<IChannelSelectionItem> IChannelSelection.Items
		{
			get
			{
				lock (this)
				{
					// A snapshot array, so callers can enumerate it while the selection changes on
					// other threads.
					return Items.ToArray(); // コピーを返す
				}
			}
		}

		bool IChannelSelection.IsEmpty
		{
			get
			{
				lock (this)
				{
					return Items.Count == 0;
				}
			}
		}

		public event EventHandler Changed;

		void IChannelSelection.Add(IReceiver receiver, int channelIndex, bool isRaiseEvent)
		{
			if (receiver == null)
			{
				throw new ArgumentNullException("receiver");
			}

			if (IsEnabled == false)
			{
				return;
			}

			lock (this)
			{
				if (Add(receiver, channelIndex) == false)
				{
					// 変更なし
					return;
				}

				// New entries are appended, so the one just added is the last element of Items.
				LastAddedItems.Clear();
				LastAddedItems.Add(Items[Items.Count - 1]);
			}

			// Passing false lets a caller make several changes and fire a single event later
			// through RaiseChangeEvent.
			if (isRaiseEvent)
			{
				this.RaiseChanged();
			}
		}

		void IChannelSelection.Add(List<Tuple<IReceiver, int>> receiverChannels)
		{
			if (receiverChannels == null)
			{
				throw new ArgumentNullException("receiverChannels");
			}

			if (IsEnabled == false)
			{
				return;
			}

			bool isChanged = false;

			lock (this)
			{
				foreach (var entry in receiverChannels)
				{
					if (Add(entry.Item1, entry.Item2))
					{
						isChanged = true;
					}
				}
			}

			// Only the final appended entry is recorded as last added, not each entry added from
			// the list, and this overload raises Changed whenever anything was added.
			if (isChanged)
			{
				lock (this)
				{
					LastAddedItems.Clear();
					LastAddedItems.Add(Items[Items.Count - 1]);
				}

				RaiseChanged();
			}
		}

		void IChannelSelection.Add(IReceiver receiver, bool isRaiseEvent)
		{
			if (receiver == null)
			{
				throw new ArgumentNullException("receiver");
			}

			if (IsEnabled == false)
			{
				return;
			}

			int previousCount = Items.Count;

			lock (this)
			{
				if (Add(receiver) == false)
				{
					return;
				}

				LastAddedItems.Clear();
				// The added entries are those past previousCount, recorded newest first; e.g. with
				// 3 entries before and a new two-channel receiver, Items[4] and then Items[3] are
				// recorded.
				for (int i = 0; i < Items.Count - previousCount; ++i)
				{
					LastAddedItems.Add(Items[Items.Count - 1 - i]);
				}
			}

			if (isRaiseEvent)
			{
				this.RaiseChanged();
			}
		}

		void IChannelSelection.Add(IPortableBaseUnit portableBaseUnit, bool isRaiseEvent)
		{
			if (portableBaseUnit == null)
			{
				throw new ArgumentNullException("portableBaseUnit");
			}

			if (IsEnabled == false)
			{
				return;
			}

			int previousCount = Items.Count;

			lock (this)
			{
				if (Add(portableBaseUnit) == false)
				{
					// 変更なし
					return;
				}

				LastAddedItems.Clear();
				for (int i = 0; i < Items.Count - previousCount; ++i)
				{
					LastAddedItems.Add(Items[Items.Count - 1 - i]);
				}
			}

			if (isRaiseEvent)
			{
				this.RaiseChanged();
			}
		}

		void IChannelSelection.Remove(IReceiver receiver, int channelIndex)
		{
			if (receiver == null)
			{
				throw new ArgumentNullException("receiver");
			}

			if (IsEnabled == false)
			{
				return;
			}

			lock (this)
			{
				if (Remove(receiver, channelIndex) == false)
				{
					// 変更なし
					return;
				}
			}

			// The Remove overloads have no suppression flag and raise Changed whenever an entry
			// was removed; LastAddedItems is left as it was.
			this.RaiseChanged();
		}

		void IChannelSelection.Remove(IReceiver receiver)
		{
			if (receiver == null)
			{
				throw new ArgumentNullException("receiver");
			}

			if (IsEnabled == false)
			{
				return;
			}

			lock (this)
			{
				if (Remove(receiver) == false)
				{
					// 変更なし
					return;
				}
			}

			this.RaiseChanged();
		}

		void IChannelSelection.Remove(IPortableBaseUnit portableBaseUnit)
		{
			if (portableBaseUnit == null)
			{
				throw new ArgumentNullException("portableBaseUnit");
			}

			if (IsEnabled == false)
			{
				return;
			}

			lock (this)
			{
				if (Remove(portableBaseUnit) == false)
				{
					// 変更なし
					return;
				}
			}

			this.RaiseChanged();
		}

		void IChannelSelection.Clear()
		{
			if (IsEnabled == false)
			{
				return;
			}

			bool isRaiseEvent = false;
			lock (this)
			{
				// Changed fires only if there was something to clear, but LastAddedItems is
				// cleared either way.
				if (Items.Count > 0)
				{
					isRaiseEvent = true;
				}
				InternalClear();
			}

			if (isRaiseEvent)
			{
				RaiseChanged();
			}
		}

		private bool isEnabled;
		public bool IsEnabled
		{
			get
			{
				lock (this)
				{
					return isEnabled;
				}
			}
			set
			{
				bool isRaiseEvent = false;
				// Turning the selection off empties it and turning it on leaves it as it is;
				// either change raises Changed, and setting the current value does nothing.
				bool isReset = false;

				lock (this)
				{
					if (isEnabled != value)
					{
						isEnabled = value;
						isRaiseEvent = true;
						isReset = !isEnabled;
					}
				}

				if (isRaiseEvent)
				{
					if (isReset)
					{
						InternalClear();
					}

					this.RaiseChanged();
				}
			}
		}

		/// <summary>
		/// Works even while the selection is disabled, since only the mutators check IsEnabled.
		/// </summary>
		bool IChannelSelection.IsChannelSelected(IReceiver receiver, int channelIndex)
		{
			bool isSelected = false;

			lock (this)
			{
				foreach (var item in Items)
				{
					if (item.IsForSameReceiverChannelAs(receiver, channelIndex))
					{
						isSelected = true;
						break;
					}
				}
			}

			return isSelected;
		}

		/// <summary>
		/// Returns the entry at the end of Items, which is the most recently appended one, or null
		/// when the selection is empty.
		/// </summary>
		IChannelSelectionItem IChannelSelection.GetLastAddedItem()
		{
			if (Items.Count == 0)
			{
				return null;
			}

			return Items[Items.Count - 1];
		}

		IEnumerable<IChannelSelectionItem> IChannelSelection.GetLastAddedItemsList()
		{
			// Returns a copy, so later Add calls do not alter an array already handed out.
			return LastAddedItems.ToArray();
		}

		/// <summary>
		/// Fires Changed unconditionally, for callers that suppressed events during a batch of Add
		/// calls.
		/// </summary>
		void IChannelSelection.RaiseChangeEvent()
		{
			RaiseChanged();
		}

		// EventListener

		private void DeviceRepository_DeviceRemoved(object sender, DeviceRelatedEventArgs e)
		{
			lock (this)
			{
				Items.Clear();
			}

			RaiseChanged();
		}
	}
}
