/*
 * Builds blueprints in three ways: from a device type, from an existing device, or from an engine
 * handle. Every path goes through the DeviceType switch and Initialize. The device and handle
 * paths then overwrite the defaults from their source. The engine and configuration are required
 * at construction, and so is a channel plan data manager.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalsaVo;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    public class DeviceBlueprintProvider :IDeviceBlueprintProvider
    {
        public DeviceBlueprintProvider(IEngine engine, IConfiguration configuration,
            IChannelPlanDataManager channelPlanDataManager)
        {
            if(null == engine) {
                throw new ArgumentNullException("engine");
            }
            if(null == (object)configuration) {
                throw new ArgumentNullException("configuration");
            }
            if(null == channelPlanDataManager) {
                throw new ArgumentNullException("channelPlanDataManager");
            }

            Engine = engine;
            ChannelPlanDataManager = channelPlanDataManager;
            Configuration = configuration;
        }

        #region Properties

        private IEngine Engine { get; }
        private IChannelPlanDataManager ChannelPlanDataManager { get; }
        private IConfiguration Configuration { get; }

        #endregion

        #region IDeviceBlueprintProvider members

        /// <summary>
        /// Only DWR, RMU, PB and BC are accepted; any other value throws ArgumentException before
        /// anything is built.
        /// </summary>
        public IDeviceBlueprint CreateDeviceBlueprint(DeviceType deviceType)
        {
            DeviceBlueprint blueprint = null;
            // PB maps to the portable base unit blueprint and RMU to the remote
            // control unit blueprint. Other types are rejected.
            switch (deviceType) {
            case DeviceType.DWR:
                blueprint = new ReceiverBlueprint(false);
                break;
            case DeviceType.RMU:
                blueprint = new RemoteControlUnitBlueprint();
                break;
            case DeviceType.PB:
                blueprint = new PortableBaseUnitBlueprint();
                break;
            case DeviceType.BC:
                blueprint = new BatteryChargerBlueprint();
                break;
            default:
                throw new ArgumentException("Invalid DeviceType", "deviceType");
            }
            // Initialize runs before the blueprint is returned, so the model list and default
            // model exist before callers apply Update.
            blueprint.Initialize();
            return blueprint;
        }

        public IDeviceBlueprint CreateDeviceBlueprint(IDevice device)
        {
            if (null == device) {
                throw new ArgumentNullException("device");
            }

            var blueprint = CreateDeviceBlueprint(device.Type);
            // The update runs after Initialize, so the device's own model and address replace the
            // defaults.
            blueprint.Update(device);

            return blueprint;
        }

        public IDeviceBlueprint CreateDeviceBlueprint(uint coreDeviceHandle)
        {
            // An unknown handle throws ArgumentException instead of returning null.
            var coreDevice = Engine.GetDevice(coreDeviceHandle);
            if (null == coreDevice) {
                throw new ArgumentException("Failed to get a core device.", "coreDeviceHandle");
            }

            return CreateDeviceBlueprint(coreDevice);
        }

        #endregion

        private IDeviceBlueprint CreateDeviceBlueprint(object coreDevice)
        {
            if(null == coreDevice) {
                throw new ArgumentNullException("coreDevice");
            }

            var device = (coreDevice as WseDevice);
            if(null == device) {
                throw new ArgumentException("coreDevice is not WseDevice.", "coreDevice");
            }

            // The blueprint type comes from the core device's engine type. A type outside the four
            // accepted ones throws from the switch before the update.
            var blueprint = CreateDeviceBlueprint(TypeConverter.FromEngine(device.Type));
            blueprint.UpdateWithCoreDevice(coreDevice);

            return blueprint;
        }
    }
}
