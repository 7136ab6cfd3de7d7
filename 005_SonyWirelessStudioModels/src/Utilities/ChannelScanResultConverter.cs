/*
 * Turns a core ChannelScanResult into the model's scan result types, matching each reported
 * channel index against the channel plan's available channels. The spectrum conversion turns each
 * reported RF level into a detected item with its channel info, checking a shared cancel flag
 * between items. The active conversion resolves the single reported channel. Both take the raw
 * result as object and forward it to a typed overload, and both pass the band through
 * BandCodeCoder.Decode and cast the group number to a byte.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Sony.WirelessStudio.ModelInterfaces;
using GalsaVo;

namespace Sony.WirelessStudio.Models.Utilities
{
    internal static class ChannelScanResultConverter
    {
        #region Fields

        private static readonly log4net.ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Public Methods

        public static ISpectrumChannelScanResult ConvertSpectrumChannelScanResult(
            object coreScanResult, IChannelPlanChannelDataContext channelDataContext,
            ChannelScanResultConvertCanceling canceling)
        {
            // Null goes on to the typed overload, which treats it as a canceled scan; a non-null
            // object of any other type is rejected.
            if (coreScanResult != null &&
                !(coreScanResult is ChannelScanResult))
            {
                throw new ArgumentException("The argument is not GalsaVo.ChannelScanResult", nameof(coreScanResult));
            }
            return ConvertSpectrumChannelScanResult(coreScanResult as ChannelScanResult, channelDataContext, canceling);
        }

        #endregion

        #region Private Methods

        private static ISpectrumChannelScanResult ConvertSpectrumChannelScanResult(
            ChannelScanResult coreScanResult, IChannelPlanChannelDataContext channelDataContext,
            ChannelScanResultConvertCanceling canceling)
        {
            // A missing result becomes Canceled with an undefined band, a GP of 255 and no items.
            if (coreScanResult == null)
            {
                return new SpectrumChannelScanResult(
                    ChannelScanResultCode.Canceled, BandCode.Undefined, 255,
                    new List<ChannelScanDetectedItem>());
            }
            // result code
            ChannelScanResultCode resultCode;
            // The Canceled flag wins over the level count. A canceled scan that still holds levels
            // therefore reports Canceled, yet its levels are still converted below.
            if (coreScanResult.Canceled)
            {
                resultCode = ChannelScanResultCode.Canceled;
            }
            else if (coreScanResult.CountRFLevel == 0)
            {
                resultCode = ChannelScanResultCode.NotDetected;
            }
            else
            {
                resultCode = ChannelScanResultCode.Detected;
            }

            // detected list
            var detectedList = new List<ChannelScanDetectedItem>();
            var count = coreScanResult.CountRFLevel;
            for (int i = 0; i < count; ++i)
            {
                // Checked before each level. Once it is set, the partial list is dropped and a
                // fresh, empty canceled result is returned, so a half-converted list is never
                // handed back.
                if (canceling.Canceling)
                {
                    return new SpectrumChannelScanResult(
                        ChannelScanResultCode.Canceled, BandCode.Undefined, 255,
                        new List<ChannelScanDetectedItem>());
                }

                var rfLevel = coreScanResult.GetAtRFLevel(i);
                var channelInfo = channelDataContext.AvailableChannelInfos.Find(x => x.Index == rfLevel.CH);
                // A level whose channel index is not among the available channels is logged and
                // skipped, so a Detected result may hold fewer items than CountRFLevel, even none.
                if (channelInfo == null)
                {
                    Log.ErrorFormat("ChannelPlanChannelInfo not found: CH={0}", rfLevel.CH);
                    continue;
                }
                detectedList.Add(new ChannelScanDetectedItem(channelInfo, rfLevel.LEVEL));
            }

            return new SpectrumChannelScanResult(
                resultCode, BandCodeCoder.Decode(coreScanResult.BAND), (byte)coreScanResult.GP, detectedList);
        }

        public static IActiveChannelScanResult ConvertActiveChannelScanResult(
            object coreScanResult, IChannelPlanChannelDataContext channelDataContext)
        {
            if (coreScanResult != null &&
                !(coreScanResult is ChannelScanResult))
            {
                throw new ArgumentException("The argument is not GalsaVo.ChannelScanResult", nameof(coreScanResult));
            }
            return ConvertActiveChannelScanResult(coreScanResult as ChannelScanResult, channelDataContext);
        }

        private static IActiveChannelScanResult ConvertActiveChannelScanResult(
            ChannelScanResult coreScanResult, IChannelPlanChannelDataContext channelDataContext)
        {
            if (coreScanResult == null)
            {
                return new ActiveChannelScanResult(ChannelScanResultCode.Canceled, BandCode.Undefined, 255,
                    ChannelPlanChannel.Empty);
            }
            // result code
            ChannelScanResultCode resultCode;
            // A CH of 65535 is read as no active channel.
            if (coreScanResult.Canceled)
            {
                resultCode = ChannelScanResultCode.Canceled;
            }
            else if (coreScanResult.CH == 65535)
            {
                resultCode = ChannelScanResultCode.NotDetected;
            }
            else
            {
                resultCode = ChannelScanResultCode.Detected;
            }

            // Stays Empty for Canceled and NotDetected results.
            IChannelPlanChannel channel = ChannelPlanChannel.Empty;
            if (resultCode == ChannelScanResultCode.Detected)
            {
                var channelInfo = channelDataContext.AvailableChannelInfos.Find(x => x.Index == coreScanResult.CH);
                // Unlike the spectrum path, an unknown channel here is an error: it is logged with
                // band, group and channel and then thrown.
                if (channelInfo == null)
                {
                    Log.ErrorFormat("ChannelPlanChannelInfo not found: BAND={0}, GP={1}, CH={2}", coreScanResult.BAND, coreScanResult.GP, coreScanResult.CH);
                    throw new InvalidOperationException("ChannelPlanChannelInfo not found");
                }
                channel = channelInfo;
            }

            return new ActiveChannelScanResult(
                resultCode, BandCodeCoder.Decode(coreScanResult.BAND), (byte)coreScanResult.GP, channel);
        }

        #endregion
    }
}
