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
    public class BandSourceForPropertyList : ChannelPlanDataSourceBase<IChannelPlanBand>
    {
        #region Factory

        /// <summary>
        /// Creates a new instance of the <see cref="BandSourceForPropertyList"/> class wrapping the specified <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBand"/> to be a data source of utility bands list for Property List.
        /// </summary>
        /// <param name="receiver">The <see cref="IReceiver"/> instance wrapping a <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBand"/>. (<see cref="IChannelPlanBand"/> is passed as T.)</param>
        /// <returns>The new instance of the <see cref="BandSourceForPropertyList"/> class wrapping utility band list.</returns>
        /// <exception cref="ArgumentNullException">The exception thrown when <paramref name="receiver"/> is null.</exception>
        /// <exception cref="ArgumentException">The exception thrown when the specified <paramref name="receiver"/> does not wrap a valid <see cref="ISelectableDeviceProperty{T}"/>.</exception>
        public static BandSourceForPropertyList Create(IReceiver receiver)
        {
            // Same lookup and failure rules as BandSource.Create(IReceiver).
            if (receiver == null)
                throw new ArgumentNullException(nameof(receiver));

            var property = receiver.GetProperty(RXPropertyIDs.UtilityBand) as ISelectableDeviceProperty<IChannelPlanBand>;
            if (property == null)
                throw new ArgumentException(@"Invalid receiver");

            var instance = new BandSourceForPropertyList(property);
            instance.Initialize();
            return instance;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="BandSourceForPropertyList"/> class wrapping the specified <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBand"/> to be a data source of receiver band list for Property List.
        /// </summary>
        /// <param name="receiverChannel">The <see cref="IReceiverChannel"/> instance wrapping a <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBand"/>. (<see cref="IChannelPlanBand"/> is passed as T.)</param>
        /// <returns>The new instance of the <see cref="BandSourceForPropertyList"/> class wrapping receiver band list.</returns>
        /// <exception cref="ArgumentNullException">The exception thrown when <paramref name="receiverChannel"/> is null.</exception>
        /// <exception cref="ArgumentException">The exception thrown when the specified <paramref name="receiverChannel"/> does not wrap a valid <see cref="ISelectableDeviceProperty{T}"/>.</exception>
        public static BandSourceForPropertyList Create(IReceiverChannel receiverChannel)
        {
            // Same lookup and failure rules as BandSource.Create(IReceiverChannel).
            if (receiverChannel == null)
                throw new ArgumentNullException(nameof(receiverChannel));

            var property = receiverChannel.GetProperty(RXPropertyIDs.ReceiverBand) as ISelectableDeviceProperty<IChannelPlanBand>;
            if (property == null)
                throw new ArgumentException(@"Invalid receiver channel");

            var instance = new BandSourceForPropertyList(property);
            instance.Initialize();
            return instance;
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BandSourceForPropertyList"/> class wrapping the specified <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanBand"/> to be a data source of bands list for Property List.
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
        protected BandSourceForPropertyList(ISelectableDeviceProperty<IChannelPlanBand> deviceProperty)
            : base(deviceProperty)
        {
            // initial values

            ValuesEqual = (v1, v2) => ChannelPlanDataUtility.Equals(v1, v2);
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
            // The setter stages the value again, and then the base handler applies it. Clearing
            // afterwards makes a repeat call do nothing until a new value is set.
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
        /// <remarks>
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
                // Staged first, so every UI selection can later be committed.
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
