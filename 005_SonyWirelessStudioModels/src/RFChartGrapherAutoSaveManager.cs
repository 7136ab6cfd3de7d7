/*
 * Decides when to run the auto-save executor, driven by the capture task's SamplingFinished
 * events. On each event it checks that auto-save is enabled, that no save is running or pending,
 * and that the timing has come. Timing means either enough whole seconds since the last save
 * ended, or an enabled hour:minute slot that matches now and is later than the last save start.
 * Due saves run on a Task, or are marked pending while suspended and started by ResumeAutoSave.
 * syncObject_ guards the flags, times and capture task, and save-setting changes rebuild the
 * cached interval and slot list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// 自動保存機能を管理するクラスです。
	/// </summary>
	class RFChartGrapherAutoSaveManager
	{
		#region 定数

		private static readonly log4net.ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#endregion

		#region フィールド

		/// <summary>
		/// Read and written through Volatile so the event handler can fetch it without taking the
		/// lock.
		/// </summary>
		RFChartGrapherAutoSaveExecutor autoSaveExecutor_;

		readonly object syncObject_ = new object();

		Sony.WirelessStudio.Models.Tasks.RFChartGrapherCaptureTask captureTask_;

		#endregion

		#region コンストラクタ

		public
		RFChartGrapherAutoSaveManager()
			: this(ServiceLocator.GetInstance<IRFChartGrapherSaveSetting>())
		{
		}

		public
		RFChartGrapherAutoSaveManager(IRFChartGrapherSaveSetting saveSetting)
		{
			if (saveSetting == null)
				throw new ArgumentNullException(nameof(saveSetting));

			SaveSetting = saveSetting;

			// Start and end begin equal, so the first interval is counted from construction.
			LastSaveStartTime = DateTime.Now;
			LastSaveEndTime = LastSaveStartTime;

			PropertyChangedEventHelper.ObserveWeakly(
				saveSetting, SaveSetting_PropertyChanged);

			// Both values are taken as a snapshot here and are refreshed when the save setting
			// changes.
			UpdateInterval();
			UpdateAbsoluteTimes();
		}

		#endregion

		#region プロパティ

		public RFChartGrapherAutoSaveExecutor AutoSaveExecutor
		{
			get
			{
				return Volatile.Read(ref this.autoSaveExecutor_);
			}
			set
			{
				Volatile.Write(ref this.autoSaveExecutor_, value);
			}
		}

		#endregion

		#region プロパティ

		IRFChartGrapherSaveSetting SaveSetting { get; }

		public void Cleanup()
		{
			// Assigning null through the setter also unsubscribes from SamplingFinished.
			this.CaptureTask = null;
			this.AutoSaveExecutor = null;
			PropertyChangedEventHelper.UnobserveWeakly(
				SaveSetting, SaveSetting_PropertyChanged);
		}

		#endregion

		#region プロパティ

		TimeSpan Interval { get; set; }

		List<RFChartGrapherSaveTimeInfo> AbsoluteTimes { get; set; }

		void UpdateInterval()
		{
			this.Interval = ToTimeSpan(this.SaveSetting.IntervalTime);
		}

		void UpdateAbsoluteTimes()
		{
			// A new list replaces the old one and holds up to five slots, leaving out the disabled
			// ones.
			List<RFChartGrapherSaveTimeInfo> list = new List<RFChartGrapherSaveTimeInfo>();

			if (this.SaveSetting.AbsoluteTime1Enabled)
				list.Add(this.SaveSetting.AbsoluteTime1);

			if (this.SaveSetting.AbsoluteTime2Enabled)
				list.Add(this.SaveSetting.AbsoluteTime2);

			if (this.SaveSetting.AbsoluteTime3Enabled)
				list.Add(this.SaveSetting.AbsoluteTime3);

			if (this.SaveSetting.AbsoluteTime4Enabled)
				list.Add(this.SaveSetting.AbsoluteTime4);

			if (this.SaveSetting.AbsoluteTime5Enabled)
				list.Add(this.SaveSetting.AbsoluteTime5);

			this.AbsoluteTimes = list;
		}

		void SaveSetting_PropertyChanged(
			object sender, PropertyChangedEventArgs e)
		{
			// Enabling also resets the save times, so the first interval counts from the moment of
			// enabling rather than from an older save.
			if (e.PropertyName == nameof(this.SaveSetting.AutoSaveEnabled) &&
				this.SaveSetting.AutoSaveEnabled)
			{
				// Thread-safe
				lock (this.syncObject_)
				{
					// 保存間隔の時間や絶対時間に関するプロパティが変更されない場合の
					// ために、有効化されたときに再計算する。
					UpdateInterval();
					UpdateAbsoluteTimes();

					// 範囲も変更しておく
					ResetLastSaveTimes();
				}
			}
			else
			{
				lock (this.syncObject_)
				{
					UpdateInterval();
					UpdateAbsoluteTimes();
				}
			}
		}

		#endregion

		#region プロパティ

		bool IsExecutingAutoSave { get; set; }

		bool IsAutoSaveTiming()
		{
			var timing = false;

			switch (this.SaveSetting.SaveTiming)
			{
				case RFChartGrapherSaveTiming.Interval:
				{
					// Whole seconds are compared. For example, with a 10-minute interval and the
					// last end at 10:00:00, an event at 10:09:59.9 gives 599 and no save, while
					// one at 10:10:00 gives 600 and a save.
					var intervalSec =
						(int)(DateTime.Now - this.LastSaveEndTime).TotalSeconds;
					if ((int)this.Interval.TotalSeconds <= intervalSec)
						timing = true;
				}
				break;

				case RFChartGrapherSaveTiming.AbsoluteTime:
				{
					var now = DateTime.Now;
					foreach (var x in this.AbsoluteTimes)
					{
						// A slot only fires during its matching minute. Once a save has started
						// after hh:mm:00, later events in that minute fail LastSaveStartTime < dt,
						// so a slot saves once a day. If no event arrives in that minute, the slot
						// is missed.
						if ((x.Hours == now.Hour) && (x.Minutes == now.Minute))
						{
							var dt = new DateTime(
								now.Year, now.Month, now.Day,
								x.Hours, x.Minutes, 0);
							if (this.LastSaveStartTime < dt)
							{
								timing = true;
								break;
							}
						}
					}
				}
				break;
			}

			return timing;
		}

		void ExecuteAutoSave(RFChartGrapherAutoSaveExecutor executor)
		{
			if (executor == null)
				return;

			// 自動保存の開始時刻を記録
			this.LastSaveStartTime = DateTime.Now;

			this.IsExecutingAutoSave = true;
			// Runs the executor on the thread pool. The rethrown exception only faults this Task,
			// which is not kept, while finally always clears the flag so later events can save
			// again.
			Task.Factory.StartNew(
				() =>
				{
					try
					{
						executor.Invoke();
					}
					catch (Exception e)
					{
						Log.Error(e.ToString());
						throw;
					}
					finally
					{
						// 実行終了したので時刻設定
						lock (this.syncObject_)
						{
							this.LastSaveEndTime = DateTime.Now;
							this.IsExecutingAutoSave = false;
						}
					}
				}
			);
		}

		#endregion

		#region プロパティ

		DateTime LastSaveStartTime { get; set; }

		DateTime LastSaveEndTime { get; set; }

		void ResetLastSaveTimes()
		{
			var now = DateTime.Now;
			this.LastSaveStartTime = now;
			this.LastSaveEndTime = now;
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 自動保存機能をサスペンドすべきかどうか。
		/// </summary>
		bool IsSuspendingAutoSave { get; set; }

		/// <summary>
		/// 自動保存の実行可能タイミングが来ているかどうか。
		/// (自動保存がサスペンドされていて実行できない場合に使う)
		/// </summary>
		bool IsPendingAutoSave { get; set; }

		#endregion

		#region パブリック メソッド

		public void SuspendAutoSave()
		{
			Log.Info("");

			lock (this.syncObject_)
			{
				this.IsSuspendingAutoSave = true;
			}
		}

		public void ResumeAutoSave()
		{
			Log.Info("");

			lock (this.syncObject_)
			{
				if (!this.IsSuspendingAutoSave)
					return;
				this.IsSuspendingAutoSave = false;

				// サスペンド中に自動保存のタイミングになった場合の処理
				if (this.IsPendingAutoSave)
				{
					this.IsPendingAutoSave = false;
					// Runs while the lock is held. The Task's finally block takes the same lock
					// when it finishes.
					ExecuteAutoSave(this.AutoSaveExecutor);
				}
			}
		}

		public RFChartGrapherCaptureTask CaptureTask
		{
			get
			{
				lock (this.syncObject_)
					return this.captureTask_;
			}
			set
			{
				lock (this.syncObject_)
				{
					// Reassigning the same task does nothing, so the save times are not reset.
					if (!object.ReferenceEquals(this.captureTask_, value))
					{
						if (this.captureTask_ != null)
							// 古いのがあったらイベントの登録を解除する
							this.captureTask_.SamplingFinished -=
								this.CaptureTask__SamplingFinished;

						this.captureTask_ = value;

						if (this.captureTask_ != null)
						{
							// 次回のタイミングを現在時刻に設定する。
							this.captureTask_.SamplingFinished +=
								this.CaptureTask__SamplingFinished;

							// Resets the times so the interval is counted from when the task is
							// attached.
							ResetLastSaveTimes();
						}
					}
				}
			}
		}

		#endregion

		#region パブリック メソッド

		void CaptureTask__SamplingFinished(object sender, EventArgs e)
		{
			var executor = this.AutoSaveExecutor;
			if (executor == null)
				return;

			if (!this.SaveSetting.AutoSaveEnabled)
				return;

			lock (this.syncObject_)
			{
				// While a save runs or one is pending, further events do not start or queue
				// another.
				if (!this.IsExecutingAutoSave && !this.IsPendingAutoSave)
				{
					if (this.IsAutoSaveTiming())
					{
						if (this.IsSuspendingAutoSave)
						{
							this.IsPendingAutoSave = true;
						}
						else
						{
							ExecuteAutoSave(executor);
						}
					}
				}
			}
		}

		#endregion

		static TimeSpan
		ToTimeSpan(RFChartGrapherSaveTimeInfo timeInfo)
		{
			// For example, 1 hour and 30 minutes gives 90 minutes. Any other parts of the time
			// info are ignored.
			return TimeSpan.FromMinutes(
				timeInfo.Hours * 60 + timeInfo.Minutes);
		}
	}
}
