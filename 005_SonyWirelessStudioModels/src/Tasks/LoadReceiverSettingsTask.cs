/*
 * Writes a saved receiver settings snapshot onto a connected receiver, one property at a time.
 * Process runs ProcessPreparing, which connects and stops unless the receiver's device model and
 * destination code equal the snapshot's. It then runs ProcessLoading, which writes receiver-wide
 * properties and then each channel's properties through LoadChannelSettings. Before the next
 * write, each step checks IsAborted and then sleeps for CommandInterval. A failed write only marks
 * the load as failed and the remaining writes still run, while InternalStatus carries the current
 * phase code, device name and progress.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Tasks
{
    /// <summary>
    /// Task that loads one receiver's settings; connection, abort state, the command interval and
    /// the per-property write helper come from LoadSingleSettingsTaskBase.
    /// </summary>
    internal class LoadReceiverSettingsTask : LoadSingleSettingsTaskBase
    {
        /// <summary>
        /// Logger for warnings: a loader that returns no task, or a connect result other than
        /// Complete or Error.
        /// </summary>
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Device cast with "as", so it is null when the base's device is not an IReceiver, and
        /// every later member access on it would throw.
        /// </summary>
        private IReceiver Receiver => Device as IReceiver;

        /// <summary>
        /// Snapshot whose values are written to the device; set once in the constructor and never
        /// null.
        /// </summary>
        private IReceiverSettings ReceiverSettings { get; }

        /// <summary>
        /// The receiver goes to the base constructor; a null settings snapshot throws
        /// ArgumentNullException before anything is stored.
        /// </summary>
        public LoadReceiverSettingsTask(IReceiver receiver, IReceiverSettings receiverSettings)
            : base(receiver)
        {
            if (receiverSettings == null)
            {
                throw new ArgumentNullException(nameof(receiverSettings));
            }

            ReceiverSettings = receiverSettings;
        }

        /// <summary>
        /// Result is Complete, Aborted, the error from preparing, or a single
        /// LoadingSomeSettingsFailed error when any write fails.
        /// </summary>
        protected override ITaskResult Process(bool async)
        {
            ITaskResult taskResult = ProcessPreparing();
            if (taskResult.ResultCode != TaskResultCode.Complete)
            {
                return taskResult;
            }

            // Abort is checked after connecting and comparing but before any write, so an abort at
            // this point leaves the device unchanged.
            if (IsAborted)
            {
                return TaskResultConstants.Aborted;
            }

            // Marks the half-way point between the compare phase and the write phase; nothing in
            // this class advances progress further.
            InternalStatus.Progress = 0.5;

            // Only Aborted and Complete pass through unchanged; any other code becomes a single
            // LoadingSomeSettingsFailed error for the whole load.
            switch (ProcessLoading())
            {
                case TaskResultCode.Aborted:
                    return TaskResultConstants.Aborted;
                case TaskResultCode.Complete:
                    return TaskResultConstants.Complete;
                default:
                    return TaskResultUtility.Create(CreateLocalError(ModelInterfaces.LoadSettingError.Code.LoadingSomeSettingsFailed));
            }
        }

        /// <summary>
        /// Sets the phase code, connects, and on success compares the snapshot against the live
        /// receiver status. It returns Complete only when both the model and the destination match.
        /// </summary>
        private ITaskResult ProcessPreparing()
        {
            InternalStatus.Code = (int)LoadSettingTaskStatusType.ComparingSettingsWithDevice;

            ITaskResult taskResult = ConnectToDevice();
            switch (taskResult.ResultCode)
            {
                case TaskResultCode.Complete:
                    {
                        // The model is compared first, so a snapshot with a different model
                        // reports DeviceModelUnmatch and the destination is never checked. The
                        // same error object is attached to the DeviceModel property and also
                        // returned.
                        if (Receiver.Status.DeviceModel != ReceiverSettings.DeviceModel)
                        {
                            IError error = CreateLocalError(ModelInterfaces.LoadSettingError.Code.DeviceModelUnmatch);
                            TryToAddErrorToObject(Receiver.GetProperty(DevicePropertyIDs.DeviceModel), error);

                            return TaskResultUtility.Create(error);
                        }

                        // Only the destination's Code is compared, read through Destination.Value;
                        // a mismatch attaches ReceiverDestinationUnmatch to the receiver's
                        // Destination property.
                        if (Receiver.Status.DestinationCode != ReceiverSettings.Destination.Value.Code)
                        {
                            IError error = CreateLocalError(ModelInterfaces.LoadSettingError.Code.ReceiverDestinationUnmatch);
                            TryToAddErrorToObject(Receiver.GetProperty(RXPropertyIDs.Destination), error);

                            return TaskResultUtility.Create(error);
                        }
                        else
                        {
                            return TaskResultConstants.Complete;
                        }
                    }
                // A connection error is passed back unchanged, so the caller sees the connection's
                // own error rather than a load error.
                case TaskResultCode.Error:
                    return taskResult;
                // Any code other than Complete or Error is logged as a warning and replaced by an
                // undefined error.
                default:
                    Log.WarnFormat(@"Unexpected task result code: {0}", taskResult.ResultCode);
                    return TaskResultUtility.CreateWithUndefinedError();
            }
        }

        /// <summary>
        /// Returns Aborted as soon as an abort is seen, leaving earlier writes in place. Otherwise
        /// it returns Complete only if every receiver and channel write succeeded, and Error if
        /// not.
        /// </summary>
        private TaskResultCode ProcessLoading()
        {
            InternalStatus.AdditionalInfo = Device.Name;
            InternalStatus.Code = (int)LoadSettingTaskStatusType.LoadingSettings;

            // Stays true until any write fails. For example, if only WordSync fails, every other
            // property is still written, this returns Error, and Process turns it into
            // LoadingSomeSettingsFailed.
            bool result = true;

            // IRXAntAtt( IRXAntAtt = DiversitySetting + AntAttA + AntAttB + AntAttC + AntAttD )
            if (!LoadAntAtt(Receiver, ReceiverSettings, ReceiverSettings.DiversitySetting))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            // Blocks the calling thread for CommandInterval to space out successive commands to
            // the device.
            System.Threading.Thread.Sleep(CommandInterval);

            // IAntDCOut
            if (!LoadProperty<AntDCOut>(Receiver, RXPropertyIDs.AntDCOut, ReceiverSettings.AntDCOut.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IWordSync
            if (!LoadProperty<WordSync>(Receiver, RXPropertyIDs.WordSync, ReceiverSettings.WordSync.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IReceiverName
            if (!LoadProperty<string>(Receiver, RXPropertyIDs.ReceiverName, ReceiverSettings.ReceiverName.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IDelayAdjust
            if (!LoadProperty<bool>(Receiver, RXPropertyIDs.DelayAdjust, ReceiverSettings.DelayAdjust.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IBandBlock
            if (!LoadProperty<BandBlockCode>(Receiver, RXPropertyIDs.BandBlock, ReceiverSettings.BandBlock.Value.Code))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IUtilityBand
            if (!LoadProperty<BandCode>(Receiver, RXPropertyIDs.UtilityBand, ReceiverSettings.Band.Value.Code))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IAlertFunctionSetting
            if (!LoadProperty<AlertFunctionSetting>(Receiver, RXPropertyIDs.AlertFunctionSetting, ReceiverSettings.AlertFunctionSetting.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IQLSensitivity
            if (!LoadProperty<QLSensitivity>(Receiver, RXPropertyIDs.QLSensitivity, ReceiverSettings.QLSensitivity.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IDanteID
            if (!LoadProperty<string>(Receiver, RXPropertyIDs.DanteID, ReceiverSettings.DanteID.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IDiversitySetting
            if (!LoadProperty<DiversitySetting>(Receiver, RXPropertyIDs.DiversitySetting, ReceiverSettings.DiversitySetting.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IMonitoringMode
            if (!LoadProperty<MonitoringMode>(Receiver, RXPropertyIDs.MonitoringMode, ReceiverSettings.MonitoringMode.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // ISuboutSelect
            if (!LoadProperty<SuboutSelect>(Receiver, RXPropertyIDs.SuboutSelect, ReceiverSettings.SuboutSelect.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IRXSettingLock
            if (!LoadProperty<RXSettingLock>(Receiver, RXPropertyIDs.RXSettingLock, ReceiverSettings.RXSettingLock.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IOutputSwap
            if (!LoadProperty<OutputSwap>(Receiver, RXPropertyIDs.OutputSwap, ReceiverSettings.OutputSwap.Value))
            {
                result = false;
            }

            // for to each channel
            int numberOfChannelSettings = ReceiverSettings.NumberOfChannelSettings;
            // The channel count comes from the snapshot, and index i selects both the live channel
            // and its saved settings. With zero channel settings the loop is skipped.
            for (int i = 0; i < numberOfChannelSettings; i++)
            {
                // An aborted channel ends the whole load. A channel error only clears result and
                // the loop goes on to the next channel. Complete matches no case and falls
                // through.
                switch (LoadChannelSettings(Receiver.ChannelAt(i), ReceiverSettings.ChannelSettingsAt(i)))
                {
                    case TaskResultCode.Aborted:
                        return TaskResultCode.Aborted;
                    case TaskResultCode.Error:
                        result = false;
                        break;
                }
            }

            // Collapses the accumulated flag into the two codes Process distinguishes besides
            // Aborted.
            return result ? TaskResultCode.Complete : TaskResultCode.Error;
        }

        /// <summary>
        /// Writes the four antenna attenuation values together with the diversity value in one
        /// loader call. If the AntAtt property is not an IRXAntAttSettingLoader, the "as" cast
        /// yields null and the call throws. A null task is logged with the interface and method
        /// name and counts as failure. Otherwise the method blocks until the task finishes and
        /// succeeds only on Complete.
        /// </summary>
        private static bool LoadAntAtt(IReceiver receiver, IReceiverSettings receiverSettings, IDeviceProperty<DiversitySetting> diversitySettingProperty)
        {
            ITask<ITaskResult> task = (receiver.GetProperty(RXPropertyIDs.AntAtt) as IRXAntAttSettingLoader)
                .Load(receiverSettings.AntAttA.Value, receiverSettings.AntAttB.Value, receiverSettings.AntAttC.Value, receiverSettings.AntAttD.Value, diversitySettingProperty.Value);
            if (task == null)
            {
                Log.Warn(typeof(IRXAntAttSettingLoader).Name + '.' + nameof(IRXAntAttSettingLoader.Load));
                return false;
            }

            TaskExtension.WaitUntilDone(task);

            return task.Result.ResultCode == TaskResultCode.Complete;
        }

        /// <summary>
        /// Writes one channel's settings in a fixed order, checking IsAborted and sleeping after
        /// each write except the last. It returns Aborted, Complete, or Error when any write
        /// failed.
        /// </summary>
        private TaskResultCode LoadChannelSettings(IReceiverChannel receiverChannel, IReceiverChannelSettings receiverChannelSettings)
        {
            bool result = true;

            // IReceiverBand
            if (!LoadProperty<BandCode>(receiverChannel, RXPropertyIDs.ReceiverBand, receiverChannelSettings.Band.Value.Code))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IGroupAndChannelProperty
            if (!LoadGroupAndChannel(receiverChannel, receiverChannelSettings))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // ICodecMode
            if (!LoadProperty<CodecMode>(receiverChannel, RXPropertyIDs.CodecMode, receiverChannelSettings.CodecMode.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IAnalogOutputLevel
            if (!LoadProperty<AnalogOutputLevel>(receiverChannel, RXPropertyIDs.AnalogOutputLevel, receiverChannelSettings.AnalogOutputLevel.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IUnbalOutAtt
            if (!LoadProperty<int>(receiverChannel, RXPropertyIDs.UnbalOutAtt, receiverChannelSettings.UnbalOutAtt.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IGroundLift
            if (!LoadProperty<GroundLift>(receiverChannel, RXPropertyIDs.GroundLift, receiverChannelSettings.GroundLift.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IAFOutput
            if (!LoadProperty<AFOutput>(receiverChannel, RXPropertyIDs.AFOutput, receiverChannelSettings.AFOutput.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IOutput1Level
            if (!LoadProperty<int>(receiverChannel, RXPropertyIDs.Output1Level, receiverChannelSettings.Output1Level.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IChannelLabel
            if (!LoadProperty<string>(receiverChannel, RXPropertyIDs.ChannelLabel, receiverChannelSettings.ChannelLabel.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IRMSetting
            if (!LoadProperty<RMSetting>(receiverChannel, RFRemotePropertyIDs.RFRemote, receiverChannelSettings.RMSetting.Value))
            {
                result = false;
            }

            if (IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            System.Threading.Thread.Sleep(CommandInterval);

            // IEncryption
            if (!LoadEncryption(receiverChannel, receiverChannelSettings))
            {
                result = false;
            }

            return result ? TaskResultCode.Complete : TaskResultCode.Error;
        }

        /// <summary>
        /// Group and channel indexes are sent together in one ChangeData call with false as the
        /// third argument. A null task is logged and counts as failure; otherwise the method waits
        /// and checks for Complete.
        /// </summary>
        private static bool LoadGroupAndChannel(IReceiverChannel receiverChannel, IReceiverChannelSettings receiverChannelSettings)
        {
            string propertyID = RXPropertyIDs.GroupAndChannel;
            ITask<ITaskResult> task = (receiverChannel.GetProperty(propertyID) as IGroupAndChannelProperty)
                .ChangeData(receiverChannelSettings.Group.Value.Index, receiverChannelSettings.Channel.Value.Index, false);
            if (task == null)
            {
                Log.Warn($@"{nameof(IGroupAndChannelProperty)}.{nameof(IGroupAndChannelProperty.ChangeData)}");
                return false;
            }

            TaskExtension.WaitUntilDone(task);

            return task.Result.ResultCode == TaskResultCode.Complete;
        }

        /// <summary>
        /// Encryption mode and password are passed together to the loader, then handled like
        /// LoadGroupAndChannel: a null task counts as failure, otherwise the method waits and
        /// success means Complete.
        /// </summary>
        private static bool LoadEncryption(IReceiverChannel receiverChannel, IReceiverChannelSettings receiverChannelSettings)
        {
            string propertyID = RXPropertyIDs.Encryption;
            ITask<ITaskResult> task = (receiverChannel.GetProperty(propertyID) as IEncryptionSettingLoader)
                .Load(receiverChannelSettings.EncryptionMode.Value, receiverChannelSettings.EncryptionPassword.Value);
            if (task == null)
            {
                Log.Warn($@"{nameof(IEncryptionSettingLoader)}.{nameof(IEncryptionSettingLoader.Load)}");
                return false;
            }

            TaskExtension.WaitUntilDone(task);

            return task.Result.ResultCode == TaskResultCode.Complete;
        }
    }
}
