/*
 * Runs an active channel scan on one receiver channel by supplying the two hooks the shared
 * channel-scan base needs: the command that starts the scan and the read of its result. The start
 * command sends the channel index, a fixed repeat count and the base's current band and group. The
 * result is fetched only while the base reports scanning, and is then converted against the
 * channel data context.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class ActiveChannelScanTask : ChannelScanTaskBase
    {
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public ActiveChannelScanTask(
            IReceiverStatus receiverStatus
            ,IReceiverChannelStatus receiverChannelStatus
            , IReceiverCommand receiverCommand
            , IDeviceProperty<BandInfo> bandProperty
            , IGroupAndChannelProperty gpchProperty)
            : base(receiverStatus, receiverChannelStatus, receiverCommand, bandProperty, gpchProperty)
        {
        }

        /// <summary>
        /// Repeat count sent with every active-scan start command; it is fixed at 2 for this scan
        /// type.
        /// </summary>
        private static byte RepeatCount => 2;

        protected override bool SendStartCommand()
        {
            return this.ReceiverCommand.CHANNEL_SCAN_ACTIVE_SCAN((ushort)this.ReceiverChannelStatus.ChannelIndex, RepeatCount, this.CurrentBand, this.CurrentGroup);
        }

        protected override IChannelScanResult GetScanResult()
        {
            object scanResult = null;

            // Outside the scanning state the device is not queried, so the converter receives
            // null.
            if (this.State == ScanState.Scanning)
            {
                scanResult = this.ReceiverCommand.CHANNEL_SCAN_ACTIVE_SCAN_GetResult((ushort)this.ReceiverChannelStatus.ChannelIndex);
            }

            return ChannelScanResultConverter.ConvertActiveChannelScanResult(scanResult, this.ChannelDataContext);
        }
     }
}
