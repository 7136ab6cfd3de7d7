/*
 * Runs a spectrum channel scan over a band, group and channel range chosen by the caller and fixed
 * at construction, then converts the device result into a spectrum result. Results can be read
 * through the base-class hook or through the spectrum task interface, and both use the same
 * internal path. An abort can cancel a conversion already running: OnAborted and the result path
 * share a canceling object under a dedicated lock. A remembered abort flag cancels any conversion
 * that starts after the abort.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.Tasks
{
    /// <summary>
    /// This is an implementation class of <see cref="ISpectrumChannelScanTask" />.
    /// </summary>
    internal class SpectrumChannelScanTask : ChannelScanTaskBase, ISpectrumChannelScanTask
    {
        #region Constructors
        public SpectrumChannelScanTask(
            IReceiverStatus receiverStatus
          , IReceiverCommand receiverCommand
          , IReceiverChannelStatus receiverChannelStatus
          , IDeviceProperty<BandInfo> bandProperty
          , IGroupAndChannelProperty gpchProperty
          , int repeatCount
          , BandCode band
          , byte group
          , UInt16 startChannel
          , UInt16 endChannel)
            : base(receiverStatus, receiverChannelStatus, receiverCommand, bandProperty, gpchProperty)
        {
            this.RepeatCount = repeatCount;
            this.Band = band;
            this.Group = group;
            this.StartChannel = startChannel;
            this.EndChannel = endChannel;

            // Dedicated lock guarding ConvertCanceling and AbortedReceived, separate from the lock
            // on this taken by interface callers.
            this.SyncConvertCancelling = new Object();
            this.ConvertCanceling = null;
        }
        #endregion

        #region Properties
        private int RepeatCount { get; }

        private BandCode Band { get; }

        private byte Group { get; }

        private UInt16 StartChannel { get; }

        private UInt16 EndChannel { get; }

        private object SyncConvertCancelling { get; }

        private ChannelScanResultConvertCanceling ConvertCanceling { get; set; }

        private bool AbortedReceived { get; set; }

        #endregion

        #region Methods
        protected override bool SendStartCommand()
        {
            return this.ReceiverCommand.CHANNEL_SCAN_SPECTRUM_SCAN((UInt16)this.ReceiverChannelStatus.ChannelIndex, (byte)this.RepeatCount, this.Band, this.Group, this.StartChannel, this.EndChannel);
        }

        protected override IChannelScanResult GetScanResult()
        {
            return InternalGetScanResult();
        }

        ISpectrumChannelScanResult ISpectrumChannelScanTask.GetScanResult()
        {
            // Interface callers are serialized on the task instance, so two of them never convert
            // at once; the base hook calls the same method without this lock.
            lock (this)
            {
                return InternalGetScanResult();
            }
        }

        protected override void OnAborted()
        {
            lock (this.SyncConvertCancelling)
            {
                if (this.ConvertCanceling != null)
                {
                    // Flags the conversion in progress, if there is one, so the converter can stop
                    // early.
                    this.ConvertCanceling.Canceling = true;
                }

                // Remembered so that a conversion started after this point is created already
                // canceled.
                this.AbortedReceived = true;
            }
        }

        private ISpectrumChannelScanResult InternalGetScanResult()
        {
            object scanResult = null;

            if (this.State == ScanState.Scanning)
            {
                scanResult = this.ReceiverCommand.CHANNEL_SCAN_SPECTRUM_SCAN_GetResult((UInt16)this.ReceiverChannelStatus.ChannelIndex);
                // A null result while still scanning ends the scan; the null is still passed on to
                // conversion below.
                if (scanResult == null && this.State == ScanState.Scanning)
                {
                    EndScan(false);
                }
            }

            ISpectrumChannelScanResult result;

            lock (this.SyncConvertCancelling)
            {
                // A new canceling object is created for each call, and publishing it under the
                // lock lets OnAborted reach the conversion that is running.
                this.ConvertCanceling = new ChannelScanResultConvertCanceling();

                if (this.AbortedReceived)
                {
                    this.ConvertCanceling.Canceling = true;
                }
            }

            // Conversion runs outside the lock, so OnAborted can set the flag while it is in
            // progress.
            result = ChannelScanResultConverter.ConvertSpectrumChannelScanResult(scanResult, this.ChannelDataContext, this.ConvertCanceling);

            lock (this.SyncConvertCancelling)
            {
                // Cleared afterwards so a later abort does not touch the object of a finished
                // conversion.
                this.ConvertCanceling = null;
            }

            return result;
        }
        #endregion
    }
}
