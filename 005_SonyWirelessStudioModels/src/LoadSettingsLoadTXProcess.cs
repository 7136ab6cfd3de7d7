/*
 * Pushes a stored set of transmitter settings to the transmitter linked to one receiver channel,
 * one property at a time. It relies on a LoadSettingsTXPrepareResult that the prepare step has
 * already filled with the DwtCheck and LinkCheck flags and an optional settings backup.
 * InternalExecute wakes the transmitter, tunes its group/channel and codec mode to the receiver,
 * and then loads each property with fixed pauses between commands. Between steps it checks an
 * abort flag that Abort may set from another thread. Each per-property result is collected and its
 * errors are recorded on the channel, and the run counts as Complete only if every result is
 * Complete or Ignored.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    internal class LoadSettingsLoadTXProcess : ILoadSettingsLoadProcess, IAbortable
    {
        /// <summary>
        /// Set by Abort and polled between steps of InternalExecute; it is always accessed through
        /// IsAborted, which locks on this instance.
        /// </summary>
        private bool isAborted;

        internal LoadSettingsLoadTXProcess(IReceiverChannel receiverChannel, ITransmitterSettings transmitterSettings, IReceiverSettings receiverSettings, LoadSettingsTXPrepareResult txPrepareResult, bool singleLoadSettings)
        {
            if (receiverChannel == null) throw new ArgumentNullException("receiverChannel");
            if (transmitterSettings == null) throw new ArgumentNullException("transmitterSettings");
            if (txPrepareResult == null) throw new ArgumentNullException("txPrepareResult");

            this.ReceiverChannel = receiverChannel;
            this.TransmitterSettings = transmitterSettings;
            this.ReceiverSettings = receiverSettings;

            this.TXPrepareResult = txPrepareResult;
            this.SingleLoadSettings = singleLoadSettings;

            // ChannelIndex is zero-based, so index 0 on a receiver named "RX1" gives "RX1[CH-1]";
            // a null Receiver gives "[CH-1]".
            this.TargetName = string.Format("{0}[CH-{1}]", receiverChannel.Receiver?.Name ?? string.Empty, receiverChannel.ChannelIndex + 1);
        }

        private bool IsAborted
        {
            get { lock (this) return this.isAborted; }
            set { lock (this) this.isAborted = value; }
        }

        private IReceiverChannel ReceiverChannel { get; set; }

        private ITransmitterSettings TransmitterSettings { get; set; }

        private IReceiverSettings ReceiverSettings { get; set; }

        private LoadSettingsTXPrepareResult TXPrepareResult { get; set; }

        private bool SingleLoadSettings { get; set; }

        /// <summary>
        /// May be null, and LoadDeviceProperty then skips copying loaded values back.
        /// </summary>
        private TransmitterSettings SettingsBackup
        {
            get { return this.TXPrepareResult.SettingsBackup; }
        }

        /// <summary>
        /// Pause in milliseconds between consecutive device commands; the heavier steps use the
        /// longer literal pauses written inline.
        /// </summary>
        private static int CommandInterval
        {
            get { return 10; }
        }

        public string TargetName { get; private set; }

        #region ILoadSettingsLoadProcess

        public TaskResultCode Execute()
        {
            Log.InfoFormat("Enter {0}", this.ReceiverChannel);
            TaskResultCode ret = InternalExecute();
            Log.InfoFormat("Leave {0}", ret);
            return ret;
        }

        #endregion ILoadSettingsLoadProcess

        private TaskResultCode InternalExecute()
        {

            // A null DwtCheck means the prepare step did not get that far, and false means the
            // channel failed its check; either way nothing is sent to the device.
            if (!this.TXPrepareResult.DwtCheck.HasValue || !this.TXPrepareResult.DwtCheck.Value)
            {
                return TaskResultCode.Error;
            }

            // 03 リンク
            bool linkedWithTransmitter = this.TXPrepareResult.LinkCheck.Value;

            Log.InfoFormat("LinkCheck=[{0}]", linkedWithTransmitter);

            var results = new List<LoadDevicePropertyResult>();

            // The transmitter is woken before it is written to; the prepare step may have put it
            // to sleep in a batch load.
            if (linkedWithTransmitter)
            {
                var result = LoadSettingsUtility.LoadDevicePropertySetting(this.ReceiverChannel, TXPropertyIDs.PowerSave, PowerSave.Active);
                // A wake failure is only logged, and loading continues; later commands will report
                // their own failures.
                if (!result.IsSuccess())
                {
                    Log.ErrorFormat("Changing PowerSave to Active failed. {0}", this.ReceiverChannel.ToLogString());
                }

                // Aborting returns at once, so the remaining steps, the return to sleep and the
                // recording of errors on the channel are all skipped.
                if (this.IsAborted) return TaskResultCode.Aborted;

                Thread.Sleep(CommandInterval);
            }

            // When unlinked, this adds an UndefinedError result, so the whole run ends as Error
            // while the later steps still record their own results.
            results.Add(TuneGpChOfTransmitterToReceiver(linkedWithTransmitter));

            if (this.IsAborted) return TaskResultCode.Aborted;

            // Longer waits follow the group/channel and codec-mode tuning (500 ms and 2000 ms)
            // than the 10 ms between ordinary property writes.
            Thread.Sleep(500);

            results.Add(TuneCodecModeOfTransmitterToReceiver(linkedWithTransmitter));

            if (this.IsAborted) return TaskResultCode.Aborted;

            Thread.Sleep(2000);

            results.Add(LoadDeviceProperty(this.ReceiverChannel, TXPropertyIDs.Lcf, this.TransmitterSettings.Lcf.Value, linkedWithTransmitter, this.SettingsBackup));

            if (this.IsAborted) return TaskResultCode.Aborted;

            Thread.Sleep(CommandInterval);

            results.Add(LoadDeviceProperty(this.ReceiverChannel, TXPropertyIDs.InputLevel, this.TransmitterSettings.InputLevel.Value, linkedWithTransmitter, this.SettingsBackup));

            if (this.IsAborted) return TaskResultCode.Aborted;

            Thread.Sleep(CommandInterval);

            LoadDevicePropertyResult attStatusResult;
            // The attenuator setting is decided by the stored input level, not by what the device
            // reports. For any level other than MIC it is recorded as Complete without sending
            // anything.
            if (InputLevelStatus.MIC == this.TransmitterSettings.InputLevel.Value)
            {
                attStatusResult = LoadDeviceProperty(this.ReceiverChannel, TXPropertyIDs.AttStatus, this.TransmitterSettings.AttStatus.Value, linkedWithTransmitter, this.SettingsBackup);
            }
            else
            {
                attStatusResult = new LoadDevicePropertyResult(TXPropertyIDs.AttStatus, TaskResultConstants.Complete);
            }
            results.Add(attStatusResult);

            if (this.IsAborted) return TaskResultCode.Aborted;

            Thread.Sleep(CommandInterval);

            results.Add(LoadDeviceProperty(this.ReceiverChannel, TXPropertyIDs.PhantomStatus, this.TransmitterSettings.PhantomStatus.Value, linkedWithTransmitter, this.SettingsBackup));

            if (this.IsAborted) return TaskResultCode.Aborted;

            Thread.Sleep(CommandInterval);

            results.Add(LoadDeviceProperty(this.ReceiverChannel, TXPropertyIDs.TransmitterName, this.TransmitterSettings.TransmitterName.Value, linkedWithTransmitter, this.SettingsBackup));

            if (this.IsAborted) return TaskResultCode.Aborted;

            Thread.Sleep(CommandInterval);

            results.Add(LoadDeviceProperty(this.ReceiverChannel, TXPropertyIDs.InternalSG, this.TransmitterSettings.InternalSG.Value, linkedWithTransmitter, this.SettingsBackup));

            if (this.IsAborted) return TaskResultCode.Aborted;

            Thread.Sleep(CommandInterval);

            results.Add(LoadDeviceProperty(this.ReceiverChannel, TXPropertyIDs.Lock, this.TransmitterSettings.Lock.Value, linkedWithTransmitter, this.SettingsBackup));

            if (this.IsAborted) return TaskResultCode.Aborted;

            Thread.Sleep(CommandInterval);

            // Goes through LoadBatteryDisplay, which first checks whether the transmitter type
            // supports this property.
            results.Add(LoadBatteryDisplay(this.ReceiverChannel, this.TransmitterSettings.BatteryDisplay.Value, linkedWithTransmitter, this.SettingsBackup));

            if (this.IsAborted) return TaskResultCode.Aborted;

            Thread.Sleep(CommandInterval);

            results.Add(LoadDeviceProperty(this.ReceiverChannel, TXPropertyIDs.RFPower, this.TransmitterSettings.RFPower.Value, linkedWithTransmitter, this.SettingsBackup));

            if (this.IsAborted) return TaskResultCode.Aborted;

            Thread.Sleep(CommandInterval);

            results.Add(LoadEncryption());

            if (this.IsAborted) return TaskResultCode.Aborted;

            Thread.Sleep(2000);

            // Only in a batch load is the linked transmitter put back to sleep afterwards. A
            // single load leaves it awake, and a Busy failure is not treated as an error.
            if (!this.SingleLoadSettings)
            {
                if (linkedWithTransmitter)
                {
                    var result = LoadSettingsUtility.LoadDevicePropertySetting(this.ReceiverChannel, TXPropertyIDs.PowerSave, PowerSave.Sleep);
                    if (result.IsFailure() && !result.Errors.Is(CommonError.Code.Busy))
                    {
                        Log.Error("Changing PowerSave to Sleep failed");
                    }
                }
            }

            if (this.IsAborted) return TaskResultCode.Aborted;

            // Errors are copied onto the channel's properties before the overall code is worked
            // out, so they are recorded even when the run ends as Error.
            foreach (var result in results)
            {
                LoadSettingsUtility.SetErrorToBagIfNecessary(result, this.ReceiverChannel);
            }

            //すべて成功(または非対応)の場合のみ Success とする。
            if (!results.Exists(x => (x.Detail.Code != TaskResultCode.Complete &&
                                      x.Detail.Code != TaskResultCode.Ignored)))
            {
                // For example, results of Complete, Ignored and Complete give Complete, but a
                // single UndefinedError among them gives Error.
                return TaskResultCode.Complete;
            }
            return TaskResultCode.Error;
        }    //InternalExecute

#region IAbortable

        /// <summary>
        /// Only raises the flag: a command already in progress runs to completion, and
        /// InternalExecute returns Aborted at its next check.
        /// </summary>
        public void Abort()
        {
            this.IsAborted = true;
        }

#endregion IAbortable

        //--------------------------------------------------------------------

        private LoadDevicePropertyResult TuneGpChOfTransmitterToReceiver(bool linkedWithTransmitter)
        {
            // Sends the receiver's current group/channel to the transmitter and blocks until the
            // task finishes; the task's own result becomes the entry.
            var id = RXPropertyIDs.GroupAndChannel;
            Log.InfoFormat("");
            if (linkedWithTransmitter)
            {
                var property = this.ReceiverChannel.GetProperty(id) as IGroupAndChannelProperty;
                var task = property.SendDataToTransmitter();
                task.WaitUntilDone();
                Log.InfoFormat("Result=[{0}]", task.Result.ResultCode);
                return new LoadDevicePropertyResult(id, task.Result);
            }

            Log.Info("Error (Unlink)");
            return new LoadDevicePropertyResult(id, TaskResultConstants.UndefinedError);
        }

        /// <summary>
        /// Returns Complete without sending anything if the receiver has no codec-mode function or
        /// the transmitter cannot accept the receiver's current value.
        /// </summary>
        private LoadDevicePropertyResult TuneCodecModeOfTransmitterToReceiver(bool linkedWithTransmitter)
        {
            var id = RXPropertyIDs.CodecMode;
            Log.Info("");
            if (linkedWithTransmitter)
            {
                var property = this.ReceiverChannel.GetProperty(id) as ICodecModeProperty;

                if (property.IsNoFunction)
                {
                    Log.Info("Complete (No Function[Receiver])");
                    return new LoadDevicePropertyResult(id, TaskResultConstants.Complete);
                }
                else if (!property.CanSendDataToTransmitter(property.Value))
                {
                    Log.Info("Complete (No Function[Transmitter])");
                    return new LoadDevicePropertyResult(id, TaskResultConstants.Complete);
                }

                var task = property.SendDataToTransmitter();
                task.WaitUntilDone();
                Log.InfoFormat("Result=[{0}]", task.Result.ResultCode);
                return new LoadDevicePropertyResult(id, task.Result);
            }

            Log.Info("Error (Unlink)");
            return new LoadDevicePropertyResult(id, TaskResultConstants.UndefinedError);
        }

        /// <summary>
        /// Returns Complete without sending anything if the reported transmitter type does not
        /// support battery display; otherwise it loads like any other property.
        /// </summary>
        private static LoadDevicePropertyResult LoadBatteryDisplay(IReceiverChannel receiverChannel, BatteryDisplayMode value, bool linkedWithTransmitter, TransmitterSettings settingsBackup)
        {
            var transmitterType = receiverChannel.GetProperty(TXPropertyIDs.TransmitterType) as IDeviceProperty<TransmitterType>;

            if (!transmitterType.Value.SupportsBatteryDisplay())
            {
                return new LoadDevicePropertyResult(TXPropertyIDs.BatteryDisplay, TaskResultConstants.Complete);
            }

            return LoadDeviceProperty(receiverChannel, TXPropertyIDs.BatteryDisplay, value, linkedWithTransmitter, settingsBackup);
        }

        /// <summary>
        /// When this is a single load or there are no receiver settings, the mode and password come
        /// from the channel's current property. Otherwise they come from the stored settings for
        /// this channel index, and a password is taken only in Password mode.
        /// </summary>
        private LoadDevicePropertyResult LoadEncryption()
        {
            var id = RXPropertyIDs.Encryption;
            var mode = EncryptionMode.NoFunction;
            object password = null;

            var property = this.ReceiverChannel.GetProperty(id) as IEncryptionProperty;

            if (this.SingleLoadSettings || this.ReceiverSettings == null)
            {
                mode = property.Value;
                password = mode == EncryptionMode.Password ? property.Password : null;
            }
            else
            {
                var settings = this.ReceiverSettings.ChannelSettingsAt(this.ReceiverChannel.ChannelIndex);
                mode = settings.EncryptionMode.Value;
                password = mode == EncryptionMode.Password ? settings.EncryptionPassword.Value : null;
            }

            var result = (ITaskResult)null;
            Log.InfoFormat("Value=[{0}]", mode);
            // SecureKey and Aes256 are always re-sent with no password, even in a single load. Off
            // and Password are sent only in a batch load, and any other mode, including
            // NoFunction, yields UndefinedError.
            switch (mode)
            {
                case EncryptionMode.Off:
                case EncryptionMode.Password:
                    if (this.SingleLoadSettings) // 単体のときはSettingファイル上の暗号化を適用しない
                    {
                        result = TaskResultConstants.Complete;
                    }
                    else
                    {
                        var task = property.ChangeValue(mode, password);
                        task?.WaitUntilDone();
                        result = task.Result;
                    }
                    break;

                case EncryptionMode.SecureKey:
                case EncryptionMode.Aes256:
                    {
                        var task = property.ChangeValue(mode, null);
                        task?.WaitUntilDone();
                        result = task.Result;
                    }
                    break;

                default:
                    Log.Warn("Unexpected EncryptionMode");
                    result = TaskResultConstants.UndefinedError;
                    break;
            }

            Log.InfoFormat("Result=[{0}]", result.ResultCode);
            return new LoadDevicePropertyResult(id, result);
        }

        /// <summary>
        /// Refuses to send when there is no link. After a Complete load, it stores the value read
        /// back from the device property in the backup, not the requested value.
        /// </summary>
        private static LoadDevicePropertyResult LoadDeviceProperty<TValue>(IDevicePropertyBag devicePropertyBag, string propertyID, TValue value, bool linkedWithTransmitter, TransmitterSettings settingsBackup)
        {
            if (linkedWithTransmitter)
            {
                var result = LoadDeviceProperty(devicePropertyBag, propertyID, value);

                if (result.Detail.Code == TaskResultCode.Complete && settingsBackup != null)
                {
                    settingsBackup.Set(propertyID, devicePropertyBag.GetProperty(propertyID));
                }

                return result;
            }

            Log.ErrorFormat("Receiver channnel is not link. {0}", propertyID);
            return new LoadDevicePropertyResult(propertyID, TaskResultConstants.UndefinedError);
        }

        /// <summary>
        /// The property is looked up by ID on the bag; an ID the bag does not know gives
        /// UndefinedError instead of an exception.
        /// </summary>
        private static LoadDevicePropertyResult LoadDeviceProperty<TValue>(IDevicePropertyBag devicePropertyBag, string propertyID, TValue value, object additionalInfo = null)
        {
            var deviceProperty = devicePropertyBag.GetProperty(propertyID);

            if (deviceProperty == null)
            {
                Log.FatalFormat("Device property not found. {0}", propertyID);
                return new LoadDevicePropertyResult(propertyID, TaskResultConstants.UndefinedError);
            }

            var result = LoadSetting(deviceProperty, propertyID, value, additionalInfo);

            return new LoadDevicePropertyResult(propertyID, result);
        }

        /// <summary>
        /// The checks run in this order: no function gives Ignored; disabled compares values; a
        /// property that cannot load a TValue gives UndefinedError; otherwise the value is loaded
        /// and this blocks until done.
        /// </summary>
        private static ITaskResult LoadSetting<TValue>(IDeviceProperty deviceProperty, string propertyID, TValue value, object additionalInfo = null)
        {
            Log.InfoFormat("ID=[{0}] Value=[{1}]", propertyID, value);

            if (deviceProperty.IsNoFunction)
            {
                Log.Info("Ignored (No Function)");
                return TaskResultConstants.Ignored;
            }

            if (!deviceProperty.IsEnabled)
            {
                // A disabled property cannot be written, so the load succeeds only if it already
                // holds the requested value. For example, current 3 and requested 3 give Complete,
                // and current 2 gives UnspecifiedError.
                if (object.Equals((deviceProperty as IDeviceProperty<TValue>).Value, value))
                {
                    Log.InfoFormat("Disable but Values are equal. {0}", propertyID);
                    return TaskResultConstants.Complete;
                }
                else
                {
                    Log.ErrorFormat("Disable and Values are not equal. {0}", propertyID);
                    return TaskResultConstants.UnspecifiedError;
                }
            }

            var loader = deviceProperty as IDevicePropertySettingLoader<TValue>;

            if (loader == null)
            {
                Log.DebugFormat("Type Error: IDevicePropertySettingLoader: {0}", propertyID);
                return TaskResultConstants.UndefinedError;
            }

            // additionalInfo is passed through unchanged; every call in this class leaves it null.
            var task = loader.Load(value, additionalInfo);
            task.WaitUntilDone();
            Log.InfoFormat("Result=[{0}]", task.Result.ResultCode);
            return task.Result;
        }

        private static readonly ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
    }
}    //namespace
