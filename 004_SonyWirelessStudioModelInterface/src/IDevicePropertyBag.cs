using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Represents the collection of the IDeviceProperty.
    /// </summary>
    public interface IDevicePropertyBag
    {

        /// <summary>
        /// Returns the device property based on the property id, or null if the property is not supported or disabled.
        /// </summary>
        /// <param name="propertyID">Property id to get the device property.</param>
        /// <returns>IDeviceProperty or null.</returns>
        IDeviceProperty GetProperty(String propertyID);
        
        /// <summary>
        /// Indicates whether the specified property is supported or not.
        /// </summary>
        /// <param name="propertyID">Property id to check if it's supported or not.</param>
        /// <returns>True if the specified property is supported. False otherwise.</returns>
        Boolean SupportsProperty(String propertyID);
    }
}
