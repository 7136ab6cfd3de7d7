/*
 * Looks up, among a blueprint's available models, the model info whose Type equals the blueprint's
 * current DeviceModel.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    static class IDeviceBlueprintExtension
    {
        public static IDeviceModelInfo GetCurrentDeviceModelInfo(this IDeviceBlueprint deviceBlueprint)
        {
            return deviceBlueprint.AvailableDeviceModels.Find(x => x.Type == deviceBlueprint.DeviceModel);
        }
    }
}
