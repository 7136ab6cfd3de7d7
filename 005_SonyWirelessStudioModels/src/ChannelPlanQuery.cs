/*
 * Builds a filtered SELECT over the CHP_format table and runs it through an IChannelPlanDatabase.
 * Callers set any of the nullable filter properties, call Execute or Lookup, and read Result; each
 * run replaces the previous results. Filters left null are omitted, and the ones that are set are
 * joined with AND. Reset clears all filters and results so the object can be reused.
 */
using System;
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	public class ChannelPlanQuery : IChannelPlanQuery
	{
		public ChannelPlanQuery(IChannelPlanDatabase channelPlanDatabase)
		{
			if (channelPlanDatabase == null)
			{
				throw new ArgumentNullException("channelPlanDatabase");
			}
			ChannelPlanDatabase = channelPlanDatabase;
			// The same list instance is kept for the object's lifetime; Execute and Reset clear
			// and refill it, and Result hands out this instance.
			ChannelPlanItems = new List<IChannelPlanItem>();
		}

		private IChannelPlanDatabase ChannelPlanDatabase { get; }

		private List<IChannelPlanItem> ChannelPlanItems { get; }

		/// <summary>
		/// A null filter adds no condition; setting one limits the rows to that exact column value.
		/// </summary>
		public Location? Location { get; set; }
		public ChannelPlanReceiverType? ReceiverType { get; set; }
		public DestinationCode? DestinationCode { get; set; }
		public BandBlockCode? BandBlockCode { get; set; }
		public BandCode? BandCode { get; set; }
		public ushort? GroupIndex { get; set; }
		public ushort? ChannelIndex { get; set; }

		public void Execute()
		{
			lock (this)
			{
				// The old results are cleared before the lookup, so if the lookup throws the list
				// is left empty.
				ChannelPlanItems.Clear();
				ChannelPlanItems.AddRange(ChannelPlanDatabase.Lookup(MakeQueryText()));
			}
		}

		public void Reset()
		{
			lock (this)
			{
				Location = null;
				ReceiverType = null;
				DestinationCode = null;
				BandBlockCode = null;
				BandCode = null;
				GroupIndex = null;
				ChannelIndex = null;
				ChannelPlanItems.Clear();
			}
		}

		public IEnumerable<IChannelPlanItem> Result
		{
			get
			{
				lock (this)
				{
					// This is the stored list itself rather than a copy, so a later Execute or
					// Reset on this query changes its contents.
					return ChannelPlanItems;
				}
			}
		}

		/// <summary>
		/// Executes the query and returns its rows.
		/// </summary>
		public IEnumerable<IChannelPlanItem> Lookup()
		{
			// Holding the lock across Execute and Result keeps another thread from running or
			// resetting the query between the two steps; the lock taken again inside Execute is
			// re-entered by the same thread, which Monitor allows.
			lock (this)
			{
				Execute();
				return Result;
			}
		}

		/// <summary>
		/// With no filters set this is just the base SELECT; otherwise the conditions follow WHERE,
		/// e.g. a Location with byte value 2 and a BandCode of 5 give SELECT * FROM CHP_format
		/// WHERE LOCATION_CODE=2 AND BAND_CODE=5.
		/// </summary>
		private string MakeQueryText()
		{
			string fundamentalQueryText = "SELECT * FROM CHP_format";
			string conditionQueryText = MakeConditionText();
			string retString;
			if (conditionQueryText == String.Empty)
			{
				retString = fundamentalQueryText;
			}
			else
			{
				retString = fundamentalQueryText + " WHERE " + conditionQueryText;
			}
			return retString;
		}

		/// <summary>
		/// Conditions are appended in a fixed order, with AND inserted only when something precedes
		/// them; enum filters are written as their numeric byte value and the index filters as
		/// plain decimal numbers, so no quoting is involved.
		/// </summary>
		private string MakeConditionText()
		{
			string conditionText = String.Empty;
			if (Location != null)
			{
				conditionText += "LOCATION_CODE=" + ((byte)Location.Value).ToString();
			}
			if (ReceiverType != null)
			{
				if (conditionText != String.Empty)
				{
					conditionText += " AND ";
				}
				conditionText += "RECEIVER_TYPE=" + ((byte)ReceiverType.Value).ToString();
			}
			if (DestinationCode != null)
			{
				if (conditionText != String.Empty)
				{
					conditionText += " AND ";
				}
				// The DestinationCode filter targets the SIMUKE_CODE column, the same column
				// ChannelPlanDatabase reads into SimukeCode.
				conditionText += "SIMUKE_CODE=" + ((byte)DestinationCode.Value).ToString();
			}
			if (BandBlockCode != null)
			{
				if (conditionText != String.Empty)
				{
					conditionText += " AND ";
				}
				conditionText += "BAND_BLOCK_CODE=" + ((byte)BandBlockCode.Value).ToString();
			}
			if (BandCode != null)
			{
				if (conditionText != String.Empty)
				{
					conditionText += " AND ";
				}
				conditionText += "BAND_CODE=" + ((byte)BandCode.Value).ToString();
			}
			if (GroupIndex != null)
			{
				if (conditionText != String.Empty)
				{
					conditionText += " AND ";
				}
				conditionText += "GROUP_INDEX=" + GroupIndex.ToString();
			}
			if (ChannelIndex != null)
			{
				if (conditionText != String.Empty)
				{
					conditionText += " AND ";
				}
				conditionText += "CHANNEL_INDEX=" + ChannelIndex.ToString();
			}
			return conditionText;
		}
	}
}
