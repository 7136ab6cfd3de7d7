/*
 * Holds receiver-wide state as plain read/write properties, plus one query method for the power
 * switch by channel. Values come as raw bytes and enum codes, such as alerts, power switch state
 * and antenna attenuation. Three network sections, receiver, Dante and redundant, each pair an
 * IPMode with a System.Net IPAddress and a subnet mask.
 */
using System.Net;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IReceiverCommonStatus
    {
        /// <summary>
        /// Alert and error are raw bytes, and MaskedCommonAlert is its own settable byte.
        /// </summary>
        byte CommonAlert { get; set; }
        byte CommonError { get; set; }
        WordSync WordSync { get; set; }
        WordSyncStatus WordSyncStatus { get; set; }
        /// <summary>
        /// AntAttA and AntAttB use the AntAtt type, while AntAttV2_a to AntAttV2_d hold a second
        /// set of four plain bytes.
        /// </summary>
        AntAtt AntAttA { get; set; }
        AntAtt AntAttB { get; set; }

        AntDCOut AntDCOut { get; set; }
        BandCode BandCode { get; set; }
        bool DelayAdjust { get; set; }

        string ReceiverName { get; set; }

        AlertFunctionSetting AlertFunctionSetting { get; set; }
        byte MaskedCommonAlert { get; set; }
        BandBlockCode BandBlockCode { get; set; }
        byte PowerSWState { get; set; }
        /// <summary>
        /// Power switch state is stored as a byte, with flags only for CH1 and CH2.
        /// </summary>
        bool IsPowerSwCH1 { get; set; }
        bool IsPowerSwCH2 { get; set; }
        QLSensitivity QLSensitivity { get; set; }
        string DanteID { get; set; }
        byte AntAttV2_a { get; set; }
        byte AntAttV2_b { get; set; }
        byte AntAttV2_c { get; set; }
        byte AntAttV2_d { get; set; }
        DiversitySetting DiversitySetting { get; set; }
        MonitoringMode MonitoringMode { get; set; }
        SuboutSelect SuboutSelect { get; set; }

        OutputSwap OutputSwap { get; set; }

        RXSettingLock RXSettingLock { get; set; }
        NetworkMode NetworkMode { get; set; }
        IPMode RXIPMode { get; set; }
        IPAddress RXIPAddress { get; set; }
        IPAddress RXSubnetMask { get; set; }

        IPMode DanteIPMode { get; set; }
        IPAddress DanteIPAddress { get; set; }
        IPAddress DanteSubnetMask { get; set; }

        IPMode RedundantIPMode { get; set; }
        IPAddress RedundantIPAddress { get; set; }
        IPAddress RedundantSubnetMask { get; set; }

        AutoFreqChangeSetting AutoFreqChangeSetting { get; set; }
        DanteIDMode DanteIDMode { get; set; }
        OutputSwapState OutputSwapState { get; set; }
        /// <summary>
        /// Takes a channel index and answers from the stored power-switch members.
        /// </summary>
        bool IsPowerSwOn(int channelIndex);
    }
}
