namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Radio information of a transmitter (DWT) for one band: its RF power, input level, attenuator,
    /// low-cut filter and phantom power tables.
    /// </summary>
    public class DwtInformation
    {
        public DwtInformation(BandCode bandCode, ushort[] rfPowerTable, byte inputLevelTable, byte attStep, byte attMax, byte attMin,
            byte[] lcfTable, byte phantomTable)
        {
            BandCode = bandCode;
            RFPowerTable = rfPowerTable;
            InputLevelTable = inputLevelTable;
            AttStep = attStep;
            AttMax = attMax;
            AttMin = attMin;
            LcfTable = lcfTable;
            PhantomTable = phantomTable;
        }

        public BandCode BandCode { get; }

        public ushort[] RFPowerTable { get; }

        public byte InputLevelTable { get; }

        public byte AttStep { get; }

        public byte AttMax { get; }

        public byte AttMin { get; }

        public byte[] LcfTable { get; }

        public byte PhantomTable { get; }
    }
}
