/*
 * Holds AF peak hold, RF level unit and ATT display mode, with a Save method.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IOtherSetting
    {
        void Save();
        Int32 AFPeakHoldSetting { get; set; }

        RFLevelUnit TheUnitofRFLevelSetting { get; set; }

        ATTDisplayMode ATTDisplayMode { get; set; }
    }
}
