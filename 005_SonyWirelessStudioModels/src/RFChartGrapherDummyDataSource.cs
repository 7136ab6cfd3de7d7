/*
 * Produces dummy RF chart data for the grapher. It can fill a requested time and span, or give one
 * sample for the latest time step. The range overload inserts periodic blank stretches and
 * occasional alerts, tracked by BlankTime, BlankTimeSpan and NextAlertTime. Both overloads lock on
 * the instance.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// RFChart Grapher 用のダミーデータソースクラスです。
	/// </summary>
	internal class RFChartGrapherDummyDataSource : IRFChartGrapherDataSource
	{
		internal RFChartGrapherDummyDataSource()
		{
			Random = new Random();
			// NextAlertTime starts at construction time, so the first range request with a later
			// time yields an alert.
			NextAlertTime = DateTime.Now;
			// The first blank window opens five seconds after construction and lasts
			// BlankTimeSpan, which is three seconds.
			BlankTime = DateTime.Now.AddSeconds(5);
			BlankTimeSpan = new TimeSpan(0, 0, 3);
		}

		/// <summary>
		/// 使用する乱数ジェネレータを取得します。
		/// </summary>
		private Random Random { get; }

		/// <summary>
		/// インスタンスが次に生成する Alert の日時を取得または設定します。
		/// </summary>
		private DateTime NextAlertTime { get; set; }

		/// <summary>
		/// インスタンスが次に打つ空白の開始時刻を取得または設定します。
		/// </summary>
		private DateTime BlankTime { get; set; }

		/// <summary>
		/// インスタンスが次に打つ空白の時間を取得または設定します。
		/// </summary>
		private TimeSpan BlankTimeSpan { get; set; }

		/// <summary>
		/// 在データソースから、指定の時間と時間範囲を満たすデータを取得して返します。
		/// </summary>
		/// <param name="time">データの日時を取得します。</param>
		/// <param name="timeSpan">データの時間範囲を取得します。</param>
		/// <returns>入力条件にしたがったRFチャートの時系列データを返します。</returns>
		public IRFChartData GetData(RFChartTime time, RFChartTimeSpan timeSpan)
		{
			lock (this)
			{
				int sampleCount = timeSpan.Duration();
				var samples = new RFChartSample[sampleCount];
				// The blank window is half-open, [BlankTime, BlankTime + 3 s). With BlankTime at
				// t=5 s, a request at t=7 s gets all-blank samples and a request at t=8 s gets
				// random ones.
				if (BlankTime <= time.DateTime && time.DateTime < (BlankTime + BlankTimeSpan))
				{
					for (int i = 0; i < sampleCount; ++i)
					{
						samples[i] = RFChartSample.Blank;
					}

					// The window moves only when a request falls inside it. A request at t=5 s
					// moves it to [10 s, 13 s), so the windows follow requests rather than the
					// clock.
					BlankTime = BlankTime.AddSeconds(5);
				}
				else
				{
					for (int i = 0; i < sampleCount; ++i)
					{
						samples[i] = RFChartDummyDataUtility.CreateDummySample(Random);
					}
				}

				IRFChartAlert[] alerts = null;
				// The comparison is strict. After an alert at time T, the next one needs a request
				// time later than T + 5 s.
				if (time.DateTime > NextAlertTime)
				{
					alerts = new IRFChartAlert[] { RFChartDummyDataUtility.CreateDummyAlert(time.DateTime, Random) };
					NextAlertTime = time.DateTime.AddSeconds(5);
				}

				// Without alerts, the constructor that takes no alert array is used.
				if (alerts == null)
				{
					return new RFChartDummyData(time, samples);
				}
				else
				{
					return new RFChartDummyData(time, samples, alerts);
				}
			}
		}

		public IRFChartData GetData()
		{
			lock (this)
			{
				// Returns one random sample stamped at the time step before now, with no blanks or
				// alerts.
				RFChartTime previousTime = RFChartTime.Now.PreviousTime();
				RFChartSample[] samples = new[] { RFChartDummyDataUtility.CreateDummySample(Random) };
				return new RFChartDummyData(previousTime, samples);
			}
		}

		public void Reset(RFChartTime captureBaseTime)
		{
		}
	}
}
