using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    static class DwtInformationExtension
    {
        /// <summary>
        /// Copies the table and attenuation fields into a transmitter information object; dwtInfo
        /// must not be null.
        /// </summary>
        public static ITransmitterInformation ToTransmitterInformation(this DwtInformation dwtInfo)
        {
            return new TransmitterInformation(
                dwtInfo.RFPowerTable,
                dwtInfo.InputLevelTable,
                dwtInfo.AttStep,
                dwtInfo.AttMax,
                dwtInfo.AttMin,
                dwtInfo.LcfTable,
                dwtInfo.PhantomTable);
        }
    }
}
