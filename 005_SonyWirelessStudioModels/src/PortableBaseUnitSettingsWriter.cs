/*
 * Builds a new SPB record from IPortableBaseUnitSettings and saves it to FilePath through the
 * engine, the reverse of the reader. Most values are converted with TypeConverter.ToEngine.
 * Antenna attenuation goes from decibels back to a step value, and the alert flags are written one
 * by one. If either attenuation value has no matching step, Write logs an error and returns false
 * before anything is saved. Otherwise it stamps the application version onto the record and
 * returns the engine's save result.
 */
using System;
using System.Reflection;

using log4net;

using GalsaVo;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    internal class PortableBaseUnitSettingsWriter : SettingsReaderWriterBase
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public PortableBaseUnitSettingsWriter(string filePath, IEngine engine)
            : base(filePath, engine)
        {
        }

        public bool Write(IPortableBaseUnitSettings pbSettings)
        {
            SPB spb = new SPB();
            spb.MODEL_CODE = TypeConverter.ToEngine(pbSettings.DeviceModel);
            // The address is stored as its string form, which the reader turns back into an
            // address with IPAddress.Parse.
            spb.IP_ADDRESS = pbSettings.IPAddress.ToString();

            spb.PB_Name = pbSettings.PortableBaseUnitName.Value;
            // A decibel value with no matching step comes back as AntAtt.Unknown. Returning here
            // throws away the partly built spb, so no file is written.
            AntAtt antAttA = AntAttUtility.DecibelToAntAttV1(pbSettings.AntAttA.Value);
            if (antAttA == AntAtt.Unknown)
            {
                Log.Error("ANT ATT a is unknown");
                return false;
            }
            spb.ANT_ATT_a = TypeConverter.ToEngine(antAttA);

            AntAtt antAttB = AntAttUtility.DecibelToAntAttV1(pbSettings.AntAttB.Value);
            if (antAttB == AntAtt.Unknown)
            {
                Log.Error("ANT ATT b is unknown");
                return false;
            }
            spb.ANT_ATT_b = TypeConverter.ToEngine(antAttB);

            spb.ANT_DC_OUT = TypeConverter.ToEngine(pbSettings.AntDCOut.Value);
            spb.ANALOG_OUTPUT_LEVEL = TypeConverter.ToEngine(pbSettings.AnalogOutputLevel.Value);
            spb.AESEBU_LVL_MIC = TypeConverter.ToEngine(pbSettings.AesEbuLvl.Value);
            spb.PB_Sync_Source = TypeConverter.ToEngine(pbSettings.WordSync.Value);
            spb.HP_Monitor_mode = TypeConverter.ToEngine(pbSettings.HPMonitorMode.Value);

            AlertFunctionSetting alertFunctionSetting = pbSettings.AlertFunctionSetting.Value;
            // Each alert flag is converted with ToRaw and written into the ALERT_FUNCTION_SETTING
            // object of the new spb.
            spb.ALERT_FUNCTION_SETTING.AF_peak = alertFunctionSetting.AFPeak.ToRaw();
            spb.ALERT_FUNCTION_SETTING.Codec_mode_unmatch = alertFunctionSetting.CodecModeUnmatch.ToRaw();
            spb.ALERT_FUNCTION_SETTING.Encryption_unmatch = alertFunctionSetting.EncryptionUnmatch.ToRaw();
            spb.ALERT_FUNCTION_SETTING.External_word_sync = alertFunctionSetting.ExternalWordSync.ToRaw();
            spb.ALERT_FUNCTION_SETTING.QL_low = alertFunctionSetting.QLLow.ToRaw();
            spb.ALERT_FUNCTION_SETTING.RF_low = alertFunctionSetting.RFLow.ToRaw();
            spb.ALERT_FUNCTION_SETTING.RF_over = alertFunctionSetting.RFOver.ToRaw();
            spb.ALERT_FUNCTION_SETTING.Transmitter_battery_low = alertFunctionSetting.TransmitterBatteryLow.ToRaw();

            spb.HP_Monitor_setting = pbSettings.HPMonitorSetting.Value;

            // When QL sensitivity has no function, the engine enum's default value is stored
            // instead of the converted Value.
            if (pbSettings.QLSensitivity.IsNoFunction)
            {
                spb.QL_Sensitivity = default(TypeOfQL_Sensitivity);
            }
            else
            {
                spb.QL_Sensitivity = TypeConverter.ToEngine(pbSettings.QLSensitivity.Value);
            }

            // The version is set last, just before the save, so the saved record carries the
            // application's version.
            VersionInfoUtility.SetApplicationVersionTo(spb.Version);

            return Engine.SaveSinglePBSetting(FilePath, spb);
        }
    }
}
