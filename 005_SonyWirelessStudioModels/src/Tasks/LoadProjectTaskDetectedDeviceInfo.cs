using System.Collections.Generic;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Tasks
{
    /// <summary>
    /// An instance of this class holds a registration state for a detected device.
    /// </summary>
    internal class LoadProjectTaskDetectedDeviceInfo
    {
        /**
         * initialize.
         */
        public LoadProjectTaskDetectedDeviceInfo(uint coreDeviceHandle)
        {
            // A new entry starts unregistered with an empty error list.
            this.CoreDeviceHandle = coreDeviceHandle;
            this.Registered = false;
            this.Errors = new List<IError>();
        }

        /**
         * the core device handle.
         */
        public uint CoreDeviceHandle { get; }

        /**
         * the device blueprint.
         */
        public IDeviceBlueprint DeviceBlueprint { get; set; }

        /**
         * whether the device has been registered.
         */
        public bool Registered { get; set; }

        /**
         * the errors after registration attempt.
         */
        public List<IError> Errors { get; }
    }
}
