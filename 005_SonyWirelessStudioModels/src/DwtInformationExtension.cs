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

        /// <summary>
        /// The counterpart of ToTransmitterInformation; the band comes from the channel, as the
        /// transmitter information does not carry it.
        /// </summary>
        public static DwtInformation ToDwtInformation(this ITransmitterInformation info, BandCode band)
        {
            return new DwtInformation(band, info.RFPowerTable, info.InputLevelTable, info.AttStep, info.AttMax,
                info.AttMin, info.LcfTable, info.PhantomTable);
        }
    }
}
