using System;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The bits of a battery charger slot's SlotError byte (as the engine reports them): the first two stop
    /// charging (shown as an error), the last two only hold it (shown as a warning).
    /// </summary>
    [Flags]
    internal enum BatteryChargerSlotErrorCode : byte
    {
        /// <summary>Battery error (bit 0x40).</summary>
        IllegalChargeMode = 0x40,

        /// <summary>Over voltage (bit 0x04).</summary>
        OverCurrentProtection = 0x04,

        /// <summary>Temperature too high (bit 0x02).</summary>
        Base = 0x02,

        /// <summary>Temperature too low (bit 0x01).</summary>
        ConnectorOpen = 0x01,
    }
}
