/*
 * Fetches RF status logs for one receiver channel from the engine and wraps each result as
 * RFChartData. GetData asks either for a given time and span or, without arguments, for the log
 * using the current drain-mode flag. Both forms return null when no channel, no receiver or an
 * invalid device handle is set, or when the engine returns something other than SRDFormatData. The
 * channel, the drain flag and the fetches share the instance lock, so a fetch sees one consistent
 * channel.
 */
using System;
using System.Reflection;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;

using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    internal class RFChartGrapherDataSource : ICleanup, IRFChartGrapherDataSource
    {
        IReceiverChannel receiverChannel;

        bool isDrainMode;

        internal RFChartGrapherDataSource() : this(ServiceLocator.GetInstance<IEngine>())
        {
        }

        internal RFChartGrapherDataSource(IEngine engine)
        {
            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            Engine = engine;
        }

        private IEngine Engine { get; }

        public void Cleanup()
        {
            // Dropping the channel makes every later GetData call return null until a new channel
            // is set.
            ReceiverChannel = null;
        }

        internal IReceiverChannel ReceiverChannel
        {
            get
            {
                lock (this)
                {
                    return receiverChannel;
                }
            }
            set
            {
                lock (this)
                {
                    if(receiverChannel!=value)
                    receiverChannel = value;
                }
            }
        }

        public bool IsDrainMode
        {
            get
            {
                lock (this)
                {
                    return isDrainMode;
                }
            }
            set
            {
                lock (this)
                {
                    if (isDrainMode != value)
                        isDrainMode = value;
                }
            }
        }

        public IRFChartData GetData(RFChartTime time, RFChartTimeSpan timeSpan)
        {
            lock (this)
            {
                // A missing channel, receiver or handle falls back to the invalid handle, so the
                // single check below covers all of them.
                var coreDeviceHandle = ReceiverChannel?.Receiver?.CoreDeviceHandle ?? CommonConstants.InvalidCoreDeviceHandle;
                if (coreDeviceHandle == CommonConstants.InvalidCoreDeviceHandle)
                {
                    return null;
                }

                // The span is passed to the engine as its Duration() cast to uint.
                var srdObject =
                    Engine.gr_GetDWRStatusLog(
                        coreDeviceHandle, ReceiverChannel.ChannelIndex,
                        time.DateTime, (uint)timeSpan.Duration());

                // Any other result type, or null, ends the call with null.
                var srdFormatData = srdObject as SRDFormatData;
                if (srdFormatData == null)
                {
                    return null;
                }

                return new RFChartData(srdFormatData);
            }
        }

        public IRFChartData GetData()
        {
            lock (this)
            {
                var coreDeviceHandle = ReceiverChannel?.Receiver?.CoreDeviceHandle ?? CommonConstants.InvalidCoreDeviceHandle;
                if (coreDeviceHandle == CommonConstants.InvalidCoreDeviceHandle)
                {
                    return null;
                }

                // isDrainMode is read from the field directly, since the lock is already held.
                var srdObject = Engine.gr_GetDWRStatusLog(
                    coreDeviceHandle,
                    ReceiverChannel.ChannelIndex,
                    isDrainMode);

                var srdFormatData = srdObject as SRDFormatData;
                if (srdFormatData == null)
                {
                    return null;
                }

                return new RFChartData(srdFormatData);
            }
        }

        public void Reset(RFChartTime captureBaseTime)
        {
        }

        public void Cancel()
        {
            // Takes no lock, so it does not wait for a GetData call that is holding the lock.
            Engine.gr_CancelDWRStatusLog();
        }

        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

    }
}
