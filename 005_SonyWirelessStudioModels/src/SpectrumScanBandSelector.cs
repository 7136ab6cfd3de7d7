/*
 * Switches a receiver to the band a spectrum scan needs before the scan starts. The abstract base
 * keeps the target band, and each subclass decides in Execute which device properties to change.
 * Execute returns the device task result, so a caller can stop on anything other than Complete.
 * The utility variant sets one receiver-wide property; the receiver variant may set a band block
 * first and then the per-channel receiver band.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;

namespace Sony.WirelessStudio.Models
{
    internal abstract class SpectrumScanBandSelector
    {
        public SpectrumScanBandSelector(BandCode band)
        {
            Band = band;
        }

        protected BandCode Band { get; }

        public abstract ITaskResult Execute(IReceiver receiver, IReceiverChannel receiverChannel);
    }

    /// <summary>
    /// Band Block無しで帯域を切り替えるクラスです。
    /// </summary>
    internal class SpectrumScanUtilityBandSelector : SpectrumScanBandSelector
    {
        /// <summary>
        /// SpectrumScanUtilityBandSelectorクラスの新しいインスタンスを初期化します。
        /// </summary>
        public SpectrumScanUtilityBandSelector(BandCode band) : base(band)
        {
        }

        /// <summary>
        /// Utility Bandを切り替えます。
        /// </summary>
        public override ITaskResult Execute(IReceiver receiver, IReceiverChannel receiverChannel)
        {
            var option = new ChangeDevicePropertyOption(DeviceStatusWait.TimeoutForSpectrumScan);

            // Utility Band
            return receiver.ChangeValueSync(RXPropertyIDs.UtilityBand, Band, option);
        }
    }

    /// <summary>
    /// Band Blockを考慮して帯域を切り替えるクラスです。
    /// </summary>
    internal class SpectrumScanReceiverBandSelector : SpectrumScanBandSelector
    {
        /// <summary>
        /// SpectrumScanReceiverBandSelectorクラスの新しいインスタンスを初期化します。
        /// </summary>
        public SpectrumScanReceiverBandSelector(BandCode band) : this(band, BandBlockCode.Undefined)
        {
        }

        /// <summary>
        /// SpectrumScanReceiverBandSelectorクラスの新しいインスタンスを初期化します。
        /// </summary>
        public SpectrumScanReceiverBandSelector(BandCode band, BandBlockCode bandBlock) : base(band)
        {
            // Undefined means the band block is left alone; the one-argument constructor passes
            // it.
            BandBlock = bandBlock;
        }

        private BandBlockCode BandBlock { get; }

        /// <summary>
        /// Band Blockを変更してからReceiver Bandを切り替えます。
        /// </summary>
        public override ITaskResult Execute(IReceiver receiver, IReceiverChannel receiverChannel)
        {
            var option = new ChangeDevicePropertyOption(DeviceStatusWait.TimeoutForSpectrumScan);

            // BandBlock
            if (BandBlock != BandBlockCode.Undefined)
            {
                // A failed band block change returns at once, so the receiver band is never
                // changed after a block change that did not succeed.
                var taskResult = receiver.ChangeValueSync(RXPropertyIDs.BandBlock, BandBlock, option);

                if (taskResult.ResultCode != TaskResultCode.Complete)
                {
                    return taskResult;
                }
            }

            // Expects the ReceiverBand property to be an IDeviceProperty<BandInfo>. Its current
            // code is compared so that an already-set band needs no device call, and Complete is
            // returned directly.
            var current = (receiverChannel.GetProperty(RXPropertyIDs.ReceiverBand) as IDeviceProperty<BandInfo>).Value;

            // ReceiverBand
            if (current.Code != Band)
            {
                return receiverChannel.ChangeValueSync(RXPropertyIDs.ReceiverBand, Band, option);
            }

            return TaskResultConstants.Complete;
        }
    }
}
