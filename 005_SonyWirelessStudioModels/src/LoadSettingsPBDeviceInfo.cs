/*
 * Describes a portable base unit device for loading settings. It is seeded with its own
 * LoadSettingsPBPrepareResult, so that the per-channel data is available to later steps.
 */
namespace Sony.WirelessStudio.Models
{
    using Sony.WirelessStudio.Models.Internal;

    internal class LoadSettingsPBDeviceInfo : LoadSettingsDeviceInfo
    {
        public LoadSettingsPBDeviceInfo(IDevice device, LoadSettingsDeviceProfile deviceProfile) : base(device, deviceProfile, new LoadSettingsPBPrepareResult())
        {
        }

        public LoadSettingsPBPrepareResult PBPrepareResult
        {
            get
            {
                // Gives a typed view of the prepare result passed to the base constructor.
                return this.PrepareResult as LoadSettingsPBPrepareResult;
            }
        }
    }
}
