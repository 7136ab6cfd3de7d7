/*
 * Subclass of SpectrumScanTarget that fills the scan backups for one receiver kind: the band goes
 * into the receiver-wide backup, and each channel keeps only its group and channel.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class SpectrumScanTarget_R01D_R02D : SpectrumScanTarget
    {
        public SpectrumScanTarget_R01D_R02D(
            IReceiver receiver,
            IReceiverChannel receiverChannel,
            MultipleSpectrumChannelScanStatus scanStatus) :
            base(receiver, receiverChannel, scanStatus)
        {
        }

        protected override void BackupCommonSettings(IReceiver receiver, SpectrumScanCommonBackup commonBackup)
        {
            // The band is read once per receiver from UtilityBand; in this variant the channel
            // backup gets no band of its own.
            commonBackup.Band = receiver.GetValue<BandCode>(RXPropertyIDs.UtilityBand);
        }

        protected override void BackupChannelSettings(IReceiverChannel receiverChannel, SpectrumScanChannelBackup channelBackup, bool isScanTarget)
        {
            BackupGroupAndChannel(receiverChannel, channelBackup);
        }
    }
}
