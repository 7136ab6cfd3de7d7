using System;
using System.Collections.Generic;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources.Ex
{
    /// <summary>
    /// Represents a class wrapping a <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBandBlock"/> to be a data source of band block list for Property List.
    /// </summary>
    public class BandBlockSourceForPropertyList : ChannelPlanDataSourceBase<IChannelPlanBandBlock>
    {
        #region Factory

        /// <summary>
        /// Creates a new instance of the <see cref="BandBlockSourceForPropertyList"/> class wrapping the specified <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBandBlock"/> to be a data source of band block list (Receiver, Backup Receiver or Main Receiver) for Property List.
        /// </summary>
        /// <param name="receiver">The <see cref="IReceiver"/> instance wrapping a <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBandBlock"/>. (<see cref="IChannelPlanBandBlock"/> is passed as T.)</param>
        /// <returns>The new instance of the <see cref="BandBlockSourceForPropertyList"/> class wrapping band block list.</returns>
        /// <exception cref="ArgumentNullException">The exception thrown when <paramref name="receiver"/> is null.</exception>
        /// <exception cref="ArgumentException">The exception thrown when the specified <paramref name="receiver"/> does not wrap a valid <see cref="ISelectableDeviceProperty{T}"/>.</exception>
        public static BandBlockSourceForPropertyList Create(IReceiver receiver)
        {
            if (receiver == null)
                throw new ArgumentNullException(nameof(receiver));

            var property = receiver.GetProperty(RXPropertyIDs.BandBlock) as ISelectableDeviceProperty<IChannelPlanBandBlock>;
            if (property == null)
                throw new ArgumentException(@"Invalid receiver");

            var instance = new BandBlockSourceForPropertyList(property);
            instance.Initialize();
            return instance;
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BandBlockSourceForPropertyList"/> class wrapping the specified <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBandBlock"/> to be a data source of band block list for Property List.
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
        protected BandBlockSourceForPropertyList(ISelectableDeviceProperty<IChannelPlanBandBlock> deviceProperty)
            : base(deviceProperty)
        {
            // initial values

            ValuesEqual = (v1, v2) => ChannelPlanDataUtility.Equals(v1, v2);
        }

        #endregion
        #region Basic operations

        /// <summary>
        /// Determines whether the specified <see cref="BandBlockCode"/> is the forcibility codec mode 1
        /// </summary>
        /// <param name="code">The specified <see cref="BandBlockCode"/></param>
        /// <returns>Whether the specified <see cref="BandBlockCode"/> is the forcibility codec mode 1</returns>
        public bool IsForcibilityCodecMode1(BandBlockCode code)
        {
            // The property must implement IBandBlockProperty. Otherwise the null cast throws.
            return (DeviceProperty as IBandBlockProperty).IsForcibilityCodecMode1(code);
        }

        #endregion

        #region Override controlling

        /// <summary>
        /// Gets or sets the changing value.
        /// </summary>
        /// <value>
        /// The changing value: Intended to use as an UI value.
        /// </value>
        /// <remarks>
        /// <para>
        ///   For a manual channel block change by band setting.
        /// </para>
        /// </remarks>
        public DevicePropertyValueSource ChangingValue { get; set; }

        /// <summary>
        /// Changes the value by <see cref="ChangingValue"/>.
        /// </summary>
        public void ChangeValueByChangingValue()
        {
            // Re-stages through the setter, applies the change with the base handler, then clears
            // the staged value.
            if (ChangingValue != null)
            {
                Value = ChangingValue;
                base.OnValueChanged();
                ChangingValue = null;
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// Present value: Intended to use as an UI value.
        /// </value>
        /// /// <remarks>
        /// <para>
        ///   For a manual channel block change by band setting.
        /// </para>
        /// </remarks>
        public override DevicePropertyValueSource Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // Keeps the staged value in step with every UI selection.
                ChangingValue = value;
                base.Value = value;
            }
        }

        /// <summary>
        /// Responds when <see cref="ChannelPlanDataSourceBase{T}.Value"/> changed.
        /// Nothing to do for a manual channel block change by band setting.
        /// </summary>
        protected override void OnValueChanged()
        {
            // Because the device property is not modified until ChangeValueByChangingValue is called.
        }

        #endregion
    }
}
