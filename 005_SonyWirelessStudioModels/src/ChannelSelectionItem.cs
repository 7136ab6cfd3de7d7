/*
 * Identifies one selected channel by its device and a short index path, and answers whether it
 * refers to a given receiver channel, receiver or portable base unit. ChannelSelection creates
 * these with a single channel index, and the receiver-and-index comparisons only match one-element
 * paths. Device identity is decided by the device's Equals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	// リアルタイムグラフ用チャンネル情報
	// リアルタイムグラフ用はレシーバ以外デバイスを対象にしていない
	internal class ChannelSelectionItem : IChannelSelectionItem
	{
		public ChannelSelectionItem(IDevice device)
		{
			Device = device;
			// The starting capacity matches the two-node path size; the list still grows if more
			// indexes are given.
			ChannelPath = new List<int>(MaxNumberOfChannelPathNode);
		}

		public ChannelSelectionItem(IDevice device, int channelIndex)
			: this(device)
		{
			ChannelPath.Add(channelIndex);
		}

		public ChannelSelectionItem(IDevice device, IEnumerable<int> channelIndexes)
			: this(device)
		{
			foreach (int channelIndex in channelIndexes)
			{
				ChannelPath.Add(channelIndex);
			}
		}

		// lyleされるChannelPathのノード数最大値
		private static int MaxNumberOfChannelPathNode
		{
			get
			{
				return 2;
			}
		}

		//! 識別パス
		//  [0], [1] でLyleされるので
		//  [0] = レシーバの枝番インデックス
		//  [1] = チャンネルインデックス
		private List<int> ChannelPath { get; set; }

		public IDevice Device { get; private set; }

		// IChannelSelectionItem

		IReadOnlyList<int> IChannelSelectionItem.ChannelPath
		{
			get
			{
				return ChannelPath;
			}
		}

		/// <summary>
		/// Equal when both devices are equal and the paths hold the same indexes in the same order;
		/// a null item or a null path gives false.
		/// </summary>
		public bool IsForSameReceiverChannelAs(IChannelSelectionItem another)
		{
			if (another == null)
			{
				return false;
			}

			// Device
			if (Device.Equals(another.Device) == false)
			{
				return false;
			}

			// Path
			if (another.ChannelPath == null || ChannelPath.SequenceEqual(another.ChannelPath) == false)
			{
				return false;
			}

			return true;
		}

		public bool IsFor(IReceiverChannel receiverChannel)
		{
			// A null channel, or a channel without a receiver, never matches.
			IReceiver receiver = receiverChannel != null ? receiverChannel.Receiver : null;
			if (receiver == null)
			{
				return false;
			}

			return IsForSameReceiverChannelAs(receiver, receiverChannel.ChannelIndex);
		}

		public bool IsForSameReceiverChannelAs(IReceiver receiver, int channelIndex)
		{
			// Device
			if (Device.Equals(receiver) == false)
			{
				return false;
			}

			// Path
			if ((ChannelPath.Count != 1) || (ChannelPath[0] != channelIndex))
			{
				return false;
			}

			return true;
		}

		public bool IsForReceiverChannelOf(IReceiver receiver)
		{
			// Matches on device alone, so every channel entry of the receiver qualifies.
			if (Device.Equals(receiver))
			{
				return true;
			}

			return false;
		}

		public bool IsForReceiverChannelIn(IPortableBaseUnit portableBaseUnit)
		{
			// Only the unit's direct Children are checked.
			foreach (IDevice child in portableBaseUnit.Children)
			{
				if (Device.Equals(child))
				{
					return true;
				}
			}

			return false;
		}
	}
}
