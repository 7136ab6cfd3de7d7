using System;
using System.Collections.Generic;
using System.Net;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Describes a device to be registered or updated; a blueprint can exist before a model is
    /// chosen and can hold child blueprints.
    /// </summary>
    public interface IDeviceBlueprint
    {
        DeviceType DeviceType { get; }

        /// <summary>
        /// Registerd device will be initialized with this according to the setting.   
        /// </summary>
        Boolean IsEnabled { get; set; }

        /// <remarks>
        /// Blueprint must support getting available models even if the device is not set yet. 
        /// </remarks>
        IDeviceModelInfo[] AvailableDeviceModels { get; }
        /// <summary>
        /// Setting this narrows the blueprint to one of the entries reported by
        /// AvailableDeviceModels.
        /// </summary>
        DeviceModel DeviceModel { get; set; } 

        IPAddress IPAddress { get; set; }
        uint CoreDeviceHandle { get; set; }
        Object CoreDevice { get; set; }

        Int32 NumberOfChildren { get; }
        System.Collections.Generic.IEnumerable<IDeviceBlueprint> Children { get; }
        /// <summary>
        /// Index runs from zero to NumberOfChildren minus one.
        /// </summary>
        IDeviceBlueprint ChildAt(Int32 index);

        void Update(IDevice device);
        void UpdateWithCoreDevice(Object coreDevice);

        /// <summary>
        /// Creates new device without registering.
        /// </summary>
        IDevice CreateDevice();
    }
}
