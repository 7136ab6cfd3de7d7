/*
 * Exposes a transmitter's power-save setting (Sleep or Active) for one receiver channel as a
 * property that can be edited and loaded. ChangeValue and Load run their checks while holding a
 * lock on the instance. They then build a task whose action sends TX_POWER_SAVE for the channel,
 * and hand that task to TaskContainer to start asynchronously. CheckEnabled and CheckNoData derive
 * the enabled and no-data states from device, receiver and channel status, and the
 * property-changed handlers mark cached state dirty when the status they read changes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

using log4net;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Extensions;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;

using Task = System.Threading.Tasks.Task;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
	internal class PowerSaveProperty : SelectableReceiverChannelPropertyBase<PowerSave>, IDevicePropertyEditor<PowerSave>, IDevicePropertyAsyncEditor<PowerSave>, IDevicePropertyAsyncEditor, IDevicePropertySettingLoader<PowerSave>
	{
		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		
		public PowerSaveProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
			: base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
		{
		}

		/// <summary>
		/// Blocks the caller until the task or pseudo task returned by ChangeValue completes; the
		/// result is discarded, so a failure is not reported to the caller here.
		/// </summary>
		public void SetValue(PowerSave value)
		{
			ChangeValue(value, null).WaitUntilDone();
		}

		/// <summary>
		/// The checks run in a fixed order: busy, disabled, already current, then unavailable. Only
		/// the disabled case adds an error to the error bag. additionalInfo is not used.
		/// </summary>
		public ITask<ITaskResult> ChangeValue(PowerSave value, object additionalInfo)
		{
			lock (this)
			{
				if (TaskContainer.RunningTask != null)
				{
					return PseudoTaskConstants.BusyErrorTask;
				}

				if (!IsEnabled)
				{
					GetErrorBag()?.AddError(ErrorUtility.CreateUndefinedError());
					return PseudoTaskConstants.UndefinedErrorTask;
				}

				if (ValueIsCurrentValue(value))
				{
					return PseudoTaskConstants.CompleteTask;
				}

				if (!ValueIsAvailable(value))
				{
					return PseudoTaskConstants.UndefinedErrorTask;
				}

				// Copying to locals makes the lambdas capture the instances read at this call, not
				// whatever the properties return when the task runs later.
				var receiverCommand = ReceiverCommand;
				var receiverChannelStatus = ReceiverChannelStatus;
				ITask<ITaskResult> task = null;

				switch (DeviceStatus.RunningMode)
				{
					case RunningMode.Offline:
						// In offline mode the action writes the value into the channel metadata
						// itself, and only after the command returns true; a failed command leaves
						// the metadata unchanged.
						task = new SimpleOfflineChangeDevicePropertyTask(
							TXPropertyIDs.PowerSave,
							() =>
							{
								var ret = receiverCommand.TX_POWER_SAVE(receiverChannelStatus.ChannelIndex, value);
								if (!ret)
								{
									return false;
								}

								receiverChannelStatus.Metadata.PowerSave = value;
								return true;
							}
						);
						break;

					case RunningMode.Online:
						// The second delegate compares the channel metadata with the requested
						// value. The error bag is attached only if it implements IErrorBagEditor;
						// otherwise `as` yields null.
						task = new SimpleOnlineChangeTransmitterPropertyTask(
							TXPropertyIDs.PowerSave,
							() => receiverCommand.TX_POWER_SAVE(receiverChannelStatus.ChannelIndex, value),
							() => receiverChannelStatus.Metadata.PowerSave == value
						).Do<SimpleOnlineChangeTransmitterPropertyTask>(t => t.ErrorBagEditor = GetErrorBag() as IErrorBagEditor);
						break;

					default:
						throw new InvalidOperationException("Invalid running mode");
				}

				// ExecuteTask gets a factory that starts the task and returns it. If ExecuteTask
				// returns false, the caller gets UndefinedErrorTask instead of the task that was
				// built.
				if (!TaskContainer.ExecuteTask(() =>
				    {
					    ((IAsyncExecutableTask) task).ExecuteAsync();
					    return task;
				    }))
					return PseudoTaskConstants.UndefinedErrorTask;

				return task;
			}
		}

		/// <summary>
		/// Only the five listed models can enable the property; any other model leaves it disabled.
		/// </summary>
		protected override bool CheckEnabled()
		{
			switch (ReceiverStatus.DeviceModel)
			{
				case DeviceModel.DWR_R03D:
				case DeviceModel.DWR_R01D:
				case DeviceModel.DWR_R02D:
				case DeviceModel.DWR_R02DN:
					return CheckEnabled_Standard();
				case DeviceModel.DWR_P01DN:
					return CheckEnabled_DWR_P01DN();
				default:
					return false;
			}
		}
		
		/// <summary>
		/// In online mode this needs a live receiver, a linked channel, and a current metadata
		/// value of Sleep or Active.
		/// </summary>
		private bool CheckEnabled_Standard()
		{
			// 復調のオフラインの場合にもPowerSaveは処理する
			if (!DeviceStatus.OnlineMode)
				return true;

			if (!ReceiverStatus.Alive)
				return false;

			if (!ReceiverChannelStatus.RmStatus.IsLink)
				return false;

			if (!PowerSaveIsValid(ReceiverChannelStatus.Metadata.PowerSave))
				return false;

			return true;
		}

		/// <summary>
		/// Same as CheckEnabled_Standard, with one more condition: while MetaSync is set, the
		/// transmitter power switch for this channel must be on.
		/// </summary>
		private bool CheckEnabled_DWR_P01DN()
		{
			// 復調のオフラインの場合にもPowerSaveは処理する
			if (!DeviceStatus.OnlineMode)
				return true;

			if (!ReceiverStatus.Alive)
				return false;

			if (!ReceiverChannelStatus.RmStatus.IsLink)
				return false;

			// メタデータ連動モードでTxの電源がオフなら操作しない
			if (ReceiverChannelStatus.Metadata.MetaSync)
			{
				if (!ReceiverStatus.CommonStatus.IsPowerSwOn(ReceiverChannelIndex))
					return false;
			}

			if (!PowerSaveIsValid(ReceiverChannelStatus.Metadata.PowerSave))
				return false;

			return true;
		}

		/// <summary>
		/// CreateAvailableValues returns an empty list while IsNoData is true, so invalidating the
		/// no-data state must also invalidate the available values.
		/// </summary>
		protected override void MakeIsNoDataDirtyWithoutLock()
		{
			base.MakeIsNoDataDirtyWithoutLock();

			MakeAvailableValuesDirtyWithoutLock();
		}

		/// <summary>
		/// Reports no data only when online, the receiver is alive, and the metadata holds
		/// something other than Sleep or Active, for example Unknown. Offline, or with a dead
		/// receiver, data counts as present.
		/// </summary>
		protected override bool CheckNoData()
		{
			if (!DeviceStatus.OnlineMode)
			{
				return false;
			}

			if (!ReceiverStatus.Alive)
			{
				return false;
			}

			if (PowerSaveIsValid(ReceiverChannelStatus.Metadata.PowerSave))
			{
				return false;
			}

			return true;
		}

		protected override bool ValueIsCurrentValue(PowerSave value)
		{
			return (value == ReceiverChannelStatus.Metadata.PowerSave);
		}

		protected override PowerSave InvalidValue()
		{
			return PowerSave.Unknown;
		}

		protected override bool ValuesEqual(PowerSave value1, PowerSave value2)
		{
			return (value1 == value2);
		}

		/// <summary>
		/// Finds the index of Sleep and writes it into the channel metadata. With [Sleep, Active]
		/// it returns 0 and sets the metadata to Sleep. With an empty list (the no-data case) the
		/// loop ends with i = 0 = Count, so it returns -1 and leaves the metadata untouched.
		/// </summary>
		protected override int AdjustCurrentValue(IReadOnlyList<PowerSave> availableValues)
		{
			var i = 0;
			foreach (var av in availableValues)
			{
				if (av == PowerSave.Sleep)
					break;
				i++;
			}

			if (i >= availableValues.Count)
				return -1;

			ReceiverChannelStatus.Metadata.PowerSave = availableValues[i];

			return i;
		}

		/// <summary>
		/// The order fixes the indexes, Sleep at 0 and Active at 1; AdjustCurrentValue returns the
		/// index it finds for Sleep.
		/// </summary>
		protected override List<PowerSave> CreateAvailableValues()
		{
			var ret = new List<PowerSave>();
			if (IsNoData)
			{
				return ret;
			}

			ret.Add(PowerSave.Sleep);
			ret.Add(PowerSave.Active);

			return ret;
		}

		protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				case nameof(IDeviceStatus.RunningMode):
				case nameof(IDeviceStatus.DeviceModel):
				case nameof(IDeviceStatus.Alive):
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// When Alive changes, no-data is marked dirty only if the device is now alive; when it
		/// goes dead, the previous no-data state is kept.
		/// </summary>
		protected override void OnDeviceStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				case nameof(IDeviceStatus.RunningMode):
				case nameof(IDeviceStatus.DeviceModel):
				case nameof(IDeviceStatus.Alive):
					MakeIsEnabledDirty();
					if (propertyName != nameof(IDeviceStatus.Alive) || DeviceStatus.Alive)
					{
						MakeIsNoDataDirty();
					}
					MakeValueDirty();
					MakeAvailableValuesDirty();
					break;
			}
		}

		protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				case nameof(ReceiverCommonStatus.IsPowerSwCH1):
				case nameof(ReceiverCommonStatus.IsPowerSwCH2):
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// The power switch state is read only by CheckEnabled_DWR_P01DN, so only enablement needs
		/// to be marked dirty.
		/// </summary>
		protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				case nameof(ReceiverCommonStatus.IsPowerSwCH1):
				case nameof(ReceiverCommonStatus.IsPowerSwCH2):
					MakeIsEnabledDirty();
					break;
			}
		}

		protected override bool ShouldHandleReceiverChannelRmStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				case nameof(ReceiverChannelRmStatus.IsLink):
					return true;
				default:
					return false;
			}
		}

		protected override void OnReceiverChannelRmStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				case nameof(ReceiverChannelRmStatus.IsLink):
					MakeIsEnabledDirty();
					break;
			}
		}

		protected override bool ShouldHandleReceiverChannelMetadataPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				case nameof(ReceiverChannelMetadata.MetaSync):
				case nameof(ReceiverChannelMetadata.PowerSave):
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// A PowerSave change can alter the value, the enablement (through PowerSaveIsValid) and
		/// the no-data state, so all three are marked dirty.
		/// </summary>
		protected override void OnReceiverChannelMetadataPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				case nameof(ReceiverChannelMetadata.MetaSync):
					MakeIsEnabledDirty();
					break;
				case nameof(ReceiverChannelMetadata.PowerSave):
					MakeValueDirty();
					MakeIsEnabledDirty();
					MakeIsNoDataDirty();
					break;
			}
		}

		/// <summary>
		/// Unlike ChangeValue, this rejects offline mode first, logs each rejection, checks
		/// enablement last, and adds nothing to the error bag. The task's second delegate always
		/// returns false.
		/// </summary>
		public ITask<ITaskResult> Load(PowerSave value, object additionalInfo)
		{
			lock (this)
			{
				if (!DeviceStatus.OnlineMode)
				{
					return PseudoTaskConstants.UndefinedErrorTask;
				}

				if (TaskContainer.RunningTask != null)
				{
					Log.Error("Busy");
					return PseudoTaskConstants.BusyErrorTask;
				}

				if (ValueIsCurrentValue(value))
				{
					Log.Info("Values equal");
					return PseudoTaskConstants.CompleteTask;
				}

				if (!ValueIsAvailable(value))
				{
					Log.Error("Value is not available");
					return PseudoTaskConstants.UndefinedErrorTask;
				}

				if (!IsEnabled)
				{
					Log.Error("Disabled");
					return PseudoTaskConstants.UndefinedErrorTask;
				}

				var receiverCommand = ReceiverCommand;
				var receiverChannelStatus = ReceiverChannelStatus;

				var task = new StandardLoadTransmitterPropertyTask(
					TXPropertyIDs.PowerSave,
					() => receiverCommand.TX_POWER_SAVE(receiverChannelStatus.ChannelIndex, value),
					() => false
				);

				if (!TaskContainer.ExecuteTask(() =>
				    {
					    ((IAsyncExecutableTask) task).ExecuteAsync();
					    return task;
				    }))
					return PseudoTaskConstants.UndefinedErrorTask;

				return task;
			}
		}

		/// <summary>
		/// Unknown, and any value other than Sleep or Active, counts as invalid.
		/// </summary>
		private static bool PowerSaveIsValid(PowerSave powerSave)
		{
			if (powerSave == PowerSave.Sleep || powerSave == PowerSave.Active)
			{
				return true;
			}
			return false;
		}
	}
}
