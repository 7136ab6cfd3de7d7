using System;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources.Ex
{
    /// <summary>
    /// Represents a class wrapping a <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBandBlock"/> to be a data source of band block list.
    /// </summary>
    public class BandBlockSource : ChannelPlanDataSourceBase<IChannelPlanBandBlock>
    {
        /// <summary>
        /// Creates a new instance of the <see cref="BandBlockSource"/> class wrapping the specified <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBandBlock"/> to be a data source of band block list (of Receiver, Backup Receiver or Main Receiver).
        /// </summary>
        /// <param name="receiver">The <see cref="IReceiver"/> instance wrapping a <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBandBlock"/>. (<see cref="IChannelPlanBandBlock"/> is passed as T.)</param>
        /// <returns>The new instance of the <see cref="BandBlockSource"/> class wrapping band block list.</returns>
        /// <exception cref="ArgumentNullException">The exception thrown when <paramref name="receiver"/> is null.</exception>
        /// <exception cref="ArgumentException">The exception thrown when the specified <paramref name="receiver"/> does not wrap a valid <see cref="ISelectableDeviceProperty{T}"/>.</exception>
        public static BandBlockSource Create(IReceiver receiver)
        {
            // Band block of the receiver. A missing property, or one of the wrong type, is
            // reported as ArgumentException.
            if (receiver == null)
                throw new ArgumentNullException(nameof(receiver));

            var property = receiver.GetProperty(RXPropertyIDs.BandBlock) as ISelectableDeviceProperty<IChannelPlanBandBlock>;
            if (property == null)
                throw new ArgumentException(@"Invalid receiver");

            var instance = new BandBlockSource(property);
            instance.Initialize();
            return instance;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BandBlockSource"/> class wrapping the specified <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBandBlock"/> to be a data source of band block list.
        /// </summary>
        /// <param name="deviceProperty">The <see cref="ISelectableDeviceProperty{T}"/> wrapped as <see cref="IChannelPlanBandBlock"/>. (<see cref="IChannelPlanBandBlock"/> is passed as T.)</param>
        /// <exception cref="ArgumentNullException">The exception thrown when <paramref name="deviceProperty"/> is null.</exception>
        /// <remarks>
        /// <para>
        ///   The following list indicates initial property values:
        /// </para>
        /// <list type="bullet">
        ///   <item>
        ///     <description><see cref="ChannelPlanDataSourceBase{IChannelPlanBandBlock}.ValuesEqual"/> True if <see cref="IChannelPlanChannelExtension.ToString(IChannelPlanChannel, out string?)"/> on v1 and that on v2 are the same; otherwise, <see langword="false"/>.</description>
        ///   </item>
        /// </list>
        /// </remarks>
        protected BandBlockSource(ISelectableDeviceProperty<IChannelPlanBandBlock> deviceProperty)
            : base(deviceProperty)
        {
            // initial values

            ValuesEqual = (v1, v2) => ChannelPlanDataUtility.Equals(v1, v2);
        }

        /// <summary>
        /// Determines whether the specified <see cref="BandBlockCode"/> is the forcibility codec mode 1
        /// </summary>
        /// <param name="code">The specified <see cref="BandBlockCode"/></param>
        /// <returns>Whether the specified <see cref="BandBlockCode"/> is the forcibility codec mode 1</returns>
        public bool IsForcibilityCodecMode1(BandBlockCode code)
        {
            // The property is expected to implement IBandBlockProperty. Otherwise the "as" cast
            // yields null and this throws NullReferenceException.
            return (DeviceProperty as IBandBlockProperty).IsForcibilityCodecMode1(code);
        }
    }
}
