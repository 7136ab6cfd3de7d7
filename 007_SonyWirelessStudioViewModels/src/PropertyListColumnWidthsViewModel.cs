/*
 * Holds the width of each column of a property list data grid and copies those widths to and from
 * an IDwlNcPropertyListLayout, which stores them as text. Restore parses each stored string into a
 * pixel DataGridLength and overwrites the matching property only when the text parses. Save turns
 * each property's DisplayValue into a rounded whole-number string and writes it back. Either
 * Restore or Save can run first: columns that Restore skips keep their initializer or earlier
 * value. A width that goes through Save and then Restore loses its fraction, so 84.6 comes back as
 * 85.
 */
using System;
using System.Windows.Controls;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Each DataGridLength property here pairs with a string property of the same name on
    /// IDwlNcPropertyListLayout. Adding a column means adding a property here plus matching lines
    /// in both Restore and Save; otherwise that width is never saved or never restored.
    /// </summary>
    public class PropertyListColumnWidthsViewModel : ViewModelBase
    {
        /// <summary>
        /// These four columns start at fixed pixel widths (100, 100, 70, 70). The rest start at
        /// DataGridLength's default struct value. Restore only replaces a start value when the
        /// stored text parses.
        /// </summary>
        public DataGridLength Main_Out_Level { get; set; } = new DataGridLength(100);
        public DataGridLength UNBAL_Out_ATT { get; set; } = new DataGridLength(100);
        public DataGridLength ATT { get; set; } = new DataGridLength(70);
        public DataGridLength LCF { get; set; } = new DataGridLength(70);

        /// <summary>
        /// Label is the only column whose saved width depends on its own value; see the
        /// DisplayValue check in Save.
        /// </summary>
        public DataGridLength Label { get; set; }
        public DataGridLength Rx_IP_Address { get; set; }
        public DataGridLength PB_IP_Address { get; set; }
        public DataGridLength Base_Unit_Type { get; set; }
        public DataGridLength PB_Name { get; set; }
        public DataGridLength PB_ANT_ATT_a { get; set; }
        public DataGridLength PB_ANT_ATT_b { get; set; }
        public DataGridLength PB_ANT_DC_Output { get; set; }
        public DataGridLength Analog_OUT_Level { get; set; }
        public DataGridLength AES_EBU_LVL_MIC { get; set; }
        public DataGridLength PB_Sync_Source { get; set; }
        public DataGridLength Phones_Output { get; set; }
        public DataGridLength PB_Alert_function { get; set; }
        public DataGridLength PB_QL_Alert_SENS { get; set; }
        public DataGridLength Receiver_Type { get; set; }
        public DataGridLength Receiver_Model { get; set; }
        public DataGridLength Receiver_Name { get; set; }
        public DataGridLength Dante_ID_Mode { get; set; }
        public DataGridLength Dante_ID { get; set; }
        public DataGridLength Band_Block { get; set; }
        public DataGridLength Band_Utility { get; set; }
        public DataGridLength Rx_ANT_ATT_a { get; set; }
        public DataGridLength Rx_ANT_ATT_b { get; set; }
        public DataGridLength Rx_ANT_ATT_c { get; set; }
        public DataGridLength Rx_ANT_ATT_d { get; set; }
        public DataGridLength Rx_ANT_DC_Output { get; set; }
        public DataGridLength Diversity { get; set; }
        public DataGridLength Monitor_Mode { get; set; }
        public DataGridLength Rx_Sync_Source { get; set; }
        public DataGridLength Delay_Adjust { get; set; }
        public DataGridLength Subout_Select { get; set; }
        public DataGridLength Rx_Alert_function { get; set; }
        public DataGridLength Rx_QL_Alert_SENS { get; set; }
        public DataGridLength Rx_Lock { get; set; }
        public DataGridLength Band_Receiver { get; set; }
        public DataGridLength GP_CH { get; set; }
        public DataGridLength Frequency { get; set; }
        public DataGridLength Encryption { get; set; }
        public DataGridLength Codec_mode { get; set; }
        public DataGridLength BAL_Out_Level { get; set; }
        public DataGridLength Ground_Lift { get; set; }
        public DataGridLength AF_Output { get; set; }
        public DataGridLength Channel_Label { get; set; }
        public DataGridLength Transmitter_Type { get; set; }
        public DataGridLength Transmitter_Name { get; set; }
        public DataGridLength Power_Save { get; set; }
        public DataGridLength RF_Power { get; set; }
        public DataGridLength Input_Level { get; set; }
        public DataGridLength Plus_48V { get; set; }
        public DataGridLength Battery_Remain { get; set; }
        public DataGridLength Time { get; set; }
        public DataGridLength Internal_SG { get; set; }
        public DataGridLength Lock { get; set; }
        public DataGridLength Power_SW_State { get; set; }
        public DataGridLength RF_Remote { get; set; }

        /// <summary>
        /// Reads every column from the layout, whatever model is supported, unlike Save, which
        /// skips the PB group when supportsPB is false. A layout that holds no PB entries therefore
        /// just leaves those properties at their current values.
        /// </summary>
        public void Restore(IDwlNcPropertyListLayout dwlncPLL)
        {
            // Each lambda captures one setter, so the shared helper can parse and check the text
            // once, then assign to any property without reflection.
            RestoreColumnWidth(dwlncPLL.Label, width => { Label = width; });
            RestoreColumnWidth(dwlncPLL.Rx_IP_Address, width => { Rx_IP_Address = width; });
            RestoreColumnWidth(dwlncPLL.PB_IP_Address, width => { PB_IP_Address = width; });
            RestoreColumnWidth(dwlncPLL.Base_Unit_Type, width => { Base_Unit_Type = width; });
            RestoreColumnWidth(dwlncPLL.PB_Name, width => { PB_Name = width; });
            RestoreColumnWidth(dwlncPLL.PB_ANT_ATT_a, width => { PB_ANT_ATT_a = width; });
            RestoreColumnWidth(dwlncPLL.PB_ANT_ATT_b, width => { PB_ANT_ATT_b = width; });
            RestoreColumnWidth(dwlncPLL.PB_ANT_DC_Output, width => { PB_ANT_DC_Output = width; });
            RestoreColumnWidth(dwlncPLL.Analog_OUT_Level, width => { Analog_OUT_Level = width; });
            RestoreColumnWidth(dwlncPLL.AES_EBU_LVL_MIC, width => { AES_EBU_LVL_MIC = width; });
            RestoreColumnWidth(dwlncPLL.PB_Sync_Source, width => { PB_Sync_Source = width; });
            RestoreColumnWidth(dwlncPLL.Phones_Output, width => { Phones_Output = width; });
            RestoreColumnWidth(dwlncPLL.PB_Alert_function, width => { PB_Alert_function = width; });
            RestoreColumnWidth(dwlncPLL.PB_QL_Alert_SENS, width => { PB_QL_Alert_SENS = width; });
            RestoreColumnWidth(dwlncPLL.Receiver_Type, width => { Receiver_Type = width; });
            RestoreColumnWidth(dwlncPLL.Receiver_Model, width => { Receiver_Model = width; });
            RestoreColumnWidth(dwlncPLL.Receiver_Name, width => { Receiver_Name = width; });
            RestoreColumnWidth(dwlncPLL.Dante_ID_Mode, width => { Dante_ID_Mode = width; });
            RestoreColumnWidth(dwlncPLL.Dante_ID, width => { Dante_ID = width; });
            RestoreColumnWidth(dwlncPLL.Band_Block, width => { Band_Block = width; });
            RestoreColumnWidth(dwlncPLL.Band_Utility, width => { Band_Utility = width; });
            RestoreColumnWidth(dwlncPLL.Rx_ANT_ATT_a, width => { Rx_ANT_ATT_a = width; });
            RestoreColumnWidth(dwlncPLL.Rx_ANT_ATT_b, width => { Rx_ANT_ATT_b = width; });
            RestoreColumnWidth(dwlncPLL.Rx_ANT_ATT_c, width => { Rx_ANT_ATT_c = width; });
            RestoreColumnWidth(dwlncPLL.Rx_ANT_ATT_d, width => { Rx_ANT_ATT_d = width; });
            RestoreColumnWidth(dwlncPLL.Rx_ANT_DC_Output, width => { Rx_ANT_DC_Output = width; });
            RestoreColumnWidth(dwlncPLL.Diversity, width => { Diversity = width; });
            RestoreColumnWidth(dwlncPLL.Monitor_Mode, width => { Monitor_Mode = width; });
            RestoreColumnWidth(dwlncPLL.Rx_Sync_Source, width => { Rx_Sync_Source = width; });
            RestoreColumnWidth(dwlncPLL.Delay_Adjust, width => { Delay_Adjust = width; });
            RestoreColumnWidth(dwlncPLL.Subout_Select, width => { Subout_Select = width; });
            RestoreColumnWidth(dwlncPLL.Rx_Alert_function, width => { Rx_Alert_function = width; });
            RestoreColumnWidth(dwlncPLL.Rx_QL_Alert_SENS, width => { Rx_QL_Alert_SENS = width; });
            RestoreColumnWidth(dwlncPLL.Rx_Lock, width => { Rx_Lock = width; });
            RestoreColumnWidth(dwlncPLL.Band_Receiver, width => { Band_Receiver = width; });
            RestoreColumnWidth(dwlncPLL.GP_CH, width => { GP_CH = width; });
            RestoreColumnWidth(dwlncPLL.Frequency, width => { Frequency = width; });
            RestoreColumnWidth(dwlncPLL.Encryption, width => { Encryption = width; });
            RestoreColumnWidth(dwlncPLL.Codec_mode, width => { Codec_mode = width; });
            RestoreColumnWidth(dwlncPLL.BAL_Out_Level, width => { BAL_Out_Level = width; });
            // Main_Out_Level, UNBAL_Out_ATT, ATT and LCF use the same rule: unreadable stored text
            // leaves their 100 or 70 pixel start value in place.
            RestoreColumnWidth(dwlncPLL.Main_Out_Level, width => { Main_Out_Level = width; });
            RestoreColumnWidth(dwlncPLL.UNBAL_Out_ATT, width => { UNBAL_Out_ATT = width; });
            RestoreColumnWidth(dwlncPLL.Ground_Lift, width => { Ground_Lift = width; });
            RestoreColumnWidth(dwlncPLL.AF_Output, width => { AF_Output = width; });
            RestoreColumnWidth(dwlncPLL.Channel_Label, width => { Channel_Label = width; });
            RestoreColumnWidth(dwlncPLL.Transmitter_Type, width => { Transmitter_Type = width; });
            RestoreColumnWidth(dwlncPLL.Transmitter_Name, width => { Transmitter_Name = width; });
            RestoreColumnWidth(dwlncPLL.Power_Save, width => { Power_Save = width; });
            RestoreColumnWidth(dwlncPLL.RF_Power, width => { RF_Power = width; });
            RestoreColumnWidth(dwlncPLL.Input_Level, width => { Input_Level = width; });
            RestoreColumnWidth(dwlncPLL.ATT, width => { ATT = width; });
            // LCF is the last of the four columns with a non-default start value; any later blank
            // entry keeps the default struct value.
            RestoreColumnWidth(dwlncPLL.LCF, width => { LCF = width; });
            RestoreColumnWidth(dwlncPLL.Plus_48V, width => { Plus_48V = width; });
            RestoreColumnWidth(dwlncPLL.Battery_Remain, width => { Battery_Remain = width; });
            RestoreColumnWidth(dwlncPLL.Time, width => { Time = width; });
            RestoreColumnWidth(dwlncPLL.Internal_SG, width => { Internal_SG = width; });
            RestoreColumnWidth(dwlncPLL.Lock, width => { Lock = width; });
            RestoreColumnWidth(dwlncPLL.Power_SW_State, width => { Power_SW_State = width; });
            RestoreColumnWidth(dwlncPLL.RF_Remote, width => { RF_Remote = width; });
        }

        /// <summary>
        /// Parses one stored width and hands it to assignFunc only when the text is usable.
        /// Otherwise it does nothing, so a bad entry never overwrites a good width.
        /// </summary>
        private static void RestoreColumnWidth(string stringValue, Action<DataGridLength> assignFunc)
        {
            // The whitespace check catches null, "" and "   " before parsing. double.TryParse
            // follows the current culture, so "85.5" gives 85.5 under a culture that uses a dot as
            // the decimal point, and "abc" is skipped.
            if (!string.IsNullOrWhiteSpace(stringValue) && double.TryParse(stringValue, out var value))
            {
                // The one-argument constructor makes a pixel-unit width. "120" becomes a 120-pixel
                // column, whatever unit the column used before.
                assignFunc.Invoke(new DataGridLength(value));
            }
        }

        /// <summary>
        /// Writes each column's rendered width into the layout as an integer string. supportsPB
        /// controls whether the PB group is written. Entries it skips keep whatever the layout
        /// already held and are not cleared.
        /// </summary>
        public void Save(IDwlNcPropertyListLayout dwlncPLL, bool supportsPB)
        {
            // Label is written only when its rendered width is positive. A zero width, such as
            // from a hidden or unmeasured column, leaves the earlier stored Label width in place.
            if (Label.DisplayValue > 0)
            {
                SaveColumnWidth(Label, width => { dwlncPLL.Label = width; });
            }
            // From here on, all columns outside the PB group and apart from Label are written with
            // no condition, zero widths included.
            SaveColumnWidth(Rx_IP_Address, width => { dwlncPLL.Rx_IP_Address = width; });
            // When supportsPB is false, the twelve PB-related entries from PB_IP_Address to
            // PB_QL_Alert_SENS are not touched. Their earlier values survive for a later session
            // that does support PB.
            if (supportsPB)
            {
                SaveColumnWidth(PB_IP_Address, width => { dwlncPLL.PB_IP_Address = width; });
                SaveColumnWidth(Base_Unit_Type, width => { dwlncPLL.Base_Unit_Type = width; });
                SaveColumnWidth(PB_Name, width => { dwlncPLL.PB_Name = width; });
                SaveColumnWidth(PB_ANT_ATT_a, width => { dwlncPLL.PB_ANT_ATT_a = width; });
                SaveColumnWidth(PB_ANT_ATT_b, width => { dwlncPLL.PB_ANT_ATT_b = width; });
                SaveColumnWidth(PB_ANT_DC_Output, width => { dwlncPLL.PB_ANT_DC_Output = width; });
                SaveColumnWidth(Analog_OUT_Level, width => { dwlncPLL.Analog_OUT_Level = width; });
                SaveColumnWidth(AES_EBU_LVL_MIC, width => { dwlncPLL.AES_EBU_LVL_MIC = width; });
                SaveColumnWidth(PB_Sync_Source, width => { dwlncPLL.PB_Sync_Source = width; });
                SaveColumnWidth(Phones_Output, width => { dwlncPLL.Phones_Output = width; });
                SaveColumnWidth(PB_Alert_function, width => { dwlncPLL.PB_Alert_function = width; });
                SaveColumnWidth(PB_QL_Alert_SENS, width => { dwlncPLL.PB_QL_Alert_SENS = width; });
            }
            // The receiver, transmitter and audio columns below are written in the same order
            // Restore reads them. The order has no effect, because each call touches only its own
            // entry.
            SaveColumnWidth(Receiver_Type, width => { dwlncPLL.Receiver_Type = width; });
            SaveColumnWidth(Receiver_Model, width => { dwlncPLL.Receiver_Model = width; });
            SaveColumnWidth(Receiver_Name, width => { dwlncPLL.Receiver_Name = width; });
            SaveColumnWidth(Dante_ID_Mode, width => { dwlncPLL.Dante_ID_Mode = width; });
            SaveColumnWidth(Dante_ID, width => { dwlncPLL.Dante_ID = width; });
            SaveColumnWidth(Band_Block, width => { dwlncPLL.Band_Block = width; });
            SaveColumnWidth(Band_Utility, width => { dwlncPLL.Band_Utility = width; });
            SaveColumnWidth(Rx_ANT_ATT_a, width => { dwlncPLL.Rx_ANT_ATT_a = width; });
            SaveColumnWidth(Rx_ANT_ATT_b, width => { dwlncPLL.Rx_ANT_ATT_b = width; });
            SaveColumnWidth(Rx_ANT_ATT_c, width => { dwlncPLL.Rx_ANT_ATT_c = width; });
            SaveColumnWidth(Rx_ANT_ATT_d, width => { dwlncPLL.Rx_ANT_ATT_d = width; });
            SaveColumnWidth(Rx_ANT_DC_Output, width => { dwlncPLL.Rx_ANT_DC_Output = width; });
            SaveColumnWidth(Diversity, width => { dwlncPLL.Diversity = width; });
            SaveColumnWidth(Monitor_Mode, width => { dwlncPLL.Monitor_Mode = width; });
            SaveColumnWidth(Rx_Sync_Source, width => { dwlncPLL.Rx_Sync_Source = width; });
            SaveColumnWidth(Delay_Adjust, width => { dwlncPLL.Delay_Adjust = width; });
            SaveColumnWidth(Subout_Select, width => { dwlncPLL.Subout_Select = width; });
            SaveColumnWidth(Rx_Alert_function, width => { dwlncPLL.Rx_Alert_function = width; });
            SaveColumnWidth(Rx_QL_Alert_SENS, width => { dwlncPLL.Rx_QL_Alert_SENS = width; });
            SaveColumnWidth(Rx_Lock, width => { dwlncPLL.Rx_Lock = width; });
            SaveColumnWidth(Band_Receiver, width => { dwlncPLL.Band_Receiver = width; });
            SaveColumnWidth(GP_CH, width => { dwlncPLL.GP_CH = width; });
            SaveColumnWidth(Frequency, width => { dwlncPLL.Frequency = width; });
            SaveColumnWidth(Encryption, width => { dwlncPLL.Encryption = width; });
            SaveColumnWidth(Codec_mode, width => { dwlncPLL.Codec_mode = width; });
            SaveColumnWidth(BAL_Out_Level, width => { dwlncPLL.BAL_Out_Level = width; });
            // Main_Out_Level and UNBAL_Out_ATT are saved the same way as the rest. Their 100-pixel
            // start values reach the layout as the grid's DisplayValue, not as the value given in
            // the initializer.
            SaveColumnWidth(Main_Out_Level, width => { dwlncPLL.Main_Out_Level = width; });
            SaveColumnWidth(UNBAL_Out_ATT, width => { dwlncPLL.UNBAL_Out_ATT = width; });
            SaveColumnWidth(Ground_Lift, width => { dwlncPLL.Ground_Lift = width; });
            SaveColumnWidth(AF_Output, width => { dwlncPLL.AF_Output = width; });
            SaveColumnWidth(Channel_Label, width => { dwlncPLL.Channel_Label = width; });
            SaveColumnWidth(Transmitter_Type, width => { dwlncPLL.Transmitter_Type = width; });
            SaveColumnWidth(Transmitter_Name, width => { dwlncPLL.Transmitter_Name = width; });
            SaveColumnWidth(Power_Save, width => { dwlncPLL.Power_Save = width; });
            SaveColumnWidth(RF_Power, width => { dwlncPLL.RF_Power = width; });
            SaveColumnWidth(Input_Level, width => { dwlncPLL.Input_Level = width; });
            // ATT and LCF follow the same path; the 70-pixel initializer is not written directly.
            SaveColumnWidth(ATT, width => { dwlncPLL.ATT = width; });
            SaveColumnWidth(LCF, width => { dwlncPLL.LCF = width; });
            SaveColumnWidth(Plus_48V, width => { dwlncPLL.Plus_48V = width; });
            SaveColumnWidth(Battery_Remain, width => { dwlncPLL.Battery_Remain = width; });
            SaveColumnWidth(Time, width => { dwlncPLL.Time = width; });
            SaveColumnWidth(Internal_SG, width => { dwlncPLL.Internal_SG = width; });
            SaveColumnWidth(Lock, width => { dwlncPLL.Lock = width; });
            SaveColumnWidth(Power_SW_State, width => { dwlncPLL.Power_SW_State = width; });
            // RF_Remote is the last entry; Save has no step after it, so the layout object is
            // changed in place and persisting it is left to the caller.
            SaveColumnWidth(RF_Remote, width => { dwlncPLL.RF_Remote = width; });
        }

        /// <summary>
        /// Uses DisplayValue, the width the grid actually laid out, rather than the stored unit
        /// value, so star or auto columns are saved as their pixel result.
        /// </summary>
        private static void SaveColumnWidth(DataGridLength value, Action<string> assignFunc)
        {
            // Forwards to the double overload, so the rounding rule lives in one place.
            SaveColumnWidth(value.DisplayValue, assignFunc);
        }
        /// <summary>
        /// Turns a width into text and passes it to the setter captured in assignFunc.
        /// </summary>
        private static void SaveColumnWidth(double value, Action<string> assignFunc)
        {
            // Math.Round rounds half to even by default: 84.5 becomes "84", 85.5 becomes "86",
            // 120.4 becomes "120". The int cast then drops the ".0", so the stored text never has
            // a decimal point.
            string column_width = ((int)Math.Round(value)).ToString();
            // The lambda writes into the matching layout property. This helper does not look at
            // the layout, so it never compares the new text with the old value.
            assignFunc.Invoke(column_width);
        }
    }
}
