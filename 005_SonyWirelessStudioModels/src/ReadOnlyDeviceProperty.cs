/*
 * Provides snapshots of device properties that cannot be changed after construction. Each holds
 * the enabled, no-function and no-data flags plus a value, taken either from explicit arguments or
 * read once from a source property. The name variant also keeps a display name.
 */
using System;
using System.Diagnostics;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class ReadOnlyDeviceNameProperty : ReadOnlyDeviceProperty<string>, IDeviceNameProperty
    {
        public ReadOnlyDeviceNameProperty(bool isEnabled, bool isNoFunction, bool isNoData, string value, string displayName) : base(isEnabled, isNoFunction, isNoData, value)
        {
            this.DisplayName = displayName;
        }

        /// <summary>
        /// A null source is rejected by the base constructor with ArgumentNullException before this
        /// body runs.
        /// </summary>
        public ReadOnlyDeviceNameProperty(IDeviceNameProperty source) : base(source)
        {
            Debug.Assert(source != null);

            this.DisplayName = source.DisplayName;
        }

        public string DisplayName { get; }
    }

    /// <summary>
    /// ReadOnlyDevicePropertyCLR.hのReadOnlyDeviceProperty<TValue>クラスに相当する クラスです。
    /// </summary>
    class ReadOnlyDeviceProperty<TValue> : IDeviceProperty<TValue>
    {
        public ReadOnlyDeviceProperty(bool isEnabled, bool isNoFunction, bool isNoData, TValue value)
        {
            this.IsEnabled = isEnabled;

            this.IsNoFunction = isNoFunction;

            this.IsNoData = isNoData;

            this.Value = value;
        }

        /// <summary>
        /// Reads each member of the source once, so later changes to the source do not show here. A
        /// reference-type value still points at the same object as the source.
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
