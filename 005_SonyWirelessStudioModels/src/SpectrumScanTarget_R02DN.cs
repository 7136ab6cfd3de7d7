/*
 * Subclass of SpectrumScanTarget for another receiver kind: the receiver-wide backup holds the
 * band block, while each channel's backup records its own band, its group and channel through the
 * base helper, and its codec mode.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class SpectrumScanTarget_R02DN : SpectrumScanTarget
    {
        public SpectrumScanTarget_R02DN(
            IReceiver receiver,
            IReceiverChannel receiverChannel,
            MultipleSpectrumChannelScanStatus scanStatus) :
            base(receiver, receiverChannel, scanStatus)
        {
        }

        protected override void BackupCommonSettings(IReceiver receiver, SpectrumScanCommonBackup commonBackup)
        {
            // Unlike the R01D/R02D variant, this stores BandBlock rather than a band; the band is
            // kept per channel below.
            commonBackup.BandBlock = receiver.GetValue<BandBlockCode>(RXPropertyIDs.BandBlock);
        }

        protected override void BackupChannelSettings(IReceiverChannel receiverChannel, SpectrumScanChannelBackup channelBackup, bool isScanTarget)
        {
            channelBackup.Band = receiverChannel.GetValue<BandCode>(RXPropertyIDs.ReceiverBand);
            BackupGroupAndChannel(receiverChannel, channelBackup);
            // Codec mode is also captured per channel, a setting the R01D/R02D variant leaves out
            // of its backup.
            channelBackup.CodecMode = receiverChannel.GetValue<CodecMode>(RXPropertyIDs.CodecMode);
        }
    }
}
