namespace Sony.WirelessStudio.ViewModels.Utilities
{
    using Sony.WirelessStudio.Fundamental.Constants;

    internal static class RFLevelUtility
    {
        /// <summary>
        /// Convert raw RF level value to the value specified unit.
        /// </summary>
        /// <param name="rawRFLevel">RF level data recognized by device.</param>
        /// <param name="unit">The target unit.</param>
        /// <returns>RF level.</returns>
        internal static int GetRFLevel(byte rawRFLevel, RFLevelUnit unit)
        {
            switch (unit)
            {
                case RFLevelUnit.dBm:
                    // The result is an int, so a raw value below the coefficient gives a negative
                    // dBm level rather than wrapping.
                    return rawRFLevel - FixedValue.RFLeveldBmCoefficient;
                default:
                    return rawRFLevel;
            }
        }
    }
}
