using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// The present class defines Spectrum Scan related operations for a device P01DN.
    /// </summary>
    internal class SpectrumScanTarget_P01DN : SpectrumScanTarget
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SpectrumScanTarget_P01DN(IReceiver receiver, IReceiverChannel receiverChannel, MultipleSpectrumChannelScanStatus scanStatus)
            : base(receiver, receiverChannel, scanStatus)
        {
        }

        /// <summary>
        /// <h3>(Override)</h3>
        /// Backup the specified channel settings.
        /// </summary>
        /// <param name="receiverChannel">The target channel.</param>
        /// <param name="channelBackup">The object to hold the scan target's settings.</param>
        /// <param name="isScanTarget">Determines whether this channel is the target of Spectrum scan.</param>
        protected override void BackupChannelSettings(IReceiverChannel receiverChannel, SpectrumScanChannelBackup channelBackup, bool isScanTarget)
        {
            // Only the scan target's settings are recorded; for any other channel the backup
            // object is left exactly as passed in.
            if (isScanTarget)
            {
                // Band, group and channel, and codec mode are the settings saved for this model so
                // they can be restored once the scan ends.
                channelBackup.Band = receiverChannel.GetValue<BandCode>(RXPropertyIDs.ReceiverBand);
                BackupGroupAndChannel(receiverChannel, channelBackup);
                channelBackup.CodecMode = receiverChannel.GetValue<CodecMode>(RXPropertyIDs.CodecMode);
            }
        }
    }
}
