/*
 * Reads one portable base unit settings record from a file through the engine and copies it into a
 * PortableBaseUnitSettings object. Read asks the engine to load the record at FilePath and checks
 * that it got an SPB. It then sets the device model and IP address and runs one small helper per
 * setting. Each helper converts the engine value with TypeConverter, or uses it as is, and wraps
 * it in a read-only property built with three false flags. Antenna attenuation also goes through
 * AntAttUtility, which turns the engine's step value into a decibel byte.
 */
using System;
using System.Net;
using GalsaVo;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    #region PortableBaseUnitSettingsReader

    /// <summary>
    /// Loading goes through the Engine and FilePath passed to the base class in the constructor.
    /// </summary>
    internal class PortableBaseUnitSettingsReader : SettingsReaderWriterBase
    {
        #region constructor

        public PortableBaseUnitSettingsReader(string filePath, IEngine engine)
            : base(filePath, engine)
        {
        }

        #endregion

        #region public methods

        public bool Read(PortableBaseUnitSettings pbSettings)
        {
            // The engine hands back an untyped object, and null means nothing was loaded: the
            // method returns false and leaves pbSettings unchanged.
            object setting = Engine.LoadSinglePBSetting(FilePath);
            if (setting == null) { return false; }
            // A result of any other type is treated as an error and throws, rather than returning
            // false as the null case does.
            if (!(setting is SPB)) { throw new InvalidOperationException("Unexpected SPB"); }

            SPB settingPB = setting as SPB;

            pbSettings.DeviceModel = TypeConverter.FromEngine(settingPB.MODEL_CODE);
            // IPAddress.Parse throws on a malformed address string, and the exception leaves
            // pbSettings only partly filled.
            pbSettings.IPAddress = IPAddress.Parse(settingPB.IP_ADDRESS);

            // Each helper reads only from settingPB and writes one property, so the order of these
            // calls does not matter.
            ReadPortableBaseUnitName(pbSettings, settingPB);
            ReadAntAtt(pbSettings, settingPB);
            ReadAntDCOut(pbSettings, settingPB);
            ReadAnalogOutputLevel(pbSettings, settingPB);
            ReadAesEbuLvl(pbSettings, settingPB);
            ReadWordSync(pbSettings, settingPB);
            ReadHPMonitorMode(pbSettings, settingPB);
            ReadAlertFunctionSetting(pbSettings, settingPB);
            ReadHPMonitorSetting(pbSettings, settingPB);
            ReadQLSensitivity(pbSettings, settingPB);

            return true;
        }

        #endregion

        #region private methods

        private static void ReadPortableBaseUnitName(PortableBaseUnitSettings pbSettings, SPB settingPB)
        {
            string name = settingPB.PB_Name;
            // The display name is built from both the stored name and the raw IP address string.
            string displayName = DeviceUtility.GetDisplayName(name, settingPB.IP_ADDRESS);
            pbSettings.PortableBaseUnitName = new ReadOnlyDeviceNameProperty(false, false, false, name, displayName);
        }

        private static void ReadAntAtt(PortableBaseUnitSettings pbSettings, SPB settingPB)
        {
            pbSettings.AntAttA = CreateAntAttProperty(settingPB.ANT_ATT_a);
            pbSettings.AntAttB = CreateAntAttProperty(settingPB.ANT_ATT_b);
        }

        private static IDeviceProperty<byte> CreateAntAttProperty(TypeOfAntAtt value)
        {
            // Conversion takes two steps: engine enum to an AntAtt step value, then the step value
            // to decibels. The writer reverses this with DecibelToAntAttV1.
            byte antAttV2 = AntAttUtility.AntAttV1ToDecibel(TypeConverter.FromEngine(value));
            return new ReadOnlyDeviceProperty<byte>(false, false, false, antAttV2);
        }

        private static void ReadAntDCOut(PortableBaseUnitSettings pbSettings, SPB settingPB)
        {
            pbSettings.AntDCOut = new ReadOnlyDeviceProperty<AntDCOut>(false, false, false, TypeConverter.FromEngine(settingPB.ANT_DC_OUT));
        }

        private static void ReadAnalogOutputLevel(PortableBaseUnitSettings pbSettings, SPB settingPB)
        {
            pbSettings.AnalogOutputLevel = new ReadOnlyDeviceProperty<AnalogOutputLevel>(false, false, false, TypeConverter.FromEngine(settingPB.ANALOG_OUTPUT_LEVEL));
        }

        private static void ReadAesEbuLvl(PortableBaseUnitSettings pbSettings, SPB settingPB)
        {
            pbSettings.AesEbuLvl = new ReadOnlyDeviceProperty<AesEbuLvl>(false, false, false, TypeConverter.FromEngine(settingPB.AESEBU_LVL_MIC));
        }

        private static void ReadWordSync(PortableBaseUnitSettings pbSettings, SPB settingPB)
        {
            pbSettings.WordSync = new ReadOnlyDeviceProperty<WordSync>(false, false, false, TypeConverter.FromEngine(settingPB.PB_Sync_Source));
        }

        private static void ReadHPMonitorMode(PortableBaseUnitSettings pbSettings, SPB settingPB)
        {
            pbSettings.HPMonitorMode = new ReadOnlyDeviceProperty<HPMonitorMode>(false, false, false, TypeConverter.FromEngine(settingPB.HP_Monitor_mode));
        }

        private static void ReadAlertFunctionSetting(PortableBaseUnitSettings pbSettings, SPB settingPB)
        {
            // The whole alert setting is converted in one call here, while the writer sets each
            // alert flag on its own.
            pbSettings.AlertFunctionSetting = new ReadOnlyDeviceProperty<AlertFunctionSetting>(false, false, false, TypeConverter.FromEngine(settingPB.ALERT_FUNCTION_SETTING));
        }

        private static void ReadHPMonitorSetting(PortableBaseUnitSettings pbSettings, SPB settingPB)
        {
            // The headphone monitor setting is a plain byte, so it is copied without any
            // conversion.
            pbSettings.HPMonitorSetting = new ReadOnlyDeviceProperty<byte>(false, false, false, settingPB.HP_Monitor_setting);
        }

        private static void ReadQLSensitivity(PortableBaseUnitSettings pbSettings, SPB settingPB)
        {
            pbSettings.QLSensitivity = new ReadOnlyDeviceProperty<QLSensitivity>(false, false, false, TypeConverter.FromEngine(settingPB.QL_Sensitivity));
        }

        #endregion
   }

    #endregion
}
