using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Device type source item
    /// </summary>
    public class DeviceTypeSourceItem : ItemsSourceItemBase<DeviceType>
    {
        /// <summary>
        /// Constructs a new instance of <see cref="DeviceTypeSourceItem"/> to represent the item for the specified value.
        /// </summary>
        /// <param name="deviceType">The value.</param>
        /// <exception cref="System.ArgumentException">Invalid device type;deviceType</exception>
        public DeviceTypeSourceItem( DeviceType deviceType )
            : base( deviceType )
        {
            // A null display string marks the device type as unsupported, and the constructor then
            // fails.
            stringValue = DeviceTypeUtility.ToDisplayString( deviceType );
            if (stringValue == null)
            {
                throw new ArgumentException( "Invalid device type", "deviceType" );
            }
        }

        /// <summary>
        /// Gets value as a string.
        /// </summary>
        public override string StringValue
        {
            get
            {
                return stringValue;
            }
        }

        /// <summary>
        /// A value to be represented as a string.
        /// </summary>
        private string stringValue;
    }
}
