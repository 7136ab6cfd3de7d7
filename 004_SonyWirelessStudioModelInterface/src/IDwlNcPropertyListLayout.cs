/*
 * The property list layout as one read-write String per listed item, from label and addresses
 * through PB, receiver, channel and transmitter entries. Every member is a String, so the
 * interface fixes no format, range or empty value, and parsing is left to callers and
 * implementers. It is reached through IDwlNc.PropertyListLayout.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDwlNcPropertyListLayout
    {
        String Label { get; set; }
        String Rx_IP_Address { get; set; }
        String PB_IP_Address { get; set; }
        String Base_Unit_Type { get; set; }
        String PB_Name { get; set; }
        /// <summary>
        /// The Rx_ and PB_ prefixes separate like-named entries (ANT_ATT, ANT_DC_Output,
        /// Sync_Source, Alert_function and QL_Alert_SENS), so each side is stored on its own; PB
        /// has ANT_ATT a and b, while Rx has a to d.
        /// </summary>
        String PB_ANT_ATT_a { get; set; }
        String PB_ANT_ATT_b { get; set; }
        String PB_ANT_DC_Output { get; set; }
        String Analog_OUT_Level { get; set; }
        String AES_EBU_LVL_MIC { get; set; }
        String PB_Sync_Source { get; set; }
        String Phones_Output { get; set; }
        String PB_Alert_function { get; set; }
        String PB_QL_Alert_SENS { get; set; }
        String Receiver_Type { get; set; }
        String Receiver_Model { get; set; }
        String Receiver_Name { get; set; }
        String Dante_ID_Mode { get; set; }
        String Dante_ID { get; set; }
        String Band_Block { get; set; }
        String Band_Utility { get; set; }
        String Rx_ANT_ATT_a { get; set; }
        String Rx_ANT_ATT_b { get; set; }
        String Rx_ANT_ATT_c { get; set; }
        String Rx_ANT_ATT_d { get; set; }
        String Rx_ANT_DC_Output { get; set; }
        String Diversity { get; set; }
        String Monitor_Mode { get; set; }
        String Rx_Sync_Source { get; set; }
        String Delay_Adjust { get; set; }
        String Subout_Select { get; set; }
        String Rx_Alert_function { get; set; }
        String Rx_QL_Alert_SENS { get; set; }
        String Rx_Lock { get; set; }
        String Band_Receiver { get; set; }
        String GP_CH { get; set; }
        String Frequency { get; set; }
        String Encryption { get; set; }
        String Codec_mode { get; set; }
        String BAL_Out_Level { get; set; }
        String Main_Out_Level { get; set; }
        String UNBAL_Out_ATT { get; set; }
        String Ground_Lift { get; set; }
        String AF_Output { get; set; }
        String Channel_Label { get; set; }
        String Transmitter_Type { get; set; }
        String Transmitter_Name { get; set; }
        String Power_Save { get; set; }
        String RF_Power { get; set; }
        String Input_Level { get; set; }
        String ATT { get; set; }
        String LCF { get; set; }
        String Plus_48V { get; set; }
        String Battery_Remain { get; set; }
        String Time { get; set; }
        String Internal_SG { get; set; }
        /// <summary>
        /// Lock is distinct from Rx_Lock, and Label from Channel_Label; each name holds its own
        /// value.
        /// </summary>
        String Lock { get; set; }
        String Power_SW_State { get; set; }
        String RF_Remote { get; set; }
    }
}
