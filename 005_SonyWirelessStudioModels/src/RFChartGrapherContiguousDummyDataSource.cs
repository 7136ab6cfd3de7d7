/*
 * Serves dummy RF chart data in contiguous chunks. Each GetData call returns random samples
 * covering the span from where the previous call ended up to now, so consecutive calls neither
 * skip nor repeat time. NextTime carries that end point between calls. On the first call the span
 * starts at now.PreviousTime().
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	internal class RFChartGrapherContiguousDummyDataSource : IRFChartGrapherDataSource
	{
		/// <summary>
		/// 前回最後に取得した『現在時刻』を取得または設定します。
		/// </summary>
		private RFChartTime? CaptureBaseTime { get; set; }

		/// <summary>
		/// 次回取得した時刻はどこから始まるかを取得または設定します。
		/// </summary>
		private RFChartTime? NextTime { get; set; }

		/// <summary>
		/// 使用する乱数ジェネレータを取得します。
		/// </summary>
		private Random Random { get; }

		/// <summary>
		/// 初期化子をもつインスタンスの初期化作業を完了します。
		/// </summary>
		public RFChartGrapherContiguousDummyDataSource()
		{
			Random = new Random();
		}

		#region IRFChartDataSource

		public IRFChartData GetData()
		{
			RFChartTime now = RFChartTime.Now;
			RFChartTime begin = NextTime.HasValue ? NextTime.Value : now.PreviousTime();
			RFChartTime end = now;
			// Saving the end before the samples are built makes the next call begin exactly where
			// this one stops.
			NextTime = end;

			// One sample is produced per unit of the span's Duration(), so the array length
			// follows the elapsed time.
			int sampleCount = (end - begin).Duration();

			return new RFChartDummyData(begin, CreateSamples(Random, sampleCount));
		}

		public void Reset(RFChartTime captureBaseTime)
		{
			CaptureBaseTime = captureBaseTime;
		}

		/// <summary>
		/// Each slot is filled independently from the shared generator.
		/// </summary>
		private static RFChartSample[] CreateSamples(Random random, int sampleCount)
		{
			var samples = new RFChartSample[sampleCount];
			for (int i = 0; i < sampleCount; ++i)
			{
				samples[i] = RFChartDummyDataUtility.CreateDummySample(random);
			}

			return samples;
		}

		#endregion
	}
}
