/*
 * Holds one channel plan row as a read-only object: the constructor takes every column value,
 * rejects null text fields and stores everything else unchanged, and each property returns what
 * was stored. Enum codes are not checked here; ChannelPlanDatabase checks them before it calls the
 * constructor.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
	public class ChannelPlanItem : IChannelPlanItem
	{
		public ChannelPlanItem(
			Location location,
			ChannelPlanReceiverType receiverType,
			string simukeName,
			DestinationCode simukeCode,
			byte simukeIndex,
			string bandBlockName,
			BandBlockCode bandBlockCode,
			byte bandBlockIndex,
			string bandName,
			BandCode bandCode,
			byte bandIndex,
			string groupName,
			ushort groupIndex,
			string groupMemo,
			string channelName,
			ushort channelIndex,
			double frequency,
			bool enabled,
			ChannelPlanPresetType presetType,
			byte chNameDispType)
		{
			// Only the six string fields are checked, and empty strings are accepted; enum, index
			// and frequency values are stored exactly as given.
			if (simukeName == null)
			{
				throw new ArgumentNullException("simukeName");
			}
			if (bandBlockName == null)
			{
				throw new ArgumentNullException("bandBlockName");
			}
			if (bandName == null)
			{
				throw new ArgumentNullException("bandName");
			}
			if (groupName == null)
			{
				throw new ArgumentNullException("groupName");
			}
			if (groupMemo == null)
			{
				throw new ArgumentNullException("groupMemo");
			}
			if (channelName == null)
			{
				throw new ArgumentNullException("channelName");
			}

			Location = location;
			ReceiverType = receiverType;
			SimukeName = simukeName;
			SimukeCode = simukeCode;
			SimukeIndex = simukeIndex;
			BandBlockName = bandBlockName;
			BandBlockCode = bandBlockCode;
			BandBlockIndex = bandBlockIndex;
			BandCode = bandCode;
			BandName = bandName;
			BandIndex = bandIndex;
			GroupName = groupName;
			GroupIndex = groupIndex;
			GroupMemo = groupMemo;
			ChannelName = channelName;
			ChannelIndex = channelIndex;
			Frequency = frequency;
			Enabled = enabled;
			PresetType = presetType;
			ChNameDispType = chNameDispType;
		}

		public Location Location { get; }
		public ChannelPlanReceiverType ReceiverType { get; }
		public string SimukeName { get; }
		public DestinationCode SimukeCode { get; }
		public byte SimukeIndex { get; }
		public string BandBlockName { get; }
		public BandBlockCode BandBlockCode { get; }
		public byte BandBlockIndex { get; }
		public string BandName { get; }
		public BandCode BandCode { get; }
		public byte BandIndex { get; }
		public string GroupName { get; }
		/// <summary>
		/// The database reader supplies the group index as a byte, which widens to this ushort
		/// without loss.
		/// </summary>
		public ushort GroupIndex { get; }
		public string GroupMemo { get; }
		public string ChannelName { get; }
		public ushort ChannelIndex { get; }
		/// <summary>
		/// Values that come from the database start as float, so they carry only single precision
		/// even though this property is a double.
		/// </summary>
		public double Frequency { get; }
		public bool Enabled { get; }
		public ChannelPlanPresetType PresetType { get; }
		public byte ChNameDispType { get; }
	}
}
