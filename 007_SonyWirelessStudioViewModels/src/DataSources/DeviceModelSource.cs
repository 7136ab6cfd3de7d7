using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Represents a class representing <see cref="IDeviceModelInfo"/>, which will be a data source.
    /// </summary>
    public class DeviceModelSource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceModelSource"/> class.
        /// </summary>
        /// <param name="deviceModelInfo">The <see cref="IDeviceModelInfo"/> to be a data source.</param>
        /// <exception cref="ArgumentNullException">The exception when <see cref="DeviceModelInfo"/> is null.</exception>
        public DeviceModelSource(IDeviceModelInfo deviceModelInfo)
        {
            // Rejects null up front, so Name never has to check for it.
            if (deviceModelInfo == null)
                throw new ArgumentNullException(nameof(deviceModelInfo));

            DeviceModelInfo = deviceModelInfo;
        }

        /// <summary>
        /// Gets the <see cref="IDeviceModelInfo"/>.
        /// </summary>
        public IDeviceModelInfo DeviceModelInfo { get; }

        /// <summary>
        /// Gets the name of the model.
        /// </summary>
        public string Name
        {
            get
            {
                return DeviceModelInfo.Name;
            }
        }
    }
}
