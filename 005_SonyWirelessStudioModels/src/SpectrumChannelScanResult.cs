/*
 * Holds the outcome of one channel scan: a result code, the band and group scanned, and the
 * detected items, and formats them as a one-line debug string. The constructor copies the detected
 * items into its own list, so later changes to the caller's sequence do not affect the result.
 */
using System.Text;
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;

namespace Sony.WirelessStudio.Models
{
	internal class SpectrumChannelScanResult : ISpectrumChannelScanResult
	{
		public SpectrumChannelScanResult(ChannelScanResultCode code, BandCode band, byte group, IEnumerable<ChannelScanDetectedItem> detectedItems)
		{
			if (detectedItems == null)
			{
				throw new ArgumentNullException("detectedItems");
			}

			Code = code;
			Band = band;
			Group = group;
			InternalDetectedItems = new List<ChannelScanDetectedItem>(detectedItems);
		}

		private List<ChannelScanDetectedItem> InternalDetectedItems { get; }

		public ChannelScanResultCode Code { get; }
		public BandCode Band { get; }
		public byte Group { get; }

		public IEnumerable<ChannelScanDetectedItem> DetectedItems
		{
			get
			{
				// Exposes the internal list itself, typed only as a sequence.
				return InternalDetectedItems;
			}
		}

		// IDebugStringFormattable

		public string ToDebugString()
		{
			return
				string.Format("Code = {0}, Band = {1}, Group = {2}, DetectedItems.Count = {3}, DetectedItems = {4}",
								this.Code, this.Band, this.Group, this.InternalDetectedItems.Count, ToDebugString(this.InternalDetectedItems));
		}

		/// <summary>
		/// Writes each item as name:frequency:level inside brackets, separated by commas; three
		/// items give [a,b,c] with commas after the first two only, and an empty list gives [].
		/// </summary>
		private static string ToDebugString(List<ChannelScanDetectedItem> detectedItems)
		{
			var sb = new StringBuilder();
			sb.Append('[');

			int count = detectedItems.Count;
			for (int i = 0; i < count; ++i)
			{
				var item = detectedItems[i];

				// ChannelName:Frequency:RFLevel を詰める
				sb.AppendFormat("{0}:{1}:{2}",
						item.Channel.Name, item.Channel.Frequency, item.RFLevel);

				// カンマ区切りにする。ただし最後の要素はカンマを付けない。
				if (i + 1 < count)
				{
					sb.Append(',');
				}
			}
			sb.Append(']');

			return sb.ToString();
		}
	}
}
