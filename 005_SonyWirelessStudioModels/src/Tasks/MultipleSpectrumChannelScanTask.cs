/*
 * Runs a spectrum scan on several receivers together and reports one combined progress value.
 * Process looks up scan parameters for each chosen receiver and band and builds one scan target
 * per distinct receiver, each holding one scan unit per matched band. If transmitter sleep is
 * requested, it saves each receiver channel's power save value and puts the transmitters to sleep.
 * It then saves the targets' settings and runs the passes, starting scan index k on every target
 * and polling until all are done before moving to k + 1. Afterwards it restores the settings and
 * power save values, unmarks the receivers and returns any errors the targets collected. Abort
 * sets the shared stop flag and stops the running units; the sub-progress ProgressChanged events
 * drive UpdateTotalProgress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using log4net;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Constants = Sony.WirelessStudio.Models.Constants;

namespace Sony.WirelessStudio.Models.Tasks
{
	/// <summary>
	/// 複数のスペクトラムスキャンを実行するタスク
	/// </summary>
	internal class MultipleSpectrumChannelScanTask : TaskBase<ITaskResult>, IAbortableTask<ITaskResult>
	{
		#region ILog

		private static readonly ILog Log = LogUtility.GetLogger
			(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		#endregion

		#region public MultipleSpectrumChannelScanTask

		public MultipleSpectrumChannelScanTask(
			ISpectrumScanParameter scanParameter,
			bool shouldSleepTransmitterWhileScanning)
		{
			if (scanParameter == null)
			{
				throw new ArgumentNullException("scanParameter");
			}

			DeviceRepository = ServiceLocator.GetInstance<IDeviceRepository>();

			IsContinuous = scanParameter.IsContinuous;
			RepeatCount = scanParameter.RepeatCount;
			FrequencyInterval = scanParameter.FrequencyInterval;
			// Copies the pairs into a new list, so enumerating ScanItems does not go back to the
			// parameter object's sequence.
			ScanItems = new List<Tuple<IReceiver, BandCode>>(scanParameter.ScanReceiverAndBandPairs);
			ShouldSleepTransmitterWhileScanning = shouldSleepTransmitterWhileScanning;

			ScanUnitInfos = new List<Tuple<IReceiver, SpectrumScanUnitParameter>>();
			Targets = new List<SpectrumScanTarget>();
			ScanStatus = new MultipleSpectrumChannelScanStatus();
			PowerSaveBackups = new List<Tuple<IReceiver, PowerSave?[]>>();

			// Exposes the shared scan status (stop flag, completed pass count) through the task's
			// status detail.
			InternalStatus.Detail = ScanStatus;
		}

		#endregion public MultipleSpectrumChannelScanTask

		#region Private Variables

		// スキャンオプション
		private bool IsContinuous
		{
			get;
		}
		private int RepeatCount
		{
			get;
		}
		private byte FrequencyInterval
		{
			get;
		}

		// ユーザが選択した受信機情報
		private List<Tuple<IReceiver, BandCode>> ScanItems
		{
			get;
		}
		private bool ShouldSleepTransmitterWhileScanning
		{
			get;
		}

		/// <summary>
		/// One entry for each receiver/band pair that found matching database items, so a receiver
		/// chosen with two bands appears twice.
		/// </summary>
		private List<Tuple<IReceiver, SpectrumScanUnitParameter>> ScanUnitInfos
		{
			get;
		}
		/// <summary>
		/// One target per distinct receiver, matched by reference; Abort and MakeTargets lock on
		/// this list.
		/// </summary>
		private List<SpectrumScanTarget> Targets
		{
			get;
		}

		/// <summary>
		/// The same instance is handed to every target constructor, so the stop flag and pass count
		/// are shared with the targets.
		/// </summary>
		private MultipleSpectrumChannelScanStatus ScanStatus
		{
			get;
		}

		// BackupTransmitterPowerSave() で保存した各受信機の、各送信機チャンネルの PowerSave
		// L 型送信機で、マルチバンドメニューを設定している場合のため、チャンネルに対して保存しておく
		private List<Tuple<IReceiver, PowerSave?[]>> PowerSaveBackups
		{
			// Array index is the channel number; a null element means the property was disabled at
			// backup time, so that channel is skipped by both the sleep and the restore.
			get;
		}

		// 各処理に応じて、着脱が要求されたとき、Denominator が再計算されることに注意
		// InitializeProgresses() の後は、加算される一方で、減算されることはないことにも注意
		private Progress SettingTXSleepProgress
		{
			get;
			set;
		}
		/// <summary>
		/// A plain Progress in continuous mode and an AggregateProgress otherwise; the `as
		/// AggregateProgress` casts below rely on the non-continuous case.
		/// </summary>
		private IReadOnlyProgress RunningScanProgress
		{
			get;
			set;
		}
		// 初期化時の RunningScanProgress.Denominator を保持する
		private int RunningScanProgressDenominator
		{
			get;
			set;
		}
		private Progress RestoringTXPowerSaveProgress
		{
			get;
			set;
		}

		private IDeviceRepository DeviceRepository
		{
			get;
		}

		#endregion Private Variables

		#region Private Methods

		// タスクの終了時 イベントハンドラの登録を解除する
		protected override void OnDead()
		{
			// The null checks matter because Process can return before InitializeProgresses, for
			// example when no target was built.
			if (RunningScanProgress != null)
			{
				RunningScanProgress.ProgressChanged -= SubProgress_ProgressChanged;
			}

			if (SettingTXSleepProgress != null)
			{
				SettingTXSleepProgress.ProgressChanged -= SubProgress_ProgressChanged;
			}
			if (RestoringTXPowerSaveProgress != null)
			{
				RestoringTXPowerSaveProgress.ProgressChanged -= SubProgress_ProgressChanged;
			}

			base.OnDead();
		}

		// スペクトラムスキャンを中止する
		public void Abort()
		{
			// A second call returns here, so the status code and the stop requests are issued only
			// once.
			if (ScanStatus.StopRequested)
			{
				return;
			}

			Log.Debug("");
			UpdateStatusType(MultipleSpectrumChannelScanStatusType.AbortingSpectrumScan);
			ScanStatus.StopRequested = true;

			lock (Targets)
			{
				foreach (var target in Targets)
				{
					// ExecuteMainProcess notices StopRequested at the next scan index or at the
					// end of the pass; Process still runs the restore steps after that.
					target.StopScanUnits();
				}
			}
		}

		protected override void OnStarting()
		{
			base.OnStarting();

			Log.InfoFormat(
				"IsContinuous = {0}, RepeatCount = {1}, FrequencyInterval = {2}",
				IsContinuous, RepeatCount, FrequencyInterval);
		}

		// スペクトラムスキャンのメインルーチン
		protected override ITaskResult Process(bool async)
		{
			// 実際にスキャンを実行するモジュールの作成
			MakeScanUnitInfos();
			MakeTargets();

			// 実行する予定のモジュールがゼロの場合 => 中止
			if (Targets.Count == 0)
			{
				// Reached when ScanItems is empty or no pair matched any database item; nothing on
				// the devices has been changed yet.
				return TaskResultUtility.CreateWithUndefinedError();
			}

			// Every receiver in ScanUnitInfos has a target at this point, because MakeTargets was
			// built from the same list, so the Find in AssignScanUnitsToTarget never returns null.
			AssignScanUnitsToTarget();
			MarkReceiversAsScanTarget();

			// 送信機停波設定
			if (ShouldSleepTransmitterWhileScanning)
			{
				// Must run before InitializeProgresses, whose non-continuous denominators use
				// PowerSaveBackups.Count.
				BackupTransmitterPowerSave();
			}

			// プログレスのフレーム組
			InitializeProgresses();

			// スペクトラム設定値退避
			BackupSettings();

			// 初期の Progress の設定が終わったので、最初に更新する
			UpdateTotalProgress();

			// 送信機のスリープ状態設定
			if (ShouldSleepTransmitterWhileScanning)
			{
				UpdateStatusType(MultipleSpectrumChannelScanStatusType.SettingTXSleep);

				IEnumerable<IError> settingTransmitterSleepErrors = null;
				// On a failed sleep the transmitter power save is restored and the receivers are
				// unmarked before the task returns; no scan setting has been changed yet.
				if (!SleepTransmitters(ref settingTransmitterSleepErrors))
				{
					RestoreTransmitterPowerSave();
					UnmarkReceiversAsScanTarget();
					return TaskResultUtility.Create(settingTransmitterSleepErrors);
				}
			}

			// メイン処理
			UpdateStatusType(MultipleSpectrumChannelScanStatusType.RunningSpectrumScan);
			// This call also returns early on abort, and the settings and power save are still
			// restored afterwards.
			ExecuteMainProcess();

			// スペクトラム設定値戻し
			UpdateStatusType(MultipleSpectrumChannelScanStatusType.RestoringGpCh);
			RestoreSettings();

			// 送信機のスリープ状態復帰
			if (ShouldSleepTransmitterWhileScanning)
			{
				UpdateStatusType(MultipleSpectrumChannelScanStatusType.RestoringTXPowerSave);
				RestoreTransmitterPowerSave();
			}

			// Blocks the task thread for one second after the restores and before the receivers
			// are unmarked.
			Thread.Sleep(1000);

			UnmarkReceiversAsScanTarget();

			var errors = GetErrors();
			// Any target error makes the whole result an error, even when every pass finished.
			if (errors.Count() > 0)
			{
				return TaskResultUtility.Create(errors);
			}

			return Constants.TaskResultConstants.Complete;
		}

		#region スキャンユニット情報の作成

		/// <summary>
		/// Filters the location's database items by receiver type, destination code, band and
		/// comparison interval. Unmatched pairs are logged and skipped, so they get no target. The
		/// filter is a deferred query, evaluated once by Count and again in
		/// CreateScanUnitParameter.
		/// </summary>
		private void MakeScanUnitInfos()
		{
			var conf = ServiceLocator.GetInstance<IConfiguration>();

			IEnumerable<IScanParameterItem> scanParamItems = ServiceLocator
				.GetInstance<IScanParameterDatabase>()
				.Lookup(conf.Location);

			foreach (var receiverAndBand in ScanItems)
			{
				var receiver = receiverAndBand.Item1;
				var band = receiverAndBand.Item2;

				var receiverType = ChannelPlanReceiverTypeUtility.FromDeviceModel(receiver.Model);
				var simukeCode = receiver.Status.DestinationCode;
				var frequencyInterval = FrequencyIntervalForCompare(FrequencyInterval, band);

				var targetScanParamItems = scanParamItems.Where(scanParamItem => 
					scanParamItem.ReceiverType == receiverType
					&& scanParamItem.SimukeCode == simukeCode
					&& scanParamItem.BandCode == band
					&& scanParamItem.Interval == frequencyInterval);

				if (targetScanParamItems.Count() == 0)
				{
					Log.ErrorFormat(
						"Scan parameter item not found: " +
						"ReceiverType = {0}, SimukeCode = {1}, BandCode = {2}, Interval = {3}",
						receiverType, simukeCode, band, frequencyInterval);
					continue;
				}

				var scanUnitParameter = CreateScanUnitParameter(targetScanParamItems);
				ScanUnitInfos.Add(
					new Tuple<IReceiver, SpectrumScanUnitParameter>(receiver, scanUnitParameter));
			}

			Log.InfoFormat("ScanUnitInfos = {0}", ScanUnitInfosToString(ScanUnitInfos));
		}

		private static SpectrumScanUnitParameter CreateScanUnitParameter(
			IEnumerable<IScanParameterItem> scanParamItems)
		{
			// Band block and band come from the item with the lowest ScanIndex, and groups follow
			// ScanIndex order; for items with ScanIndex 2, 0, 1 the groups are built in the order
			// 0, 1, 2. First needs a non-empty input, which the caller's count check ensures.
			var orderdParamItems = scanParamItems.OrderBy(x => x.ScanIndex);

			var paramItem = orderdParamItems.First();

			var group = new List<SpectrumScanGroupUnitParameter>();
			foreach (var item in orderdParamItems)
			{
				group.Add(
					new SpectrumScanGroupUnitParameter(
						item.GroupIndex,
						(ushort)item.StartCH,
						(ushort)item.EndCH));
			}
			return new SpectrumScanUnitParameter(
				paramItem.BandBlockCode,
				paramItem.BandCode,
				group);
		}

		#endregion 実行パラメータからスキャンユニット情報の作成

		#region 受信機/送信機の登録/解放

		// 指定された受信機のチャンネルをスキャン対象にする
		private void MakeTargets()
		{
			lock (Targets)
			{
				foreach (var scanUnitInfo in ScanUnitInfos)
				{
					// すでにスキャン対象に含まれていなければ、新規に登録する
					var currentTarget = Targets.Find(t => t.Receiver == scanUnitInfo.Item1);
					// Interfaces cannot overload ==, so this is reference equality: two bands
					// chosen for one receiver object share a single target.
					if (currentTarget == null)
					{
						Targets.Add(CreateTarget(scanUnitInfo.Item1));
					}
				}
			}
		}

		// ファクトリメソッド
		private SpectrumScanTarget CreateTarget(IReceiver receiver)
		{
			IReceiverChannel activeChannel = null;
			// Uses the lowest-numbered active channel; if none is active, the exception propagates
			// out of Process.
			for (int i = 0, size = (int)receiver.NumberOfChannels; i < size; ++i)
			{
				var channel = receiver.ChannelAt(i);
				if (channel.IsActive)
				{
					activeChannel = channel;
					break;
				}
			}

			if (activeChannel == null)
			{
				throw new InvalidOperationException("Active receiver channel not found");
			}

			// R01D and R02D share one target class, R02DN and R03D share another, and P01DN has
			// its own; any other model throws.
			switch (receiver.Model)
			{
				case DeviceModel.DWR_R01D:
				case DeviceModel.DWR_R02D:
					return new SpectrumScanTarget_R01D_R02D(receiver, activeChannel, ScanStatus);
				case DeviceModel.DWR_R02DN:
				case DeviceModel.DWR_R03D:
					return new SpectrumScanTarget_R02DN(receiver, activeChannel, ScanStatus);
				case DeviceModel.DWR_P01DN:
					return new SpectrumScanTarget_P01DN(receiver, activeChannel, ScanStatus);
				default:
					throw new InvalidOperationException("Invalid DeviceModel");
			}
		}

		#endregion 受信機/送信機の登録/解放

		#region 受信機チャンネルオブジェクトへのスキャンユニットの設定

		private void AssignScanUnitsToTarget()
		{
			foreach (var scanUnitInfo in ScanUnitInfos)
			{
				// The order of ScanUnitInfos sets each unit's index within its target; a receiver
				// listed with bands L then S1 gets L at index 0 and S1 at index 1.
				var target = Targets.Find(t => t.Receiver == scanUnitInfo.Item1);
				target.AddScanUnit(CreateScanUnit(
					scanUnitInfo.Item1,
					scanUnitInfo.Item2));
			}
		}

		private SpectrumScanUnit
			CreateScanUnit(IReceiver receiver, SpectrumScanUnitParameter scanUnitParam)
		{
			var scanGroups = new List<SpectrumScanGroupUnit>();
			foreach (var groupParam in scanUnitParam.GroupUnitParameters)
			{
				scanGroups.Add(
					new SpectrumScanGroupUnit(
						scanUnitParam.Band,
						groupParam.GroupIndex,
						groupParam.StartChannel,
						groupParam.EndChannel));
			}

			return new SpectrumScanUnit(
				CreateBandSelector(receiver, scanUnitParam),
				scanUnitParam.Band,
				scanGroups);
		}

		private SpectrumScanBandSelector CreateBandSelector(
			IReceiver receiver, SpectrumScanUnitParameter scanUnitParameter)
		{
			// R02DN and R03D pass the band block to the receiver-side selector, while P01DN passes
			// only the band; R01D and R02D use the utility selector.
			switch (receiver.Model)
			{
				case DeviceModel.DWR_R01D:
				case DeviceModel.DWR_R02D:
					return new SpectrumScanUtilityBandSelector(scanUnitParameter.Band);
				case DeviceModel.DWR_R02DN:
				case DeviceModel.DWR_R03D:
					return new SpectrumScanReceiverBandSelector(
						scanUnitParameter.Band, scanUnitParameter.BandBlock);
				case DeviceModel.DWR_P01DN:
					return new SpectrumScanReceiverBandSelector(scanUnitParameter.Band);
				default:
					throw new ArgumentException("Invalid DeviceModel", "receiver");
			}
		}

		#endregion 受信機チャンネルオブジェクトへのスキャンユニットの設定

		#region 進捗表示関連処理

		// 進捗表示にかかわる全ての Percentage, Denominator を初期化する。
		// 再スキャン(進捗表示内容が再初期化)が要求されたときは、呼んではならない。
		private void InitializeProgresses()
		{
			// In continuous mode the two transmitter progresses keep Progress's default
			// denominator. Otherwise each is sized to the number of backed-up receivers, or 0
			// without sleep, because the sleep and restore loops step once per receiver.
			if (IsContinuous)
			{
				SettingTXSleepProgress = new Progress();
				RestoringTXPowerSaveProgress = new Progress();
			}
			else
			{
				int borderPoint = ShouldSleepTransmitterWhileScanning ? PowerSaveBackups.Count : 0;
				SettingTXSleepProgress = new Progress() { Denominator = borderPoint };
				RestoringTXPowerSaveProgress = new Progress() { Denominator = borderPoint };
			}

			SettingTXSleepProgress.ProgressChanged += SubProgress_ProgressChanged;
			RestoringTXPowerSaveProgress.ProgressChanged += SubProgress_ProgressChanged;

			InitializeRunningScanProgress();
			// Captured only here, from the first pass's progress, so rebuilds in later passes do
			// not change the per-pass weight used by UpdateTotalProgress.
			RunningScanProgressDenominator = RunningScanProgress.Denominator;
		}

		private void InitializeRunningScanProgress()
		{
			// Continuous mode keeps one plain Progress for all passes. Otherwise every call
			// detaches the old aggregate, recomputes each unit's denominator and builds a new
			// aggregate, which is then attached.
			if (IsContinuous)
			{
				// IsContinuous が true のときは、一度だけ RunningScanProgress を作成する
				if (RunningScanProgress == null)
				{
					RunningScanProgress = new Progress();
					RunningScanProgress.ProgressChanged += SubProgress_ProgressChanged;
				}
				return;
			}

			// ループ間で実行するモジュール構成が変わるので、以下の処理はループの前で行う
			CleanupRunningScanProgress();
			InitializeScanUnitProgresses();
			RunningScanProgress = MakeRunningScanProgress();
			RunningScanProgress.ProgressChanged += SubProgress_ProgressChanged;
		}

		private void CleanupRunningScanProgress()
		{
			if (RunningScanProgress != null)
			{
				RunningScanProgress.ProgressChanged -= SubProgress_ProgressChanged;
				RunningScanProgress = null;
			}
		}

		// RunningScanProgress を作成する
		private AggregateProgress MakeRunningScanProgress()
		{
			// Adds one entry per scan index up to the largest unit count, using the unit with the
			// largest denominator at that index. For target A with denominators [10, 4] and target
			// B with [7], index 0 uses A's 10 and index 1 uses A's 4; on a tie the first unit
			// found is kept. Max needs Targets to be non-empty, which Process ensures.
			var runningScanProgress = new AggregateProgress();

			int scanUnitCountMax = Targets.Max(x => x.ScanUnitCount);
			for (int scanIndex = 0; scanIndex < scanUnitCountMax; scanIndex++)
			{
				var scanUnits = Targets
					.Where(x => scanIndex < x.ScanUnitCount)
					.Select(x => x.ScanUnitAt(scanIndex));

				// 最も長くかかっているスキャンユニットを一つ決定
				SpectrumScanUnit sampleScanUnit = null;
				int sampleDenominator = 0;
				foreach (var scanUnit in scanUnits)
				{
					int denominator = scanUnit.Progress.Denominator;
					if (sampleDenominator < denominator)
					{
						sampleScanUnit = scanUnit;
						sampleDenominator = denominator;
					}
				}

				// When no target has a nonzero denominator at this index, a zero-denominator unit
				// is still added, so the aggregate holds one entry per scan index.
				if (sampleDenominator == 0)
				{
					// The sequence is non-empty here, because the target with the largest count
					// has a unit at every index below it.
					sampleScanUnit = scanUnits.First();
				}

				runningScanProgress.AddProgress(sampleScanUnit.Progress);
			}

			return runningScanProgress;
		}

		// 各スキャンユニットの Count を再計算して Progress を初期化する
		private void InitializeScanUnitProgresses()
		{
			foreach (var target in Targets)
			{
				InitializeScanUnitProgresses(target);
			}
		}

		private static void InitializeScanUnitProgresses(SpectrumScanTarget target)
		{
			int scanUnitCount = target.ScanUnitCount;
			for (int i = 0; i < scanUnitCount; ++i)
			{
				InitializeScanUnitProgress(target, target.ScanUnitAt(i));
			}
		}

		// スキャンするチャンネル数と受信機モデルから Progress の Denominator を決める
		private static void InitializeScanUnitProgress(
			SpectrumScanTarget target, SpectrumScanUnit scanUnit)
		{
			// Denominator is the channel count times model factors, divided by 20 and truncated.
			// For 100 channels: P01DN gives 18; R02DN gives 23 with the second channel hidden and
			// 13 otherwise; other models, including R03D, give 5. Other models with 17 or fewer
			// channels get 0.
			int channelCountToScan = scanUnit.GetChannelCountToScan();

			int percent = 0;
			
			if (target.Receiver.Model == DeviceModel.DWR_P01DN)
			{
				percent = (int)(
					channelCountToScan 
					* 3 * 1.26
					/ 20.0);
			}
			else if (target.Receiver.Model == DeviceModel.DWR_R02DN)
			{
				// True only when a second channel exists and is not displayable, so single-channel
				// receivers take the else branch.
				if ( target.Receiver.NumberOfChannels > 1 ? !target.Receiver.ChannelAt(1).IsDisplayable : false )
				{
					percent = (int)(
						channelCountToScan
						* 1.68 * 2.48 * 1.12
						/ 20.0);
				}
				else
				{
					percent = (int)(
						channelCountToScan
						* 2.48 * 1.12
						/ 20.0);
				}		
			}
			else
			{
				percent = (int)(
					channelCountToScan
					* 1.12
					/ 20.0);
			}

			// Replaces the unit's Progress object, which is why the aggregate that refers to the
			// old objects is rebuilt afterwards.
			scanUnit.Progress = new Progress() { Denominator = percent };
		}

		#endregion

		#region 設定/復帰

		// スペクトラムアナライザの各設定値を退避する
		private void BackupSettings()
		{
			foreach (var target in Targets)
			{
				target.BackupSettings();
			}
		}

		// 送信機の停波前の設定を退避する
		// あらかじめ各受信機の送信機の PowerSave 設定を保存しておいて、スキャンを行う。
		private void BackupTransmitterPowerSave()
		{
			// Covers every DWR-type device in the repository, not only the targets, and adds a
			// backup for each device even when all of its elements stay null.
			foreach (var device in DeviceRepository.FindDevices(x => x.Type == DeviceType.DWR))
			{
				var receiver = device as IReceiver;
				int numberOfChannels = receiver.NumberOfChannels;
				var powerSaveBackup = new PowerSave?[numberOfChannels];

				for (int channelNumber = 0; channelNumber < numberOfChannels; ++channelNumber)
				{
					var powerSave = receiver
						.ChannelAt(channelNumber).GetProperty(TXPropertyIDs.PowerSave)
							as IDeviceProperty<PowerSave>;

					if (powerSave.IsEnabled)
					{
						powerSaveBackup[channelNumber] = powerSave.Value;
					}
				}

				PowerSaveBackups.Add(new Tuple<IReceiver, PowerSave?[]>(
					receiver, powerSaveBackup));
			}
		}

		// 送信機の停波を設定する
		// 送信機をスリープして、処理が終わるまで待つ。
		private bool SleepTransmitters(ref IEnumerable<IError> errors)
		{
			// Sends Sleep to each backed-up channel that has an async editor and blocks until it
			// completes. The first error stops the loop and returns that call's errors; the
			// progress steps once per receiver, only after all of its channels succeeded.
			foreach (var powerSaveBackup in PowerSaveBackups)
			{
				var receiver = powerSaveBackup.Item1;
				int numberOfChannels = (int)receiver.NumberOfChannels;

				for (int channelNumber = 0; channelNumber < numberOfChannels; ++channelNumber)
				{
					// PowerSaveBackup が空なら何もしない
					if (powerSaveBackup.Item2[channelNumber] == null)
					{
						continue;
					}

					var transmitterChannel = receiver.ChannelAt(channelNumber);

					var powerSaveEditor = transmitterChannel
						.GetProperty(TXPropertyIDs.PowerSave)
						as IDevicePropertyAsyncEditor<PowerSave>;
					if (powerSaveEditor == null)
					{
						continue;
					}

					// 停波させる。処理が終わるまで待つ
					var taskSettingTransmitterSleep = powerSaveEditor.ChangeValue(PowerSave.Sleep, null);

					taskSettingTransmitterSleep.WaitUntilDone();

					if (taskSettingTransmitterSleep.Result.Code == TaskResultCode.Error)
					{
						Log.WarnFormat(
							"Sleeping transmitter failed : {0}", transmitterChannel);
						errors = taskSettingTransmitterSleep.Result.Errors;
						return false;
					}
				}

				SettingTXSleepProgress.StepIt();
			}

			return true;
		}

		// スペクトラムをスキャンする
		private void ExecuteMainProcess()
		{
			int repeatCountDone = 0;
			// Only non-continuous runs update ScanTimes in this method, so in continuous mode the
			// loop ends only through StopRequested or a ScanTimes change made outside this method.
			while (ScanStatus.ScanTimes < RepeatCount)
			{
				if (repeatCountDone > 0)
				{
					// The first pass uses the progress built by InitializeProgresses; later
					// non-continuous passes rebuild it.
					InitializeRunningScanProgress();
				}
				ClearAllScanUnitErrorInfos();

				int scanUnitCountMax = Targets.Max(x => x.ScanUnitCount);
				for (int scanUnitIndex = 0; scanUnitIndex < scanUnitCountMax; ++scanUnitIndex)
				{
					// スキャン停止要求がされていたらループを抜ける
					if (ScanStatus.StopRequested == true)
					{
						return;
					}

					// 各ターゲットに次のスキャンユニットのスキャン開始を要求する
					foreach (var target in Targets)
					{
						if (scanUnitIndex < target.ScanUnitCount)
						{
							// Each target that has a unit at this index starts it, and the next
							// index starts only after all of these have finished.
							target.ExecuteScanUnitsAsyncAt(scanUnitIndex);
						}
					}

					//処理が終わったターゲットが出るまで待つ
					// そして、終わったターゲットで、エラー情報などの処理を行う
					WaitUntilAllTargetScansDone(scanUnitIndex);

					// 連続スキャンではない場合は
					// 個々のスキャンユニットが終了したタイミングで進捗表示を揃える
					if (IsContinuous == false)
					{
						// Finishing the sample entry fills this index in the aggregate even if the
						// sample unit stopped short, for example on an error.
						FinishScanUnitProgress(RunningScanProgress as AggregateProgress, scanUnitIndex);
					}
				}

				// 中止要求がされているときは、ループを抜ける
				if (ScanStatus.StopRequested)
				{
					return;
				}

				// 連続スキャンではないとき完了回数を更新する
				if (IsContinuous == false)
				{
					// Holds the number of completed passes, which UpdateTotalProgress multiplies
					// by the per-pass weight.
					ScanStatus.ScanTimes = repeatCountDone + 1;
				}

				repeatCountDone++;
			}
		}

		// スキャンユニットのエラー情報を初期化する
		private void ClearAllScanUnitErrorInfos()
		{
			foreach (var target in Targets)
			{
				int targetChannelScanUnitCount = target.ScanUnitCount;
				for (int j = 0; j < targetChannelScanUnitCount; ++j)
				{
					target.ScanUnitAt(j).ClearErrors();
				}
			}
		}

		// すべてのターゲットのスキャンが終了するのを待つ
		// また、終了したターゲットのスキャンユニットに対しては
		// 初期化処理 OnScanUnitFinished() を行う
		private void WaitUntilAllTargetScansDone(int scanIndex)
		{
			// Polls every 500 ms, handling each target once when its IsRunning turns false. The
			// query is re-evaluated on each loop, and the method returns only when every target
			// with a unit at this index has stopped.
			var targets = Targets.Where(t => 0 <= scanIndex && scanIndex < t.ScanUnitCount);
			int count = targets.Count();
			if (count <= 0)
			{
				return;
			}

			var doneTargets = new List<SpectrumScanTarget>(count);
			while (true)
			{
				foreach (var target in targets)
				{
					if (target.IsRunning == false && doneTargets.Contains(target) == false)
					{
						doneTargets.Add(target);
						OnScanUnitFinished(target.ScanUnitAt(scanIndex), target, scanIndex);
					}
				}

				if (doneTargets.Count == count)
				{
					break;
				}

				Thread.Sleep(500);
			}
		}

		// スキャンユニットがスキャンを終えたときの処理
		private void OnScanUnitFinished(
			SpectrumScanUnit scanUnit, SpectrumScanTarget target, int scanIndex)
		{
			// 連続スキャンではない場合は
			// エラーが出ていたら、進捗表示が遅い方に合わせる
			if (IsContinuous || ScanUnitIsProgressSample(scanUnit, scanIndex) == false)
			{
				return;
			}

			if (scanUnit.Errors.Count() <= 0)
			{
				return;
			}

			Log.Debug("Error on progress sample: "
				+ target.ReceiverChannel.ToIdentifiedString());

			// If the finished unit was this index's progress sample and has errors, the running
			// unit with the largest denominator on another target takes over. For example, if
			// sample A (denominator 23) fails while B (13) runs, B's denominator becomes 23 and B
			// becomes the sample.
			var sampleScanUnit = ScanUnitsAt(
				Targets.Where(t => t != target), scanIndex)
				.Where(unit => unit.IsRunning)
					.OrderByDescending(unit => unit.Progress.Denominator)
					.FirstOrDefault();

			if (sampleScanUnit == null)
			{
				return;
			}

			Log.Debug("Alter progress sample.");

			sampleScanUnit.Progress.Denominator = scanUnit.Progress.Denominator;
			(RunningScanProgress as AggregateProgress)[scanIndex] = sampleScanUnit.Progress;
		}

		// scanUnit がスキャン完了時に全体の進捗に影響を与えるスキャンユニットであるかを判定する
		private bool ScanUnitIsProgressSample(SpectrumScanUnit scanUnit, int scanIndex)
		{
			// 連続スキャンであるとき
			if (IsContinuous)
			{
				return false;
			}

			// Compares Progress references, so only the unit whose object sits in the aggregate at
			// this index counts as the sample.
			return scanUnit.Progress == ((RunningScanProgress as AggregateProgress)[scanIndex]);
		}

		private static void FinishScanUnitProgress(AggregateProgress wholeScanProgress, int scanIndex)
		{
			if (wholeScanProgress == null)
			{
				throw new ArgumentNullException("wholeScanProgress");
			}
			// An index outside the aggregate throws here.
			if (scanIndex < 0 || wholeScanProgress.ProgressCount <= scanIndex)
			{
				throw new ArgumentOutOfRangeException("scanIndex");
			}

			var progress = wholeScanProgress[scanIndex];
			if (progress == null)
			{
				return;
			}

			// Only an editable IProgress entry can be finished; a read-only entry is left
			// unchanged.
			var editableProgress = progress as IProgress;
			if (editableProgress == null)
			{
				return;
			}

			editableProgress.Finish();
		}

		// スペクトラムアナライザの各設定値を復帰する
		private void RestoreSettings()
		{
			foreach (var target in Targets)
			{
				target.RestoreSettings();
			}
		}

		// 送信機のスリープ設定前の状態を復帰する
		// BackupTransmitterPowerSave() で保存しておいた設定状態に戻す
		private void RestoreTransmitterPowerSave()
		{
			// Writes back each saved non-null value and blocks until it completes; failures are
			// only logged, and the progress steps for every receiver. After a failed sleep this
			// also rewrites channels that were never put to sleep, using their own saved values.
			foreach (var powerSaveBackup in PowerSaveBackups)
			{
				var receiver = powerSaveBackup.Item1;
				int numberOfChannels = receiver.NumberOfChannels;

				for (int channelNumber = 0; channelNumber < numberOfChannels; ++channelNumber)
				{
					// PowerSaveBackup が空なら何もしない
					if (powerSaveBackup.Item2[channelNumber] == null)
					{
						continue;
					}

					var transmitterChannel = receiver.ChannelAt(channelNumber);

					var powerSaveEditor = transmitterChannel
						.GetProperty(TXPropertyIDs.PowerSave)
						as IDevicePropertyAsyncEditor<PowerSave>;
					if (powerSaveEditor == null)
					{
						continue;
					}

					// 退避した設定に戻す。処理が終わるまで待つ
					var taskSettingTransmitterSleep = powerSaveEditor
						.ChangeValue(powerSaveBackup.Item2[channelNumber].Value, null);

					taskSettingTransmitterSleep.WaitUntilDone();

					if (taskSettingTransmitterSleep.Result.Code == TaskResultCode.Error)
					{
						Log.WarnFormat(
							"Restoring power save failed : {0} : {1}",
							transmitterChannel, powerSaveBackup.Item2[channelNumber]);
					}
				}

				RestoringTXPowerSaveProgress.StepIt();
			}
		}

		// ターゲットとなっている受信機をスキャン対象としてマークする
		private void MarkReceiversAsScanTarget()
		{
			foreach (var spectrumRecord in Targets)
			{
				spectrumRecord.MarkReceiverAsScanTarget();
			}
		}

		// ターゲットとなっている受信機のスキャン対象のマークを外す
		private void UnmarkReceiversAsScanTarget()
		{
			foreach (var spectrumRecord in Targets)
			{
				spectrumRecord.UnmarkReceiverAsScanTarget();
			}
		}

		#endregion 設定/復帰

		// スキャン項目のデータベースから、対応する ScanParameterItem を検索する際の
		// 周波数インターバルを返す
		private static byte FrequencyIntervalForCompare(byte specifiedInterval, BandCode band)
		{
			// L, S1, S2, G1 and G2 always look up items with interval 125 whatever was requested;
			// for example, G1 with a requested 250 still matches Interval 125. Other bands use the
			// requested value.
			switch (band)
			{
				case BandCode.L:
				case BandCode.S1:
				case BandCode.S2:
					return 125;

				case BandCode.G1:
				case BandCode.G2:
					return 125;

				default:
					return specifiedInterval;
			}
		}

		// メンバの InternalStatus の Code に状態情報の値を設定する
		private void UpdateStatusType(MultipleSpectrumChannelScanStatusType statusType)
		{
			InternalStatus.Code = (int)statusType;
		}

		// ターゲットのエラー情報のリストを取得する
		private IEnumerable<IError> GetErrors()
		{
			// Errors are concatenated in target order.
			List<IError> errors = new List<IError>();

			foreach (var target in Targets)
			{
				errors.AddRange(target.Errors);
			}

			return errors;
		}

		private static string ScanUnitInfosToString(
			List<Tuple<IReceiver, SpectrumScanUnitParameter>> scanUnitInfos)
		{
			// Produces "[{name, param}{name, param}]" with no separator between entries.
			var builder = new StringBuilder();
			builder.Append('[');

			foreach (var unitInfo in scanUnitInfos)
			{
				var receiver = unitInfo.Item1;
				var scanUnitParam = unitInfo.Item2;

				builder.Append('{');
				builder.Append(receiver.Name);
				builder.Append(", ");
				builder.Append(scanUnitParam.ToString());
				builder.Append('}');
			}

			builder.Append(']');

			return builder.ToString();
		}

		// 全体の進捗状況をメンバの InternalStatus にセットする
		private void UpdateTotalProgress()
		{
			// RunningScanProgress の分割数がループごとに変わっただけで
			// 進捗状況が戻ることがないように対策
			int runningScanProgressNumerator = RunningScanProgress == null
				? 0
				: RunningScanProgress.Numerator + RunningScanProgressDenominator * ScanStatus.ScanTimes;
			int settingTXSleepProgressNumerator = SettingTXSleepProgress == null
				? 0
				: SettingTXSleepProgress.Numerator;
			int restoringTXPowerSaveProgressNumerator = RestoringTXPowerSaveProgress == null
				? 0
				: RestoringTXPowerSaveProgress.Numerator;

			// The running part counts finished passes at the initial per-pass weight plus the
			// current pass's numerator, so rebuilding the aggregate with a different size does not
			// move the total back.
			int numerator = runningScanProgressNumerator
				+ settingTXSleepProgressNumerator
				+ restoringTXPowerSaveProgressNumerator;

			// repeatCount と runningScanProgressDenominator が変わると以下の計算もおかしくなる。
			//   Progress = 
			//     ( RepeatCount * RunningScanProgress )
			//     + SettingTXSleepProgress
			//     + RestoringTXPowerSaveProgress
			// ↓のように進捗状況が戻ることがないように対策しているが、回数に応じた計算とはならない。
			int runningScanProgressDenominator = RunningScanProgress == null
				? 0
				: RunningScanProgressDenominator * RepeatCount;
			int settingTXSleepProgressDenominator = SettingTXSleepProgress == null
				? 0
				: SettingTXSleepProgress.Denominator;
			int restoringTXPowerSaveProgressDenominator = RestoringTXPowerSaveProgress == null
				? 0
				: RestoringTXPowerSaveProgress.Denominator;

			int denominator = runningScanProgressDenominator
				+ settingTXSleepProgressDenominator
				+ restoringTXPowerSaveProgressDenominator;

			// Example: RepeatCount 3, weight 30 and two backed-up receivers give a denominator of
			// 90 + 2 + 2 = 94. In pass 2 with 15 scanned and the sleep done, the numerator is 15 +
			// 30 + 2 = 47, giving 0.5. Overshoot is clamped to 1.0, and a zero denominator gives
			// 0.
			if (numerator <= denominator)
			{
				InternalStatus.Progress = (denominator <= 0)
					? 0.0
					: (double)numerator / (double)denominator;
			}
			else
			{
				InternalStatus.Progress = 1.0;
			}
		}

		// SettingTXSleepProgress, RunningScanProgress, RestoringTXPowerSaveProgress の
		// ProgressChanged イベントのイベントハンドラ
		private void SubProgress_ProgressChanged(object sender, EventArgs e)
		{
			// Any change in any attached sub-progress recomputes the combined value.
			UpdateTotalProgress();
		}

		private static IEnumerable<SpectrumScanUnit> ScanUnitsAt(IEnumerable<SpectrumScanTarget> targets, int scanIndex)
		{
			// Deferred: yields the unit at scanIndex for each target that has one, in target
			// order.
			return
				targets
				.Where(target => scanIndex < target.ScanUnitCount)
				.Select(target => target.ScanUnitAt(scanIndex));
		}

		#endregion Private Methods
	}
}
