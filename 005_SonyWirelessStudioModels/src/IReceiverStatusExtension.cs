/*
 * Routes status reads and writes along a device status path into a receiver's channel, common and
 * alive state, and manages per-channel transmitter information fetched from the engine.
 * Transmitter information is cached on each channel through an internal interface. An update
 * returns at once when the cache is filled. Otherwise it queries the engine for that channel,
 * stores the result in both the bag and the cache, and falls back to the factory preset on
 * failure. Clearing the cache, or passing forceUpdate, makes the next update query the engine
 * again.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using log4net;
using System;
using System.Reflection;

namespace Sony.WirelessStudio.Models
{
    public static class IReceiverStatusExtension
    {
        /// <summary>
        /// Each channel's result is discarded, so a failure on one channel does not stop the loop
        /// over the rest.
        /// </summary>
        public static void UpdateTransmitterInformationsForOnline(this IReceiverStatus @this, uint coreDeviceHandle, bool forceUpdate = false)
        {
            int n = @this.NumberOfChannels;
            for (int i = 0; i < n; i++)
            {
                @this.ChannelStatusAt(i).UpdateTransmitterInformationForOnline(coreDeviceHandle, forceUpdate);
            }
        }

        public static Result<IError> UpdateTransmitterInformationForOnline(this IReceiverChannelStatus @this, uint coreDeviceHandle, bool forceUpdate = false)
        {
            // Caching needs the internal channel interface; a channel without it gets
            // UndefinedError before any engine call.
            var i = @this as Internal.IReceiverChannelStatus;
            if (i == null)
            {
                return new Result<IError>(ErrorConstants.UndefinedError);
            }

            if (forceUpdate)
            {
                @this.ClearTransmitterInformationCache();
            }

            if (i.TransmitterInformationCache != null)
            {
                // A null error in the result means success, here answered from the cache with no
                // engine call.
                return new Result<IError>(null);
            }

            var bag = @this as ITransmitterInformationBag;
            if (bag == null)
            {
                Log.Debug("Type Error: IReceiverChannelStatus is not ITransmitterInformationBag");
                return new Result<IError>(ErrorConstants.UndefinedError);
            }

            // RceiverのTransmitterInformationを取得
            var info = ServiceLocator.GetInstance<IEngine>().dwr_get_DWT_INFORMATION(coreDeviceHandle, @this.ChannelIndex);
            if (info != null)
            {
                var transmitterInformation = TransmitterInformationUtility.Create(info);
                bag.TransmitterInformation = transmitterInformation;
                (@this as Internal.IReceiverChannelStatus).TransmitterInformationCache = transmitterInformation;
                return new Result<IError>(null);
            }

            // The cache stays null on this path, so the next call queries the engine again instead
            // of keeping the preset.
            bag.TransmitterInformation = TransmitterInformation.FactoryPreset;
            return new Result<IError>(ErrorConstants.ConnectionError);
        }

        public static void ClearTransmitterInformationCaches(this IReceiverStatus @this)
        {
            int n = @this.NumberOfChannels;
            for (int i = 0; i < n; i++)
            {
                @this.ChannelStatusAt(i).ClearTransmitterInformationCache();
            }
        }

        public static void ClearTransmitterInformationCache(this IReceiverChannelStatus @this)
        {
            var i = @this as Internal.IReceiverChannelStatus;
            if (i == null)
            {
                return;
            }
            i.TransmitterInformationCache = null;
        }

        public static void Process(this IReceiverStatus @this, string path, DeviceStatusProcessInfo processInfo)
        {
            Process(@this, new DeviceStatusPath(path), 0, processInfo);
        }

        public static void Process(this IReceiverStatus @this, DeviceStatusPath path, int pathNodeIndex, DeviceStatusProcessInfo processInfo)
        {
            var key = path.NodeAt(pathNodeIndex);
            if (key.StartsWith("ChannelStatus"))
            {
                // "ChannelStatus" is 13 characters long, so position 14 holds the one-based
                // channel digit after one separator character; a digit 3 there gives index 2. Only
                // one digit is read, and a non-digit makes int.Parse throw FormatException.
                var index = int.Parse(key.Substring(14, 1)) - 1;
                @this.ChannelStatusAt(index).Process(path, pathNodeIndex + 1, processInfo);
            }
            else if (key == "CommonStatus")
            {
                // CommonStatus must be followed by at least one more node that names the field; a
                // path ending at it does nothing.
                if (path.NumberOfNodes - pathNodeIndex <= 1)
                {
                    return;
                }
                @this.CommonStatus.Process(path, pathNodeIndex + 1, processInfo);
            }
            else if (key == "Alive")
            {
                // Alive must be the last node; a longer path is ignored.
                if (path.NumberOfNodes - pathNodeIndex > 1)
                {
                    return;
                }
                switch (processInfo.Type)
                {
                    case DeviceStatusProcessType.Get:
                        processInfo.Value = @this.Alive;
                        break;
                    case DeviceStatusProcessType.Set:
                        @this.Alive = Convert.ToBoolean(processInfo.Value);
                        break;
                }
            }
            else
            {
                return;
            }
        }

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
