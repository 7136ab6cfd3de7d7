using System;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources.Ex
{
    /// <summary>
    /// Represents a class wrapping a <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBand"/> to be a data source of bands list.
    /// </summary>
    public class BandSource : ChannelPlanDataSourceBase<IChannelPlanBand>
    {
        /// <summary>
        /// Creates a new instance of the <see cref="BandSource"/> class wrapping the specified <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBand"/> to be a data source of utility bands list.
        /// </summary>
        /// <param name="receiver">The <see cref="IReceiver"/> instance wrapping a <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBand"/>. (<see cref="IChannelPlanBand"/> is passed as T.)</param>
        /// <returns>The new instance of the <see cref="BandSource"/> class wrapping utility band list.</returns>
        /// <exception cref="ArgumentNullException">The exception thrown when <paramref name="receiver"/> is null.</exception>
        /// <exception cref="ArgumentException">The exception thrown when the specified <paramref name="receiver"/> does not wrap a valid <see cref="ISelectableDeviceProperty{T}"/>.</exception>
        public static BandSource Create(IReceiver receiver)
        {
            // Utility band of the receiver. A missing property, or one of the wrong type, is
            // reported as ArgumentException.
            if (receiver == null)
                throw new ArgumentNullException(nameof(receiver));

            var property = receiver.GetProperty(RXPropertyIDs.UtilityBand) as ISelectableDeviceProperty<IChannelPlanBand>;
            if (property == null)
                throw new ArgumentException(@"Invalid receiver");

            var instance = new BandSource(property);
            instance.Initialize();
            return instance;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="BandSource"/> class wrapping the specified <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBand"/> to be a data source of receiver band list.
        /// </summary>
        /// <param name="receiverChannel">The <see cref="IReceiverChannel"/> instance wrapping a <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBand"/>. (<see cref="IChannelPlanBand"/> is passed as T.)</param>
        /// <returns>The new instance of the <see cref="BandSource"/> class wrapping receiver band list.</returns>
        /// <exception cref="ArgumentNullException">The exception thrown when <paramref name="receiverChannel"/> is null.</exception>
        /// <exception cref="ArgumentException">The exception thrown when the specified <paramref name="receiverChannel"/> does not wrap a valid <see cref="ISelectableDeviceProperty{T}"/>.</exception>
        public static BandSource Create(IReceiverChannel receiverChannel)
        {
            // Per-channel receiver band. This is a different property ID from the utility band
            // above.
            if (receiverChannel == null)
                throw new ArgumentNullException(nameof(receiverChannel));

            var property = receiverChannel.GetProperty(RXPropertyIDs.ReceiverBand) as ISelectableDeviceProperty<IChannelPlanBand>;
            if (property == null)
                throw new ArgumentException(@"Invalid receiver channel");

            var instance = new BandSource(property);
            instance.Initialize();
            return instance;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BandSource"/> class wrapping the specified <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBand"/> to be a data source of bands list.
        /// </summary>
        /// <param name="deviceProperty">The <see cref="ISelectableDeviceProperty{T}"/> wrapped as <see cref="IChannelPlanBand"/>. (<see cref="IChannelPlanBand"/> is passed as T.)</param>
        /// <exception cref="ArgumentNullException">The exception thrown when <paramref name="deviceProperty"/> is null.</exception>
        /// <remarks>
        /// <para>
        ///   The following list indicates initial property values:
        /// </para>
        /// <list type="bullet">
        ///   <item>
        ///     <description><see cref="ChannelPlanDataSourceBase{IChannelPlanBand}.ValuesEqual"/> True if <see cref="IChannelPlanChannelExtension.ToString(IChannelPlanChannel, out string?)"/> on v1 and that on v2 are the same; otherwise, <see langword="false"/>.</description>
        ///   </item>
        /// </list>
        /// </remarks>
        protected BandSource(ISelectableDeviceProperty<IChannelPlanBand> deviceProperty)
            : base(deviceProperty)
        {
            // initial values

            ValuesEqual = (v1, v2) => ChannelPlanDataUtility.Equals(v1, v2);
        }
    }
}
