using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels
{
    internal static class TransmitterSettingsExtension
    {
        /// <summary>
        /// True when any of the settings that a transmitter settings file holds has no data (the values that the
        /// device setting manager fills with defaults before such a file is written).
        /// </summary>
        public static bool ContainNoData(this ITransmitterSettings @this)
        {
            return new IDeviceProperty[]
            {
                @this.TransmitterType, @this.TransmitterName, @this.PowerSave, @this.RFPower, @this.InputLevel,
                @this.AttStatus, @this.Lcf, @this.PhantomStatus, @this.InternalSG, @this.Time, @this.Lock,
            }.Any(x => x.IsNoData);
        }
    }
}
