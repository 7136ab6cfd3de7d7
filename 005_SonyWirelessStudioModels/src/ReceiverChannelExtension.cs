/*
 * Extension methods that read and change a receiver channel's device properties by ID, either
 * returning the property's change task or waiting on it and turning the outcome into a Result of
 * errors. Apply pushes a whole channel settings object through these setters in a fixed order:
 * band first, then group and channel, then output properties, then encryption, and last the
 * transmitter settings when present. The transmitter part first overwrites the cached transmitter
 * information in the channel status, then sends transmitter properties. It skips attenuation when
 * the saved value is flagged IsNonsense, and battery display when the transmitter type does not
 * support it.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using System.Reflection;
using log4net;


namespace Sony.WirelessStudio.Models
{
    internal static class ReceiverChannelExtension
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns the property's own change task; when the channel has no group-and-channel
        /// property it logs at fatal level and returns a shared error task instead of null, so
        /// callers can still wait on the result.
        /// </summary>
        public static ITask<ITaskResult> ChangeGroupAndChannel(this IReceiverChannel @this, byte group, ushort channel, bool shouldSendDataToTX = false)
        {
            var p = @this.GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty;
            if (p == null)
            {
                Log.Fatal("Failed to get IGroupAndChannelProperty");
                return PseudoTaskConstants.UndefinedErrorTask;
            }
            return p.ChangeData(group, channel, shouldSendDataToTX);
        }

        /// <summary>
        /// Same lookup as the overload above, but it also forwards a band and an optional change
        /// option, which stays null unless given.
        /// </summary>
        public static ITask<ITaskResult> ChangeGroupAndChannel(
            this IReceiverChannel @this,
            BandCode band,
            byte group,
            ushort channel,
            bool shouldSendDataToTX = false,
            ChangeDevicePropertyOption option = null)
        {
            var p = @this.GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty;
            if (p == null)
            {
                Log.Fatal("Failed to get IGroupAndChannelProperty");
                return PseudoTaskConstants.UndefinedErrorTask;
            }
            return p.ChangeData(band, group, channel, shouldSendDataToTX, option);
        }

        public static ITransmitterInformation GetTransmitterInformation(this IReceiverChannel @this)
        {
            // Assumes Status implements ITransmitterInformationBag; otherwise the as-cast yields
            // null and reading TransmitterInformation throws.
            return (@this.Status as ITransmitterInformationBag).TransmitterInformation;
        }

        /// <summary>
        /// Without a parent receiver there is no core device handle to query with, so an undefined
        /// error is returned before the status extension is called.
        /// </summary>
        public static Result<IError> UpdateTransmitterInformationsForOnline(this IReceiverChannel @this, bool forceUpdate = false)
        {
            var recv = @this.Receiver;
            if (recv == null)
            {
                return new Result<IError>(ErrorConstants.UndefinedError);
            }

            return IReceiverStatusExtension.UpdateTransmitterInformationForOnline(@this.Status, recv.CoreDeviceHandle, forceUpdate);
        }

        public static void ClearTransmitterInformationCache(this IReceiverChannel @this)
        {
            IReceiverStatusExtension.ClearTransmitterInformationCache(@this.Status);
        }

        public static string ToIdentifiedString(this IReceiverChannel @this)
        {
            // Identifies the channel by its receiver's IP address; with no receiver the identifier
            // is null, which string.Format writes as empty, giving "[CH-1]" for index 0.
            return @this.ToIdentifiedString(@this.Receiver?.IPAddress);
        }

        public static string ToIdentifiedString(this IReceiverChannel @this, object receiverID)
        {
            // ChannelIndex is zero-based and the label is one-based, so identifier "RX" with index
            // 2 gives "RX[CH-3]".
            return string.Format(
                @"{0}[CH-{1}]",
                receiverID,
                @this.ChannelIndex + 1);
        }

        public static string ToLogString(this IReceiverChannel @this)
        {
            return @this.ToIdentifiedString();
        }

        public static Result<IError[]> SetGroupAndChannel(this IReceiverChannel @this, byte group, ushort channel, bool shouldSendDataToTX = false)
        {
            // Blocks until the change finishes; a null task or a null result after waiting is
            // reported as a single unspecified error.
            var task = @this.ChangeGroupAndChannel(group, channel, shouldSendDataToTX);
            var result = task?.WaitUntilDone().Result;
            if (result == null)
            {
                Log.Error("Failed to ChangeGroupAndChannel()");
                return ResultConstants.SingleUnspecifiedError;
            }
            return result.ToResult();
        }

        public static Result<IError[]> SetEncryption(
            this IReceiverChannel @this,
            EncryptionMode encryptionMode,
            string password)
        {
            var encryption = @this.GetProperty(RXPropertyIDs.Encryption) as IEncryptionProperty;
            if (encryption == null)
            {
                Log.Fatal("Failed to get IEncryptionProperty");
                return ResultConstants.SingleUnspecifiedError;
            }

            // The mode is changed first, with the password passed along, and a failure there
            // returns at once without touching the password.
            var result = encryption.ChangeValue(encryptionMode, password).WaitUntilDone().Result;
            if (!result.IsSuccess())
            {
                return result.ToResult();
            }

            // Skip set password if mode is Off.
            if (encryptionMode != EncryptionMode.Off)
            {
                result = encryption.ChangePassword(password).Result;
            }
            // With mode Off this is the mode-change result, otherwise the password-change result.
            return result.ToResult();
        }

        /// <summary>
        /// Each step's result is discarded, so one failing or unsupported property does not stop
        /// the rest; settings and every Value used must be non-null or this throws partway through.
        /// </summary>
        public static void Apply(this IReceiverChannel @this, IReceiverChannelSettings settings)
        {
            // Band is set before group and channel, ahead of the SetGroupAndChannel call below.
            @this.ChangeValueSyncIfSupported(RXPropertyIDs.ReceiverBand, settings.Band.Value).ToResult();
            @this.SetGroupAndChannel(settings);
            @this.ChangeValueSyncIfSupported(RXPropertyIDs.CodecMode, settings.CodecMode.Value).ToResult();
            @this.ChangeValueSyncIfSupported(RXPropertyIDs.AnalogOutputLevel, settings.AnalogOutputLevel.Value).ToResult();
            @this.ChangeValueSyncIfSupported(RXPropertyIDs.UnbalOutAtt, settings.UnbalOutAtt.Value).ToResult();
            @this.ChangeValueSyncIfSupported(RXPropertyIDs.GroundLift, settings.GroundLift.Value).ToResult();
            @this.ChangeValueSyncIfSupported(RXPropertyIDs.AFOutput, settings.AFOutput.Value).ToResult();
            @this.ChangeValueSyncIfSupported(RXPropertyIDs.Output1Level, settings.Output1Level.Value).ToResult();
            @this.ChangeValueSyncIfSupported(RXPropertyIDs.ChannelLabel, settings.ChannelLabel.Value).ToResult();
            // The RF remote setting uses an ID from the RF remote property set, not the receiver
            // set.
            @this.ChangeValueSyncIfSupported(RFRemotePropertyIDs.RFRemote, settings.RMSetting.Value).ToResult();
            @this.SetEncryption(settings);

            // Transmitter settings are optional; when null, only the receiver-side properties
            // above are applied.
            if (settings.TransmitterSettings != null)
            {
                @this.Apply(settings.TransmitterSettings);
            }
        }

        public static void Apply(this IReceiverChannel @this, ITransmitterSettings settings)
        {
            (@this.Status as ITransmitterInformationBag).TransmitterInformation = settings.DwtInformation.ToTransmitterInformation();

            @this.ChangeValueSyncIfSupported(TXPropertyIDs.TransmitterType, settings.TransmitterType.Value).ToResult();
            @this.ChangeValueSyncIfSupported(TXPropertyIDs.Lcf, settings.Lcf.Value).ToResult();
            @this.ChangeValueSyncIfSupported(TXPropertyIDs.InputLevel, settings.InputLevel.Value).ToResult();
            @this.SetAttStatus(settings);
            @this.ChangeValueSyncIfSupported(TXPropertyIDs.PhantomStatus, settings.PhantomStatus.Value).ToResult();
            @this.ChangeValueSyncIfSupported(TXPropertyIDs.TransmitterName, settings.TransmitterName.Value).ToResult();
            @this.ChangeValueSyncIfSupported(TXPropertyIDs.InternalSG, settings.InternalSG.Value).ToResult();
            @this.ChangeValueSyncIfSupported(TXPropertyIDs.Lock, settings.Lock.Value).ToResult();
            // Battery display support is judged from the transmitter type stored in these
            // settings, not from the device.
            @this.SetBatteryDisplay(settings, settings.TransmitterType.Value.Code);
            @this.ChangeValueSyncIfSupported(TXPropertyIDs.RFPower, settings.RFPower.Value).ToResult();
            @this.ChangeValueSyncIfSupported(TXPropertyIDs.PowerSave, settings.PowerSave.Value).ToResult();
        }

        public static Result<IError[]> SetGroupAndChannel(this IReceiverChannel @this, IReceiverChannelSettings settings)
        {
            // Only the group and channel indices are sent, and shouldSendDataToTX keeps its
            // default of false.
            return @this.SetGroupAndChannel(settings.Group.Value.Index, settings.Channel.Value.Index);
        }

        public static Result<IError[]> SetEncryption(this IReceiverChannel @this, IReceiverChannelSettings settings)
        {
            return @this.SetEncryption(settings.EncryptionMode.Value, settings.EncryptionPassword.Value);
        }

        public static Result<IError[]> SetAttStatus(this IReceiverChannel @this, ITransmitterSettings settings)
        {
            var result = ResultConstants.SingleNonError;
            // Assumes AttStatus implements IAttStatusProperty; when it reports IsNonsense nothing
            // is sent and the single non-error result is returned.
            if (!(settings.AttStatus as IAttStatusProperty).IsNonsense)
            {
                result = @this.ChangeValueSyncIfSupported(TXPropertyIDs.AttStatus, settings.AttStatus.Value).ToResult();
            }
            return result;
        }

        public static Result<IError[]> SetBatteryDisplay(this IReceiverChannel @this, ITransmitterSettings settings, TransmitterType transmitterType)
        {
            var result = ResultConstants.SingleNonError;
            // Transmitter types without battery display support get the single non-error result
            // and nothing is sent.
            if (transmitterType.SupportsBatteryDisplay())
            {
                result = @this.ChangeValueSyncIfSupported(TXPropertyIDs.BatteryDisplay, settings.BatteryDisplay.Value).ToResult();
            }
            return result;
        }

        public static double GetFrequency(this IReceiverChannel @this)
        {
            var p = @this.GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty;
            if (p != null)
            {
                return p.Channel.Value.Frequency;
            }
            // A missing group-and-channel property reads as frequency 0, the same as a channel
            // whose frequency is zero.
            return 0;
        }

        public static IDeviceProperty<BandInfo> GetProperBand(this IReceiverChannel receiverChannel)
        {
            // Prefers the channel's receiver band; p is assumed non-null, since a missing property
            // throws on the IsNoFunction check.
            var p = receiverChannel.GetProperty(RXPropertyIDs.ReceiverBand) as IDeviceProperty<BandInfo>;
            if (!p.IsNoFunction)
            {
                return p;
            }

            // Falls back to the utility band held on the parent receiver when the channel's band
            // is marked IsNoFunction.
            var recv = receiverChannel.Receiver as IDevicePropertyBag;
            if (recv == null)
            {
                // Thrown when the channel has no receiver or the receiver is not a property bag.
                throw new System.ArgumentException("Failed to get a receiver from a receiver channel.");
            }

            var u = recv.GetProperty(RXPropertyIDs.UtilityBand) as IDeviceProperty<BandInfo>;
            if (!u.IsNoFunction)
            {
                return u;
            }

            // Reached only when both bands report IsNoFunction.
            throw new System.Exception("Both utility band and receiver band are disabled.");
        }
    }
}
