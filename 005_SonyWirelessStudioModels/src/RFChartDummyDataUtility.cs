/*
 * Builds random RF chart samples, per-channel statistics and alerts from a Random that the caller
 * supplies. CreateDummySample calls CreateDummyRFStatistics five times, and each statistics object
 * draws two values through GenerateRandomRFValue.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// <see cref="RFChartDummyData"/>のダミーデータを生成する、便利クラスです。
	/// </summary>
	internal static class RFChartDummyDataUtility
	{
		public static RFChartSample CreateDummySample(Random random)
		{
			// Random.Next excludes its upper bound, so the values fall in 3539–5039, 0–60, 0–19
			// and 0–253.
			return new RFChartSample(
					(ushort)random.Next(3539, 5040),
					CreateDummyRFStatistics(random),
					CreateDummyRFStatistics(random),
					CreateDummyRFStatistics(random),
					CreateDummyRFStatistics(random),
					CreateDummyRFStatistics(random),
					(byte)random.Next(0, 61),
					(byte)random.Next(0, 20),
					(byte)random.Next(0, 254));
		}

		public static RFChartRFStatistics CreateDummyRFStatistics(Random random)
		{
			byte rfValue1 = GenerateRandomRFValue(random);
			byte rfValue2 = GenerateRandomRFValue(random);
			// Max and min come from the same two draws, so min never exceeds max. For example,
			// draws 72 and 15 give a value of 72, a max of 72 and a min of 15.
			byte rfMax = Math.Max(rfValue1, rfValue2);
			byte rfMin = Math.Min(rfValue1, rfValue2);
			return new RFChartRFStatistics(rfValue1, rfMax, rfMin);
		}

		public static byte GenerateRandomRFValue(Random random)
		{
			// Values range from 0 to 99.
			return (byte)random.Next(0, 100);
		}

		public static IRFChartAlert CreateDummyAlert(DateTime time, Random random)
		{
			// The decoder receives an integer from 0 to 18.
			return new RFChartAlert(RFChartAlertTypeCoder.Decode(random.Next(0, 19)), time);
		}
	}
}
