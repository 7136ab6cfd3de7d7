/*
 * Immutable IDeviceProperty that holds enabled, no-function and no-data flags plus a value, set
 * once from explicit arguments or copied from another property.
 */
namespace Sony.WirelessStudio.ViewModels.Utilities
{
    using System;
    using Sony.WirelessStudio.ModelInterfaces;

    internal class ReadOnlyDeviceProperty<TValue> : IDeviceProperty<TValue>
    {
        public ReadOnlyDeviceProperty(bool isEnabled, bool isNoFunction, bool isNoData, TValue value)
        {
            this.IsEnabled = isEnabled;
            this.IsNoFunction = isNoFunction;
            this.IsNoData = isNoData;
            this.Value = value;
        }

        /// <summary>
        /// Takes a snapshot: later changes to source are not seen, and a reference-type Value is
        /// shared, not duplicated; a null source throws ArgumentNullException.
        /// </summary>
        public ReadOnlyDeviceProperty(IDeviceProperty<TValue> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            this.IsEnabled = source.IsEnabled;
            this.IsNoFunction = source.IsNoFunction;
            this.IsNoData = source.IsNoData;
            this.Value = source.Value;
        }

        public bool IsEnabled { get; }

        public bool IsNoFunction { get; }

        public bool IsNoData { get; }

        public TValue Value { get; }
    }
}
