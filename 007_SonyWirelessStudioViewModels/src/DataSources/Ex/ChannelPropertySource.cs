using System;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources.Ex
{
    /// <summary>
    /// Represents a class wrapping a <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanChannel"/> to be a data source of channels list.
    /// </summary>
    public class ChannelPropertySource : ChannelPlanDataSourceBase<IChannelPlanChannel>
    {
        /// <summary>
        /// Creates a new instance of the <see cref="ChannelPropertySource"/> class wrapping the specified <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanChannel"/> to be a data source of channels list.
        /// </summary>
        /// <param name="deviceProperty">The <see cref="ISelectableDeviceProperty{T}"/> wrapped as <see cref="IChannelPlanChannel"/>. (<see cref="IChannelPlanChannel"/> is passed as T.)</param>
        /// <returns>The new instance of the <see cref="ChannelPropertySource"/> class.</returns>
        /// <exception cref="ArgumentNullException">The exception thrown when <paramref name="deviceProperty"/> is null.</exception>
        public static ChannelPropertySource Create(ISelectableDeviceProperty<IChannelPlanChannel> deviceProperty)
        {
            // Two-step creation: Initialize runs after the constructor, once ValuesEqual has been
            // set.
            if (deviceProperty == null)
                throw new ArgumentNullException(nameof(deviceProperty));

            var instance = new ChannelPropertySource(deviceProperty);
            instance.Initialize();
            return instance;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelPropertySource"/> class wrapping the specified <see cref="ISelectableDeviceProperty{T}"/> as <see cref="IChannelPlanChannel"/> to be a data source of channels list.
        /// </summary>
        /// <param name="deviceProperty">The <see cref="ISelectableDeviceProperty{T}"/> wrapped as <see cref="IChannelPlanChannel"/>. (<see cref="IChannelPlanChannel"/> is passed as T.)</param>
        /// <remarks>
        /// <para>
        ///   The following list indicates initial property values:
        /// </para>
        /// <list type="bullet">
        ///   <item>
        ///     <description><see cref="ChannelPlanDataSourceBase{IChannelPlanChannel}.ValuesEqual"/> True if <see cref="IChannelPlanChannelExtension.ToString(IChannelPlanChannel, out string?)"/> on v1 and that on v2 are the same; otherwise, <see langword="false"/>.</description>
        ///   </item>
        /// </list>
        /// </remarks>
        protected ChannelPropertySource(ISelectableDeviceProperty<IChannelPlanChannel> deviceProperty)
            : base(deviceProperty)
        {
            // initial values

            ValuesEqual = (v1, v2) => ChannelPlanDataUtility.Equals(v1, v2);
        }

        /// <summary>
        /// Creates a <see cref="DevicePropertyValueSource{T}"/> to be wrapped with the specified value.
        /// </summary>
        /// <param name="value">The value to be wrapped.</param>
        /// <returns>The new instance of <see cref="DevicePropertyValueSource{T}"/> wrapping the <see cref="IChannelPlanChannel"/>.</returns>
        protected override DevicePropertyValueSource<IChannelPlanChannel> CreateValueSource(IChannelPlanChannel value)
        {
            // Reads the global display setting once per value. Later changes to the setting do not
            // affect values that already exist.
            return new ChannelPropertyValueSource(GpChDisplaySetting.DisplayType == GpChDisplayType.OnlyRecommendedGpCh)
            {
                Value = value
            };
        }
    }

    /// <summary>
    /// Represent a wrapper class from the specified <see cref="IChannelPlanChannel"/>.
    /// </summary>
    public class ChannelPropertyValueSource : DevicePropertyValueSource<IChannelPlanChannel>
    {
        #region Methods

        /// <summary>
        /// When true, channels that are not recommended are shown in parentheses.
        /// </summary>
        public ChannelPropertyValueSource(bool onlyRecommendedGpCh)
        {
            OnlyRecommendedGpCh = onlyRecommendedGpCh;
        }

        private bool OnlyRecommendedGpCh { get; }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name string.
        /// </summary>
        /// <value>
        /// The name string.
        /// </value>
        public string Name
        {
            get
            {
                // Example: a non-recommended channel "A1" shows as "(A1)". Both Name and Frequency
                // get the parentheses, so the combined text reads "(A1) [(...)]".
                if (OnlyRecommendedGpCh && !Value.IsRecommended)
                    return "(" + Value.Name + ")";
                else
                    return Value.Name;
            }
        }

        /// <summary>
        /// Gets the frequency string.
        /// </summary>
        /// <value>
        /// The frequency string.
        /// </value>
        public string Frequency
        {
            get
            {
                var frequency = Value.Frequency.ToDisplayString();
                if (OnlyRecommendedGpCh && !Value.IsRecommended)
                    return "(" + frequency + ")";
                else
                    return frequency;
            }
        }

        /// <summary>
        /// Gets the string composed of name &amp; frequency strings.
        /// </summary>
        /// <value>
        /// The string composed of name &amp; frequency strings.
        /// </value>
        public string NameAndFrequencyCombinedString
        {
            get
            {
                return $"{Name} [{Frequency}]";
            }
        }

        #endregion
    }
}
