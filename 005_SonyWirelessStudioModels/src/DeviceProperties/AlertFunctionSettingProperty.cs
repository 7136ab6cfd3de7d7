/*
 * Manages a receiver's alert function setting. It decides whether the setting exists and can be
 * edited for the connected model, and keeps the stored value trimmed to the alert fields that
 * model supports. It also carries out changes and loads. Status change notifications mark the
 * cached enabled, no-function and value state dirty, and reading the value normalizes the receiver
 * status before returning it. Changes are checked under a lock, refused while TaskContainer has a
 * running task, and run as an offline or online task chosen by the running mode.
 */
using Sony.WirelessStudio.Fundamental.Constants;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using System;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
	/// <summary>
	/// アラート機能設定プロパティです。
	/// </summary>
	internal class AlertFunctionSettingProperty : StandardReceiverPropertyBase<AlertFunctionSetting>, IDevicePropertyEditor<AlertFunctionSetting>, IDevicePropertyAsyncEditor<AlertFunctionSetting>, IDevicePropertyAsyncEditor, IDevicePropertySettingLoader<AlertFunctionSetting>
	{
		/// <summary>
		/// アラート機能設定プロパティを初期化します。
		/// </summary>
		/// <param name="configuration">本体構成です。</param>
		/// <param name="receiverCommand">受信機コマンドです。</param>
		/// <param name="receiverStatus">受信機状態です。</param>
		public AlertFunctionSettingProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus)
			: base(configuration, receiverCommand, receiverStatus)
		{
		}

		/// <summary>
		/// アラート機能設定値を変更します。
		/// </summary>
		/// <param name="value">設定値</param>
		public void SetValue(AlertFunctionSetting value)
		{
			// Synchronous wrapper around ChangeValue that calls WaitUntilDone on the result.
			// Rejected or no-op requests come back as pseudo-tasks, so this also waits on those.
			var task = ChangeValue(value, null);
			if (task == null)
				return;
			task.WaitUntilDone();
		}

		/// <summary>
		/// アラート機能設定値を変更します。
		/// </summary>
		/// <param name="value">設定値</param>
		/// <param name="additionalInfo">付加情報</param>
		/// <returns>変更タスク</returns>
		public ITask<ITaskResult> ChangeValue(AlertFunctionSetting value, object additionalInfo)
		{
			// Locking on the instance keeps the busy check and the task start together, so two
			// concurrent calls cannot both see no running task and both start one.
			lock (this)
			{
				// The checks run in a fixed order, so a busy container reports BusyErrorTask even
				// when the value would also be invalid.
				if (TaskContainer.RunningTask != null)
					return PseudoTaskConstants.BusyErrorTask;
				if (!IsEnabled)
					return PseudoTaskConstants.UndefinedErrorTask;
				if (!ValueIsValid(value))
					return PseudoTaskConstants.UndefinedErrorTask;
				// Asking for the value already held skips the receiver command and reports
				// completion at once.
				if (value == DeviceStatus.CommonStatus.AlertFunctionSetting)
					return PseudoTaskConstants.CompleteTask;

				// CreateChangeTask throws for a running mode other than Offline or Online. It does
				// not return null for those modes, so the null check only guards a task
				// constructor that yields nothing.
				var task = CreateChangeTask(value);
				if (task == null)
					return PseudoTaskConstants.UndefinedErrorTask;
				// The delegate starts the task asynchronously and hands it to the container. A
				// false result means the container did not accept it, and this is reported as
				// UndefinedErrorTask.
				if (!TaskContainer.ExecuteTask(() => { (task as IAsyncExecutableTask).ExecuteAsync(); return task; }))
					return PseudoTaskConstants.UndefinedErrorTask;
				return task;
			}
		}

		/// <summary>
		/// アラート機能設定値を本体から読み込みます。
		/// </summary>
		/// <param name="value">設定値</param>
		/// <param name="additionalInfo">付加情報</param>
		/// <returns>読込タスク</returns>
		public ITask<ITaskResult> Load(AlertFunctionSetting value, object additionalInfo)
		{
			// Load sends the given value straight to the receiver command. Unlike ChangeValue, it
			// skips ValueIsValid and the equal-value shortcut, and it returns only pseudo-tasks.
			lock (this)
			{
				// Loading requires online mode and reports UndefinedErrorTask otherwise. This
				// check comes before the busy check.
				if (!this.DeviceStatus.OnlineMode)
					return PseudoTaskConstants.UndefinedErrorTask;
				if (TaskContainer.RunningTask != null)
					return PseudoTaskConstants.BusyErrorTask;
				if (!IsEnabled)
					return PseudoTaskConstants.UndefinedErrorTask;
				// A false command result is reported as ConnectionErrorTask, not as an undefined
				// error.
				if (!ReceiverCommand.ALERT_FUNCTION_SETTING(value))
					return PseudoTaskConstants.ConnectionErrorTask;

				return PseudoTaskConstants.CompleteTask;
			}
		}

		/// <summary>
		/// 値のソースを初期化します。
		/// </summary>
		protected override void InitializeValueSource()
		{
			// The defaults replace the stored setting only while it is still AllUnknown, so a
			// value already received from the device is kept.
			if (DeviceStatus.CommonStatus.AlertFunctionSetting == AlertFunctionSetting.AllUnknown)
				UpdateValueSource(Defaults.AlertFunctionSetting);
		}

		/// <summary>
		/// 有効性を判定します。
		/// </summary>
		/// <returns>有効性</returns>
		protected override bool CheckEnabled()
		{
			// A model without the function is never enabled, whatever its mode or liveness.
			if (IsNoFunction)
				return false;

			if (DeviceStatus.DeviceModel == DeviceModel.DWR_R01D)
				return CheckEnabledForR01D();
			return CheckEnabledForStandardModels();
		}

		/// <summary>
		/// Offline editing is always allowed. Online editing is allowed only while the device is
		/// alive. Any other running mode disables the setting.
		/// </summary>
		bool CheckEnabledForStandardModels()
		{
			switch (DeviceStatus.RunningMode)
			{
				case RunningMode.Offline:
					return true;
				case RunningMode.Online:
					return DeviceStatus.Alive;
				default:
					return false;
			}
		}

		bool CheckEnabledForR01D()
		{
			// For example, a DWR_R01D reporting a system version below 1.20 is disabled even when
			// online and alive.
			if (SystemVersionUtility.LessThan1_20(DeviceStatus.SystemVersion))
				return false;
			return CheckEnabledForStandardModels();
		}

		/// <summary>
		/// 無機能を判定します。
		/// </summary>
		/// <returns>無機能</returns>
		protected override bool CheckNoFunction()
		{
			return !Supports(DeviceStatus.DeviceModel);
		}

		/// <summary>
		/// These four models are the only ones with the function, and ValueIsValid handles exactly
		/// these four.
		/// </summary>
		static bool Supports(DeviceModel deviceModel)
		{
			switch (deviceModel)
			{
				case DeviceModel.DWR_R01D:
				case DeviceModel.DWR_R02D:
				case DeviceModel.DWR_R02DN:
				case DeviceModel.DWR_R03D:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// 値を取得します。
		/// </summary>
		/// <returns>値</returns>
		protected override AlertFunctionSetting GetValue()
		{
			// The status is normalized and written back first, so the value returned already has
			// the model's codec-mode rule applied.
			UpdateValueSource(DeviceStatus.CommonStatus.AlertFunctionSetting);
			return DeviceStatus.CommonStatus.AlertFunctionSetting;
		}

		/// <summary>
		/// ハンドラ化ステータスのプロパティ変更が、当プロパティに影響を及ぼすかどうかを判定します。
		/// </summary>
		/// <param name="propertyName">プロパティ名</param>
		/// <returns>影響の有無</returns>
		protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
		{
			// Only these three names lead to a reaction in OnDeviceStatusPropertyChanged.
			switch (propertyName)
			{
				case "RunningMode":
				case "DeviceModel":
				case "Alive":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// ハンドラ化ステータスのプロパティが変更されました。
		/// </summary>
		/// <param name="propertyName">プロパティ名</param>
		protected override void OnDeviceStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				case "RunningMode":
					MakeIsEnabledDirty();
					break;
				case "DeviceModel":
					MakeIsEnabledDirty();
					MakeIsNoFunctionDirty();
					// A model change can alter support, enablement and the set of valid fields, so
					// all three caches are invalidated.
					MakeValueDirty();
					break;
				case "Alive":
					MakeIsEnabledDirty();
					break;
			}
		}

		/// <summary>
		/// 受信機共通ステータスのプロパティ変更が、当プロパティに影響を及ぼすかどうかを判定します。
		/// </summary>
		/// <param name="propertyName">プロパティ名</param>
		/// <returns>影響の有無</returns>
		protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				case "AlertFunctionSetting":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// 受信機共通ステータスのプロパティが変更されました。
		/// </summary>
		/// <param name="propertyName">プロパティ名</param>
		protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				case "AlertFunctionSetting":
					MakeValueDirty();
					break;
			}
		}

		void UpdateValueSource(AlertFunctionSetting baseValue)
		{
			// On an unsupported model, the stored setting is reset to AllUnknown and baseValue is
			// ignored.
			if (!Supports(DeviceStatus.DeviceModel))
			{
				ReceiverStatus.CommonStatus.AlertFunctionSetting = AlertFunctionSetting.AllUnknown;
				return;
			}

			if (ReceiverStatus.DeviceModel == DeviceModel.DWR_R01D)
				UpdateValueSourceForR01D(baseValue);
			else
				UpdateValueSourceForStandardModels(baseValue);
		}

		void UpdateValueSourceForStandardModels(AlertFunctionSetting baseValue)
		{
			// Only CodecModeUnmatch is adjusted here. For example, a DWR_R02D value with
			// CodecModeUnmatch On is stored with it set to Unknown, and a DWR_R03D value with
			// Unknown is stored with Off.
			var alertFunctionSetting = baseValue;
			switch (DeviceStatus.DeviceModel)
			{
				case DeviceModel.DWR_R01D:
				case DeviceModel.DWR_R02D:
					// DWR_R01D and DWR_R02D have no codec-mode-mismatch alert, so that field is forced to
					// Unknown, matching what ValueIsValid requires for these models.
					if (alertFunctionSetting.CodecModeUnmatch != AlertFunctionSetting.Data.Unknown)
						alertFunctionSetting.CodecModeUnmatch = AlertFunctionSetting.Data.Unknown;
					break;
				case DeviceModel.DWR_R02DN:
				case DeviceModel.DWR_R03D:
					// DWR_R02DN and DWR_R03D must hold a concrete codec-mode value; a missing one defaults to
					// Off so that ValueIsValid accepts the stored setting.
					if (alertFunctionSetting.CodecModeUnmatch == AlertFunctionSetting.Data.Unknown)
						alertFunctionSetting.CodecModeUnmatch = AlertFunctionSetting.Data.Off;
					break;
			}
			ReceiverStatus.CommonStatus.AlertFunctionSetting = alertFunctionSetting;
		}

		void UpdateValueSourceForR01D(AlertFunctionSetting baseValue)
		{
			// On a DWR_R01D below system version 1.20, the stored setting is forced to AllOn
			// whatever baseValue holds.
			if (SystemVersionUtility.LessThan1_20(ReceiverStatus.SystemVersion))
			{
				ReceiverStatus.CommonStatus.AlertFunctionSetting = AlertFunctionSetting.AllOn;
				return;
			}
			UpdateValueSourceForStandardModels(baseValue);
		}

		/// <summary>
		/// The seven common alert fields must all be concrete. CodecModeUnmatch must be Unknown on
		/// DWR_R01D and DWR_R02D, and concrete on DWR_R02DN and DWR_R03D.
		/// </summary>
		bool ValueIsValid(AlertFunctionSetting value)
		{
			switch (DeviceStatus.DeviceModel)
			{
				case DeviceModel.DWR_R01D:
				case DeviceModel.DWR_R02D:
					return
						value.RFLow != AlertFunctionSetting.Data.Unknown &&
						value.RFOver != AlertFunctionSetting.Data.Unknown &&
						value.QLLow != AlertFunctionSetting.Data.Unknown &&
						value.AFPeak != AlertFunctionSetting.Data.Unknown &&
						value.TransmitterBatteryLow != AlertFunctionSetting.Data.Unknown &&
						value.EncryptionUnmatch != AlertFunctionSetting.Data.Unknown &&
						value.ExternalWordSync != AlertFunctionSetting.Data.Unknown &&
						value.CodecModeUnmatch == AlertFunctionSetting.Data.Unknown;
				case DeviceModel.DWR_R02DN:
				case DeviceModel.DWR_R03D:
					return
						value.RFLow != AlertFunctionSetting.Data.Unknown &&
						value.RFOver != AlertFunctionSetting.Data.Unknown &&
						value.QLLow != AlertFunctionSetting.Data.Unknown &&
						value.AFPeak != AlertFunctionSetting.Data.Unknown &&
						value.TransmitterBatteryLow != AlertFunctionSetting.Data.Unknown &&
						value.EncryptionUnmatch != AlertFunctionSetting.Data.Unknown &&
						value.ExternalWordSync != AlertFunctionSetting.Data.Unknown &&
						value.CodecModeUnmatch != AlertFunctionSetting.Data.Unknown;
				default:
					// ChangeValue reaches this only after IsEnabled passed, which requires a
					// supported model, so this throw is reached only if that assumption fails.
					throw new InvalidOperationException("Invalid device model");
			}
		}

		ITask<ITaskResult> CreateChangeTask(AlertFunctionSetting value)
		{
			switch (DeviceStatus.RunningMode)
			{
				case RunningMode.Offline:
					return CreateChangeTaskForOffline(value);
				case RunningMode.Online:
					return CreateChangeTaskForOnline(value);
				default:
					throw new InvalidOperationException("Invalid running mode");
			}
		}

		ITask<ITaskResult> CreateChangeTaskForOffline(AlertFunctionSetting value)
		{
			// The command and status are copied into locals so the lambdas capture those
			// references rather than reading the properties when the task runs.
			var receiverCommand = ReceiverCommand;
			var receiverStatus = ReceiverStatus;
			return new SimpleOfflineChangeDevicePropertyTask(
				RXPropertyIDs.AlertFunctionSetting,
				() => {
					// The offline task writes the new value into the receiver status itself, and
					// only after the command succeeds.
					if (!receiverCommand.ALERT_FUNCTION_SETTING(value))
						return false;
					receiverStatus.CommonStatus.AlertFunctionSetting = value;
					return true;
				});
		}

		ITask<ITaskResult> CreateChangeTaskForOnline(AlertFunctionSetting value)
		{
			var receiverCommand = ReceiverCommand;
			var receiverStatus = ReceiverStatus;
			// The online task does not write the status. Its second delegate tests whether the
			// receiver status now equals the requested value, and errors go to the property's
			// error bag.
			return new SimpleOnlineChangeDevicePropertyTask(
				RXPropertyIDs.AlertFunctionSetting,
				() => receiverCommand.ALERT_FUNCTION_SETTING(value),
				() => (receiverStatus.CommonStatus.AlertFunctionSetting == value),
				GetErrorBag() as IErrorBagEditor);
		}
	}
}
