/*
 * Pushes a stored set of transmitter settings to a transmitter through a receiver channel, as an
 * abortable task. Process first connects to the device through ProcessPreparing, then sets
 * progress to half and runs ProcessLoading. ProcessLoading sends each setting in a fixed order,
 * pauses CommandInterval between sends and checks for abort after each one. A failed setting does
 * not stop the sequence: failures are gathered and reported at the end as one local
 * LoadingSomeSettingsFailed error. Group/channel, codec mode and encryption come from the receiver
 * channel's own properties, while the other values come from the stored transmitter settings.
 */
namespace Sony.WirelessStudio.Models.Tasks
{
    using log4net;

    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Models.Constants;
    using Sony.WirelessStudio.Models.Tasks.Utilities;
    using Sony.WirelessStudio.Models.Utilities;

    using System;
    using System.Reflection;
    using System.Threading;

    internal class LoadTransmitterSettingsTask : LoadSingleSettingsTaskBase
    {
        /// <summary>
        /// The receiver goes to the base constructor. The channel and stored settings are checked
        /// here because every send in ProcessLoading targets the channel and reads its values from
        /// the settings.
        /// </summary>
        public LoadTransmitterSettingsTask(IReceiver receiver, IReceiverChannel receiverChannel, ITransmitterSettings transmitterSettings)
            : base(receiver)
        {
            if (receiverChannel == null)
            {
                throw new ArgumentNullException("receiverChannel");
            }

            if (transmitterSettings == null)
            {
                throw new ArgumentNullException("transmitterSettings");
            }

            this.TransmitterSettings = transmitterSettings;
            this.ReceiverChannel = receiverChannel;
        }

        private ITransmitterSettings TransmitterSettings
        {
            get;
        }

        private IReceiverChannel ReceiverChannel
        {
            get;
        }

        private IReceiver Receiver => this.Device as IReceiver;

        /// <summary>
        /// The async flag plays no part here. A connection result other than Complete is returned
        /// as it stands, and ProcessLoading's code is mapped to a task result below.
        /// </summary>
        protected override ITaskResult Process(bool async)
        {
            var result1 = this.ProcessPreparing();
            if (result1.ResultCode != TaskResultCode.Complete)
            {
                return result1;
            }

            // Abort is checked only after connecting, so an abort requested during ConnectToDevice
            // takes effect here, before any setting is sent.
            if (this.IsAborted)
            {
                return TaskResultConstants.Aborted;
            }

            // Half the progress counts as done once the connection is up, and nothing below
            // advances it further.
            this.InternalStatus.Progress = 0.5;

            switch (this.ProcessLoading())
            {
                case TaskResultCode.Complete:
                    return TaskResultConstants.Complete;
                case TaskResultCode.Aborted:
                    return TaskResultConstants.Aborted;
                // Error and any unlisted code both become the same local error, so the result does
                // not say which setting failed.
                case TaskResultCode.Error:
                default:
                    return TaskResultUtility.Create(CreateLocalError(LoadSettingError.Code.LoadingSomeSettingsFailed));
            }
        }

        /// <summary>
        /// Only Complete counts as success. An Error result from ConnectToDevice is handed back
        /// unchanged so its error detail survives. Any other code, such as Aborted, is logged and
        /// turned into an undefined error rather than an abort.
        /// </summary>
        private ITaskResult ProcessPreparing()
        {
            this.InternalStatus.Code = (int)LoadSettingTaskStatusType.ComparingSettingsWithDevice;
            var task = this.ConnectToDevice();

            switch (task.ResultCode)
            {
                case TaskResultCode.Complete:
                    return TaskResultConstants.Complete;
                case TaskResultCode.Error:
                    return task;
                default:
                    Log.WarnFormat("Unexpected task result code: {0}", task.ResultCode);
                    return TaskResultUtility.CreateWithUndefinedError();
            }
        }

        /// <summary>
        /// Returns Aborted as soon as an abort is seen between sends, even if earlier sends failed.
        /// Otherwise it returns Error if any of the fourteen steps failed, and Complete only when
        /// all of them succeeded.
        /// </summary>
        private TaskResultCode ProcessLoading()
        {
            // LoadingSettings is overwritten at once by LoadingTXSettings, so observers see it only if they read
            // the status between the two assignments.
            this.InternalStatus.Code = (int)LoadSettingTaskStatusType.LoadingSettings;
            // AdditionalInfo carries the device name alongside the status code for anyone reading
            // the status.
            this.InternalStatus.AdditionalInfo = this.Device.Name;
            this.InternalStatus.Code = (int)LoadSettingTaskStatusType.LoadingTXSettings;

            // Failures are collected instead of ending the method early, so later settings are
            // still tried after one fails. For example, if only InputLevel fails, every other step
            // still runs and the result is Error.
            bool anyFailure = false;

            // PowerSave is written twice: here to a fixed Active value before any other setting,
            // and again as the last step with the stored value. As a result, the stored power-save
            // setting is applied only after everything else has been sent.
            if (!LoadSingleSettingsTaskBase.LoadDevicePropertySetting<PowerSave>(
                this.ReceiverChannel,
                TXPropertyIDs.PowerSave,
                PowerSave.Active))
            {
                // every commands must be sended to TX by "PowerSave Off"
                anyFailure = true;
            }

            if (this.IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            // The same pause comes before every send after the first, which spaces out the
            // commands to the transmitter.
            Thread.Sleep(CommandInterval);
            // Group/channel, and codec mode below, are not read from TransmitterSettings. The
            // receiver channel's current values are pushed to the transmitter instead.
            if (!this.TuneGpChOfTransmitterToReceiver())
            {
                anyFailure = true;
            }

            if (this.IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            Thread.Sleep(CommandInterval);
            if (!this.TuneCodecModeOfTransmitterToReceiver())
            {
                anyFailure = true;
            }

            if (this.IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            Thread.Sleep(CommandInterval);
            if (!LoadSingleSettingsTaskBase.LoadDevicePropertySetting(
                this.ReceiverChannel,
                TXPropertyIDs.Lcf,
                this.TransmitterSettings.Lcf.Value))
            {
                anyFailure = true;
            }

            if (this.IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            Thread.Sleep(CommandInterval);
            if (!LoadSingleSettingsTaskBase.LoadDevicePropertySetting(
                this.ReceiverChannel,
                TXPropertyIDs.InputLevel,
                this.TransmitterSettings.InputLevel.Value))
            {
                anyFailure = true;
            }

            if (this.IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            Thread.Sleep(CommandInterval);
            if (!LoadSingleSettingsTaskBase.LoadDevicePropertySetting(
                this.ReceiverChannel,
                TXPropertyIDs.AttStatus,
                this.TransmitterSettings.AttStatus.Value))
            {
                anyFailure = true;
            }

            if (this.IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            Thread.Sleep(CommandInterval);
            if (!LoadSingleSettingsTaskBase.LoadDevicePropertySetting(
                this.ReceiverChannel,
                TXPropertyIDs.PhantomStatus,
                this.TransmitterSettings.PhantomStatus.Value))
            {
                anyFailure = true;
            }

            if (this.IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            Thread.Sleep(CommandInterval);
            if (!LoadSingleSettingsTaskBase.LoadDevicePropertySetting(
                this.ReceiverChannel,
                TXPropertyIDs.TransmitterName,
                this.TransmitterSettings.TransmitterName.Value))
            {
                anyFailure = true;
            }

            if (this.IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            Thread.Sleep(CommandInterval);
            if (!LoadSingleSettingsTaskBase.LoadDevicePropertySetting(
                this.ReceiverChannel,
                TXPropertyIDs.InternalSG,
                this.TransmitterSettings.InternalSG.Value))
            {
                anyFailure = true;
            }

            if (this.IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            Thread.Sleep(CommandInterval);
            if (!LoadSingleSettingsTaskBase.LoadDevicePropertySetting(
                this.ReceiverChannel,
                TXPropertyIDs.Lock,
                this.TransmitterSettings.Lock.Value))
            {
                anyFailure = true;
            }

            if (this.IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            Thread.Sleep(CommandInterval);
            if (!LoadSingleSettingsTaskBase.LoadDevicePropertySetting(
                this.ReceiverChannel,
                TXPropertyIDs.BatteryDisplay,
                this.TransmitterSettings.BatteryDisplay.Value))
            {
                anyFailure = true;
            }

            if (this.IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            Thread.Sleep(CommandInterval);
            if (!LoadSingleSettingsTaskBase.LoadDevicePropertySetting(
                this.ReceiverChannel,
                TXPropertyIDs.RFPower,
                this.TransmitterSettings.RFPower.Value))
            {
                anyFailure = true;
            }

            if (this.IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            Thread.Sleep(CommandInterval);
            // Encryption also follows the receiver channel; LoadEncryption decides which modes
            // actually send anything.
            if (!this.LoadEncryption())
            {
                anyFailure = true;
            }

            if (this.IsAborted)
            {
                return TaskResultCode.Aborted;
            }

            Thread.Sleep(CommandInterval);
            // The final step writes the stored power-save value over the fixed value sent at the
            // start.
            if (!LoadSingleSettingsTaskBase.LoadDevicePropertySetting(
                this.ReceiverChannel,
                TXPropertyIDs.PowerSave,
                this.TransmitterSettings.PowerSave.Value))
            {
                anyFailure = true;
            }

            return anyFailure ? TaskResultCode.Error : TaskResultCode.Complete;
        }

        /// <summary>
        /// Takes the receiver channel's group-and-channel property, asks it to send its data to the
        /// transmitter and blocks until that task ends. A null task is logged and counts as a
        /// failure, and only a Complete result counts as success.
        /// </summary>
        private bool TuneGpChOfTransmitterToReceiver()
        {
            var property = this.ReceiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel);
            var gpChProperty = property as IGroupAndChannelProperty;

            var task = gpChProperty.SendDataToTransmitter();
            if (task == null)
            {
                Log.Warn("IGroupAndChannelProperty.SendDataToTransmitter");
                return false;
            }

            task.WaitUntilDone();
            return task.Result.ResultCode == TaskResultCode.Complete;
        }

        /// <summary>
        /// Follows the same pattern as TuneGpChOfTransmitterToReceiver, but for the codec mode
        /// property.
        /// </summary>
        private bool TuneCodecModeOfTransmitterToReceiver()
        {
            var property = this.ReceiverChannel.GetProperty(RXPropertyIDs.CodecMode);
            var codecProperty = property as ICodecModeProperty;

            var task = codecProperty.SendDataToTransmitter();
            if (task == null)
            {
                Log.Warn("ICodecModeProperty.SendDataToTransmitter");
                return false;
            }

            task.WaitUntilDone();
            return task.Result.ResultCode == TaskResultCode.Complete;
        }

        /// <summary>
        /// Off and Password succeed without sending anything. For SecureKey and Aes256, the
        /// channel's current mode is applied again through ChangeValue with a null second argument,
        /// and success needs a non-null task that finishes Complete. Any other mode is logged and
        /// fails, which makes ProcessLoading return Error.
        /// </summary>
        private bool LoadEncryption()
        {
            var property = this.ReceiverChannel.GetProperty(RXPropertyIDs.Encryption);
            var encryptionProperty = property as IEncryptionProperty;

            var encryptionMode = encryptionProperty.Value;
            switch (encryptionMode)
            {
                case EncryptionMode.Off:
                case EncryptionMode.Password:
                    return true;
                case EncryptionMode.SecureKey:
                case EncryptionMode.Aes256:
                    var task = encryptionProperty.ChangeValue(encryptionMode, null);
                    task?.WaitUntilDone();
                    return task != null && task.Result.ResultCode == TaskResultCode.Complete;
                default:
                    Log.Warn("Unexpected EncryptionMode");
                    return false;
            }
        }

        /// <summary>
        /// The logger is named after the declaring class and is created once, shared by all
        /// instances.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
